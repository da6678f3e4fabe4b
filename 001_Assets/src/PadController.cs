/*
 * Polls the joysticks reported by Unity's Input class once per frame and turns each pad's raw
 * buttons and axes into a ControllerPacket. It then answers held, just-pressed and just-released
 * queries for buttons, analog triggers and stick directions, per pad or across all active pads.
 * Update must keep its order: it first saves the current packets into mPadDataOld, then picks a
 * reader for each pad by substring match of the joystick name against mPADS (which also sets
 * curTypePad), and then applies a dead zone. When curTypePad changes, the a_ctrl_buttons table is
 * rebuilt; ButtonID2Controller, Controller2ButtonID and ButtonID2SymbolString use that table to
 * translate raw button numbers to logical buttons and labels. Connection is debounced over time,
 * and other code reaches this API through the static inst set in Awake.
 */
using UnityEngine;
using System;

//------------------------------------------------------------------------------
/*! \class PadController
\brief Game Padのよりどころ
・入力状態を取得するAPIを提供する
・APIを使用する場合は、必ずPadController.instから使用してください
*/
//------------------------------------------------------------------------------
public class PadController : MonoBehaviour
{
	/// <summary>
	/// The assignment is unconditional, so if more than one PadController wakes, the last one to
	/// run Awake becomes the shared instance.
	/// </summary>
	void Awake()
	{
		inst = this;
	}

	void Start()
	{
		// Both arrays are sized by mMAXCONTROLLERS and filled with fresh packets, so readers and
		// queries never meet a null element. Any per-pad query made before this Start has run
		// would still find the arrays null.
		mPadData	= new ControllerPacket[ mMAXCONTROLLERS ];
		mPadDataOld	= new ControllerPacket[ mMAXCONTROLLERS ];
		for( int c = 0; c < mMAXCONTROLLERS; c++ )
		{
			mPadData[ c ] = new ControllerPacket();
			mPadDataOld[ c ] = new ControllerPacket();
		}
	}

	//--------------------------------------------------------------------------
	/*! \brief ボタンIDからコントローラ入力を取得するための対応表を構築します。
	* \param _id : ボタンID
	* \param _ctrlBtn : 通常ボタン（コントローラボタン）
	* \param _ctrlTrig : アナログトリガー
	* \note ボタンIDに対応するコントローラボタンがコントローラに存在しない場合は、falseを戻します。
	* \sa http://docs.unity3d.com/Documentation/Manual/Input.html
	*/
	//--------------------------------------------------------------------------
	public bool ButtonID2Controller( int _id, out ControllerButtons _ctrlBtn, out ControllerAnalogTriggers _ctrlTrig )
	{
		// Out parameters must be assigned on every return path, so neutral defaults are written
		// first. When the method returns false, callers should ignore both values.
		_ctrlBtn = ControllerButtons.BUTA;
		_ctrlTrig = (ControllerAnalogTriggers)(-1);

		// Rejects ids outside the table and slots holding the -1 marker. For example, under the
		// XBOX_360_Win layout slot 6 is never assigned, so id 6 returns false.
		if( _id < 0 || a_ctrl_buttons.Length <= _id ) { return false; }
		if( (int)a_ctrl_buttons[_id] < 0 ) { return false; }

		_ctrlBtn = a_ctrl_buttons[_id];
		// Only trigger layouts attach an analog trigger. Under XBOX_360_Win, id 18 yields LEFTTOP2
		// plus LEFTTRIGGER. Under Broadcom_Bluetooth_HID, id 6 also yields LEFTTOP2, but the
		// trigger stays -1 because that layout reads L2 as a digital button.
		if( isEnableAnalogTrigger ) {
			if( _ctrlBtn == ControllerButtons.LEFTTOP2 ) { _ctrlTrig = ControllerAnalogTriggers.LEFTTRIGGER; }
			if( _ctrlBtn == ControllerButtons.RIGHTTOP2 ) { _ctrlTrig = ControllerAnalogTriggers.RIGHTTRIGGER; }
		}

		return true;
	}

	//--------------------------------------------------------------------------
	/*! \brief コントローラボタンから ボタンIDを返します。
	* \param _button : コントローラボタン
	* \note 該当するボタンIDがなかった場合は-1を返します。
	* \sa http://docs.unity3d.com/Documentation/Manual/Input.html
	*/
	//--------------------------------------------------------------------------
	public int Controller2ButtonID( ControllerButtons _button )
	{
		// Returns -1 for negative values before searching, so asking for the -1 marker can never
		// match an unassigned slot.
		if( (int)_button < 0 ) { return -1; }
		// Linear search returning the first slot that holds the button, the reverse of
		// ButtonID2Controller. BUTA gives 0 on the XBOX and NVIDIA layouts but 14 on the iOS
		// layouts; a button the current layout does not place gives -1.
		for( int i = 0; i < a_ctrl_buttons.Length; i++ ) {
			if( a_ctrl_buttons[i] == _button ) { return i; }
		}
		return -1;
	}

	//------------------------------------------------------------------------------
	/*! \brief デバイスに接続されているパッド数を取得する
	*/
	//------------------------------------------------------------------------------
	public int PadCount()
	{
		// Count from the most recent Update, at most mMAXCONTROLLERS; it is 0 before the first
		// Update has run.
		return mActivePadCount;
	}

	//------------------------------------------------------------------------------
	/*! \brief パッドをサポートしているかどうかを判定する。
	* \param id : パッドID
	*/
	//------------------------------------------------------------------------------
	public bool KnownPad( int id )
	{
		bool bKnown = false;
		// Substring test against all ten entries of mPADS, including the last one, which Update's
		// reader chain never tests. id must be below mPadName.Length, and mPadName is only set
		// once Update has run.
		foreach( string pad in mPADS )
		{
			if( mPadName[ id ].Contains( pad ) )
				bKnown = true;
		}
		return bKnown;
	}

	//------------------------------------------------------------------------------
	/*! \brief サポートしているパッドが接続されているかどうかを判定
	* \note パッドが複数接続されている場合は、サポートしているパッドを一つでも検出したらtrue
	*/
	//------------------------------------------------------------------------------
	public bool KnownPadAttached()
	{
		bool bKnownPad = false;
		// ORs KnownPad over the active pads, so it is false when none are attached.
		for( int i = 0; i < PadCount(); i++ )
			bKnownPad |= KnownPad( i );
		return bKnownPad;
	}

	//------------------------------------------------------------------------------
	/*! \brief パッドがアタッチされているかどうかを判定
	*/
	//------------------------------------------------------------------------------
	public bool PadAttached()
	{
		// Raw presence as of the last frame. It can flicker with the device list, unlike
		// isConnected, which only changes after the debounce in update_pad_active_status.
		return PadCount() > 0;
	}
	
	//------------------------------------------------------------------------------
	/*! \note パッド接続状態が確定したらtrue
	*/
	public bool isConnected { get { return b_detected_pad; } }

	//------------------------------------------------------------------------------
	/*! \brief パッド入力更新
	*/
	void Update()
	{
		// 前回状態を更新
		for( int i = 0; i < mMAXCONTROLLERS; i++ ) {
			// Must run before the readers overwrite mPadData, because every isPressed and
			// isReleased overload compares this frame's packet with the one saved here. If this
			// ran after the reads, the current and previous states would match and every edge
			// check would return false.
			mPadDataOld[ i ] = mPadData[ i ].Copy();
		}

		// パッド名から現在のパッド接続数を更新
		mPadName = Input.GetJoystickNames();
		// The number of names Unity reports, clamped next to the array size. With mMAXCONTROLLERS
		// at 1, two attached pads still give a count of 1, and only the first is polled and
		// queried.
		mActivePadCount = mPadName.Length;
		mActivePadCount = Math.Min( mActivePadCount, mMAXCONTROLLERS );

		// ボタン割付
		typePad typeOld = curTypePad;
		// In each iteration the first matching entry wins. The reader it calls also sets
		// curTypePad, so with several active pads the type reflects the last pad read.
		for( int i = 0; i < mActivePadCount; ++i ) {
			// パッドの割付を行う(パッド名の部分一致検索で対応パッドを決定)
			if( mPadName[ i ].Contains( mPADS[ 0 ] ) ) {
				// A name containing mPADS[0] sets typePad.NVIDIA. That type enables the analog
				// trigger slots 18 and 19 and the symbol labels.
				readSHIELDPAD( i );
			}
			else if( mPadName[ i ].Contains( mPADS[ 1 ] ) ) {
				// Entries 1 to 3 share one layout: right stick on the 4th and 5th axes, d-pad on
				// the 6th and 7th, triggers on the 9th and 10th.
				readXBOX360( i );
			}
			else if( mPadName[ i ].Contains( mPADS[ 2 ] ) ) {
				readXBOX360( i );
			}
			else if( mPadName[ i ].Contains( mPADS[ 3 ] ) ) {
				readXBOX360( i );
			}
			else if( mPadName[ i ].Contains( mPADS[ 4 ] ) ) {
				// The only reader that takes L2 and R2 as digital buttons 6 and 7 rather than from
				// trigger axes.
				readBroadcomSmacon( i );
			}
			else if( mPadName[ i ].Contains( mPADS[ 5 ] ) ) {
				readSHIELDPAD( i );
			}
			else if( mPadName[ i ].Contains( mPADS[ 6 ] ) ) {
				// Entries 6 and 8 share the standalone layout, which numbers face buttons 12 to 15
				// and reads the d-pad as buttons.
				readiOSExtendStandAlone( i );
			}else if( mPadName[ i ].Contains( mPADS[ 7 ] ) ) {
				// Entry 7 uses the basic layout, which reads no right stick and no L2 or R2.
				readiOSBasicBuiltin( i );
			}else if( mPadName[ i ].Contains( mPADS[ 8 ] ) ) {
				readiOSExtendStandAlone( i );
			}
			else {
				// A name matching none of the tested entries is still read, using the same layout
				// as entry 0, so unknown pads get typePad.NVIDIA and its button table.
				readSHIELDPAD( i );
			}
			// Runs after the reader so that stick and trigger values below the dead zone are
			// already zero when any query or isDownAnyButton sees them.
			filterAnalogs( i );
		}

		// Feeds raw presence each frame. The debounced flag behind isConnected flips only after
		// the threshold, and pad_connect_changed_action runs only on the frame it flips.
		if( update_pad_active_status( mActivePadCount > 0 ) ) {
			pad_connect_changed_action();
		}

		// 無接続はinvalid
		if( mActivePadCount <= 0 ) { curTypePad = typePad.invalid; }

		// ------------------------------
		// パッド種別が切り替った場合は
		// ボタン割付設定が再読込される
		// ------------------------------
		if( typeOld != curTypePad ) {
			// typeOld was captured before the readers ran, so the table is rebuilt only on the
			// frame the type changes: for example invalid to XBOX_360_Win when a pad is first
			// read, or back to invalid when the last pad goes. Until the first change, the table
			// holds the array's default values rather than -1 markers.
			update_ctrl_buttons();
		}
		// ------------------------------

		// ボタンの更新(PlayerControllerを使用しているので、この処理は重要です。)
		update_pad_buttons();
	}

	//--------------------------------------------------------------------------
	/*! \brief Game pad Buttonの更新
	*/
	//--------------------------------------------------------------------------
	void update_pad_buttons()
	{
		// ボタンの更新(PlayerControllerを使用しているので、この処理は重要です。)
		int button_index_head = 0;
		// Every slot comes from GetButtonDown on joystick 1, whatever the pad count or type, so an
		// entry is true only on the frame that raw button went down. firstInputButtonID reads the
		// result.
		for( int i = button_index_head; i < a_button_state.Length; ++i )
		{
			// ボタン押下
			a_button_state[ i ] = Input.GetButtonDown( "joystick 1 button " + i );
		}

		// アナログトリガー(L2 R2)
		if( isEnableAnalogTrigger ) {
			// For trigger layouts, slots 18 and 19 are overwritten with the aggregate trigger edge
			// (crossing 0.4), replacing raw buttons 18 and 19.
			a_button_state[ ANALOG_BUTTON_L2 ]
				= isPressed( ControllerAnalogTriggers.LEFTTRIGGER );
			a_button_state[ ANALOG_BUTTON_R2 ]
				= isPressed( ControllerAnalogTriggers.RIGHTTRIGGER );
		}
	}

	//----------
	/*! \brief 接続しているパッドのアナログトリガーが有効かどうかを判定する		*/
	bool isEnableAnalogTrigger
	{
		// Only these two types route L2 and R2 through trigger axes. Their readers force leftTop2
		// and rightTop2 to false, so the trigger overloads are the only L2/R2 source for them.
		get { return (curTypePad == typePad.NVIDIA)
				||	(curTypePad == typePad.XBOX_360_Win); }
	}

	//----------
	/*! \brief 現在、入力されているボタン番号を取得する
	*/
	public int firstInputButtonID
	{
		get
		{
			// Returns the lowest slot set this frame, or -1 if none is set. For example, slots 3
			// and 18 both true gives 3.
			int ret = 0;
			foreach( bool b in a_button_state )
			{
				if( b ) { return ret; }
				++ret;
			}
			return -1;
		}
	}

	/*! \brief パッド検出時の時間測定のための敷居値 */
	private const float PAD_DETECT_THRESHOLD = 0.5f;

	/*! \brief パッド接続確定までにコネクトしていた時間			*/
	private float pad_detect_sec = 0.0f;
	/*! \brief パッド確定までにロストしていた時間				*/
	private float pad_missed_sec = 0.0f;

	//----------
	/*! \brief パッド接続の確定状態						*/
	bool b_detected_pad = false;
	/*! \brief 直前の接続の確定状態						*/
	bool b_detected_pad_prev = false;

	//----------
	/*! \brief パッドの確定状態更新
	* \param _b_act_now : 今潜在的状態がアクティブか
	* \return bool : 確定状態が切り替った。
	*/
	bool update_pad_active_status( bool _b_act_now )
	{
		// ------------------------------
		// パッドがアクティブであることの確定を行う
		if( _b_act_now ) {
			// While present, time accumulates and the missed timer resets, so a single absent
			// frame restarts the detect count from zero, and the reverse also holds.
			pad_detect_sec += Time.deltaTime;
			pad_missed_sec = 0.0f;
		}else {
			pad_detect_sec = 0.0f;
			pad_missed_sec += Time.deltaTime;
		}

		// The flag turns true once more than 0.5 s of continuous presence has accumulated. At a
		// steady 60 fps that takes 31 frames, because 30 frames sum to exactly 0.5, which is not
		// above the threshold. Between the two thresholds the flag keeps its last value, and the
		// return is true only on the frame it flips.
		b_detected_pad_prev = b_detected_pad;
		// ----------
		if( pad_detect_sec > PAD_DETECT_THRESHOLD ) {
			b_detected_pad = true;
		}else if( pad_missed_sec > PAD_DETECT_THRESHOLD ) {
			b_detected_pad = false;
		}
		// ------------------------------

		// 変化が起こったらTrue
		return !(b_detected_pad_prev == b_detected_pad);
	}

	void pad_connect_changed_action()
	{
	}

	/// <summary>
	/// Rebuilds the raw slot to logical button table for curTypePad. The reset loop runs first, so
	/// every slot a layout leaves out holds the -1 marker that ButtonID2Controller rejects, and
	/// invalid leaves all slots at -1.
	/// </summary>
	void update_ctrl_buttons()
	{
		// 無い
		for( int i = 0; i < a_ctrl_buttons.Length; ++i ) {
			a_ctrl_buttons[ i ] = (ControllerButtons)(-1);
		}

		switch( curTypePad )
		{
		case typePad.invalid:
			break;
		case typePad.NVIDIA:
		case typePad.Wireless_F710:
			// Raw buttons 6 and 7 stay unassigned here, and L2 and R2 sit in slots 18 and 19
			// because this layout takes them from trigger axes.
			a_ctrl_buttons[  0 ] = ControllerButtons.BUTA;
			a_ctrl_buttons[  1 ] = ControllerButtons.BUTB;
			a_ctrl_buttons[  2 ] = ControllerButtons.BUTX;
			a_ctrl_buttons[  3 ] = ControllerButtons.BUTY;
			a_ctrl_buttons[  4 ] = ControllerButtons.LEFTTOP;
			a_ctrl_buttons[  5 ] = ControllerButtons.RIGHTTOP;
			a_ctrl_buttons[  8 ] = ControllerButtons.LAS_BUTTON;
			a_ctrl_buttons[  9 ] = ControllerButtons.RAS_BUTTON;
			a_ctrl_buttons[ 10 ] = ControllerButtons.PAUSE;
			a_ctrl_buttons[ ANALOG_BUTTON_L2 ] = ControllerButtons.LEFTTOP2;
			a_ctrl_buttons[ ANALOG_BUTTON_R2 ] = ControllerButtons.RIGHTTOP2;
			break;
		case typePad.Broadcom_Bluetooth_HID:
			// This layout has no trigger axes, so L2 and R2 are the raw buttons 6 and 7 that
			// readBroadcomSmacon reads, and no stick buttons are placed.
			a_ctrl_buttons[ 0 ] = ControllerButtons.BUTA;
			a_ctrl_buttons[ 1 ] = ControllerButtons.BUTB;
			a_ctrl_buttons[ 2 ] = ControllerButtons.BUTX;
			a_ctrl_buttons[ 3 ] = ControllerButtons.BUTY;
			a_ctrl_buttons[ 4 ] = ControllerButtons.LEFTTOP;
			a_ctrl_buttons[ 5 ] = ControllerButtons.RIGHTTOP;

			a_ctrl_buttons[ 6 ] = ControllerButtons.LEFTTOP2;
			a_ctrl_buttons[ 7 ] = ControllerButtons.RIGHTTOP2;

			a_ctrl_buttons[ 10 ] = ControllerButtons.PAUSE;
			break;
		case typePad.XBOX_360_Win:
		case typePad.Afterglow_Xbox_360:
			// Pause is raw button 7 here but raw button 10 in the layout above, matching what
			// readXBOX360 and readSHIELDPAD read.
			a_ctrl_buttons[ 0 ] = ControllerButtons.BUTA;
			a_ctrl_buttons[ 1 ] = ControllerButtons.BUTB;
			a_ctrl_buttons[ 2 ] = ControllerButtons.BUTX;
			a_ctrl_buttons[ 3 ] = ControllerButtons.BUTY;
			a_ctrl_buttons[ 4 ] = ControllerButtons.LEFTTOP;
			a_ctrl_buttons[ 5 ] = ControllerButtons.RIGHTTOP;

			a_ctrl_buttons[ 7 ] = ControllerButtons.PAUSE;
			a_ctrl_buttons[ 8 ] = ControllerButtons.LAS_BUTTON;
			a_ctrl_buttons[ 9 ] = ControllerButtons.RAS_BUTTON;

			a_ctrl_buttons[ ANALOG_BUTTON_L2 ] = ControllerButtons.LEFTTOP2;
			a_ctrl_buttons[ ANALOG_BUTTON_R2 ] = ControllerButtons.RIGHTTOP2;
			break;
		case typePad.iOS_Extend_StandAlone:
			// Mirrors readiOSExtendStandAlone: face buttons 12 to 15, shoulders 8 and 9, L2 and R2
			// on 10 and 11. The d-pad and pause buttons are not placed in the table.
			a_ctrl_buttons[ 14 ] = ControllerButtons.BUTA;
			a_ctrl_buttons[ 13 ] = ControllerButtons.BUTB;
			a_ctrl_buttons[ 15 ] = ControllerButtons.BUTX;
			a_ctrl_buttons[ 12 ] = ControllerButtons.BUTY;
			a_ctrl_buttons[ 8 ] = ControllerButtons.LEFTTOP;
			a_ctrl_buttons[ 9 ] = ControllerButtons.RIGHTTOP;
			a_ctrl_buttons[ 10 ] = ControllerButtons.LEFTTOP2;
			a_ctrl_buttons[ 11 ] = ControllerButtons.RIGHTTOP2;
			break;
		case typePad.iOS_Basic_Builtin:
		case typePad.iOS_Extend_Builtin:
			// Same face and shoulder slots as the standalone layout but without L2 and R2,
			// matching readiOSBasicBuiltin.
			a_ctrl_buttons[ 14 ] = ControllerButtons.BUTA;
			a_ctrl_buttons[ 13 ] = ControllerButtons.BUTB;
			a_ctrl_buttons[ 15 ] = ControllerButtons.BUTX;
			a_ctrl_buttons[ 12 ] = ControllerButtons.BUTY;
			a_ctrl_buttons[ 8 ] = ControllerButtons.LEFTTOP;
			a_ctrl_buttons[ 9 ] = ControllerButtons.RIGHTTOP;
			break;
		}
	}

	//--------------------------------------------------------------------------
	/*! \brief ボタンIDをシンボル文字列に変換します。
	 * \param _button : ボタン番号(0 origin)
	 * \sa http://docs.unity3d.com/Documentation/Manual/Input.html
	*/
	//--------------------------------------------------------------------------
	public string ButtonID2SymbolString( int _button )
	{
		// An id outside the table returns one fixed string from the table instead of a number.
		if( _button < 0 || a_ctrl_buttons.Length <= _button ) { return StringTable.GetStringTable( StringTable.TableData.PadConfigUI36 ); }
		ControllerButtons ctrlBtn = (ControllerButtons)(-1);
		ControllerAnalogTriggers ctrlTrig = (ControllerAnalogTriggers)(-1);
		// An unassigned slot returns the numbered text with the 1-based button number; for
		// example, id 6 under the XBOX_360_Win layout formats 7.
		if( !ButtonID2Controller( _button, out ctrlBtn, out ctrlTrig ) ) { return string.Format(StringTable.GetStringTable( StringTable.TableData.PadConfigUI20 ),_button+1); }

		string str_return = string.Empty;
		// Builds the label map on first use, so the first call to this method fetches all eight
		// strings.
		init_symbol_map();
		// Only the listed types look up symbols. Every other type, and any button absent from the
		// map (pause and stick buttons), falls through to the numbered text below.
		switch( curTypePad )
		{
		case typePad.iOS_Extend_StandAlone:
		case typePad.iOS_Basic_Builtin:
		case typePad.iOS_Extend_Builtin:
			if( symbolMap == null ) { return string.Format( StringTable.GetStringTable( StringTable.TableData.PadConfigUI20 ), _button + 1 ); }
			if( symbolMap.TryGetValue( ctrlBtn, out str_return ) ) { return str_return; }
			break;
		case typePad.NVIDIA:
		case typePad.XBOX_360_Win:
		case typePad.Broadcom_Bluetooth_HID:
			if( symbolMap == null ) { return string.Format( StringTable.GetStringTable( StringTable.TableData.PadConfigUI20 ), _button + 1 ); }
			if( symbolMap.TryGetValue( ctrlBtn, out str_return ) ) { return str_return; }
			break;
		}
		return string.Format( StringTable.GetStringTable( StringTable.TableData.PadConfigUI20 ), _button + 1 );
	}

	/// <summary>
	/// Lazy cache keyed by the eight face, shoulder and L2/R2 buttons. It stays null until the
	/// first ButtonID2SymbolString call, and each label string is fetched once and kept.
	/// </summary>
	CompactDictionary<ControllerButtons,string> symbolMap = null;

	void init_symbol_map()
	{
		// The early return keeps Add from being called a second time with the same keys.
		if( symbolMap != null ) { return; }
		symbolMap = new CompactDictionary<ControllerButtons, string>();
		symbolMap.Add( ControllerButtons.BUTA, StringTable.GetStringTable( StringTable.TableData.PadConfigUI28 ) );
		symbolMap.Add( ControllerButtons.BUTB, StringTable.GetStringTable( StringTable.TableData.PadConfigUI29 ) );
		symbolMap.Add( ControllerButtons.BUTX, StringTable.GetStringTable( StringTable.TableData.PadConfigUI26 ) );
		symbolMap.Add( ControllerButtons.BUTY, StringTable.GetStringTable( StringTable.TableData.PadConfigUI27 ) );
		symbolMap.Add( ControllerButtons.LEFTTOP, StringTable.GetStringTable( StringTable.TableData.PadConfigUI30 ) );
		symbolMap.Add( ControllerButtons.RIGHTTOP, StringTable.GetStringTable( StringTable.TableData.PadConfigUI31 ) );
		symbolMap.Add( ControllerButtons.LEFTTOP2, StringTable.GetStringTable( StringTable.TableData.PadConfigUI32 ) );
		symbolMap.Add( ControllerButtons.RIGHTTOP2, StringTable.GetStringTable( StringTable.TableData.PadConfigUI33 ) );
	}

	//--------------------------------------------------------------------------
	/*! \brief 入力状態をフィルタリングして処理をします。
	*/
	//--------------------------------------------------------------------------
	void filterAnalogs( int id )
	{
		// Values whose magnitude is below 0.2 become 0; larger values pass unscaled. For example,
		// 0.15 becomes 0 and -0.25 stays -0.25. The stick direction checks test only the sign, so
		// without this step any resting drift would read as held.
		float threshold = 0.2f;
		if( Mathf.Abs( mPadData[ id ].leftStickX ) < threshold ) { mPadData[ id ].leftStickX = 0; }
		if( Mathf.Abs( mPadData[ id ].leftStickY ) < threshold ) { mPadData[ id ].leftStickY = 0; }
		if( Mathf.Abs( mPadData[ id ].rightStickX ) < threshold ) { mPadData[ id ].rightStickX = 0; }
		if( Mathf.Abs( mPadData[ id ].rightStickY ) < threshold ) { mPadData[ id ].rightStickY = 0; }
		if( Mathf.Abs( mPadData[ id ].leftTrigger ) < threshold ) { mPadData[ id ].leftTrigger = 0; }
		if( Mathf.Abs( mPadData[ id ].rightTrigger ) < threshold ) { mPadData[ id ].rightTrigger = 0; }
	}

	//--------------------------------------------------------------------------
	/*! \brief XBOX360パッドの入力を読み込む
	* \param id : パッドID
	*/
	//--------------------------------------------------------------------------
	void readXBOX360( int id )
	{
		// The type is set before reading. str_id is 1-based because the Input names count
		// joysticks from 1 while id counts from 0; for example, id 0 reads "joystick 1 button 2".
		curTypePad = typePad.XBOX_360_Win;
		string str_id = ( id + 1 ).ToString();

		mPadData[ id ].butX = Input.GetButton( "joystick " + str_id + " button 2" );
		mPadData[ id ].butY = Input.GetButton( "joystick " + str_id + " button 3" );
		mPadData[ id ].butA = Input.GetButton( "joystick " + str_id + " button 0" );
		mPadData[ id ].butB = Input.GetButton( "joystick " + str_id + " button 1" );
		mPadData[ id ].leftTop = Input.GetButton( "joystick " + str_id + " button 4" );
		mPadData[ id ].rightTop = Input.GetButton( "joystick " + str_id + " button 5" );
		// L2 and R2 are forced false because this layout takes them from the trigger axes read
		// below.
		mPadData[ id ].leftTop2 = false;
		mPadData[ id ].rightTop2 = false;
		mPadData[ id ].leftAsDown = Input.GetButton( "joystick " + str_id + " button 8" );
		mPadData[ id ].rightAsDown = Input.GetButton( "joystick " + str_id + " button 9" );

		mPadData[ id ].leftStickX = Input.GetAxis( str_id + "_X axis" );
		mPadData[ id ].leftStickY = Input.GetAxis( str_id + "_Y axis" );
		mPadData[ id ].rightStickX = Input.GetAxis( str_id + "_4th axis" );
		mPadData[ id ].rightStickY = Input.GetAxis( str_id + "_5th axis" );

		// 十字キー
		float dpad_x = Input.GetAxis( str_id + "_6th axis" );
		// The d-pad comes from two axes. Here up means a positive 7th axis, the opposite sign from
		// readSHIELDPAD and readBroadcomSmacon.
		mPadData[ id ].left = dpad_x < 0.0f;
		mPadData[ id ].right = dpad_x > 0.0f;
		float dpad_y = Input.GetAxis( str_id + "_7th axis" );
		mPadData[ id ].up = dpad_y > 0.0f;
		mPadData[ id ].down = dpad_y < 0.0f;

		// Raw trigger axes, zeroed below 0.2 by filterAnalogs and treated as pressed above 0.4 by
		// the trigger overloads.
		mPadData[ id ].leftTrigger = Input.GetAxis( str_id + "_9th axis" );
		mPadData[ id ].rightTrigger = Input.GetAxis( str_id + "_10th axis" );
		mPadData[ id ].pause = Input.GetButton( "joystick " + str_id + " button 7" );
	}

	//--------------------------------------------------------------------------
	/*! \brief NVIDIA SHIELDパッドの入力を読み込む
	* \param id : パッドID
	*/
	//--------------------------------------------------------------------------
	void readSHIELDPAD( int id )
	{
		// Same face, shoulder and stick buttons as readXBOX360, but the right stick is on the 3rd
		// and 4th axes, the d-pad on the 5th and 6th (up being negative), the triggers on the 7th
		// and 8th, and pause on button 10.
		curTypePad = typePad.NVIDIA;
		string str_id = ( id + 1 ).ToString();

		mPadData[ id ].butX = Input.GetButton( "joystick " + str_id + " button 2" );
		mPadData[ id ].butY = Input.GetButton( "joystick " + str_id + " button 3" );
		mPadData[ id ].butA = Input.GetButton( "joystick " + str_id + " button 0" );
		mPadData[ id ].butB = Input.GetButton( "joystick " + str_id + " button 1" );
		mPadData[ id ].leftTop = Input.GetButton( "joystick " + str_id + " button 4" );
		mPadData[ id ].rightTop = Input.GetButton( "joystick " + str_id + " button 5" );
		mPadData[ id ].leftTop2 = false;
		mPadData[ id ].rightTop2 = false;
		mPadData[ id ].leftAsDown = Input.GetButton( "joystick " + str_id + " button 8" );
		mPadData[ id ].rightAsDown = Input.GetButton( "joystick " + str_id + " button 9" );

		mPadData[ id ].leftStickX = Input.GetAxis( str_id + "_X axis" );
		mPadData[ id ].leftStickY = Input.GetAxis( str_id + "_Y axis" );
		mPadData[ id ].rightStickX = Input.GetAxis( str_id + "_3rd axis" );
		mPadData[ id ].rightStickY = Input.GetAxis( str_id + "_4th axis" );

		// 十字キー
		float dpad_x = Input.GetAxis( str_id + "_5th axis" );
		mPadData[ id ].left = dpad_x < 0.0f;
		mPadData[ id ].right = dpad_x > 0.0f;
		float dpad_y = Input.GetAxis( str_id + "_6th axis" );
		// A negative 6th axis counts as up in this layout.
		mPadData[ id ].up = dpad_y < 0.0f;
		mPadData[ id ].down = dpad_y > 0.0f;

		mPadData[ id ].leftTrigger = Input.GetAxis( str_id + "_7th axis" );
		mPadData[ id ].rightTrigger = Input.GetAxis( str_id + "_8th axis" );
		mPadData[ id ].pause = Input.GetButton( "joystick " + str_id + " button 10" );
	}

	//--------------------------------------------------------------------------
	/*! \brief Broadcom Bluetooth HIDパッドの入力を読み込む
	* \param _id : パッドID
	*/
	//--------------------------------------------------------------------------
	void readBroadcomSmacon( int _id )
	{
		// L2 and R2 are digital buttons 6 and 7, and stick buttons are forced false. No trigger
		// axis is read, so leftTrigger and rightTrigger keep whatever the packet last held.
		curTypePad = typePad.Broadcom_Bluetooth_HID;
		string str_id = ( _id + 1 ).ToString();

		mPadData[ _id ].butX = Input.GetButton( "joystick " + str_id + " button 2" );
		mPadData[ _id ].butY = Input.GetButton( "joystick " + str_id + " button 3" );
		mPadData[ _id ].butA = Input.GetButton( "joystick " + str_id + " button 0" );
		mPadData[ _id ].butB = Input.GetButton( "joystick " + str_id + " button 1" );
		mPadData[ _id ].leftTop = Input.GetButton( "joystick " + str_id + " button 4" );
		mPadData[ _id ].rightTop = Input.GetButton( "joystick " + str_id + " button 5" );
		mPadData[ _id ].leftTop2 = Input.GetButton( "joystick " + str_id + " button 6" );
		mPadData[ _id ].rightTop2 = Input.GetButton( "joystick " + str_id + " button 7" );
		mPadData[ _id ].leftAsDown = false;
		mPadData[ _id ].rightAsDown = false;

		mPadData[ _id ].leftStickX = Input.GetAxis( str_id + "_X axis" );
		mPadData[ _id ].leftStickY = Input.GetAxis( str_id + "_Y axis" );
		mPadData[ _id ].rightStickX = Input.GetAxis( str_id + "_3rd axis" );
		mPadData[ _id ].rightStickY = Input.GetAxis( str_id + "_4th axis" );

		// 十字キー
		float dpad_x = Input.GetAxis( str_id + "_5th axis" );
		mPadData[ _id ].left = dpad_x < 0.0f;
		mPadData[ _id ].right = dpad_x > 0.0f;
		float dpad_y = Input.GetAxis( str_id + "_6th axis" );
		mPadData[ _id ].up = dpad_y < 0.0f;
		mPadData[ _id ].down = dpad_y > 0.0f;

		mPadData[ _id ].pause = Input.GetButton( "joystick " + str_id + " button 10" );
	}

	//--------------------------------------------------------------------------
	/*! \brief iOS拡張(スタンドアロン)パッドの入力を読み込む
	* \param id : パッドID
	*/
	//--------------------------------------------------------------------------
	void readiOSExtendStandAlone( int id )
	{
		// Face buttons are 12 to 15, shoulders 8 to 11, the d-pad is read from buttons 4 to 7, and
		// pause is button 0; stick buttons are forced false.
		curTypePad = typePad.iOS_Extend_StandAlone;
		string str_id = ( id + 1 ).ToString();

		mPadData[ id ].butX = Input.GetButton( "joystick " + str_id + " button 15" );
		mPadData[ id ].butY = Input.GetButton( "joystick " + str_id + " button 12" );
		mPadData[ id ].butA = Input.GetButton( "joystick " + str_id + " button 14" );
		mPadData[ id ].butB = Input.GetButton( "joystick " + str_id + " button 13" );
		mPadData[ id ].leftTop = Input.GetButton( "joystick " + str_id + " button 8" );
		mPadData[ id ].rightTop = Input.GetButton( "joystick " + str_id + " button 9" );
		mPadData[ id ].leftTop2 = Input.GetButton( "joystick " + str_id + " button 10" );
		mPadData[ id ].rightTop2 = Input.GetButton( "joystick " + str_id + " button 11" );
		mPadData[ id ].leftAsDown = false;
		mPadData[ id ].rightAsDown = false;

		mPadData[ id ].leftStickX = Input.GetAxis( str_id + "_X axis" );
		mPadData[ id ].leftStickY = Input.GetAxis( str_id + "_Y axis" );
		mPadData[ id ].rightStickX = Input.GetAxis( str_id + "_3rd axis" );
		mPadData[ id ].rightStickY = Input.GetAxis( str_id + "_4th axis" );

		// 十字キー
		mPadData[ id ].left = Input.GetButton( "joystick " + str_id + " button 7" );
		mPadData[ id ].right = Input.GetButton( "joystick " + str_id + " button 5" );
		mPadData[ id ].up = Input.GetButton( "joystick " + str_id + " button 4" );
		mPadData[ id ].down = Input.GetButton( "joystick " + str_id + " button 6" );

		mPadData[ id ].pause = Input.GetButton( "joystick " + str_id + " button 0" );
	}

	//--------------------------------------------------------------------------
	/*! \brief iOS標準(内蔵)パッドの入力を読み込む
	* \param id : パッドID
	*/
	//--------------------------------------------------------------------------
	void readiOSBasicBuiltin( int id )
	{
		// No L2 or R2 and no right stick axes are read. The right stick and trigger fields keep
		// whatever the packet last held.
		curTypePad = typePad.iOS_Basic_Builtin;
		string str_id = ( id + 1 ).ToString();

		mPadData[ id ].butX = Input.GetButton( "joystick " + str_id + " button 15" );
		mPadData[ id ].butY = Input.GetButton( "joystick " + str_id + " button 12" );
		mPadData[ id ].butA = Input.GetButton( "joystick " + str_id + " button 14" );
		mPadData[ id ].butB = Input.GetButton( "joystick " + str_id + " button 13" );
		mPadData[ id ].leftTop = Input.GetButton( "joystick " + str_id + " button 8" );
		mPadData[ id ].rightTop = Input.GetButton( "joystick " + str_id + " button 9" );
		mPadData[ id ].leftTop2 = false;
		mPadData[ id ].rightTop2 = false;
		mPadData[ id ].leftAsDown = false;
		mPadData[ id ].rightAsDown = false;

		mPadData[ id ].leftStickX = Input.GetAxis( str_id + "_X axis" );
		mPadData[ id ].leftStickY = Input.GetAxis( str_id + "_Y axis" );

		// 十字キー
		mPadData[ id ].left = Input.GetButton( "joystick " + str_id + " button 7" );
		mPadData[ id ].right = Input.GetButton( "joystick " + str_id + " button 5" );
		mPadData[ id ].up = Input.GetButton( "joystick " + str_id + " button 4" );
		mPadData[ id ].down = Input.GetButton( "joystick " + str_id + " button 6" );

		mPadData[ id ].pause = Input.GetButton( "joystick " + str_id + " button 0" );
	}

	//------------------------------------------------------------------------------
	/*! \brief ボタンの入力状態をPCにデバッグ出力する
	*/
	//------------------------------------------------------------------------------
	string DebugPadData( int id )
	{
		// Builds a two-line text dump through the logical queries, so it shows values after layout
		// mapping and the dead zone.
		string str = " ";

		str += "X:" + ( isDown( id, ControllerButtons.BUTX ) ? "1" : "0" );
		str += " Y:" + ( isDown( id, ControllerButtons.BUTY ) ? "1" : "0" );
		str += " A:" + ( isDown( id, ControllerButtons.BUTA ) ? "1" : "0" );
		str += " B:" + ( isDown( id, ControllerButtons.BUTB ) ? "1" : "0" );
		str += " L: " + ( isDown( id, ControllerButtons.LEFT ) ? "1" : "0" );
		str += " R:" + ( isDown( id, ControllerButtons.RIGHT ) ? "1" : "0" );
		str += " U:" + ( isDown( id, ControllerButtons.UP ) ? "1" : "0" );
		str += " D:" + ( isDown( id, ControllerButtons.DOWN ) ? "1" : "0" );
		str += " LT:" + ( isDown( id, ControllerButtons.LEFTTOP ) ? "1" : "0" );
		str += " RT:" + ( isDown( id, ControllerButtons.RIGHTTOP ) ? "1" : "0" );
		str += " L2:" + ( isDown( id, ControllerButtons.LEFTTOP2 ) ? "1" : "0" );
		str += " R2:" + ( isDown( id, ControllerButtons.RIGHTTOP2 ) ? "1" : "0" );
		str += " LAS:" + ( isDown( id, ControllerButtons.LAS_BUTTON ) ? "1" : "0" );
		str += " RAS:" + ( isDown( id, ControllerButtons.RAS_BUTTON ) ? "1" : "0" );
		str += " Pause:" + ( isDown( id, ControllerButtons.PAUSE ) ? "1" : "0" );
		str += "\n";

		str += "LX:" + getAnalog( id, ControllerAnalogs.LEFTX ).ToString();
		str += " LY:" + getAnalog( id, ControllerAnalogs.LEFTY ).ToString();
		str += " RX:" + getAnalog( id, ControllerAnalogs.RIGHTX ).ToString();
		str += " RY:" + getAnalog( id, ControllerAnalogs.RIGHTY ).ToString();

		str += " LTRIG:" + getAnalog( id, ControllerAnalogs.LEFTTRIGGER ).ToString();
		str += " RTRIG:" + getAnalog( id, ControllerAnalogs.RIGHTTRIGGER ).ToString();
		str += "\n\n";

		return str;
	}

	string DebugPadUnknown( int id )
	{
		// Reads raw button numbers 0 to 19 and the named axes directly rather than through a
		// packet. It shows what a pad sends regardless of which layout was chosen.
		string str_id = ( id + 1 ).ToString();
		string str = " ";

		str += " but0:" + ( Input.GetButton( "joystick " + str_id + " button 0" ) ? "1" : "0" );
		str += " but1:" + ( Input.GetButton( "joystick " + str_id + " button 1" ) ? "1" : "0" );
		str += " but2:" + ( Input.GetButton( "joystick " + str_id + " button 2" ) ? "1" : "0" );
		str += " but3:" + ( Input.GetButton( "joystick " + str_id + " button 3" ) ? "1" : "0" );

		str += " but4:" + ( Input.GetButton( "joystick " + str_id + " button 4" ) ? "1" : "0" );
		str += " but5:" + ( Input.GetButton( "joystick " + str_id + " button 5" ) ? "1" : "0" );
		str += " but6:" + ( Input.GetButton( "joystick " + str_id + " button 6" ) ? "1" : "0" );
		str += " but7:" + ( Input.GetButton( "joystick " + str_id + " button 7" ) ? "1" : "0" );

		str += " but8:" + ( Input.GetButton( "joystick " + str_id + " button 8" ) ? "1" : "0" );
		str += " but9:" + ( Input.GetButton( "joystick " + str_id + " button 9" ) ? "1" : "0" );
		str += " but10:" + ( Input.GetButton( "joystick " + str_id + " button 10" ) ? "1" : "0" );
		str += " but11:" + ( Input.GetButton( "joystick " + str_id + " button 11" ) ? "1" : "0" ); 

		str += " but12:" + ( Input.GetButton( "joystick " + str_id + " button 12" ) ? "1" : "0" ); 
		str += " but13:" + ( Input.GetButton( "joystick " + str_id + " button 13" ) ? "1" : "0" ); 
		str += " but14:" + ( Input.GetButton( "joystick " + str_id + " button 14" ) ? "1" : "0" ); 
		str += " but15:" + ( Input.GetButton( "joystick " + str_id + " button 15" ) ? "1" : "0" ); 

		str += " but16:" + ( Input.GetButton( "joystick " + str_id + " button 16" ) ? "1" : "0" ); 
		str += " but17:" + ( Input.GetButton( "joystick " + str_id + " button 17" ) ? "1" : "0" ); 
		str += " but18:" + ( Input.GetButton( "joystick " + str_id + " button 18" ) ? "1" : "0" ); 
		str += " but19:" + ( Input.GetButton( "joystick " + str_id + " button 19" ) ? "1" : "0" );
		str += "\n";

		str += " X axis:" + Input.GetAxis( str_id + "_X axis" );
		str += " Y axis:" + Input.GetAxis( str_id + "_Y axis" );
		str += " 3rd axis:" + Input.GetAxis( str_id + "_3rd axis" );
		str += " 4th axis:" + Input.GetAxis( str_id + "_4th axis" );

		str += " 5th axis:" + Input.GetAxis( str_id + "_5th axis" );
		str += " 6th axis:" + Input.GetAxis( str_id + "_6th axis" );
		str += " 7th axis:" + Input.GetAxis( str_id + "_7th axis" );
		str += " 8th axis:" + Input.GetAxis( str_id + "_8th axis" );
		str += " 9th axis:" + Input.GetAxis( str_id + "_9th axis" );
		str += "10th axis:" + Input.GetAxis( str_id + "_10th axis" );
		str += "\n\n";

		return str;
	}

	//--------------------------------------------------------------------------
	/*! \brief ボタン押下
	* \param id : パッドID
	* \param _b : パッドボタン
	*/
	//--------------------------------------------------------------------------
	public bool isDown( int id, ControllerButtons b )
	{
		// Held state from this frame's packet. id must be below mMAXCONTROLLERS, and a button
		// outside the switch returns false.
		switch( b )
		{
		case ControllerButtons.LAS_BUTTON:
			return mPadData[ id ].leftAsDown;
		case ControllerButtons.RAS_BUTTON:
			return mPadData[ id ].rightAsDown;
		case ControllerButtons.BUTX:
			return mPadData[ id ].butX;
		case ControllerButtons.BUTY:
			return mPadData[ id ].butY;
		case ControllerButtons.BUTA:
			return mPadData[ id ].butA;
		case ControllerButtons.BUTB:
			return mPadData[ id ].butB;
		case ControllerButtons.UP:
			return mPadData[ id ].up;
		case ControllerButtons.DOWN:
			return mPadData[ id ].down;
		case ControllerButtons.LEFT:
			return mPadData[ id ].left;
		case ControllerButtons.RIGHT:
			return mPadData[ id ].right;
		case ControllerButtons.LEFTTOP:
			return mPadData[ id ].leftTop;
		case ControllerButtons.RIGHTTOP:
			return mPadData[ id ].rightTop;
		case ControllerButtons.LEFTTOP2:
			return mPadData[ id ].leftTop2;
		case ControllerButtons.RIGHTTOP2:
			return mPadData[ id ].rightTop2;
		case ControllerButtons.PAUSE:
			return mPadData[ id ].pause;
		}

		return false;
	}

	//--------------------------------------------------------------------------
	/*! \brief ボタン押下時１回
	* \param id : パッドID
	* \param _b : パッドボタン
	*/
	//--------------------------------------------------------------------------
	public bool isPressed( int id, ControllerButtons b )
	{
		// Rising edge, true only on the first frame a button is held. For example, previous false
		// and current true gives true; on the next frame both are true, giving false.
		switch( b )
		{
		case ControllerButtons.LAS_BUTTON:
			return ( mPadData[ id ].leftAsDown && !mPadDataOld[ id ].leftAsDown );
		case ControllerButtons.RAS_BUTTON:
			return ( mPadData[ id ].rightAsDown && !mPadDataOld[ id ].rightAsDown );
		case ControllerButtons.BUTX:
			return ( mPadData[ id ].butX && !mPadDataOld[ id ].butX );
		case ControllerButtons.BUTY:
			return ( mPadData[ id ].butY && !mPadDataOld[ id ].butY );
		case ControllerButtons.BUTA:
			return ( mPadData[ id ].butA && !mPadDataOld[ id ].butA );
		case ControllerButtons.BUTB:
			return ( mPadData[ id ].butB && !mPadDataOld[ id ].butB );
		case ControllerButtons.UP:
			return ( mPadData[ id ].up && !mPadDataOld[ id ].up ) ? true : false;
		case ControllerButtons.DOWN:
			return ( mPadData[ id ].down && !mPadDataOld[ id ].down );
		case ControllerButtons.LEFT:
			return ( mPadData[ id ].left && !mPadDataOld[ id ].left ) ? true : false;
		case ControllerButtons.RIGHT:
			return ( mPadData[ id ].right && !mPadDataOld[ id ].right );
		case ControllerButtons.LEFTTOP:
			return ( mPadData[ id ].leftTop && !mPadDataOld[ id ].leftTop );
		case ControllerButtons.RIGHTTOP:
			return ( mPadData[ id ].rightTop && !mPadDataOld[ id ].rightTop );
		case ControllerButtons.LEFTTOP2:
			return ( mPadData[ id ].leftTop2 && !mPadDataOld[ id ].leftTop2 );
		case ControllerButtons.RIGHTTOP2:
			return ( mPadData[ id ].rightTop2 && !mPadDataOld[ id ].rightTop2 );
		case ControllerButtons.PAUSE:
			return ( mPadData[ id ].pause && !mPadDataOld[ id ].pause );
		}

		return false;
	}

	//--------------------------------------------------------------------------
	/*! \brief ボタンを離したとき
	* \param id : パッドID
	* \param _b : ゲームパッドボタン
	*/
	//--------------------------------------------------------------------------
	public bool isReleased( int id, ControllerButtons b )
	{
		// Falling edge, true only on the frame after the last held frame. Because the previous
		// state is saved every Update, each edge is reported on exactly one frame.
		switch( b )
		{
		case ControllerButtons.LAS_BUTTON:
			return ( !mPadData[ id ].leftAsDown && mPadDataOld[ id ].leftAsDown );
		case ControllerButtons.RAS_BUTTON:
			return ( !mPadData[ id ].rightAsDown && mPadDataOld[ id ].rightAsDown );
		case ControllerButtons.BUTX:
			return ( !mPadData[ id ].butX && mPadDataOld[ id ].butX );
		case ControllerButtons.BUTY:
			return ( !mPadData[ id ].butY && mPadDataOld[ id ].butY );
		case ControllerButtons.BUTA:
			return ( !mPadData[ id ].butA && mPadDataOld[ id ].butA );
		case ControllerButtons.BUTB:
			return ( !mPadData[ id ].butB && mPadDataOld[ id ].butB );
		case ControllerButtons.UP:
			return ( !mPadData[ id ].up && mPadDataOld[ id ].up ) ? true : false;
		case ControllerButtons.DOWN:
			return ( !mPadData[ id ].down && mPadDataOld[ id ].down );
		case ControllerButtons.LEFT:
			return ( !mPadData[ id ].left && mPadDataOld[ id ].left ) ? true : false;
		case ControllerButtons.RIGHT:
			return ( !mPadData[ id ].right && mPadDataOld[ id ].right );
		case ControllerButtons.LEFTTOP:
			return ( !mPadData[ id ].leftTop && mPadDataOld[ id ].leftTop );
		case ControllerButtons.RIGHTTOP:
			return ( !mPadData[ id ].rightTop && mPadDataOld[ id ].rightTop );
		case ControllerButtons.LEFTTOP2:
			return ( !mPadData[ id ].leftTop2 && mPadDataOld[ id ].leftTop2 );
		case ControllerButtons.RIGHTTOP2:
			return ( !mPadData[ id ].rightTop2 && mPadDataOld[ id ].rightTop2 );
		case ControllerButtons.PAUSE:
			return ( !mPadData[ id ].pause && mPadDataOld[ id ].pause );
		}

		return false;
	}

	//--------------------------------------------------------------------------
	/*! \brief アナログ入力値取得
	* \param id : パッドID
	* \param _c : アナログスティック
	*/
	//--------------------------------------------------------------------------
	public float getAnalog( int id, ControllerAnalogs c )
	{
		// Returns the dead-zoned value, so anything with magnitude below 0.2 reads as exactly 0.
		switch( c )
		{
		case ControllerAnalogs.LEFTX:
			return mPadData[ id ].leftStickX;
		case ControllerAnalogs.LEFTY:
			return mPadData[ id ].leftStickY;
		case ControllerAnalogs.RIGHTX:
			return mPadData[ id ].rightStickX;
		case ControllerAnalogs.RIGHTY:
			return mPadData[ id ].rightStickY;
		case ControllerAnalogs.LEFTTRIGGER:
			return mPadData[ id ].leftTrigger;
		case ControllerAnalogs.RIGHTTRIGGER:
			return mPadData[ id ].rightTrigger;
		}

		return 0.0f;
	}

	//------------------------------------------------------------------------------
	/*! \brief ボタン押下
	* \param id : パッドID
	* \param _c : アナログトリガー
	* \sa http://docs.unity3d.com/Documentation/Manual/Input.html
	*/
	//------------------------------------------------------------------------------
	public bool isDown( int id, ControllerAnalogTriggers c )
	{
		switch( c )
		{
		case ControllerAnalogTriggers.LEFTTRIGGER:
			// The 0.4 threshold sits above the 0.2 dead zone, so a trigger at 0.3 passes the
			// filter but is not down.
			return mPadData[ id ].leftTrigger > 0.4f;
		case ControllerAnalogTriggers.RIGHTTRIGGER:
			return mPadData[ id ].rightTrigger > 0.4f;
		}

		return false;
	}

	//------------------------------------------------------------------------------
	/*! \brief ボタン押下時１回
	* \param id : パッドID
	* \param _c : アナログトリガー
	* \sa http://docs.unity3d.com/Documentation/Manual/Input.html
	*/
	//------------------------------------------------------------------------------
	public bool isPressed( int id, ControllerAnalogTriggers c )
	{
		switch( c )
		{
		case ControllerAnalogTriggers.LEFTTRIGGER:
			// The edge is a crossing of 0.4: 0.35 then 0.5 gives true, while 0.5 then 0.6 gives
			// false.
			return ( mPadData[ id ].leftTrigger > 0.4f && !( mPadDataOld[ id ].leftTrigger > 0.4f ) );
		case ControllerAnalogTriggers.RIGHTTRIGGER:
			return ( mPadData[ id ].rightTrigger > 0.4f && !( mPadDataOld[ id ].rightTrigger > 0.4f ) );
		}

		return false;
	}

	//------------------------------------------------------------------------------
	/*! \brief ボタンを離したとき
	* \param id : パッドID
	* \param _c : アナログトリガー
	* \sa http://docs.unity3d.com/Documentation/Manual/Input.html
	*/
	//------------------------------------------------------------------------------
	public bool isReleased( int id, ControllerAnalogTriggers c )
	{
		switch( c )
		{
		case ControllerAnalogTriggers.LEFTTRIGGER:
			return ( !( mPadData[ id ].leftTrigger > 0.4f ) && mPadDataOld[ id ].leftTrigger > 0.4f );
		case ControllerAnalogTriggers.RIGHTTRIGGER:
			return ( !( mPadData[ id ].rightTrigger > 0.4f ) && mPadDataOld[ id ].rightTrigger > 0.4f );
		}

		return false;
	}

	//------------------------------------------------------------------------------
	/*! \brief ボタン押下
	* \param id : パッドID
	* \param _c : アナログスティック
	* \sa http://docs.unity3d.com/Documentation/Manual/Input.html
	*/
	//------------------------------------------------------------------------------
	public bool isDown( int id, ControllerAnalogSticks c )
	{
		switch( c )
		{
		case ControllerAnalogSticks.LAS_UP:
			// Direction is judged by sign after the dead zone, so any deflection past 0.2 counts.
			// Negative Y is up for both sticks.
			return mPadData[ id ].leftStickY < 0.0f;
		case ControllerAnalogSticks.LAS_DOWN:
			return mPadData[ id ].leftStickY > 0.0f;
		case ControllerAnalogSticks.LAS_LEFT:
			return mPadData[ id ].leftStickX < 0.0f;
		case ControllerAnalogSticks.LAS_RIGHT:
			return mPadData[ id ].leftStickX > 0.0f;
		case ControllerAnalogSticks.RAS_UP:
			return mPadData[ id ].rightStickY < 0.0f;
		case ControllerAnalogSticks.RAS_DOWN:
			return mPadData[ id ].rightStickY > 0.0f;
		case ControllerAnalogSticks.RAS_LEFT:
			return mPadData[ id ].rightStickX < 0.0f;
		case ControllerAnalogSticks.RAS_RIGHT:
			return mPadData[ id ].rightStickX > 0.0f;
		}

		return false;
	}

	//------------------------------------------------------------------------------
	/*! \brief ボタン押下時１回
	* \param id : パッドID
	* \param _c : アナログスティック
	*/
	//------------------------------------------------------------------------------
	public bool isPressed( int id, ControllerAnalogSticks c )
	{
		switch( c )
		{
		case ControllerAnalogSticks.LAS_UP:
			// Compares signs between frames. A jump from -0.5 straight to 0.5 reports LAS_DOWN
			// pressed and LAS_UP released on the same frame.
			return ( mPadData[ id ].leftStickY < 0.0f && !( mPadDataOld[ id ].leftStickY < 0.0f ) );
		case ControllerAnalogSticks.LAS_DOWN:
			return ( mPadData[ id ].leftStickY > 0.0f && !( mPadDataOld[ id ].leftStickY > 0.0f ) );
		case ControllerAnalogSticks.LAS_LEFT:
			return ( mPadData[ id ].leftStickX < 0.0f && !( mPadDataOld[ id ].leftStickX < 0.0f ) );
		case ControllerAnalogSticks.LAS_RIGHT:
			return ( mPadData[ id ].leftStickX > 0.0f && !( mPadDataOld[ id ].leftStickX > 0.0f ) );
		case ControllerAnalogSticks.RAS_UP:
			return ( mPadData[ id ].rightStickY < 0.0f && !( mPadDataOld[ id ].rightStickY < 0.0f ) );
		case ControllerAnalogSticks.RAS_DOWN:
			return ( mPadData[ id ].rightStickY > 0.0f && !( mPadDataOld[ id ].rightStickY > 0.0f ) );
		case ControllerAnalogSticks.RAS_LEFT:
			return ( mPadData[ id ].rightStickX < 0.0f && !( mPadDataOld[ id ].rightStickX < 0.0f ) );
		case ControllerAnalogSticks.RAS_RIGHT:
			return ( mPadData[ id ].rightStickX > 0.0f && !( mPadDataOld[ id ].rightStickX > 0.0f ) );
		}

		return false;
	}

	//------------------------------------------------------------------------------
	/*! \brief ボタンを離したとき
	* \param id : パッドID
	* \param _c : アナログスティック
	*/
	//------------------------------------------------------------------------------
	public bool isReleased( int id, ControllerAnalogSticks c )
	{
		switch( c )
		{
		case ControllerAnalogSticks.LAS_UP:
			// Dropping back into the dead zone counts as a release, since filterAnalogs turns the
			// value into 0.
			return ( !( mPadData[ id ].leftStickY < 0.0f ) && mPadDataOld[ id ].leftStickY < 0.0f );
		case ControllerAnalogSticks.LAS_DOWN:
			return ( !( mPadData[ id ].leftStickY > 0.0f ) && mPadDataOld[ id ].leftStickY > 0.0f );
		case ControllerAnalogSticks.LAS_LEFT:
			return ( !( mPadData[ id ].leftStickX < 0.0f ) && mPadDataOld[ id ].leftStickX < 0.0f );
		case ControllerAnalogSticks.LAS_RIGHT:
			return ( !( mPadData[ id ].leftStickX > 0.0f ) && mPadDataOld[ id ].leftStickX > 0.0f );
		case ControllerAnalogSticks.RAS_UP:
			return ( !( mPadData[ id ].rightStickY < 0.0f ) && mPadDataOld[ id ].rightStickY < 0.0f );
		case ControllerAnalogSticks.RAS_DOWN:
			return ( !( mPadData[ id ].rightStickY > 0.0f ) && mPadDataOld[ id ].rightStickY > 0.0f );
		case ControllerAnalogSticks.RAS_LEFT:
			return ( !( mPadData[ id ].rightStickX < 0.0f ) && mPadDataOld[ id ].rightStickX < 0.0f );
		case ControllerAnalogSticks.RAS_RIGHT:
			return ( !( mPadData[ id ].rightStickX > 0.0f ) && mPadDataOld[ id ].rightStickX > 0.0f );
		}

		return false;
	}

	//--------------------------------------------------------------------------
	/*! \brief ボタン押下
	*/
	//--------------------------------------------------------------------------
	public bool isDown( ControllerButtons b )
	{
		// OR over the active pads, stopping at the first match; false when none are attached.
		for( int i = 0; i < mActivePadCount; i++ ) {
			if( isDown( i, b ) ) {
				return true;
			}
		}
		return false;
	}

	//------------------------------------------------------------------------------
	/*! \brief ボタン押下時１回
	*/
	//------------------------------------------------------------------------------
	public bool isPressed( ControllerButtons b )
	{
		for( int i = 0; i < mActivePadCount; i++ ) {
			if( isPressed( i, b ) ) {
				return true;
			}
		}
		return false;
	}

	//------------------------------------------------------------------------------
	/*! \brief ボタンを離したとき
	*/
	//------------------------------------------------------------------------------
	public bool isReleased( ControllerButtons b )
	{
		for( int i = 0; i < mActivePadCount; i++ ) {
			if( isReleased( i, b ) ) {
				return true;
			}
		}
		return false;
	}

	//------------------------------------------------------------------------------
	/*! \brief アナログ入力値取得
	*/
	//------------------------------------------------------------------------------
	public float getAnalog( ControllerAnalogs c )
	{
		// Sums all active pads and clamps the result to [-1, 1]. For example, 0.7 and 0.6 give
		// 1.0, and no active pads gives 0.
		float f = 0.0f;
		for( int i = 0; i < mActivePadCount; i++ ) {
			f += getAnalog( i, c );

		}
		if( f < -1.0f ) { f = -1.0f; }
		if( f > 1.0f ) { f = 1.0f; }
		return f;
	}

	public bool isDown( ControllerAnalogTriggers c )
	{
		// The same any-pad OR as the button overload, using the 0.4 trigger threshold.
		for( int i = 0; i < mActivePadCount; i++ ) {
			if( isDown( i, c ) ) {
				return true;
			}
		}
		return false;
	}

	//------------------------------------------------------------------------------
	/*! \brief ボタン押下時１回
	*/
	//------------------------------------------------------------------------------
	public bool isPressed( ControllerAnalogTriggers c )
	{
		for( int i = 0; i < mActivePadCount; i++ ) {
			if( isPressed( i, c ) ) {
				return true;
			}
		}
		return false;
	}

	//------------------------------------------------------------------------------
	/*! \brief ボタンを離したとき
	*/
	//------------------------------------------------------------------------------
	public bool isReleased( ControllerAnalogTriggers c )
	{
		for( int i = 0; i < mActivePadCount; i++ ) {
			if( isReleased( i, c ) ) {
				return true;
			}
		}
		return false;
	}

	//------------------------------------------------------------------------------
	/*! \brief ボタン押下
	*/
	//------------------------------------------------------------------------------
	public bool isDown( ControllerAnalogSticks c )
	{
		// Any-pad OR of the stick direction checks.
		for( int i = 0; i < mActivePadCount; i++ ) {
			if( isDown( i, c ) ) {
				return true;
			}
		}
		return false;
	}

	//------------------------------------------------------------------------------
	/*! \brief ボタン押下時１回
	*/
	//------------------------------------------------------------------------------
	public bool isPressed( ControllerAnalogSticks c )
	{
		for( int i = 0; i < mActivePadCount; i++ ) {
			if( isPressed( i, c ) ) {
				return true;
			}
		}
		return false;
	}

	//------------------------------------------------------------------------------
	/*! \brief ボタンを離したとき
	*/
	//------------------------------------------------------------------------------
	public bool isReleased( ControllerAnalogSticks c )
	{
		for( int i = 0; i < mActivePadCount; i++ ) {
			if( isReleased( i, c ) ) {
				return true;
			}
		}
		return false;
	}

	//--------------------------------------------------------------------------
	/*! \brief 何らかのボタンが押下されているかを判定する。
	*/
	//--------------------------------------------------------------------------
	public bool isDownAnyButton()
	{
		// Tests every packet field for one pad at a time and stops after the first pad with
		// anything active. Axes count when they are not exactly 0, which relies on the dead zone
		// for resting sticks and triggers.
		bool ret = false;
		for( int pad_no = 0; pad_no < mActivePadCount; ++pad_no ) {
			ret |= !(mPadData[pad_no].leftStickX==0);
			ret |= !(mPadData[pad_no].leftStickY==0);
			ret |= !(mPadData[pad_no].rightStickX==0);
			ret |= !(mPadData[pad_no].rightStickY==0);
			ret |= mPadData[pad_no].leftAsDown;
			ret |= mPadData[pad_no].rightAsDown;
			ret |= mPadData[pad_no].butX;
			ret |= mPadData[pad_no].butY;
			ret |= mPadData[pad_no].butA;
			ret |= mPadData[pad_no].butB;
			ret |= mPadData[pad_no].up;
			ret |= mPadData[pad_no].down;
			ret |= mPadData[pad_no].left;
			ret |= mPadData[pad_no].right;
			ret |= mPadData[pad_no].leftTop;
			ret |= mPadData[pad_no].leftTop2;
			ret |= !(mPadData[pad_no].leftTrigger==0);
			ret |= mPadData[pad_no].rightTop; 
			ret |= mPadData[pad_no].rightTop2; 
			ret |= !(mPadData[pad_no].rightTrigger==0);
			ret |= mPadData[pad_no].pause;
			if( ret ) { break; }
		}
		return ret;
	}

	//--------------------------------------------------------------------------
	/*! \brief いずれかのボタンが押下の解除を判定する。
	 * \sa http://docs.unity3d.com/Documentation/ScriptReference/Input.GetKeyUp.html
	*/
	//--------------------------------------------------------------------------
	public bool isReleasedAnyButton()
	{
		// ORs releases of every input through the any-pad overloads. Every check runs even after
		// one succeeds, and trigger releases use the 0.4 threshold.
		bool ret = false;

		// 左スティック
		ret |= isReleased( ControllerAnalogSticks.LAS_UP );
		ret |= isReleased( ControllerAnalogSticks.LAS_DOWN );
		ret |= isReleased( ControllerAnalogSticks.LAS_LEFT );
		ret |= isReleased( ControllerAnalogSticks.LAS_RIGHT );
		// 右スティック
		ret |= isReleased( ControllerAnalogSticks.RAS_UP );
		ret |= isReleased( ControllerAnalogSticks.RAS_DOWN );
		ret |= isReleased( ControllerAnalogSticks.RAS_LEFT );
		ret |= isReleased( ControllerAnalogSticks.RAS_RIGHT );

		// ボタン
		ret |= isReleased( ControllerButtons.LAS_BUTTON );
		ret |= isReleased( ControllerButtons.RAS_BUTTON );
		ret |= isReleased( ControllerButtons.BUTX );
		ret |= isReleased( ControllerButtons.BUTY );
		ret |= isReleased( ControllerButtons.BUTA );
		ret |= isReleased( ControllerButtons.BUTB );
		ret |= isReleased( ControllerButtons.UP );
		ret |= isReleased( ControllerButtons.DOWN );
		ret |= isReleased( ControllerButtons.LEFT );
		ret |= isReleased( ControllerButtons.RIGHT );
		ret |= isReleased( ControllerButtons.LEFTTOP );
		ret |= isReleased( ControllerButtons.LEFTTOP2 );
		ret |= isReleased( ControllerAnalogTriggers.LEFTTRIGGER );
		ret |= isReleased( ControllerButtons.RIGHTTOP ); 
		ret |= isReleased( ControllerButtons.RIGHTTOP2 ); 
		ret |= isReleased( ControllerAnalogTriggers.RIGHTTRIGGER );
		ret |= isReleased( ControllerButtons.PAUSE );

		return ret;
	}

	/// <summary>
	/// Assigned in Awake; callers need an awake PadController in the scene before using it.
	/// </summary>
	public static PadController inst = null;					// パッドハンドリングクラスのインスタンス
	/// <summary>
	/// Sizes the packet arrays and caps how many named joysticks are polled and queried.
	/// </summary>
	static int mMAXCONTROLLERS = 1;								// 接続最大コントローラ数
	static string mVersion = "0.02";

	/// ゲームパッドの種類
	enum typePad
	{
		NVIDIA,
		Wireless_F710,
		XBOX_360_Win,
		Afterglow_Xbox_360,
		Broadcom_Bluetooth_HID,

		MS_XBox360,

		iOS_Extend_StandAlone,
		iOS_Basic_Builtin,
		iOS_Extend_Builtin,

		/// <summary>
		/// The starting type and the type set when no pad is active. Its layout leaves every slot
		/// unassigned, and ButtonID2SymbolString gives it only numbered text.
		/// </summary>
		invalid,
	};

	/*! \brief 最大ボタン数 */
	static readonly int BUTTON_MAX = 20;
	/// <summary>
	/// The top two slots of both a_button_state and a_ctrl_buttons hold L2 and R2 for the trigger
	/// layouts: 18 and 19 with BUTTON_MAX at 20.
	/// </summary>
	static readonly int ANALOG_BUTTON_L2 = BUTTON_MAX - 2;
	static readonly int ANALOG_BUTTON_R2 = BUTTON_MAX - 1;

	/*! \brief 対応パッド名			*/
	string[] mPADS = {
				"NVIDIA Corporation NVIDIA Controller v01"
				,"Controller (Wireless Gamepad F710)"
				,"XBOX 360 For Windows"
				,"Afterglow Gamepad for Xbox 360"
				,"Broadcom Bluetooth HID"
				,"Microsoft X-Box 360 pad"
				,"[extended,wireless] joystick "
				,"[basic,wired] joystick "
				,"[extended,wired] joystick "
				,"PC Game Controller"
			};

	/// <summary>
	/// Refreshed every Update from the joystick names and clamped to mMAXCONTROLLERS. Every any-pad
	/// query loops up to this count.
	/// </summary>
	int mActivePadCount;										// 接続されている生きているパッドの数
	/// <summary>
	/// Current packets written by the readers and then dead-zoned. Every query reads from here.
	/// </summary>
	ControllerPacket[] mPadData;								// ControllerPacket情報
	/// <summary>
	/// Previous frame's packets, saved at the top of Update and compared against mPadData by the
	/// edge checks.
	/// </summary>
	ControllerPacket[] mPadDataOld;								// 前回のControllerPacket情報
	string[] mPadName;											// パッド名
	/// <summary>
	/// Set by whichever reader ran last. A change in this value is what triggers
	/// update_ctrl_buttons.
	/// </summary>
	typePad curTypePad = typePad.invalid;						// 現在接続している入力デバイス
	/// <summary>
	/// Per-slot down edge of joystick 1 for this frame, with slots 18 and 19 replaced by trigger
	/// edges on trigger layouts.
	/// </summary>
	bool[] a_button_state = new bool[BUTTON_MAX];
	/// <summary>
	/// Maps a raw slot number to a logical button, with -1 meaning no button. It is rewritten only
	/// by update_ctrl_buttons.
	/// </summary>
	ControllerButtons[] a_ctrl_buttons = new ControllerButtons[BUTTON_MAX];

	// ボタンのMovePad割当にポーズの設定を反映しなければならないとき
	public System.Action<bool> pauseFilterAction;
};
