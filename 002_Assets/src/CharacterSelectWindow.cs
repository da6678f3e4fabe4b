/*
 * Drives the character select screen. After loading, it asks the server for the account's
 * character list and one avatar packet per character. It turns these into scroll bars for existing
 * characters, empty slots and an optional slot-extension entry, and shows a rotatable 3D preview
 * of the selected character. CreateBar fills the shared list packet and the parallel arrays
 * m_PlayerInfo and m_playerReeincarnationNumArray, and later handlers index all of these by
 * m_NowSelectNo. Click handlers run as coroutines that lock the screen with ButtonOff and unlock
 * it with ButtonOn. Deleting, renaming and slot extension change server data and then rebuild the
 * bars or relabel one in place, and the pad focus links are rebuilt to match.
 */
using Avabel.Context.Config;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// キャラクター選択ウィンドウ操作クラス
/// </summary>
public class CharacterSelectWindow : UiPanelControl
{
	// ログインキャラリスト
	public static ChrListResponsePacket m_ChrListResPacket;

	// キャラ作成数上限
	const int CHAR_LIMIT = 2;

	// 選択無しの選択ID
	const int NON_CHAR_SELECT = 255;

	[SerializeField]
	private GameObject m_DeleteButton;
	[SerializeField]
	private GameObject m_LoginButton;
	/// <summary>
	/// Sprite behind the delete button, and the one below sits behind the login button; alpha 0.5
	/// marks them unavailable and alpha 1.0 marks them usable once a character exists.
	/// </summary>
	[SerializeField]
	private GameObject m_DeleteBack;
	[SerializeField]
	private GameObject m_LoginBack;
	[SerializeField]
	private GameObject m_TitleButton;
	/// <summary>
	/// Owns the bar instances; CreateBar asks it to destroy and re-create them and receives the new
	/// list back through a callback.
	/// </summary>
	[SerializeField]
	private ScrollBarPanel m_ScrollBarPanel;
	[SerializeField]
	private UILabel m_CharaSelTitleLabel;
	[SerializeField]
	private UILabel m_TitleButtonLabel;
	[SerializeField]
	private UILabel m_LoginButtonLabel;
	[SerializeField]
	private UILabel m_DeleteButtonLabel;
	/// <summary>
	/// The parent of this label is the WvW login button itself; code toggles and focuses that
	/// parent object rather than a separate button field.
	/// </summary>
	[SerializeField]
	private UILabel m_WvWLoginButtonLabel;

	/// <summary>
	/// Supplies the m_TextDict strings for labels and dialogs; SetLabelText reads it in Start, so
	/// SetMane has to have been called by then.
	/// </summary>
	CharacterSelectWindowManager m_Mane;				// キャラ選択ウィンドウマネージャ
	/// <summary>
	/// Indexed by the same number as m_PlayerInfo; CreateBar sets each bar's BarNo to its creation
	/// index.
	/// </summary>
	List<CharacterSelectBar> m_BarList;					// キャラ選択画面のバーリスト

	/// <summary>
	/// Decides what a bar click does: select a character, open character creation, or open the
	/// slot-extension purchase dialog.
	/// </summary>
	public enum ChrSelectBarType
	{
		Character = 0,		// キャラクターバー
		NewCreate,			// 新規キャラ作成バー
		Extension,			// キャラ枠拡張
	}

	/// <summary>
	/// Element type of m_PlayerInfo; its info field is written through the array index in CreateBar
	/// and ClickRename.
	/// </summary>
	public struct LoginCharaInfo
	{
		public PlayerInfo info;
	};

	/// <summary>
	/// Upper bound on slots the account can reach; 6 unless the CHARACTER_FRAME_MAX_COUNT constant
	/// overrides it in Awake. Below this bound, one extension bar is added after the slots.
	/// </summary>
	byte m_ChrFrameMaxCnt = 6;

	/// <summary>
	/// Filled by CreateBar from the list packet, then merged with the avatar packets; its length is
	/// the character count and decides which bar indices are character bars.
	/// </summary>
	LoginCharaInfo[] m_PlayerInfo;						// アバターデータ
	/// <summary>
	/// Parallel to m_PlayerInfo; uses the same index.
	/// </summary>
	int[] m_playerReeincarnationNumArray;
	/// <summary>
	/// Same packet object as the static m_ChrListResPacket; this instance copy is read for login,
	/// rename and the rename flag.
	/// </summary>
	ChrListResponsePacket m_ChrResPacket;
	GameObject m_PlayerModel;							// プレイヤーモデル
	GameObject m_CharacterShowSet;						// キャラクターモデル表示セット
	GameObject m_NowLoadingLabel;						// ロード中テキスト
	bool m_isRotateModel;								// プレイヤーモデルを回転させるかどうか
	bool m_isThumbPush;									// サムボタンを押しているか
	bool m_isOtherWindow;								// 他ウィンドウが開かれているか
	/// <summary>
	/// When false, OnBackKey ignores the back key. It is cleared by ButtonOff, during name input,
	/// and while the extension dialog is open.
	/// </summary>
	bool m_isBackKey;
	/// <summary>
	/// Index into m_PlayerInfo, m_BarList and the packet's inCharaInfo, or NON_CHAR_SELECT (255)
	/// when the account has no characters. Before the first CreateBar finishes, it holds the int
	/// default 0.
	/// </summary>
	int m_NowSelectNo;									// 選択中のキャラクター番号

	[SerializeField]
	private GameObject m_RenameButton;
	[SerializeField]
	private UILabel m_RenameButtonLabel;
	[SerializeField]
	private UIInput m_NameInput;						// 入力ボックスオブジェクト
	[SerializeField]
	private GameObject m_InputMessageLabel; 			// 名前入力時のメッセージ
	/// <summary>
	/// Null until OnNameInputSubmit accepts a cleaned, non-empty name; ClickRename does nothing
	/// while it is null or empty.
	/// </summary>
	string renameInputName; 							// 変更後の名前(入力中は保存しない)

	[SerializeField]
	private GameObject m_BanDispObject;					// BAN表示オブジェクト
	[SerializeField]
	private UILabel m_BanInfoLabel;						// 規制情報ラベル

	/// <summary>
	/// Pad and keyboard cursor focus over bars and buttons. It is created in Awake with only the
	/// buttons, since no bars exist yet, and refilled once the bars are made.
	/// </summary>
	UIFocusableComponent m_FocusCom;					// フォーカシング
	List<UIFocusableItemLinkElem> m_FocusLinkList;

	/// <summary>
	/// Today's deletions; fetched only when m_deleteLimit is positive, otherwise it stays 0.
	/// </summary>
	int m_chrDeleteCount;
	/// <summary>
	/// Daily deletion cap from the CharacterDailyDelete constant; it is 0 when absent or
	/// unparsable, which skips the limit dialog in PlayerDeleteTask.
	/// </summary>
	int m_deleteLimit;

	TouchManager m_touchMane;

	/// <summary>
	/// ChrListResPacketのプレイヤー情報に対して、名前を文字列で取得して更新する
	/// </summary>
	static public void UpdateCharacterName(int playerNo, string name)
	{
		// Matches by character number, not array position; an unknown number leaves the packet
		// unchanged.
		int index = Array.FindIndex(m_ChrListResPacket.inCharaInfo, item => item.inCharaNo == playerNo);
		if (index < 0)
		{
			return;
		}

		// Writes into the shared packet, which is the same object CreateBar stored in
		// m_ChrResPacket, so both references see the new name.
		m_ChrListResPacket.inCharaInfo[index].inCharaName = name;
	}

	/// <summary>
	/// ChrListResPacketのプレイヤー情報取得
	/// </summary>
	static public ChrListResponsePacket.LoginCharacterInfo FindCharacter(int playerNo)
	{
		// Returns the default value of the element type when no entry has that number.
		return Array.Find(m_ChrListResPacket.inCharaInfo, item => item.inCharaNo == playerNo);
	}

	/// <summary>
	/// 起動時処理
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		// 初期化
		CommonUtilBase.SetActiveRecursively(m_NameInput.gameObject, false);
		CommonUtilBase.SetActiveRecursively(m_InputMessageLabel, false);
		CommonUtilBase.SetActiveRecursively(m_RenameButton, false);
		// Login and delete stay unclickable until CreateBar finds at least one character.
		m_LoginButton.GetComponent<BoxCollider>().enabled = false;
		m_DeleteButton.GetComponent<BoxCollider>().enabled = false;
		m_WvWLoginButtonLabel.transform.parent.gameObject.SetActive(false);

		// キャラ選択バーリスト生成、初期化
		m_BarList = new List<CharacterSelectBar>();

		// 半透明化
		var color = m_DeleteBack.GetComponent<UISlicedSprite>().color;
		m_DeleteBack.GetComponent<UISlicedSprite>().color = new Color(color.r, color.g, color.b, 0.5f);
		color = m_LoginBack.GetComponent<UISlicedSprite>().color;
		m_LoginBack.GetComponent<UISlicedSprite>().color = new Color(color.r, color.g, color.b, 0.5f);

		// キャラクターセット生成
		m_CharacterShowSet = Instantiate(Resources.Load("ui/CharacterSelectWindow/CharacterSelectModelShow")) as GameObject;
		// The model set is instantiated without a parent, so it lives on until DeleteCharacterObj
		// destroys it.
		m_PlayerModel = m_CharacterShowSet.transform.Find("CharacterModel").gameObject;

		m_isRotateModel = true;

		// ロード中テキスト読み込み
		m_NowLoadingLabel = transform.Find("NowLoadingLabel").gameObject;
		var nowLoadingLabelLabel = m_NowLoadingLabel.GetComponent<UILabel>();
		nowLoadingLabelLabel.text = StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_C_SEL_LOADING);

		// 先にキャラ選択バーを生成して重くさせておく
		// 後でロードする時間を軽減するために
		var dummyBarObj = CommonApiBase.CreateUi("UI Root (2D)", "ui/CharacterSelectWindow/CharacterSelectBar", true);
		DestroyImmediate(dummyBarObj);

		m_isOtherWindow = false;
		m_isBackKey = true;

		// Built from the bar list, which is still empty here; Start calls SetParts again after the
		// bars exist.
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(),
			UIFocusableComponent.OperationMode.Cursor,
			this.gameObject);
		// Submit on a bar moves the cursor to the login button instead of logging in directly;
		// cancel moves the cursor to the title button.
		m_FocusCom.onSubmitKeyAction = (obj) =>
		{
			if (obj != null && obj.name == "CharacterSelectBar")
			{
				m_FocusCom.SelectObject(m_LoginButton);
			}
		};
		m_FocusCom.onCancelKeyAction = () =>
		{
			m_FocusCom.SelectObject(m_TitleButton);
		};
		// Kept inactive until the fade-in in Start has finished.
		m_FocusCom.gameObject.SetActive(false);
		m_FocusLinkList = new List<UIFocusableItemLinkElem>();

		m_BanDispObject.SetActive(false);
		m_BanInfoLabel.text = string.Empty;

		var constElem = GlobalResources.instance.constData.Find(GameConstants.CHARACTER_FRAME_MAX_COUNT);
		if (constElem != null)
		{
			// byte.Parse throws on text that is not a whole number from 0 to 255.
			m_ChrFrameMaxCnt = byte.Parse(constElem.value[0]);
		}
		constElem = GlobalResources.instance.constData.Find("CharacterDailyDelete");
		if (constElem != null)
		{
			// TryParse leaves 0 on failure, which disables the daily-limit path.
			int.TryParse(constElem.value[0], out m_deleteLimit);
		}

		m_touchMane = CommonUtilBase.FindUnityComponent<TouchManager>();
	}

	/// <summary>
	/// Order is all bars, then title, delete, login, and the WvW button's parent; the WvW entry is
	/// included even when it is inactive.
	/// </summary>
	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> objList = new List<GameObject>();
		foreach (var bar in m_BarList)
		{
			objList.Add(bar.gameObject);
		}
		objList.Add(m_TitleButton);
		objList.Add(m_DeleteButton);
		objList.Add(m_LoginButton);
		objList.Add(m_WvWLoginButtonLabel.transform.parent.gameObject);
		return objList;
	}

	private IEnumerator Start()
	{
		// 画面がアスペクトによって導出される画面外に出ないように調整
		{
			var bg = m_NameInput.transform.Find("Background").transform;	// 背景画像

			var marginRight = 10.0f;
			// Shrinks the name box when its right edge would pass half the UI width minus half the
			// margin. Example: width 960, box x 300, background width 400. The edge at 500 exceeds
			// 475, so scale = (480 - 300 - 10) / 200 = 0.85, which is applied to both the box and
			// its message label.
			if ((GameSystemBase.UIRootWidth / 2.0f - marginRight/2.0f) < (m_NameInput.transform.localPosition.x + bg.localScale.x / 2.0f))
			{
				// UIの右側が画面外になる場合は縮小
				var adjustScale = (GameSystemBase.UIRootWidth / 2.0f - m_NameInput.transform.localPosition.x - marginRight) / (bg.localScale.x / 2.0f);
				m_NameInput.transform.localScale *= adjustScale;
				m_InputMessageLabel.transform.localScale *= adjustScale;
			}
		}

		// 文字表示
		SetLabelText();

		// サーバIDが違ったらライン制限解除情報を取ってくる
		if (NetManager.originServerGroupNo != ServerInfo.currentServerInfo.worldNo)
		{
			yield return ChannelSelectWindow.OverWriteCurrentServerInfo(NetManager.originServerGroupNo);
		}

		// 非アクティブ化
		m_NowLoadingLabel.SetActive(false);

		// キャラ選択枠生成
		yield return CreateBar();

		// Rebuilds the focus parts now that bars exist, then puts the cursor on the selected bar
		// unless the account has no characters.
		m_FocusCom.SetParts(GetFocusObjList(), true);
		if (NON_CHAR_SELECT != m_NowSelectNo)
		{
			m_FocusCom.SelectObject(m_BarList[m_NowSelectNo].gameObject, true);
		}
		yield return UGUI.FadeView.instance.FadeInTask(1.5f);

		// Focus is enabled and the links are built only after the fade, so the cursor appears on a
		// finished screen.
		m_FocusCom.gameObject.SetActive(true);

		SetFocusLink();
	}

	/// <summary>
	/// 文字設定
	/// </summary>
	private void SetLabelText()
	{
		// Keys index the manager's m_TextDict; m_Mane must already be set when Start runs.
		m_LoginButtonLabel.text = m_Mane.m_TextDict[16];// ログイン
		m_TitleButtonLabel.text = m_Mane.m_TextDict[13];// タイトルへ
		m_DeleteButtonLabel.text = m_Mane.m_TextDict[4];// キャラ削除
		m_CharaSelTitleLabel.text = m_Mane.m_TextDict[3];// キャラクター選択
		m_RenameButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_C_NAME_DECIDE);
		m_InputMessageLabel.GetComponent<UILabel>().text = StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_C_CREATE_INPUT);
		m_WvWLoginButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_SHARED_BUTTON_INSTANCE_EMPIRE);
	}

	/// <summary>
	/// 大きくしていく処理
	/// </summary>
	/// <returns></returns>
	private IEnumerator ScaleUp()
	{
		// Grows the window from 0 to 1 at 3 units per second, about a third of a second in total,
		// then snaps to exactly 1 because the last step overshoots.
		float scale = 0.0f;
		while (scale < 1.0f)
		{
			// A wait this short resumes on the next frame, so the loop steps once per frame.
			yield return new WaitForSeconds(0.001f);
			scale += 3.0f * Time.deltaTime;
			gameObject.transform.localScale = new Vector3(scale, scale, scale);
		}
		gameObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
	}
	/// <summary>
	/// 更新
	/// </summary>
	private void Update()
	{
		// プレイヤーモデルをドラッグで回転させる
		if (m_isRotateModel)
		{
			float rotateVal = 0.0f;
			// Drag delta is scaled so that dragging across the full screen width turns the model
			// 360 degrees.
			rotateVal = 360.0f * m_touchMane.deltaMousePos.x / Screen.width;
			m_PlayerModel.transform.Rotate(Vector3.up, -rotateVal);


			// キー入力で回転させる
			int rotate = 0;
			if (Input.GetKey(KeyCode.L))
			{
				rotate = 1;
			}
			else if (Input.GetKey(KeyCode.K))
			{
				rotate = -1;
			}

			// The pad stick is checked after the keys, so its direction overrides a held key.
			if (PadController.inst.isDown(ControllerAnalogSticks.RAS_RIGHT))
			{
				rotate = 1;
			}
			else if (PadController.inst.isDown(ControllerAnalogSticks.RAS_LEFT))
			{
				rotate = -1;
			}

			// Key or stick rotation runs at 180 degrees per second, on top of any drag rotation in
			// the same frame.
			switch (rotate)
			{
				case 1:
                    m_PlayerModel.transform.Rotate(Vector3.up, -180.0f * Time.deltaTime);
					break;
				case -1:
                    m_PlayerModel.transform.Rotate(Vector3.up, 180.0f * Time.deltaTime);
					break;
			}
		}
	}

	/// <summary>
	/// キャラクター選択バー生成
	/// </summary>
	private IEnumerator CreateBar()
	{
		// キャラクター選択バーのリストを空にする

		m_ScrollBarPanel.AllBarDestroy();
		// Clearing first keeps stale bars out of focus and selection while the requests are
		// pending.
		m_BarList.Clear();

		// Stays null unless the list response callback runs; a null packet sends the player back
		// to the title.
		ChrListResponsePacket chrListPacket = null;

		// 通信用インスタンスが作成されるまで待つ
		while (NetManager.inst == null)
		{
			// NetManager may not exist yet at scene start.
			yield return null;
		}

		NetManager netMane = NetManager.inst;
		byte chrFrameNum = 0;
		int lastLoginCharaNo = 0;

		// The auth session is opened before the requests and is ended only after the avatar
		// packets are collected.
		yield return netMane.StartAuth();

		// キャラクターアバター情報の受信リスト
		var chrAvatar2Packets = new List<ChrAvatar2ResponsePacket>();

		// キャラクターアバター情報を受信するコールバック
		PacketRecieveHandler avatarRecieveHandler = (packetType, packet) =>
		{
			if (packetType == PacketType.PACKET_TYPE_CHRAVATAR2)
			{
				chrAvatar2Packets.Add(packet as ChrAvatar2ResponsePacket);
			}
		};
		netMane.packetRecieveEvent += avatarRecieveHandler;

		// リストパケット
		yield return netMane.ExchangePacket<ChrListResponsePacket>(
			resPacket =>
			{
				// All three references point at the same packet.
				chrListPacket = resPacket;
				m_ChrResPacket = resPacket;
				m_ChrListResPacket = resPacket;
			},
			new ChrListRequestPacket(),
			15f,
			3
			);

		// 本日のキャラ削除回数を取得
		if (m_deleteLimit > 0)
		{
			// Only fetched when a positive daily limit is configured.
			yield return CommonApi.AccountCharacterTodayDeleteCount(res => m_chrDeleteCount = res);
		}

		var timeOut = false;
		// -1 means no list arrived.
		var realChrNum = -1;
		if (chrListPacket != null)
		{
			realChrNum = chrListPacket.inChrNum;

			// Arrays are sized by inChrNum, which sets how many bars become character bars.
			m_PlayerInfo = new LoginCharaInfo[realChrNum];
			m_playerReeincarnationNumArray = new int[realChrNum];
			for (int i = 0; i < realChrNum; i++)
			{
				m_PlayerInfo[i].info.PlayerNo = chrListPacket.inCharaInfo[i].inCharaNo;
				m_PlayerInfo[i].info.JobNo = chrListPacket.inCharaInfo[i].inJobNo;
				m_PlayerInfo[i].info.CountryNumber = chrListPacket.inCharaInfo[i].inCountryNo;
				m_PlayerInfo[i].info.Lv = chrListPacket.inCharaInfo[i].inLv;
				// A null field number becomes 0, which ClickLogin treats as a field that skips
				// channel selection.
				m_PlayerInfo[i].info.mapNo = chrListPacket.inCharaInfo[i].inFieldNo ?? 0;
				m_playerReeincarnationNumArray[i] = chrListPacket.inCharaInfo[i].reincarnationCount;
			}

			lastLoginCharaNo = chrListPacket.inLastLoginCharacterNo;
			// inChrMax is the account's current slot count; bars are created for that many slots,
			// plus possibly one extension bar below.
			chrFrameNum = chrListPacket.inChrMax;

			// Example: 2 characters, inChrMax 3, max 6 gives four bars: indices 0-1 are
			// characters, 2 is a new-character slot, and 3 is the extension bar. With inChrMax
			// already 6, no extension bar is added.
			if (chrFrameNum < this.m_ChrFrameMaxCnt &&
			    !AvabelSetting.Instance.GetDataOnPlatform().IgnoreACShop)
			{
				// 規定数を下回っていて、アプリバージョン制御をしていなかったら、枠拡張バーのための枠を足しておく
				chrFrameNum++;
			}

			// アバター情報を受け取っているかのタイムアウト用
			var checkTime = Time.time + 15f;

			// Waits until one avatar packet per character has arrived, giving up after 15 seconds
			// of game time.
			while (chrAvatar2Packets.Count < realChrNum)
			{
				if (Time.time > checkTime)
				{
					timeOut = true;
					break;
				}

				yield return null;
			}

			// Unsubscribes so that later avatar packets no longer grow this list.
			netMane.packetRecieveEvent -= avatarRecieveHandler;

			netMane.EndAuth();
		}

		if (chrListPacket == null || timeOut)
		{
			// キャラクターアバター情報を取得できないとき、もしくは所定の時間内に終わらない場合はタイトルへ戻る
			yield return CommonApiBase.MessageBoxStart(StringTable.SystemUI1, true);
			yield return UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("SceneTitle");
		}
		else
		{
			// キャラクターアバター情報とキャラクター情報を結合
			for (int i = 0; i < realChrNum; i++)
			{
				// Avatar packet i is paired with list entry i, so the merge depends on the avatar
				// packets arriving in list order.
				var chrAvatar2Packet = chrAvatar2Packets[i];
				this.m_PlayerInfo[i].info.SetInfo(chrAvatar2Packet);
			}

			// キャラクター選択バー生成
			m_ScrollBarPanel.CreateAndSetBar<CharacterSelectBar>(
				(bar, idx) =>
				{
					if (bar == null)
					{
						return;
					}

					bar.BarNo = idx;
					// Bar kind is chosen by index. Below the character count it is a character
					// bar. From inChrMax up to m_ChrFrameMaxCnt it is the extension bar.
					// Otherwise, below inChrMax, it is an empty slot for a new character.
					if (idx < m_PlayerInfo.Length)
					{
						// プレイヤーの分だけ設定
						var jobFullName = GlobalResources.instance.featuresData.GetFullName(m_PlayerInfo[idx].info.JobNo);
						bar.NameLabel = m_PlayerInfo[idx].info.CharaName;	// 名前
						bar.PlayerNo = m_PlayerInfo[idx].info.PlayerNo;		// プレイヤーNo
						bar.SetReincarnationNum(m_playerReeincarnationNumArray[idx]);
						// Formats the number with group separators; for example, 1234567 becomes
						// 1,234,567 in a culture that uses commas.
						var _playerIdStr = string.Format("{0:#,0}", bar.PlayerNo);
						// The string table entry takes the ID as {0}; the level and job full name
						// are appended as {1} and {2}.
						bar.InfoInputLabel = string.Format(StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_C_SEL_BAR_P_ID) + "\nLv{1} {2}", _playerIdStr, m_PlayerInfo[idx].info.Lv, jobFullName);

						bar.BarType = ChrSelectBarType.Character;
					}
					else if (idx >= chrListPacket.inChrMax && idx < this.m_ChrFrameMaxCnt)
					{
						bar.InfoInputLabel = StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_C_SEL_EXTENSION);

						// 枠拡張
						bar.NotPlayerInfo();
						bar.BarType = ChrSelectBarType.Extension;
						bar.SetCharaExtentionBar();
					}
					else if (idx < chrListPacket.inChrMax)
					{
						// プレイヤーがいないバー枠で新規キャラクター作成
						bar.InfoInputLabel = this.m_Mane.m_TextDict[2];
						bar.NotPlayerInfo();
						bar.BarType = ChrSelectBarType.NewCreate;
					}
				},
				(list) =>
				{
					// The panel hands back the new bars; m_BarList is replaced, not appended to.
					m_BarList = list;
				},
				chrFrameNum,
				"ui/CharacterSelectWindow/CharacterSelectBar",
				this
			);

			// Reset to no selection; it stays that way when the account has no characters.
			m_NowSelectNo = NON_CHAR_SELECT;
			// プレイヤーモデルの初期化
			if (m_PlayerInfo.Length > 0)
			{
				m_NowSelectNo = 0;
				// Bar 0 is selected first, so there is a selection even if the last-login
				// character is not found.
				m_BarList[m_NowSelectNo].GetComponent<CharacterSelectBar>().Select();
				for (int barNum = 0; barNum < m_BarList.Count && barNum < m_PlayerInfo.Length; barNum++)
				{
					// 最終ログインキャラクターを選択状態にする
					if (lastLoginCharaNo == m_PlayerInfo[barNum].info.PlayerNo)
					{
						// Moves the selection from bar 0 to the last-login character; setting
						// barNum past the end leaves the loop after the first match.
						m_BarList[m_NowSelectNo].GetComponent<CharacterSelectBar>().NotSelect();
						m_NowSelectNo = barNum;
						m_BarList[barNum].GetComponent<CharacterSelectBar>().Select();
						barNum = m_PlayerInfo.Length + 1;
					}
				}

				ChangeWvWLoginButtonState();

				CommonUtilBase.SetActiveRecursively(m_PlayerModel, true);
				// Loads the preview avatar for the chosen index in its own coroutine while the
				// rest of setup continues.
				StartCoroutine(DispAvatar());
				m_LoginButton.GetComponent<BoxCollider>().enabled = true;
				m_DeleteButton.GetComponent<BoxCollider>().enabled = true;

				// ボタンを鮮明化
				var color = m_DeleteBack.GetComponent<UISlicedSprite>().color;
				m_DeleteBack.GetComponent<UISlicedSprite>().color = new Color(color.r, color.g, color.b, 1.0f);
				color = m_LoginBack.GetComponent<UISlicedSprite>().color;
				m_LoginBack.GetComponent<UISlicedSprite>().color = new Color(color.r, color.g, color.b, 1.0f);

				// IOSの機種変更でキーチェーンをいじるのに使う
				PlayerPrefs.SetInt("IsFirstLogin", 1);
			}
			else
			{
				// プレイヤーがいないときはモデルを出さない
				CommonUtilBase.SetActiveRecursively(m_PlayerModel, false);
				m_LoginButton.GetComponent<BoxCollider>().enabled = false;
				m_DeleteButton.GetComponent<BoxCollider>().enabled = false;

				// ボタンを半透明化
				var color = m_DeleteBack.GetComponent<UISlicedSprite>().color;
				m_DeleteBack.GetComponent<UISlicedSprite>().color = new Color(color.r, color.g, color.b, 0.5f);
				color = m_LoginBack.GetComponent<UISlicedSprite>().color;
				m_LoginBack.GetComponent<UISlicedSprite>().color = new Color(color.r, color.g, color.b, 0.5f);
				// With no characters, the WvW button is hidden whatever the packet holds.
				m_WvWLoginButtonLabel.transform.parent.gameObject.SetActive(false);
			}

			// Runs after the selection is known, since the rename box and login button depend on
			// the selected character's flags.
			TryRenameButtonOn();
			ShowBanInfo();

			// フォーカシングの再構築
			m_FocusCom.SetParts(GetFocusObjList(), true);
		}
	}

	/// <summary>
	/// BAN情報表示処理
	/// </summary>
	private void ShowBanInfo()
	{
		// Any positive level shows the panel. The message lists the start date and displayed
		// level, then one line per active restriction.
		if (NetManager.inst.banLv > 0)
		{
			m_BanDispObject.SetActive(true);

			var msg = string.Empty;
			msg += string.Format(StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_C_SEL_BAN_START), NetManager.inst.banStartTime.Year,
				NetManager.inst.banStartTime.Month, NetManager.inst.banStartTime.Day, NetManager.inst.dispBanLv);
			msg += "\n\n";

			// Hour values: 0 means no such restriction, a negative value uses the indefinite text,
			// and a positive value is passed into the month text.
			if (NetManager.inst.banLostHour != 0)
			{
				// 期間制限
				var month = NetManager.inst.banLostHour < 0
					? StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_C_SEL_BAN_INFINITY)
					: string.Format(StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_C_SEL_BAN_MONTH), NetManager.inst.banLostHour);
				msg += string.Format(StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_C_SEL_BAN_LIMIT), month);
				msg += "\n";
			}
			if (NetManager.inst.banTradeLostHour != 0)
			{
				// 商取引制限
				var month = NetManager.inst.banTradeLostHour < 0
					? StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_C_SEL_BAN_INFINITY)
					: string.Format(StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_C_SEL_BAN_MONTH), NetManager.inst.banTradeLostHour);
				msg += string.Format(StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_C_SEL_BAN_TRADE), month);
				msg += "\n";
			}
			if (NetManager.inst.isBanAccountMove)
			{
				// アカウント移籍制限
				msg += StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_C_SEL_BAN_CHAR);
				msg += "\n";
			}
			// Inspection replaces the whole message instead of appending to it.
			if (NetManager.inst.isInspection)
			{
				msg = StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_C_SEL_BAN_ING);
				msg += "\n";
			}

			m_BanInfoLabel.text = msg;
		}
		else
		{
			m_BanDispObject.SetActive(false);
			m_BanInfoLabel.text = string.Empty;
		}
	}

	/// <summary>
	/// ボタンなどのダウンイベント処理
	/// </summary>
	public override void OnChildPress(GameObject component, bool isPressed)
	{
		// Pressing any listed control stops model rotation, and releasing it restarts rotation.
		switch (component.name)
		{
			case "CharacterSelectBar":
			case "DeleteButton":
			case "LoginButton":
			case "TitleButton":
			case "RenameButton":
				{
					PressButton(isPressed);
					break;
				}
			case "Thumb":
				{
					// Thumb also records its press state in m_isThumbPush.
					m_isThumbPush = isPressed;
					PressButton(isPressed);
					break;
				}
		}

	}

	private void PressButton(bool isPress)
	{
		m_isRotateModel = !isPress;
	}

	/// <summary>
	/// ボタンなどのクリックイベント処理
	/// </summary>
	public override void OnChildClick(GameObject component)
	{
		switch (component.name)
		{
			case "WvWLoginButton":
				// Uses the static packet, which is the same object as m_ChrResPacket; nothing
				// happens when the selected character has no WvW clone number.
				if (m_ChrListResPacket.inCharaInfo[m_NowSelectNo].wvw_clone_player_no != 0)
				{
					// Controls stay locked while the confirmation is open. A No answer unlocks
					// them; a Yes answer starts the WvW login without unlocking.
					ButtonOff();
					YesNoExec.Create(
						(bool res) =>
						{
							// 選択しているキャラのWvWログイン
							if (res)
							{
								NetManager.inst.LoginWvsWStart(m_ChrListResPacket.inCharaInfo[m_NowSelectNo].wvw_clone_player_no); 
							}
							else
							{
								ButtonOn();
							}
						},
						StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_C_SEL_LOGIN_TW_CONFIRM_BODY),
						StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_C_SEL_LOGIN_TW_CONFIRM_HEAD)
					);
				}
				break;
			case "DeleteButton":
				StartCoroutine(ClickDelete());
				break;
			case "LoginButton":
				StartCoroutine(ClickLogin());
				break;
			case "CharacterSelectBar":
				StartCoroutine(ClickCharacterBar(component));
				break;
			case "TitleButton":
				StartCoroutine(ClickTitle());
				break;
			case "RenameButton":
				StartCoroutine(ClickRename());
				break;
			// Opening the name box locks the other controls; OnNameInputSubmit unlocks them again.
			case "Input":
				// 名前入力ボックスを開いた時点で操作系が選択ステートに無いので強制解放
				CommonUtilBase.SetActiveRecursively(m_InputMessageLabel, false);
				SetButtonEnableOnRenameInput(false);
				break;
		}
	}

	public override void OnBackKey()
	{
		if (m_isBackKey)
		{
			StartCoroutine(ClickTitle());
		}
	}

	/// <summary>
	/// 削除ボタン
	/// </summary>
	private IEnumerator ClickDelete()
	{
		// Stays false when no character is selected or when a confirmation is declined.
		var isDelete = false;

		ButtonOff();

		// 選択中のキャラクターを削除
		if (NON_CHAR_SELECT != m_NowSelectNo)
		{
			yield return PlayerDeleteTask(dst_isDelete => isDelete = dst_isDelete);
		}

		// 削除できた場合のみ
		if (isDelete)
		{
			AllDestroyBar();
		}

		ButtonOn();

		// Rebuilds from the server so the bars and indices match the remaining characters.
		if (isDelete)
		{
			// 再度キャラ選択画面生成
			CommonUtilBase.CreateConnectDialog();
			yield return CreateBar();
			CommonUtilBase.DeleteConnectDialog();

			// Focus links are rebuilt for the new bars, and links owned by destroyed bars are
			// dropped there.
			UpdateFocusLink();
		}
	}

	/// <summary>
	/// ログインボタン
	/// </summary>
	private IEnumerator ClickLogin()
	{
		// Without a selected character, only the unlock at the end runs.
		if (NON_CHAR_SELECT != m_NowSelectNo)
		{
			ButtonOff();

			var selectCharaInfo = m_ChrResPacket.inCharaInfo[m_NowSelectNo];
			var fieldNo = m_ChrResPacket.inCharaInfo[m_NowSelectNo].inFieldNo;

			// 攻城戦関連以外のフィールドならチャンネル選択を挟む
			if (fieldNo.HasValue && fieldNo.Value != 40000 && fieldNo.Value != 0 &&
			    !TowerAttackController.CheckSiegeField(fieldNo.Value) && !TowerAttackController.CheckAfterSiegeField(fieldNo.Value))
			{
				var channelCom = ChannelSelectWindow.CreateFromTitle();
				var login = channelCom.gameObject;

				channelCom.IsInGame = false;
				channelCom.CharaInfo = m_ChrResPacket.inCharaInfo[m_NowSelectNo];
				channelCom.PlayerInfo = m_PlayerInfo[m_NowSelectNo].info;

				// Waits until the channel window deactivates itself, then destroys it.
				while (login.activeSelf)
				{
					yield return null;
				}

				DestroyImmediate(login);
			}
			else
			{
				if (ChannelSelectWindow.isWorldSelect)
				{
					// Started without waiting for it, unlike the FirstLoginLog and StartLogin
					// calls that follow.
					StartCoroutine(ChannelSelectWindow.OverWriteCurrentServerInfo(ChannelSelectWindow.interNationalServerNo));

					// 2ワールド固定情報を保存しておく(接続先を特定するため)
					CommonApi.SaveLastLoginServer(m_PlayerInfo[m_NowSelectNo].info.PlayerNo,
						ChannelSelectWindow.interNationalServerNo);
				}
				yield return NetManager.inst.FirstLoginLog(Avabel.Context.Config.LaunchState.ClickLogin);
				// Logs into the stored map number of the selected character.
				yield return NetManager.inst.StartLogin(this.m_PlayerInfo[m_NowSelectNo].info, true, 0, this.m_PlayerInfo[m_NowSelectNo].info.mapNo);
			}
		}

		ButtonOn();
	}

	/// <summary>
	/// 戻るボタン
	/// </summary>
	private IEnumerator ClickTitle()
	{
		ButtonOff();

		// A Yes/No dialog asks before leaving; its result is read from the component before the
		// window is destroyed.
		GameObject YNWindow = CommonApiBase.CreateUi("UI Root (2D)", "ui/PlayerTower/EditTowerMember/YesNoWindow");
		YesNoWindow ynw = YNWindow.AddComponent<YesNoWindow>();
		ynw.SetText(m_Mane.m_TextDict[14], m_Mane.m_TextDict[15]);
		ynw.SetButtonText(m_Mane.m_TextDict[17], m_Mane.m_TextDict[18]);

		while (YNWindow.activeSelf)
		{
			yield return null;
		}

		var isYesNo = ynw.m_result;
		DestroyImmediate(YNWindow);

		if (isYesNo)
		{
			yield return UGUI.FadeView.instance.FadeOutTask(1.5f);

			// タイトルへ戻る
			yield return UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("SceneTitle");
		}

		// Also reached after the title scene load is requested, as well as after No.
		ButtonOn();
	}

	/// <summary>
	/// 名前変更ボタン
	/// </summary>
	/// <returns></returns>
	private IEnumerator ClickRename()
	{
		// Nothing to submit until OnNameInputSubmit has stored a valid name.
		if (string.IsNullOrEmpty(renameInputName))
		{
			yield break;
		}

		ButtonOff();

		// 確認
		var isYes = false;
		yield return CommonApiBase.YesNoDialogTask(
			(obj) => isYes = obj,
			StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_C_NAME_M_RENAME),
			string.Format(StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_C_NAME_M_RENAME_BODY), renameInputName),
			StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_SHARED_BUTTON_YES),
			StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_SHARED_BUTTON_NO),
			true,
			this.gameObject
		);
		if (isYes)
		{
			// Defaults to DISCONNECT, so a callback that never runs counts as a failure.
			ServerApiResult renameRes = ServerApiResult.DISCONNECT;
			yield return NetManager.inst.StartAuth();

			// 名前変更
			yield return CommonApi.RenameSelfStart(res =>
			{
				renameRes = res;
			}, m_PlayerInfo[m_NowSelectNo].info.PlayerNo, renameInputName);

			NetManager.inst.EndAuth();

			// On success, the rename flag, the stored name and the matching bar label are updated
			// locally without a new list request.
			if (renameRes == ServerApiResult.GAMEAPIRESULT_OK)
			{
				// 画面情報の更新
				m_ChrResPacket.inCharaInfo[m_NowSelectNo].need_rename = false;
				m_PlayerInfo[m_NowSelectNo].info.CharaName = renameInputName;

				var info = m_PlayerInfo[m_NowSelectNo].info;
				// Bars are matched by character number, not index; only the first match is
				// relabelled.
				foreach (var bar in m_BarList)
				{
					// 名前変更個所の検索
					if (bar.PlayerNo == info.PlayerNo)
					{
						var jobFullName = GlobalResources.instance.featuresData.GetFullName(info.JobNo);
						bar.NameLabel = info.CharaName; // 名前
						bar.PlayerNo = info.PlayerNo; // プレイヤーNo
						var _playerIdStr = string.Format("{0:#,0}", bar.PlayerNo);
						bar.InfoInputLabel = string.Format(StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_C_SEL_BAR_P_ID) + "\nLv{1} {2}", _playerIdStr, info.Lv, jobFullName);
						break;
					}
				}
			}
			else
			{
				// 変更失敗時の結果ダイアログ
				var diaTitle = StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_C_NAME_M_RENAME);
				// Uses the generic error text unless the result is BAN or EXPIRATION, which get
				// their own title or message.
				var diaMsg = StringTable.ErrorUI2;
				if (renameRes == ServerApiResult.BAN)
				{
					diaTitle = StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_C_NY_NAME_BAN);
					diaMsg = StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_C_NY_NAME_BODY);
				}
				else if (renameRes == ServerApiResult.EXPIRATION)
				{
					diaMsg = StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_C_SYS_FAIED);
				}

				yield return CommonApiBase.MessageBoxTask(null, diaTitle, diaMsg, true);
			}
		}

		// ButtonOn calls TryRenameButtonOn, which hides the rename box once need_rename has been
		// set to false.
		ButtonOn();
	}

	/// <summary>
	/// キャラクター選択バー押下
	/// </summary>
	private IEnumerator ClickCharacterBar(GameObject component)
	{
		var bar = component.GetComponent<CharacterSelectBar>();
		if (bar == null)
		{
			yield break;
		}

		// キャラクター枠
		if (bar.BarType == ChrSelectBarType.Character)
		{
			// A character bar with number 0 is ignored, and clicking the already selected bar does
			// nothing.
			if (bar.PlayerNo != 0)
			{
				if (m_NowSelectNo != bar.BarNo)
				{
					// 今選択されているバーを未選択状態に
					if (NON_CHAR_SELECT != m_NowSelectNo)
					{
						m_BarList[m_NowSelectNo].GetComponent<CharacterSelectBar>().NotSelect();
					}
					m_NowSelectNo = component.GetComponent<CharacterSelectBar>().BarNo;
					// 選択されたバーを選択状態にする
					m_BarList[m_NowSelectNo].GetComponent<CharacterSelectBar>().Select();

					StartCoroutine(DispAvatar());
					TryRenameButtonOn();
					ChangeWvWLoginButtonState();

					// ログインボタンを強制表示する設定
					if (AvabelSetting.Instance.GetDataOnPlatform().ForceDispLoginButton)
					{
						m_LoginButton.gameObject.SetActive(true);
					}

					// A selection change can show or hide the WvW button, so the focus links are
					// rebuilt.
					UpdateFocusLink();
				}
			}
		}
		// 新規作成
		else if (bar.BarType == ChrSelectBarType.NewCreate)
		{
			// Controls stay locked because this path leaves the scene.
			ButtonOff();

			// フェードアウトしてキャラ作成画面へ
			yield return UGUI.FadeView.instance.FadeOutTask(0.3f);

			yield return UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("SceneCharaMaking");
		}
		// キャラ拡張枠
		else if (bar.BarType == ChrSelectBarType.Extension)
		{
			ChrFrameExtensionExec();
		}
	}

	/// <summary>
	/// キャラクター選択ウィンドウマネージャの設定
	/// </summary>
	public void SetMane(CharacterSelectWindowManager in_Mane)
	{
		m_Mane = in_Mane;
	}

	/// <summary>
	/// バーの再生成を行うために、生成したバーをすべて削除する
	/// </summary>
	private void AllDestroyBar()
	{
		for (int i = 0; i < m_BarList.Count; i++)
		{
			DestroyImmediate(m_BarList[i]);
		}

		m_BarList.Clear();
	}

	/// <summary>
	/// ボタンなどを押したときにフォーカスをずらして無効化する処理
	/// </summary>
	private void ButtonOff()
	{
		// Locks the screen for a dialog or request; ButtonOn reverses each of these steps.
		m_isBackKey = false;
		// ボタン類を無効化
		CommonUtilBase.SetActiveRecursively(m_TitleButton, false);
		CommonUtilBase.SetActiveRecursively(m_LoginButton, false);
		CommonUtilBase.SetActiveRecursively(m_DeleteButton, false);
		m_WvWLoginButtonLabel.transform.parent.gameObject.SetActive(false);
		// プレイヤーの回転を止める
		m_isRotateModel = false;
		// 他のウィンドウが開かれているフラグを立てる
		m_isOtherWindow = true;
		// バーを押せなくする
		for (int i = 0; i < m_BarList.Count; i++)
		{
			m_BarList[i].GetComponent<BoxCollider>().enabled = false;
		}
		// 名前入力ボックスを非アクティブ化
		CommonUtilBase.SetActiveRecursively(m_NameInput.gameObject, false);
		CommonUtilBase.SetActiveRecursively(m_InputMessageLabel, false);
		// 改名ボタン
		CommonUtilBase.SetActiveRecursively(m_RenameButton, false);
	}

	/// <summary>
	/// ボタンなどをアクティブにする
	/// </summary>
	private void ButtonOn()
	{
		// 他のウィンドウが開かれているフラグを解除する
		m_isOtherWindow = false;
		m_isBackKey = true;
		// ボタン類をアクティブに
		CommonUtilBase.SetActiveRecursively(m_TitleButton, true);
		// Login is re-shown here, but TryRenameButtonOn below hides it again for a character that
		// needs a rename.
		CommonUtilBase.SetActiveRecursively(m_LoginButton, true);
		CommonUtilBase.SetActiveRecursively(m_DeleteButton, true);
		// プレイヤーの回転を再開
		m_isRotateModel = true;
		// バーを押せるように
		for (int i = 0; i < m_BarList.Count; i++)
		{
			m_BarList[i].GetComponent<BoxCollider>().enabled = true;
		}

		// アクティブ制御
		TryRenameButtonOn();

		// キャラクター選択中のみ
		if (NON_CHAR_SELECT != m_NowSelectNo)
		{
			// Only with a selection can the WvW button come back; without one, it stays hidden
			// from ButtonOff.
			ChangeWvWLoginButtonState();

			// ログインボタンを強制表示する設定
			if (AvabelSetting.Instance.GetDataOnPlatform().ForceDispLoginButton)
			{
				m_LoginButton.gameObject.SetActive(true);
			}
		}
	}

	/// <summary>
	/// IWログインボタンのアクティブ化切り替え
	/// </summary>
	private void ChangeWvWLoginButtonState()
	{
		// IWログイン
		if (0 < m_PlayerInfo.Length && m_NowSelectNo < m_ChrListResPacket.inCharaInfo.Length &&
		    m_ChrListResPacket.inCharaInfo[m_NowSelectNo].wvw_clone_player_no != 0)
		{
			// IWログインボタンあり
			m_WvWLoginButtonLabel.transform.parent.gameObject.SetActive(true);
		}
		else
		{
			// IWログインボタンなし
			m_WvWLoginButtonLabel.transform.parent.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// タイトルボタンが押されてタイトルに戻る時に
	/// キャラクターモデルを削除する
	/// </summary>
	public void DeleteCharacterObj()
	{
		// The preview set has no parent under this window, so it is removed here when leaving for
		// the title.
		DestroyImmediate(m_CharacterShowSet);
	}

	/// <summary>
	/// アバターを表示するtask
	/// </summary>
	private IEnumerator DispAvatar()
	{
		// The loading label is shown while the avatar assets load.
		m_NowLoadingLabel.SetActive(true);

		CharacterSelectPlayer charaModel = m_PlayerModel.GetComponent<CharacterSelectPlayer>();
		// Picks the character by the index at call time, with the preview quality the graphics
		// config gives for this model.
		yield return CommonUtilBase.StartCoroutine(AvatarUtil.SetAvatarTask(charaModel, m_PlayerInfo[m_NowSelectNo].info, SceneManager.inst.graphicConfig.GetPreviewAvatarQuality(charaModel)));

		charaModel.ChangeSheatheState();

		m_NowLoadingLabel.SetActive(false);
	}

	/// <summary>
	/// リネームできるキャラクターなら、押せるようにする
	/// </summary>
	private void TryRenameButtonOn()
	{
		// 入力情報をクリア
		ClearRenameInput();

		// No selection counts as no rename needed.
		bool needRename = false;
		if (m_NowSelectNo != NON_CHAR_SELECT)
		{
			needRename = m_ChrResPacket.inCharaInfo[m_NowSelectNo].need_rename;
		}
		// A character that needs a rename gets the name box and rename button, and the login
		// button is hidden.
		if (needRename)
		{
			CommonUtilBase.SetActiveRecursively(m_NameInput.gameObject, true);
			CommonUtilBase.SetActiveRecursively(m_InputMessageLabel, true);
			CommonUtilBase.SetActiveRecursively(m_RenameButton, true);
			CommonUtilBase.SetActiveRecursively(m_LoginButton, false);
		}
		else
		{
			CommonUtilBase.SetActiveRecursively(m_NameInput.gameObject, false);
			CommonUtilBase.SetActiveRecursively(m_InputMessageLabel, false);
			CommonUtilBase.SetActiveRecursively(m_RenameButton, false);
			// With no selection, m_NowSelectNo is 255, past the end of inCharaInfo, so the else
			// branch shows the login button. A character with a WvW clone number leaves the login
			// button as it was.
			if (m_NowSelectNo < m_ChrResPacket.inCharaInfo.Length)
			{
				// IW認証中でないキャラクターの場合
				if (m_ChrResPacket.inCharaInfo[m_NowSelectNo].wvw_clone_player_no == 0)
				{
					CommonUtilBase.SetActiveRecursively(m_LoginButton, true);	
				}
			}
			// キャラクターがいないとき
			else
			{
				CommonUtilBase.SetActiveRecursively(m_LoginButton, true);
			}
		}

		// ログインボタンを強制表示する設定
		if (AvabelSetting.Instance.GetDataOnPlatform().ForceDispLoginButton)
		{
			// The platform setting shows the login button last, overriding every choice above.
			m_LoginButton.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// リネーム入力情報をクリアする
	/// </summary>
	private void ClearRenameInput()
	{
		// Re-shows the prompt label; TryRenameButtonOn hides it again when no rename is needed.
		CommonUtilBase.SetActiveRecursively(m_InputMessageLabel, true);
		m_NameInput.label.text = string.Empty;
		m_NameInput.text = string.Empty;
		renameInputName = null;
	}

	/// <summary>
	/// Counterpart of the Input click. The text is cleaned and written back into the box, stored
	/// only if non-empty, and the controls locked when the box opened are unlocked.
	/// </summary>
	private void OnNameInputSubmit()
	{
		// 入力情報チェック
		var inputStr = string.Empty;

		// 無効文字の置き換え
		inputStr = CommonUtilBase.ReplaceInvalidChars(m_NameInput.text);

		// The check result replaces the text; an empty result clears the input and leaves no name
		// stored.
		inputStr = CommonUtilBase.CheckPlayerName(inputStr);
		m_NameInput.text = inputStr;

		if (!string.IsNullOrEmpty(inputStr))
		{
			renameInputName = inputStr;
		}
		else
		{
			ClearRenameInput();
		}

		SetButtonEnableOnRenameInput(true);
	}

	/// <summary>
	/// Toggles colliders and flags rather than hiding objects, so the screen stays visible while
	/// the name is typed.
	/// </summary>
	private void SetButtonEnableOnRenameInput(bool enable)
	{
		m_isOtherWindow = !enable;
		m_isBackKey = enable;
		m_isRotateModel = enable;
		m_TitleButton.GetComponent<BoxCollider>().enabled = enable;
		m_LoginButton.GetComponent<BoxCollider>().enabled = enable;
		m_DeleteButton.GetComponent<BoxCollider>().enabled = enable;

		for (int i = 0; i < m_BarList.Count; i++)
		{
			m_BarList[i].GetComponent<BoxCollider>().enabled = enable;
		}
		m_RenameButton.GetComponent<BoxCollider>().enabled = enable;
	}

	/// <summary>
	/// 削除のケース分けを汎用化
	/// </summary>
	private IEnumerator PlayerDeleteTask(Action<bool> dst_isDelete)
	{
		var isYesNo = false;

		// 削除回数制限
		if (m_deleteLimit != 0 && m_chrDeleteCount > 0)
		{
			var obj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/Common/YesNoWindowWithMultiMessage");
			var yesNoWin = obj.GetComponent<YesNoWindowWithMultiMessage>();

			// Shows the limit and what is left; for example, limit 3 with 1 deletion today shows 2
			// remaining.
			yesNoWin.SetMessageLabelText(0, string.Format(StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_C_SEL_DELETE_LIMIT), m_deleteLimit, m_deleteLimit - m_chrDeleteCount));
			yesNoWin.SetMessageLabelText(1, string.Format(StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_C_SEL_DELETE_BODY), m_PlayerInfo[m_NowSelectNo].info.CharaName));

			yesNoWin.title_label_text = StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_C_SEL_DELETE_HEAD);
			yesNoWin.yes_button_label_text = StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_SHARED_BUTTON_YES);
			yesNoWin.no_button_label_text = StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_SHARED_BUTTON_NO);

			yesNoWin.call_back = (res) =>
			{
				isYesNo = res;
			};

			// 日毎の削除/新規作成回数が0になってしまった時は、
			// 削除ボタンを消して、警告の文章を表示する
			if (m_deleteLimit <= m_chrDeleteCount)
			{
				// At or past the limit, the Yes button is hidden, No is centred and relabelled
				// Close, and the body text becomes the limit notice.
				yesNoWin.YesButtonLabel.transform.parent.gameObject.SetActive(false);
				yesNoWin.NoButtonLabel.transform.parent.SetLocalPosX(0);
				yesNoWin.SetMessageLabelText(1, StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_C_SEL_DELETE_LIMIT_CONFIRMATION));
				yesNoWin.no_button_label_text = StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_SHARED_BUTTON_CLOSE);
			}

			// Waits until the window is destroyed; Unity's null check becomes true once it is
			// gone.
			while (obj != null)
			{
				yield return null;
			}

			if (!isYesNo)
			{
				// The caller's flag is not set here; it stays false because ClickDelete
				// initialised it to false.
				yield break;
			}
		}
		else
		{
			yield return ShowPlayerDeleteYesNoWindow(string.Format(m_Mane.m_TextDict[9], m_PlayerInfo[m_NowSelectNo].info.CharaName), dst => isYesNo = dst);

			if (!isYesNo)
			{
				dst_isDelete(false);
				yield break;
			}
		}

		// The second and third confirmations follow, each with its own text; any No ends the task.
		yield return ShowPlayerDeleteYesNoWindow(m_Mane.m_TextDict[10], dst => isYesNo = dst);

		if (!isYesNo)
		{
			dst_isDelete(false);
			yield break;
		}

		yield return ShowPlayerDeleteYesNoWindow(m_Mane.m_TextDict[11], dst => isYesNo = dst);

		if (!isYesNo)
		{
			dst_isDelete(false);
			yield break;
		}

		// プレイヤーカウントウィンドウ
		GameObject Count = CommonApiBase.CreateUi("UI Root (2D)", "ui/CharacterSelectWindow/CharacterDeleteCountWindow");
		Count.GetComponent<CharacterDeleteCountWindow>().SetText(m_Mane.m_TextDict[5], m_Mane.m_TextDict[6]);
		while (Count.activeSelf)
		{
			yield return null;
		}
		// Deletion continues only if the countdown window reports it reached zero; the result is
		// read before the window is destroyed.
		var isZero = Count.GetComponent<CharacterDeleteCountWindow>().m_isCountZERO;
		Destroy(Count);
		if (!isZero)
		{
			dst_isDelete(false);
			yield break;
		}

		// Final named confirmation before the server call.
		yield return ShowPlayerDeleteYesNoWindow(string.Format(m_Mane.m_TextDict[12], m_PlayerInfo[m_NowSelectNo].info.CharaName), dst => isYesNo = dst);

		if (!isYesNo)
		{
			dst_isDelete(false);
			yield break;
		}

		// プレイヤー削除実行
		var isSuccess = false;
		CommonUtilBase.CreateConnectDialog();
		// Only PACKET_RES_OK counts as success; any other result shows the error box.
		yield return CommonApi.DeletePlayerStart(result =>
		{
			if (result == PacketResult.PACKET_RES_OK)
			{
				isSuccess = true;
			}
		}, m_PlayerInfo[m_NowSelectNo].info.PlayerNo);
		CommonUtilBase.DeleteConnectDialog();

		if (isSuccess)
		{
			// ショートカットデータ削除
			ShortCutManager.m_inst.DeleteShortCutData(m_PlayerInfo[m_NowSelectNo].info.PlayerNo);

			// キャラ削除時に「タップしてログイン」ダイアログのフラグも削除する
			PlayerPrefs.DeleteKey(GameConstants.FIRST_LOGIN_PLEASE_TOUCH + m_PlayerInfo[m_NowSelectNo].info.PlayerNo);
			// Local per-character settings are keyed by a prefix plus the character number, or the
			// number plus a suffix for the voice option, and are removed by the same keys.
			PlayerPrefs.DeleteKey(GameConstants.LOGIN_NOTIFY_DISABLE + m_PlayerInfo[m_NowSelectNo].info.PlayerNo);
			PlayerPrefs.DeleteKey(m_PlayerInfo[m_NowSelectNo].info.PlayerNo + "OptionSoundVoiceID");

			// 成功ダイアログ
			GameObject OKWindow = CommonApiBase.CreateUi("UI Root (2D)", "ui/PlayerTower/EditTowerMember/OKWindow");
			OKWindow okw = OKWindow.AddComponent<OKWindow>();
			okw.SetText(m_Mane.m_TextDict[5], string.Format(m_Mane.m_TextDict[7], m_PlayerInfo[m_NowSelectNo].info.CharaName));
			okw.SetButtonText(m_Mane.m_TextDict[19]);
			okw.EnableSupportEncoding = false;	
				
			while(OKWindow.activeSelf){
				yield return null;
			}
			DestroyImmediate(OKWindow);
		}
		else
		{
			// 失敗
			yield return CommonApiBase.MessageBoxStart(StringTable.SystemUI1, true);
		}

		// Reaching this point reports true to ClickDelete, which then destroys the bars and
		// rebuilds them from the server.
		dst_isDelete(true);
	}

	/// <summary>
	/// キャラ削除YesNoウィンドウ表示
	/// </summary>
	/// <param name="message">メッセージ</param>
	/// <param name="dst">subtask外の返り値格納変数</param>
	private IEnumerator ShowPlayerDeleteYesNoWindow(string message, Action<bool> dst)
	{
		// Shared by each delete confirmation: title text 5, Yes/No labels 17 and 18. The result is
		// read before the window is destroyed and passed to dst.
		GameObject YNWindow = CommonApiBase.CreateUi("UI Root (2D)", "ui/PlayerTower/EditTowerMember/YesNoWindow");
		YesNoWindow ynw = YNWindow.AddComponent<YesNoWindow>();
		// 文章、ボタン名を設定
		string strTitle = m_Mane.m_TextDict[5];
		ynw.SetText(strTitle, message);
		var yes = m_Mane.m_TextDict[17];
		var no = m_Mane.m_TextDict[18];
		ynw.SetButtonText(yes, no);

		while (YNWindow.activeSelf)
		{
			yield return null;
		}
		var isYesNo = ynw.m_result;
		DestroyImmediate(YNWindow);
		dst(isYesNo);
	}

	private void SetFocusLink()
	{
		// Links are built for the WvW button's active state at this moment; UpdateFocusLink
		// rebuilds them after selection or bar changes.
		var iwLoginButton = m_WvWLoginButtonLabel.transform.parent.gameObject;

		// プレイヤーバー
		foreach (var bar in m_BarList)
		{
			// Every bar gets a link whose last two targets are the delete button; its first two
			// targets are left null.
			m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(bar.gameObject, null, null,
				m_DeleteButton, m_DeleteButton));
		}

		if (0 < m_BarList.Count)
		{
			var bar0 = m_BarList[0].gameObject;
			// Down from the first bar goes to the title button, and the title link wraps between
			// the last and the first bar.
			m_FocusCom.UpdateItemLinkElem(bar0, UIFocusableComponent.PadInputDir.Down, m_TitleButton);
			m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_TitleButton, m_BarList[m_BarList.Count - 1].gameObject, bar0,
				iwLoginButton.activeSelf ? iwLoginButton : m_LoginButton, m_LoginButton)); // IWログインは状況によってフォーカスが離れる
			m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_DeleteButton, m_LoginButton, m_LoginButton,
				m_BarList[0].gameObject, m_BarList[0].gameObject));
		}

		m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_LoginButton, m_DeleteButton, m_DeleteButton,
			m_TitleButton, iwLoginButton.activeSelf ? iwLoginButton : m_TitleButton)); // IWログインは状況によってフォーカスが離れる
		m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_WvWLoginButtonLabel.transform.parent.gameObject,
			m_DeleteButton, m_DeleteButton, m_LoginButton, m_TitleButton)); // アクティブかどうかにかかわらず考えておく
	}

	private void UpdateFocusLink()
	{
		// Drops links whose owner objects were destroyed, such as bars removed by AllDestroyBar.
		m_FocusCom.RemoveOwnerNullLinkElement();

		var iwLoginButton = m_WvWLoginButtonLabel.transform.parent.gameObject;

		// プレイヤーバー
		foreach (var bar in m_BarList)
		{
			m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(bar.gameObject, null, null,
				m_DeleteButton, m_DeleteButton));
		}

		if (0 < m_BarList.Count)
		{
			var bar0 = m_BarList[0].gameObject;
			m_FocusCom.UpdateItemLinkElem(bar0, UIFocusableComponent.PadInputDir.Down, m_TitleButton);
			m_FocusCom.UpdateItemLinkElem(m_TitleButton, m_BarList[m_BarList.Count - 1].gameObject, bar0,
				m_LoginButton, iwLoginButton.activeSelf ? iwLoginButton : m_LoginButton); // IWログインは状況によってフォーカスが離れる
			m_FocusCom.UpdateItemLinkElem(m_DeleteButton, m_LoginButton, m_LoginButton,
				m_BarList[0].gameObject, m_BarList[0].gameObject);
		}
		m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_LoginButton,
			m_DeleteButton, m_DeleteButton, m_TitleButton,
			iwLoginButton.activeSelf ? iwLoginButton : m_TitleButton)); // IWログインは状況によってフォーカスが離れる
	}

	/// <summary>
	/// キャラ枠拡張ダイアログ表示
	/// </summary>
	private void ChrFrameExtensionExec()
	{
		// バックキーを禁止して抜けるまで動かさないように
		m_isBackKey = false;

		// The dialog callback re-enables the back key and, for DECIDE or DECIDE_EPIC, rebuilds the
		// bars so the new slot appears.
		ChrFrameExtensionItemBuyDialog.Create(res =>
		{
            m_isBackKey = true;
			if (res == GameConstants.WindowResult.DECIDE || res == GameConstants.WindowResult.DECIDE_EPIC)
			{
				StartCoroutine(CreateBar());
			}
        });
	}
}
