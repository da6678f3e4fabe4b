/*
 * Runs a two-tab party window: a member tab that fetches the party from the server and fills a
 * fixed pool of member bars, and a recruit tab that either edits new recruitment conditions or
 * shows the active recruitment locked. Awake builds labels, the bar pool and the focus list. Start
 * loads counts, player stats and productivity bounds, then calls DispExec, which picks the tab
 * from m_MenuMode. Clicks and text submits are dispatched by GameObject name. Sub-windows hide
 * this window while open, then either reshow it or close every party window through
 * PartyWindowManager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// パーティ情報ウィンドウ
/// </summary>
public class PartyInfoWindow : UiPanelControl
{
	[SerializeField] private UILabel	m_TitleLabel;			// タイトル

	[SerializeField] private UILabel	m_MemberButtonLabel;	// メンバータブボタンラベル
	[SerializeField] private UILabel	m_RecruitButtonLabel;	// 募集タブボタンラベル
	[SerializeField] private UILabel	m_CloseButtonLabel;		// 閉じるボタンラベル
	[SerializeField] private UISlicedSprite m_MemberButtonBack;		// メンバータブボタン背景
	[SerializeField] private UISlicedSprite m_RecruitButtonBack;	// 募集タブボタン背景

	[SerializeField] private GameObject	m_RecruitButtonObj;	// 募集されたタブ有効時押せなくするようにGameObjectを持たせる

	[SerializeField] private UnityEngine.Collider recruitButtonCollider;// パーティ募集中の初期表示の際にボタンが使用不可になるので一時対応

	[SerializeField] private GameObject m_helpBookButton;     // ヘルプブックツールチップボタン
	/// <summary>
	/// Stays null unless the content invite entry for this window is enabled; while null the help
	/// button is hidden and ClickHelpBookButton does nothing.
	/// </summary>
	private HelpBookElement		m_helpBookElement   = null;

	// メンバー情報メニュー(メンバー一覧データ)
	[SerializeField] private GameObject m_MemberListObject;		// メンバー一覧オブジェクト
	// メンバー一覧データ
	[SerializeField] private UILabel	    m_SecedeButtonLabel;// 脱退ボタンラベル
	[SerializeField] private GameObject	    m_SecedeButtonObj;	// 脱退ボタン
	[SerializeField] private UIGrid		    m_Grid;				// グリッド
	[SerializeField] private BoxCollider	m_Collider;			// ウィンドウが動かないように無敵コライダー起動させる
	/// <summary>
	/// Filled only by the member-list callback in PartyInfoUpdate, so it is null until the first
	/// fetch; PartyRecruitUpdate, SecedeExec and NullSelectExec all read it, which is why the
	/// member tab must load before any of them run.
	/// </summary>
	private PartyMemberInfo[]	            m_MemberInfos;		// メンバー情報
	/// <summary>
	/// Pool of PARTY_MEMBER_MAX bars created once in CreateBar and reused; refreshes only toggle
	/// and refill entries, never create or destroy them.
	/// </summary>
	private PartyMemberInfoBar[]            m_MemberInfoArray;	// バー情報

	private GameObject					    m_BarPrefab;		// メンバーバープレファブ
	                  
	// パーティ募集メニュー
	[SerializeField] private GameObject	    m_PartyRecruitObject;		        	// 募集オブジェクト
	[SerializeField] private UILabel	    m_CommentTextLabel;		        	    // コメント欄ラベル
	[SerializeField] private UILabel	    m_CountTextLabel;		                // 募集人数ラベル
	[SerializeField] private UILabel	    m_LimitTextLabel;		                // 制限レベルラベル
	[SerializeField] private UILabel	    m_PasswordTextLabel;		            // パスワードラベル
	[SerializeField] private UILabel	    m_RecruitEnterButtonLabel;		        // 募集ボタンラベル
	
	[SerializeField] private InputCheck	    m_CommentInput;		        			// コメント入力欄
	[SerializeField] private InputCheck	    m_LimitMinInput;		        		// 制限レベル入力欄
	[SerializeField] private InputCheck	    m_PasswordInput;		        		// パスワード入力欄
	[SerializeField] private CountInput	    m_CountInput;		        			// 募集人数入力欄

	[SerializeField] private UISprite	    m_CommentInputBack;			           	// コメント入力欄背景
	[SerializeField] private UISprite	    m_CountInputBack;		        		// 募集人数入力欄背景
	[SerializeField] private UISprite	    m_LimitMinInputBack;		        	// 制限レベル入力欄背景
	[SerializeField] private UISprite	    m_PasswordInputBack;		        	// パスワード入力欄背景
	[SerializeField] private UISprite	    m_RecruitEnterButtonBack;		        // 募集ボタン背景
	[SerializeField] private GameObject	    m_RecruitEnterButtonObj;		        // 募集ボタン
	[SerializeField] private GameObject     m_UpButtonObj;                          // 上人数設定ボタン
	[SerializeField] private GameObject     m_DownButtonObj;                        // 下人数設定ボタン
	[SerializeField] private BoxCollider    m_CountInputColl;                       // 人数入力欄の無効にするためのコライダー

	/// <summary>
	/// Editable inputs use SELECT_SPRITE and locked inputs use NON_SELECT_SPRITE;
	/// PartyRecruitUpdate switches all five input backgrounds together.
	/// </summary>
	private readonly string	SELECT_SPRITE      = "windowFrameBlack";	//選択時のスプライト
	private readonly string	NON_SELECT_SPRITE  = "windowFrame";	    //非選択時のスプライト
	/// <summary>
	/// SELECT_COLOR marks the active tab; OFF_BUTTON_COLOR greys the recruit tab when the player is
	/// not the leader.
	/// </summary>
	private readonly Color32 SELECT_COLOR        = new Color32(0x99, 0xff, 0x33, 0xff);	//選択時カラー
	private readonly Color32 OFF_BUTTON_COLOR    = new Color32(0x79, 0x79, 0x79, 0xff);	//無効時カラー

	/// <summary>
	/// These names go to each bar through SetInfo together with this GameObject; SelectExec and
	/// NullSelectExec have no direct callers here, so a rename must change these strings too.
	/// </summary>
	private readonly string SELECT_METHOD_NAME   = "SelectExec";                          //タップ時メソッド名                                                       
	private readonly string NULL_SELECT_METHOD_NAME = "NullSelectExec";                   //タップ時メソッド名(メンバーがいない場合)                                                       

	[SerializeField] private UILabel     m_InspectionLabel;                      // 生産力ラベル
	[SerializeField] private InputCheck  m_minInspectionInput;                   // 生産力下限入力欄
	[SerializeField] private UISprite    m_minInspectionBack;                    // 生産力下限入力欄の背景

	/// <summary>
	/// Lower bound passed to StringToInt when the productivity input is submitted; it is set once
	/// in Start.
	/// </summary>
	private int m_minInspection;                                                 // 生産力下限の値

	/// <summary>
	/// Minimum and maximum productivity sent with a new recruitment; overwritten from the active
	/// recruitment in PartyRecruitUpdate.
	/// </summary>
	private int m_minInspectionValue;                                            // 生産力下限の設定
	private int m_maxInspectionValue;                                            // 生産力上限の設定

	/// <summary>
	/// Level range sent with a new recruitment. The max is replaced in Start from the reincarnation
	/// maximum and both are replaced by an active recruitment's values.
	/// </summary>
	private int m_LimitLevelMin = 1;			// 制限レベル最小
	private int m_LimitLevelMax = 100;			// 制限レベル最大

	[SerializeField] private GameObject m_PartyBonusButton; 		//パーティー補正確認ボタン
	[SerializeField] private UILabel	m_PartyBonusButtonLabel;      // パーティー補正確認ボタンラベル

	private enum MenuMode
	{
		Member = 0,		// 一覧メニュー
		Recruit			// 募集メニュー
	}
	/// <summary>
	/// Not initialised, so it starts as Member (value 0) and the first DispExec from Start shows
	/// the member tab.
	/// </summary>
	private MenuMode	m_MenuMode;

	//----------------------------------------------------------------
	// マネージャー

	private PartyManager	m_PartyManager;		//パーティマネージャー
	/// <summary>
	/// Compared with PartyManager.leaderCharaNo to decide leader-only behaviour, such as the
	/// recruit tab and the select-window kind.
	/// </summary>
	private int				m_MyPlayerNo;		//自分のcharacterID

	//ギルド施設条件UI管理コンポーネント
	[SerializeField] private FeatureCheckBoxManager   m_featureManager;

	private UIFocusableComponent m_FocusCom;  // フォーカスコンポーネント


	//----------------------------------------------------------------

	/// <summary>
	/// 起動時に一度だけ呼ばれる
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		// Held in a field because almost every method reads recruit and leader state from this
		// manager.
		m_PartyManager = PartyManager.inst;

		// バーデータ作成
		m_BarPrefab = (GameObject)Resources.Load("ui/PartyWindow/PartyMemberInfoBar");
		// Only the array is allocated here; CreateBar fills it, and SetFocus must come after that
		// because GetFocusObjList dereferences each entry.
		m_MemberInfoArray = new PartyMemberInfoBar[PartyManager.PARTY_MEMBER_MAX];

		// マネージャー取得
		m_MyPlayerNo = PlayerController.inst.fieldPlayer.playerNo;

		//タップコライダー起動
		m_SecedeButtonObj.AddComponent<UiComponentControl>().panelControll = this;
		// Each of these objects gets a UiComponentControl pointing back at this panel;
		// OnChildClick and OnChildSubmit switch on GameObject names such as "SecedeButton" and
		// "LimitMinInput", so those names must stay in step with the prefab.
		m_CountInput.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_LimitMinInput.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_RecruitEnterButtonObj.AddComponent<UiComponentControl>().panelControll = this;
		m_PartyBonusButton.AddComponent<UiComponentControl>().panelControll = this;
		m_minInspectionInput.gameObject.AddComponent<UiComponentControl>().panelControll = this;

		//ウィンドウサイズ設定
		m_Collider.size = new Vector3(GameSystemBase.UIRootWidth, GameSystemBase.UIRootHeight, 0f);

		// 各ラベル初期化
		m_MemberButtonLabel.text    = StringTable.GetStringTable( StringTable.TableData.party_menu_text_item_01 );
		m_CloseButtonLabel.text		= StringTable.GetStringTable( StringTable.TableData.party_menu_text_item_03 );
		m_SecedeButtonLabel.text    = StringTable.GetStringTable( StringTable.TableData.party_menu_text_item_04 );
		m_CommentTextLabel.text     = StringTable.GetStringTable( StringTable.TableData.tab_party_entry_item_00 );
		m_CountTextLabel.text       = StringTable.GetStringTable( StringTable.TableData.tab_party_entry_item_01 );
		m_LimitTextLabel.text       = StringTable.GetStringTable( StringTable.TableData.tab_party_entry_item_02 );
		m_PasswordTextLabel.text    = StringTable.GetStringTable( StringTable.TableData.tab_party_entry_item_03 );
		m_InspectionLabel.text      = StringTable.GetStringTable( StringTable.TableData.UNDERWORLD_PRODUCTIVITY );

		// The recruit tab caption depends on whether a recruitment is running when the window
		// opens; OnClickTask resets it after a cancel.
		if ( m_PartyManager.recruitFlag )
		{
			m_RecruitButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.party_menu_text_item_02 );
		}
		else
		{
			m_RecruitButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.tab_party_entry_item_09 );
		}

		m_CommentInput.m_placeholderText = StringTable.GetStringTable( StringTable.TableData.tab_party_entry_guide_item_01 );
		m_PasswordInput.m_placeholderText = StringTable.GetStringTable( StringTable.TableData.tab_party_entry_guide_item_02 );
		// The password field shows the guide text as placeholder and default, with its real text
		// emptied so no earlier password is carried in.
		m_PasswordInput.defaultText = StringTable.GetStringTable( StringTable.TableData.tab_party_entry_guide_item_02 );
		m_PasswordInput.defaultFontSize = new Vector3( 12f, 14f, 1f );
		m_PasswordInput.text = string.Empty;
		m_PartyBonusButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.PARTY_BONUS_INFO_02 ); // パーティー補正情報確認

		// パーティバー作成
		CreateBar();

		// Runs after CreateBar only by order, but it hides the help button on its own when no help
		// entry is found.
		SetHelpBookElement();  // ヘルプブックデータを設定

		// Must follow CreateBar: the focus list walks m_MemberInfoArray, whose entries are null
		// before the bars exist.
		SetFocus();     // フォーカス設定
	}

	/// <summary>
	/// ゲーム開始時に一度だけ呼ばれる(startは透明でも動作する)
	/// </summary>
	IEnumerator Start()
	{
		//パーティ最大人数初期化
		int amountNum = PartyManager.PARTY_MEMBER_MAX - 1;

		// One slot is the player's own, so the count defaults to PARTY_MEMBER_MAX - 1; with a
		// maximum of 4 this gives min 1, max 3, current 3. PartyRecruitUpdate later narrows it by
		// the real member count.
		m_CountInput.MinCnt = 1;
		m_CountInput.MaxCnt = amountNum;
		m_CountInput.NowCnt = amountNum;

		// Upper level bound for new recruitments; OnChildSubmit caps the entered minimum level at
		// it.
		m_LimitLevelMax = ReincarnationUtilBase.GetMaxLevelFromReinCountMax();

		// Waits for the stat response before displaying, so playerStatus.level and Inspection,
		// which OnChildSubmit uses as input caps, are current.
		yield return NetManager.inst.ExchangePacket<ChrStatResponsePacket>
		(
			(packet) =>
			{
				//プレイヤー基礎ステータス取得
				PlayerController.inst.playerStatus.UpdateStatus( packet );
			},
			new ChrStatRequestPacket()
		);

		// The floor and the initial value are both 1, and the input field is synced to show it.
		m_minInspection = m_minInspectionValue = 1;
		m_minInspectionInput.text = m_minInspectionValue.ToString();
		var maxData = GlobalResources.instance.constData.Find( GameConstants.PARTY_MAX_INSPECTION );
		// The cap is the first string of the constant entry parsed as an int, or 99999 when the
		// constant is missing; a non-numeric value makes int.Parse throw.
		m_maxInspectionValue = maxData != null ? int.Parse( maxData.value[0] ) : 99999;

		// 表示処理 *必要な情報で一通りシリアライズし終わった後で呼ぶ必要がある*
		yield return DispExec();
	}

	/// <summary>
	/// 表示処理
	/// </summary>
	public IEnumerator DispExec()
	{
		// Only one of the two sub-objects is active at a time, and the selected tab gets
		// SELECT_COLOR.
		if ( m_MenuMode == MenuMode.Member )
		{
			m_MemberListObject.SetActive(true);
			m_PartyRecruitObject.SetActive(false);

			m_MemberButtonBack.color = SELECT_COLOR;
			// 募集前ならパーティ募集中ボタンを押せるようにしておく。
			if ( m_PartyManager.leaderCharaNo == m_MyPlayerNo )
			{
				// Only the leader gets the recruit tab reset to white; for others it keeps the
				// grey set by PartyInfoUpdate.
				m_RecruitButtonBack.color = Color.white;
			}

			m_TitleLabel.text = StringTable.GetStringTable( StringTable.TableData.tab_menu_text_item_00 );	// 冒険者募集中
			// The coroutine yields until the member fetch and bar refresh complete.
			yield return PartyInfoUpdate();
		}
		else if ( m_MenuMode == MenuMode.Recruit )
		{
			m_MemberListObject.SetActive(false);
			m_PartyRecruitObject.SetActive(true);

			m_MemberButtonBack.color = Color.white;
			m_RecruitButtonBack.color = SELECT_COLOR;

			yield return PartyRecruitUpdate();
		}
	}

	/// <summary>
	/// パーティ情報更新処理
	/// </summary>
	IEnumerator PartyInfoUpdate()
	{
		// The connect dialog stays up until the bars are rebuilt below, so there is no other exit
		// between the two calls.
		CommonUtilBase.CreateConnectDialog();

		//ウィンドウ無効
		m_Collider.enabled = false;

		//メンバー情報取得
		yield return CommonApi.GetPartyMemberListStart(
			( infos, leader, isArea ) =>
			{
				// The fetched list is stored both here and in PartyManager together with the
				// leader and the area-party flag that the bar loop below reads.
				m_MemberInfos = infos;

				m_PartyManager.SetPartyInfo( infos, leader, isArea );
				
				m_TitleLabel.text = StringTable.GetStringTable( StringTable.TableData.tab_menu_text_item_00 );

			},
			true
		);

		// 一人の場合の脱退ボタンの文言を変更する
		if ( m_MemberInfos.Length <= 1 )
		{
			// A single-member party gets dissolution wording, matching the Length <= 1 test
			// SecedeExec uses to choose its dialogs.
			m_SecedeButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.reorganization_to_the_single_text_item_00 );
		}
		else
		{
			m_SecedeButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.party_menu_text_item_04 );
		}

		// バーに人数だけセット
		int barAmount = 0;
		// Bar count rule: a full party shows every member; otherwise a normal server adds one
		// empty invite bar and a WvW server shows members only. With a maximum of 4 and 2 members,
		// that is 3 bars on a normal server and 2 on WvW.
		if ( m_MemberInfos.Length >= PartyManager.PARTY_MEMBER_MAX )
		{
			//メンバー人数が丸々なら合わす
			barAmount = PartyManager.PARTY_MEMBER_MAX;
		}
		else if ( !GameConstants.IsWvWServer( ServerInfo.currentServerInfo.serverGroupNo ) )
		{
			// 最大人数に足りない場合(パーティ最大人数−１＋プレイヤー１)
			barAmount = m_MemberInfos.Length + 1;
		}
		else
		{
			// サーバー鯖はパーティ最大数で表示
			barAmount = m_MemberInfos.Length;
		}

		// メンバー(リーダー以外)の場合は募集するボタンを無効にしておく(ギルド招待は可能)。
		if ( m_PartyManager.leaderCharaNo != m_MyPlayerNo )
		{
			// For non-leaders the tab is disabled and greyed both by its collider and by its
			// colors.
			recruitButtonCollider.enabled = false;
			m_RecruitButtonBack.color = OFF_BUTTON_COLOR;
			m_RecruitButtonLabel.color = OFF_BUTTON_COLOR;
		}

		//バーデータ更新
		for ( int index = 0; index < m_MemberInfoArray.Length; ++index )
		{
			// 必要人数分作る
			if ( index < barAmount )
			{
				// Bars with a member call SELECT_METHOD_NAME with that member and a leader flag;
				// the extra slot (at most one, since barAmount is at most Length + 1) becomes an
				// invite bar with no member info.
				if ( index < m_MemberInfos.Length )
				{
					//一員分情報更新
					m_MemberInfoArray[index].gameObject.SetActive(true);
					m_MemberInfoArray[index].SetInfo(
						gameObject,
						SELECT_METHOD_NAME,
						m_MemberInfos[index],
						m_PartyManager.leaderCharaNo == m_MemberInfos[index].playerNo
					);
				}
				// エリアパーティなら余っている部分は非表示
				else if ( m_PartyManager.IsAreaParty )
				{
					// In an area party the spare slot is hidden, so no invite bar appears.
					m_MemberInfoArray[index].gameObject.SetActive(false);
				}
				else
				{
					//メンバー募集用のボタン有効にして表示
					m_MemberInfoArray[index].gameObject.SetActive(true);
					// A null member and NULL_SELECT_METHOD_NAME make this bar open the invite
					// window through NullSelectExec.
					m_MemberInfoArray[index].SetInfo(
						gameObject,
						NULL_SELECT_METHOD_NAME,
						null,
						false
					);
				}
			}
			else
			{
				//無い部分のバーを無効
				m_MemberInfoArray[index].gameObject.SetActive(false);
			}
		}
		
		//表示状態更新
		m_Grid.Reposition();
		
		CommonUtilBase.DeleteConnectDialog();

		// The focus list is rebuilt because the set of active bars may have changed.
		m_FocusCom.SetParts( GetFocusObjList(), true );

	} // IEnumerator PartyInfoUpdate()

	/// <summary>
	/// バー作成
	/// </summary>
	private void CreateBar()
	{
		//グリッド最大数までまとめて作成、有効のみ更新する
		for ( int index = 0; index < PartyManager.PARTY_MEMBER_MAX; ++index)
		{
			// Every bar is created up front under the grid and left inactive; PartyInfoUpdate
			// activates only the ones it needs.
			PartyMemberInfoBar memberInfoBar = CommonApiBase.CreatePreUI( m_BarPrefab, m_Grid.transform ).GetComponent<PartyMemberInfoBar>();
			
			m_MemberInfoArray[index] = memberInfoBar;
			memberInfoBar.gameObject.SetActive(false);
			
		} // for ()

		//表示状態更新
		m_Grid.Reposition();

	} // void CreateBar()

	/// <summary>
	/// ヘルプブックデータ用意
	/// </summary>
	private void SetHelpBookElement()
	{
		//ボタン用
		var buttonElement = GlobalResources.instance.contentInviteData.Find( UiWindowNameEnum.PartyMenuWindow );
		// Value and isEnable show the invite entry is a nullable struct; a missing or disabled
		// entry leaves m_helpBookElement null.
		if ( buttonElement != null && buttonElement.Value.isEnable )
		{
			m_helpBookElement = GlobalResources.instance.helpBookData.find( buttonElement.Value.help_book_id );
		}

		//もしナルならボタンを非表示
		if ( m_helpBookElement == null )
		{
			// The button stays hidden both when no invite entry exists and when the help book id
			// is not found.
			m_helpBookButton.SetActive( false );
		}
	}

	/// <summary>
	/// メンバー選択時の動作
	/// </summary>
	private void SelectExec( PartyMemberInfo MemberInfo )
	{
		// The select window is opened in leader mode only when this player leads, so it can offer
		// leader-only actions.
		PartyMemberSelectWindow.SelectKind eSelect;
		//リーダーかメンバーかで相違点を表示させる
		if ( m_PartyManager.leaderCharaNo == m_MyPlayerNo )
		{
			//リーダー選択
			eSelect	= PartyMemberSelectWindow.SelectKind.Leader;
		}
		else
		{
			//メンバー選択
			eSelect = PartyMemberSelectWindow.SelectKind.Member;
		}

		//ウィンドウ有効
		m_Collider.enabled = true;

		// On a true result the member list is reloaded. This object is still inactive when the
		// callback runs, because SetActive(true) comes after it, and Unity does not run coroutines
		// on an inactive object's own component.
		PartyMemberSelectWindow memberWindow = PartyMemberSelectWindow.Create((res) =>
		{
			//探険者情報更新
			if ( res )
			{
				CommonUtilBase.StartCoroutine( PartyInfoUpdate() );
			}

			//ウィンドウ無効
			m_Collider.enabled = false;

			//親ウィンドウを再表示(リーダー名を気にしてるので再表示)
			gameObject.SetActive(true);
		},
		eSelect );

		// The select window receives this GameObject along with the member's number and name.
		memberWindow.SetInfo(MemberInfo.playerNo, MemberInfo.name, gameObject);

		//親ウィンドウを非表示
		gameObject.SetActive(false);

	} // void SelectExec( MemberInfo )

	/// <summary>
	/// メンバーがいない時にタップすると呼ばれる。
	/// </summary>
	private void NullSelectExec()
	{
		// A successful invite closes every party window. Otherwise the window is reactivated
		// before DispExec starts, since the coroutine runs on this now-active component.
		PartyInviteWindow.Create((res) =>
		{
			//招待行ったら
			if ( res )
			{
				//全部のパーティ情報を削除
				PartyWindowManager.m_inst.PartyInfoAllDelete();
			}
			else
			{
				//親ウィンドウを再表示
				this.gameObject.SetActive(true);
				//再描画
				StartCoroutine(DispExec());
			}
		}, m_MemberInfos);

		//親ウィンドウを非表示
		gameObject.SetActive(false);
		
	} // void NullSelectExec()


	/// <summary>
	/// 脱退処理
	/// </summary>
	private IEnumerator SecedeExec()
	{
		// The full-screen collider keeps the window from being used while the confirmation dialogs
		// are up; each cancel path turns it back off.
		m_Collider.enabled = true;
		
		bool yes_noFlag = false;
		// With one member or fewer, leaving dissolves the party, so both the confirm and result
		// dialogs use dissolution texts.
		bool isDissolution = m_MemberInfos.Length <= 1;
		if ( isDissolution )
		{
			yield return GuildManager.CreateYesNoWindowTask( ( flag ) => yes_noFlag = flag, StringTable.GetStringTable( StringTable.TableData.party_column_text_item_01 ), 
			StringTable.GetStringTable( StringTable.TableData.party_column_text_item_02 ) );
		}
		else
		{
			yield return GuildManager.CreateYesNoWindowTask( ( flag ) => yes_noFlag = flag, StringTable.GetStringTable( StringTable.TableData.party_error_menu_text_item_04 ),
			StringTable.GetStringTable( StringTable.TableData.party_error_menu_text_item_05 ) + "\n" + StringTable.GetStringTable( StringTable.TableData.party_error_menu_text_item_06 ) );
		}
		// A declined confirmation ends here with nothing sent.
		if ( !yes_noFlag )
		{
			m_Collider.enabled = false;
			yield break;
		}

		//クエストマップなら脱出確認を出せるように
		if ( QuestMapController.instance != null && !QuestMapController.instance.IsRescueable 
			&& QuestMapController.instance.ParticipantNum > 1 )
		{
			// On a quest map that is not rescueable and has more than one participant, the escape
			// flow does the leave itself, so the normal leave below is skipped.
			yield return CommonUtilBase.StartCoroutine( QuestMapPartySecede() );
			yield break;
		}
		// The leave request completes before the result dialog, so the dialog reflects a finished
		// leave.
		yield return m_PartyManager.PartySecede();

		// Same branch as the confirmation: dissolution or normal leave wording for the result.
		if ( isDissolution )
		{
			yield return GuildManager.CreateOkWindowTask( StringTable.GetStringTable( StringTable.TableData.party_column_text_item_01 ),
			StringTable.GetStringTable( StringTable.TableData.party_column_text_item_03 ) );
		}
		else
		{
			yield return GuildManager.CreateOkWindowTask( StringTable.GetStringTable( StringTable.TableData.party_error_menu_text_item_01 ),
			StringTable.GetStringTable( StringTable.TableData.party_error_menu_text_item_02 ) );
		}
		//全部のパーティ情報を削除
		PartyWindowManager.m_inst.PartyInfoAllDelete();

	} // void SecedeExec()

	/// <summary>
	/// ヘルプブックボタン押下時の処理
	/// 各ボタンは押下時にウィンドウを立ち上げた時、立ち上げたUIを閉じて、
	/// 自分自身を開くようにしています。
	/// UIManagerのスタック管理を整合性を保つためなので、
	/// スタック管理を変更した場合は、表示方式を確認してください。
	/// </summary>
	void ClickHelpBookButton()
	{
		if ( m_helpBookElement == null ) return;

		//自分をオフしておく
		gameObject.SetActive(false);

		// ヘルプ表示
		HelpContentExec helpExec = HelpContentExec.Create( ( res ) =>
		{
			//ヘルプを見たらまた点ける
			gameObject.SetActive(true);
		}, m_helpBookElement );
	}


	/// <summary>
	/// 募集情報更新処理
	/// </summary>
	IEnumerator PartyRecruitUpdate()
	{
		//未募集なら初期化する
		if ( !m_PartyManager.recruitFlag )
		{
			//募集前なら
			m_TitleLabel.text               = StringTable.GetStringTable( StringTable.TableData.tab_menu_text_item_01 );    // タイトル
			m_RecruitEnterButtonLabel.text  = StringTable.GetStringTable( StringTable.TableData.guild_recruit_button_01 );  // 募集ボタン

			// The recruit count is capped at the free slots. With a maximum of 4 and 3 members,
			// max and current are both 1; a full party gives 0.
			m_CountInput.MinCnt				= 1;
			m_CountInput.MaxCnt				= PartyManager.PARTY_MEMBER_MAX - m_MemberInfos.Length;
			m_CountInput.NowCnt				= m_CountInput.MaxCnt;

			m_CommentInput.defaultText      = string.Empty;
			m_CommentInput.text             = StringTable.GetStringTable( StringTable.TableData.backup_party_entry_comment_win_item_00 );
			m_PasswordInput.defaultText     = StringTable.GetStringTable( StringTable.TableData.tab_party_entry_guide_item_02 );

			m_CommentInput.GetComponent<Collider>().enabled	    = true;
			m_LimitMinInput.GetComponent<Collider>().enabled    = true;
			m_PasswordInput.GetComponent<Collider>().enabled    = true;
			// With no free slots the recruit button loses its collider and is greyed below, so a
			// full party cannot start recruiting.
			m_RecruitEnterButtonObj.GetComponent<Collider>().enabled = m_CountInput.MaxCnt > 0;
			m_CountInputColl.enabled                            = true;
			m_minInspectionInput.GetComponent<Collider>().enabled = true;
			// ギルド条件有効
			m_featureManager.ChangeAllInputEnable( true );
			
			// 見た目をONに
			m_RecruitEnterButtonBack.color   = m_CountInput.MaxCnt > 0 ? Color.white : Color.gray;
			m_RecruitEnterButtonLabel.color  = m_CountInput.MaxCnt > 0 ? Color.white : Color.gray;

			// Editable sprites on every input signal that the conditions can still be changed.
			m_CommentInputBack.spriteName 		= SELECT_SPRITE;
			m_CountInputBack.spriteName			= SELECT_SPRITE;
			m_LimitMinInputBack.spriteName 		= SELECT_SPRITE;
			m_PasswordInputBack.spriteName 		= SELECT_SPRITE;
			m_minInspectionBack.spriteName      = SELECT_SPRITE;

			// 初期化時はメンバーが募集メニュー開くときはタッチ出来るように
			m_UpButtonObj.SetActive( true );
			m_DownButtonObj.SetActive( true );
		}
		else
		{
			//募集中なら出してるものを表示
			if ( !m_PartyManager.myPartyAcceptInfo.HasValue )
			{
				// A recruit flag with no accept info is treated as not recruiting: the flag is
				// cleared and the coroutine ends before any locked state is applied.
				m_PartyManager.recruitFlag = false;
				yield break;
			}

			m_TitleLabel.text                  = StringTable.GetStringTable( StringTable.TableData.tab_menu_text_item_02 );  // タイトル
			m_RecruitEnterButtonLabel.text     = StringTable.GetStringTable( StringTable.TableData.tab_party_entry_item_08 );  // 募集中止ボタン
			m_PasswordInput.defaultText        = string.Empty;

			// While recruiting, every condition input and the count arrows are locked.
			m_CommentInput.GetComponent<Collider>().enabled     = false;
			m_LimitMinInput.GetComponent<Collider>().enabled    = false;
			m_PasswordInput.GetComponent<Collider>().enabled    = false;
			// The recruit button stays clickable because, while recruiting, it now cancels the
			// recruitment.
			m_RecruitEnterButtonObj.GetComponent<Collider>().enabled = true;
			m_CountInputColl.enabled                            = false;
			m_minInspectionInput.GetComponent<Collider>().enabled = false;
			// ギルド条件無効
			m_featureManager.ChangeAllInputEnable( false );

			// 見た目をOFFに
			m_RecruitEnterButtonBack.color		= Color.white;
			m_RecruitEnterButtonLabel.color		= Color.white;

			m_CommentInputBack.spriteName		= NON_SELECT_SPRITE;
			m_CountInputBack.spriteName			= NON_SELECT_SPRITE;
			m_LimitMinInputBack.spriteName		= NON_SELECT_SPRITE;
			m_PasswordInputBack.spriteName		= NON_SELECT_SPRITE;
			m_minInspectionBack.spriteName      = NON_SELECT_SPRITE;

			// 募集中止時は人数の矢印ボタンはOFF。募集していないメンバーが開いた時にも弾けるようにしておく。
			m_UpButtonObj.SetActive( false );
			m_DownButtonObj.SetActive( false );
		}

		//募集情報表示
		if ( PartyManager.inst.myPartyAcceptInfo.HasValue )
		{
			// When accept info exists, the fields and the stored min/max values are taken from it,
			// so cancel and display use the server's conditions.
			var param				= m_PartyManager.myPartyAcceptInfo.Value;
			m_CommentInput.text     = param.comment;
			// This overrides the count set in the not-recruiting branch whenever accept info
			// exists.
			m_CountInput.NowCnt     = param.amount;
			m_LimitMinInput.text   	= param.minLv.ToString();
			// 最小最大
			m_LimitLevelMin         = param.minLv;
			m_LimitLevelMax         = param.maxLv;

			// 生産力
			m_minInspectionValue  = param.minInspection;
			m_minInspectionInput.text = m_minInspectionValue.ToString();
			m_maxInspectionValue = param.maxInspection;

			// ギルド条件
			m_featureManager.SetSelectState( param.featureNo );
			
			m_PasswordInput.text    = param.password;
				
		} // if ()

	} // IEnumerator PartyRecruitUpdate()

	/// <summary>
	/// 押したら
	/// </summary>
	public override void OnChildClick( GameObject component )
	{
		// Handlers run as a coroutine so they can wait on dialogs and server calls without
		// blocking the click.
		StartCoroutine( OnClickTask( component ) );
	}

	IEnumerator OnClickTask( GameObject component )
	{
		// The dispatch is by GameObject name, so prefab object names and these case strings must
		// match.
		switch( component.name )
		{
			//メンバー表示
			case "MemberButton":
			{
				m_MenuMode = MenuMode.Member;
				//表示更新
				yield return DispExec();
			}
			break;

			//パーティ募集 
			case "RecruitButton":
			{
				m_MenuMode = MenuMode.Recruit;
				//表示更新
				yield return DispExec();

			}
			break;

			//閉じるボタン
			case "CloseButton":
			{
				//全部のパーティ情報を削除
				PartyWindowManager.m_inst.PartyInfoAllDelete();
			}
			break;
				
			case "HelpBookButton":
				//ヘルプブック押下
				ClickHelpBookButton();
				break;

			//脱退ボタン
			case "SecedeButton":
			{
				yield return SecedeExec();
			}
			break;
			//パーティー補正画面を開く
			case "PartyBonusButton":
			{
				ClickPartyBonusButton();

			}
			break;

			//募集ボタン
			case "RecruitEnterButton":
			{
				//募集の前後で名前の置いてあるインスペクター変わる｡
				string comment = CommonUtilBase.ReplaceInvalidChars( GlobalResources.instance.wordNGChatData.changeString( m_CommentInput.text ) );
				
				//未募集の時
				if( m_PartyManager.recruitFlag == false )
				{
					// All current conditions, including the NG-word-filtered comment, go to the
					// join check window, which makes the final decision. True closes every party
					// window; false reshows this one and redraws it.
					PartyJoinCheckWindow.Create(
						( res ) =>
						{
							//全部閉じて終了
							if ( res )
							{
								//全部のパーティ情報を削除
								PartyWindowManager.m_inst.PartyInfoAllDelete();
							}
							//自分を開いて終了
							else
							{
								//親ウィンドウを再表示
								this.gameObject.SetActive(true);
								//メニュー更新
								StartCoroutine(DispExec());
							}
						},
						comment,
						m_CountInput.NowCnt,
						m_LimitLevelMin,
						m_LimitLevelMax, 
						m_minInspectionValue,
						m_maxInspectionValue,
						m_PasswordInput.text,
						m_featureManager.GetFeatureFilterNum(),
						m_featureManager.GetSelectedFeatureNo()
					);

					//親ウィンドウを非表示
					this.gameObject.SetActive(false);
				}
				//募集停止の時
				else
				{
					//募集停止
					m_PartyManager.CancelRecruit( m_PartyManager.myPartyAcceptInfo.Value );

					//結果表示
					OkWindowExec okw = OkWindowExec.Create(
						( _res ) =>
						{

						},
						StringTable.GetStringTable( StringTable.TableData.guild_recruit_define_01 ),
						StringTable.GetStringTable(StringTable.TableData.tab_party_entry_winitem_00 )
					);

					// The loop waits until the OK window is destroyed, because a destroyed Unity
					// object compares as false.
					while ( okw )
					{
						yield return null;
					}

					// After the cancel the tab caption goes back to the not-recruiting text set in
					// Awake.
					m_RecruitButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.tab_party_entry_item_09 );  // 募集ボタン

					//情報を更新
					yield return PartyInfoUpdate();
					// The member list reloads first so that m_MemberInfos.Length, which sets the
					// count limit in PartyRecruitUpdate, is current.
					yield return PartyRecruitUpdate();
					
				} // if()

			}
			break;

			default:
			break;

		} // switch ()

	} // IEnumerator OnClickTask( component )

	/// <summary>
	/// チェンジしたら
	/// </summary>
	public override void OnChildSubmit( GameObject component )
	{
		switch( component.name )
		{
			//上限無し
			case "LimitMinInput":

				// Parsed with 1 and the player's current level as bounds, then capped at
				// m_LimitLevelMax; the value is written back so the field shows exactly what will
				// be sent.
				m_LimitLevelMin = CommonUtilBase.StringToInt( 1, PlayerController.inst.playerStatus.level, m_LimitMinInput.text );

				if( m_LimitLevelMin > m_LimitLevelMax )
				{
					m_LimitLevelMin = m_LimitLevelMax;
				}

				m_LimitMinInput.text = m_LimitLevelMin.ToString();

				break;

			case "MinInspectionInput":
				// Same pattern for productivity: parsed with m_minInspection and the player's
				// Inspection as bounds, capped at m_maxInspectionValue, then echoed to the field.
				m_minInspectionValue = CommonUtilBase.StringToInt( m_minInspection, PlayerController.inst.playerStatus.Inspection, m_minInspectionInput.text );
				if ( m_minInspectionValue > m_maxInspectionValue )
				{
					m_minInspectionValue = m_maxInspectionValue;
				}
				m_minInspectionInput.text = m_minInspectionValue.ToString();

				break;
		}

	} // void OnChildSubmit( component )

	/// <summary>
	/// バックキー時処理
	/// </summary>
	public override void OnBackKey()
	{
		//自分より上にウィンドウが無ければ
		if ( OverlayUiPanelControl.isExist )
		{
			// While an overlay panel is open, the back key is left to it and this window stays
			// open.
			return;
		}

		//全部のパーティ情報を削除
		PartyWindowManager.m_inst.PartyInfoAllDelete();

	} // void OnBackKey()

	/// <summary>
	/// パーティー補正補正表示ボタンを押した時の動作
	/// </summary>
	private void ClickPartyBonusButton()
	{
		//自信を閉じる
		gameObject.SetActive( false );

		//ボーナスステータス画面を開く(パーティー補正がわかりやすいように拡張)
		MyPageStatusEffectWindow.Create( ( res ) =>
		{
			//自身を再表示して終わる
			gameObject.SetActive( true );
		} );

	} // void ClickPartyBonusButton()

	/// <summary>
	/// フォーカス設定
	/// </summary>
	private void SetFocus()
	{
		// Cursor-mode focus over the same object list that PartyInfoUpdate later refreshes through
		// SetParts.
		m_FocusCom	= UIFocusableComponent.CreateAndSetFocus( GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, gameObject );
		m_FocusCom.onCancelKeyAction	= () => 
		{
			// The cancel key moves the cursor to the close button instead of closing, so a second
			// confirm is needed to leave.
			m_FocusCom.SelectObject( m_CloseButtonLabel.transform.parent.gameObject, false );
		};
	}

	/// <summary>
	/// フォーカスオブジェクトリスト取得
	/// </summary>
	private List<GameObject>	GetFocusObjList()
	{
		// Holds both tabs' controls, including every pooled bar whether active or not; the list is
		// rebuilt on each call.
		List<GameObject>	result	= new List<GameObject>();

		result.Add( m_MemberButtonLabel.transform.parent.gameObject );      // メンバータブボタン
		result.Add( m_RecruitButtonLabel.transform.parent.gameObject );     // 募集タブボタン
		result.Add( m_CloseButtonLabel.transform.parent.gameObject );       // 閉じるボタン
		result.Add( m_PartyBonusButton );       // パーティー補正確認ボタン

		// (メンバー情報メニュー)
		if ( m_MemberInfoArray != null )
		{
			// The null check covers calls before Awake allocates the array, but entries must
			// already be created by CreateBar.
			foreach ( PartyMemberInfoBar bar in m_MemberInfoArray )
			{
				result.Add( bar.gameObject );
			}
		}
		result.Add( m_SecedeButtonObj );    // 脱退ボタン

		// (募集メニュー)
		result.Add( m_CommentInput.gameObject );        // コメント欄
		result.Add( m_CountInput.InputObj );            // 募集人数入力
		result.Add( m_CountInput.UpArrowObj );          // 人数増やすボタン
		result.Add( m_CountInput.DownArrowObj );        // 人数減らすボタン
		result.Add( m_LimitMinInput.gameObject );       // 制限レベル
		result.Add( m_minInspectionInput.gameObject );  // 生産力下限
		result.AddRange( m_featureManager.GetAllGameObject() );  // 条件
		result.Add( m_PasswordInput.gameObject );       // パスワード
		result.Add( m_RecruitEnterButtonObj );          // 募集ボタン

		return result;
	}

	/// <summary>
	/// クエストマップでパーティから脱退する際の脱出確認処理
	/// </summary>
	private IEnumerator QuestMapPartySecede()
	{
		//脱出確認 → Trueで脱出処理始まる
		bool yesno = false;
		// The window is kept so the loop below can poll until it is destroyed; yesno keeps the
		// answer.
		var wnd = YesNoExec.Create( ( res ) =>
		{
			yesno = res;
		}
		,StringTable.GetStringTable( StringTable.TableData.party_error_menu_text_item_01 )
        ,StringTable.GetStringTable( StringTable.TableData.party_init_H_column_text_item_01 ));
		// The coroutine stays here until the dialog is gone, with the full-screen collider still
		// enabled.
		while( wnd )
		{
			yield return null;
		}

		if( !yesno )
		{
			// On a no answer the blocking collider is released, because SecedeExec returns right
			// after this coroutine.
			m_Collider.enabled = false;
			yield break;
		}

		//募集中なら一応取り下げ送る
		if ( PartyManager.inst.myPartyAcceptInfo.HasValue )
		{
			// An active recruitment is cancelled before leaving so it is not left open for a party
			// this player has left.
			PartyManager.inst.CancelRecruit( PartyManager.inst.myPartyAcceptInfo.Value );
		}

		//パーティ脱退
		yield return m_PartyManager.PartySecede();

		//避難を許可する
		CommonUtilBase.StartCoroutine( QuestMapController.instance.CheckReturnEntrance() );

		//全部のパーティ情報を削除
		PartyWindowManager.m_inst.PartyInfoAllDelete();

		// After the escape is started and the party windows are closed, the main UI is hidden.
		UIManager.MainUIVisible = false;
	}

}
