/*
 * Shows the channel list for one field so the player can pick a channel, either to log in from the
 * title screen or to change channel while in game; in world-select mode it can also switch between
 * the international and origin server groups. Awake prepares state and the help button. Start
 * takes the title or in-game path, fetches per-channel traffic, and CreateBar rebuilds the bars
 * through the scroll panel before the focus list is built. Clicks come through OnChildClick and
 * the bar callback. m_NowSelectBar, m_BarList, m_isAllFull and m_NowServerGroupNo are shared by
 * every step, and CreateBar must run before anything reads m_NowSelectBar.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// チャンネル切り替え画面
/// </summary>
public class ChannelSelectWindow : UiPanelControl
{
    /// <summary>
    /// Window種類
    /// </summary>
    public enum WindowMode
    {
        NORMAL = 0,//通常モード
        WORLD_SELECT,//ワールドセレクトモード
    }

	[SerializeField]
	private GameObject m_LoginButton;

	[SerializeField]
	private GameObject m_CancelButton;

    [SerializeField]
    private GameObject m_TitleLabel;
    [SerializeField]
    private UILabel m_TitleLabelCom;
    [SerializeField]
    private UILabel m_MsgLabel;
    [SerializeField]
    private UILabel m_LoginButtonLabelCom;
    [SerializeField]
    private UILabel m_BackButtonLabel;

    //インターナショナルボタン
    [SerializeField]
    private UILabel m_InternationalLabel;
    //オリジンボタン
    [SerializeField]
    private UILabel m_OriginLabel;
    //左側のテキスト
    [SerializeField]
    private UILabel m_LeftTitleLabel;
    private UISprite m_InternationalButtonSprite;
    private UISprite m_OriginButtonSprite;

    //スクロールバー
    [SerializeField]
    private ScrollBarPanel_lambda m_ScrollBarPanel;
    //ヘルプボタン
    [SerializeField]
    private GameObject m_helpBookButton;

    //フォーカス管理
    private UIFocusableComponent m_FocusCom;

    /// <summary>
    /// The highlighted bar. CreateBar sets it to the first bar, and clicks or the last-channel
    /// restore change it later. Several methods use it without a null check, so a bar list must
    /// exist before they run.
    /// </summary>
    ChannelSelectBar m_NowSelectBar;

    List<ChannelSelectBar> m_BarList;

    /// <summary>
    /// Upper bounds, inclusive, used by GetTrafficStr. 0–30 is comfortable, 31–50 normal and 51–99
    /// congestion. Anything above 99 is full.
    /// </summary>
    const int COMFORTABLE_PAR = 30;
    const int NORMAL_PAR = 50;
    const int CONGESTION_PAR = 99;

    /// <summary>
    /// Gates OnBackKey. TitleLogin clears it while a login is in progress.
    /// </summary>
    bool m_isBackKey;
    /// <summary>
    /// True when every channel reported more than 99 percent. In that case the title path lets the
    /// player log in even to a full channel.
    /// </summary>
    bool m_isAllFull;

    //開発環境の国際サーバー番号
    const int DEVELOP_INTERNATIONAL_SERVER_NO = 1;
    //公開環境の国際サーバー番号
    const int PUBLIC_INTERNATIONAL_SERVER_NO = 98;

    public static int interNationalServerNo
    {
        get
        {
            // The international group number depends on the environment: 1 on development servers
            // and 98 on public ones.
            if (GameSystemBase.isDevelopServer)
            {
                return DEVELOP_INTERNATIONAL_SERVER_NO;
            }
            else
            {
                return PUBLIC_INTERNATIONAL_SERVER_NO;
            }
        }
    }

    //縦ボタンの非選択色
    readonly string OriginalSpriteName = "windowFrameBlack";
    readonly Color OriginalColor = new Color32(255, 255, 255, 255);
    //縦ボタン選択中色
    readonly string SelectSpriteName = "windowFrameWhite";
    readonly Color SelectColor = new Color32(84, 255, 000, 80);

    /// <summary>
    /// モード取得・設定
    /// </summary>
    public WindowMode windowMode { get; set; }

    /// <summary>
    /// インゲームで開いているか
    /// </summary>
    public bool IsInGame
    {
        get
        {
            return m_isInGame;
        }
        set
        {
            m_isInGame = value;

            // Setting the flag also shows or hides the help button.
            m_helpBookButton.SetActive( value );
        }
    }

    /// <summary>
    /// キャラクター情報
    /// </summary>
    ChrListResponsePacket.LoginCharacterInfo m_CharaInfo;
    /// <summary>
    /// プレイヤー情報
    /// </summary>
    PlayerInfo m_Info;
    /// <summary>
    /// インゲームで開いているか
    /// </summary>
    bool m_isInGame;
    /// <summary>
    /// Holds the inverse of the last ButtonOnOff argument.
    /// </summary>
    bool m_isColStop;

    //起動時に指定していたサーバー
    public const string returnServerNoSaveKey = "ChannelSelectUI_OriginReturnServerNo";

    //現在のサーバーグループ
    int m_NowServerGroupNo;

    /// <summary>
    /// キャラクター情報
    /// </summary>
    public ChrListResponsePacket.LoginCharacterInfo CharaInfo
    {
        set
        {
            m_CharaInfo = value;
        }
        get
        {
            return m_CharaInfo;
        }
    }

    /// <summary>
    /// プレイヤー情報
    /// </summary>
    public PlayerInfo PlayerInfo
    {
        set
        {
            m_Info = value;
        }
        get
        {
            return m_Info;
        }
    }

    /// <summary>
    /// Awakeで初期化
    /// </summary>
    protected override void Awake()
    {
        // Awake runs when the prefab is instantiated, so values set here (such as windowMode) can
        // be overridden by the creator before Start.
        base.Awake();
        //初期化
        this.m_NowSelectBar = null;
        this.m_BarList = new List<ChannelSelectBar>();
        this.m_isColStop = false;
        this.m_isBackKey = true;

        //クリックイベント設定
        m_ScrollBarPanel.BarClickFunc = (obj) =>
        {
            this.ClickChannelBar(obj);
        };

        m_isAllFull = false;

        this.windowMode = WindowMode.NORMAL;

        // The world-select group defaults to international. TitleGetChannelInfo can replace it
        // with a saved or forced group.
        this.m_NowServerGroupNo = interNationalServerNo;

        if (m_InternationalLabel != null)
        {
            // Each server button's background sprite is the "Background" child of the label's
            // parent. The sprite is recoloured to show which group is selected.
            this.m_InternationalButtonSprite = m_InternationalLabel.transform.parent.Find("Background").GetComponent<UISprite>();  //国際鯖ボタンの背景
        }

        if (m_OriginLabel != null)
        {
            this.m_OriginButtonSprite = m_OriginLabel.transform.parent.Find("Background").GetComponent<UISprite>();  //国内鯖ボタンの背景
        }

        //ヘルプコンテンツ
        var data_key = GlobalResources.instance.contentInviteData.Find(UiWindowNameEnum.ChannelSelectWindow);

        // A help book is looked up only when the invite entry for this window exists and is
        // enabled. Otherwise helpBookElement stays null.
        if (data_key != null)
        {
            if (data_key.Value.isEnable)
            {
                this.helpBookElement = GlobalResources.instance.helpBookData.find( data_key.Value.help_book_id );
            }
        }

        // With no help book, the help button is hidden, so OnClickHelpBook is not reachable from
        // it.
        if (helpBookElement == null )
        {
            //非表示
            m_helpBookButton.SetActive(false);
        }
    }

    /// <summary>
    /// タイトル画面から生成
    /// </summary>
    public static ChannelSelectWindow CreateFromTitle()
    {
        ChannelSelectWindow csw = null;

        // The prefab is chosen by isWorldSelect. The mode is assigned after CreateUi because Awake
        // resets it to NORMAL during instantiation, and Start, which reads it, runs later.
        if (isWorldSelect)
        {
            //ゲームではワールドセレクト限定
            csw = CommonApiBase.CreateUi("UI Root (2D)", "ui/ChannelSelect/ChannelSelectWindowPlusWorldSelect").GetComponent<ChannelSelectWindow>();
            csw.windowMode = WindowMode.WORLD_SELECT;
        }
        else
        {
            csw = CommonApiBase.CreateUi("UI Root (2D)", "ui/ChannelSelect/ChannelSelectWindow").GetComponent<ChannelSelectWindow>();
            csw.windowMode = WindowMode.NORMAL;
        }

        return csw;
    }

    /// <summary>
    /// タイトルのテキスト管理
    /// </summary>
    private void SetTextLabel()
    {
        // Only the labels used by the current mode are filled in. In world-select mode,
        // TitleGetChannelInfo or the server buttons later overwrite the title with the group
        // actually chosen.
        if (windowMode == WindowMode.NORMAL)
        {
            this.m_TitleLabelCom.text = StringTable.GetStringTable(StringTable.TableData.ST_1245_AUTH_CHANNEL_SELECT);
            this.m_LoginButtonLabelCom.text = StringTable.GetStringTable(StringTable.TableData.ST_1248_AUTH_LOGIN);
            this.m_BackButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_1247_AUTH_BACK);
            this.m_MsgLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_1246_AUTH_CHANNEL_SELECT);
        }
        else if (windowMode == WindowMode.WORLD_SELECT)
        {
            this.m_TitleLabelCom.text = string.Format(
                "{0}[{1}]",
                StringTable.GetStringTable(StringTable.TableData.ST_1245_AUTH_CHANNEL_SELECT),
                StringTable.GetStringTable(StringTable.TableData.ST_3963_GLOBAL_SERVER_FOR_JAPAN)
            );
            this.m_LeftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_3961_WORLD_SERVER);
            this.m_InternationalLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_3962_INTERNATIONAL_SERVERS);
            this.m_OriginLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_3963_GLOBAL_SERVER_FOR_JAPAN);
            this.m_LoginButtonLabelCom.text = StringTable.GetStringTable(StringTable.TableData.ST_1248_AUTH_LOGIN);
            this.m_BackButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_1247_AUTH_BACK);
        }
    }

	/// <summary>
	/// Startメソッド
	/// </summary>
	IEnumerator Start ()
	{
        SetTextLabel();

        this.m_NowSelectBar = null;

        // The title path hides the login and back buttons until the channel list arrives.
        // TitleGetChannelInfo shows them again.
        if (!m_isInGame)
        {
            // When the platform forces international play in world-select mode, the whole origin
            // button is deactivated.
            if (AvabelSetting.Instance.GetDataOnPlatform().ForceSelectInternationalServer && isWorldSelect)
            {
                //国際サーバーでのみ遊べるようにするため、本サーバーを選択できないようにしておく
                m_OriginLabel.transform.parent.gameObject.SetActive(false);
            }

            CommonUtilBase.SetActiveRecursively(m_LoginButton.gameObject, false);
            CommonUtilBase.SetActiveRecursively(m_BackButtonLabel.transform.parent.gameObject, false);

            // These NetManager flags tell the rest of the login flow whether it started from the
            // title screen.
            NetManager.inst.isTitleLogin = true;
            NetManager.inst.MailWaitCheck = false;
            // Passing true makes the fetch restore the saved server group and the last channel.
            yield return this.TitleGetChannelInfo(true);
        }
        else
        {
            CommonUtilBase.SetActiveRecursively(m_LoginButton.gameObject, false);

            NetManager.inst.isTitleLogin = false;
            yield return this.InGameGetChannelInfo();
        }

        // Focus is built only after the bars exist, because GetFocusObjList reads m_BarList.
        SetFocus();

        //前回選択チャンネル
        if(m_NowSelectBar)
        {
            // Waits one frame after SetFocus before moving the cursor to the preselected bar.
            yield return null;
            m_FocusCom.SelectObject(m_NowSelectBar.gameObject, true);
        }
    }

    void SetFocus()
    {
        // Creates a cursor-mode focus controller over the buttons and bars in the order given by
        // GetFocusObjList.
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(),
            UIFocusableComponent.OperationMode.Cursor, this.gameObject);
        m_FocusCom.onSubmitKeyAction = (obj) =>
        {
            //インゲームで現在のチャンネルが選択されていたら、ログインボタンにフォーカスしない
            if (m_LoginButton.activeSelf && obj != null && obj.name == "ChannelSelectBar")
            {
                if (IsInGame)
                {
                    var bar = m_NowSelectBar;
                    if (bar != null && bar.ChannelNo != NetManager.inst.channelNo)
                    {
                        m_FocusCom.SelectObject(m_LoginButton, false);
                    }
                }
                else
                {
                    m_FocusCom.SelectObject(m_LoginButton, false);
                }
            }
        };

        m_FocusCom.onCancelKeyAction = () =>
        {
            // The cancel key only moves focus to the cancel button. It does not close the window.
            m_FocusCom.SelectObject(m_CancelButton, false);
        };
    }

    void UpdateFocus()
    {
        // Replaces the focusable parts after the bars are rebuilt. Before SetFocus has run, this
        // does nothing.
        if (m_FocusCom != null)
        {
            m_FocusCom.SetParts(GetFocusObjList(), false);
        }
    }

    List<GameObject> GetFocusObjList()
    {
        List<GameObject> objList = new List<GameObject>();
        // The cursor order differs by mode. NORMAL lists bars, then login, then cancel.
        // WORLD_SELECT lists the server buttons, cancel, bars, then login.
        if (windowMode == WindowMode.NORMAL)
        {
            foreach (var b in m_BarList)
            {
                objList.Add(b.gameObject);
            }
            objList.Add(m_LoginButton);
            objList.Add(m_CancelButton);
        }
        else if (windowMode == WindowMode.WORLD_SELECT)
        {
            if (m_OriginButtonSprite != null)
            {
                objList.Add(m_InternationalButtonSprite.transform.parent.gameObject);
            }
            if (m_OriginButtonSprite != null)
            {
                objList.Add(m_OriginButtonSprite.transform.parent.gameObject);
            }
            objList.Add(m_CancelButton);
            foreach (var b in m_BarList)
            {
                objList.Add(b.gameObject);
            }
            objList.Add(m_LoginButton);
        }

        return objList;
    }

    /// <summary>
    /// 渋滞状態を図示する文字列
    /// ST_1249_AUTH_CHANNEL_SELECT_COMFORTABLE快適"
    /// ST_1250_AUTH_CHANNEL_SELECT_NORMAL通常"
    /// ST_1251_AUTH_CHANNEL_SELECT_CONGESTION渋滞"
    /// ST_1252_AUTH_CHANNEL_SELECT_FULL満員"
    /// </summary>
    string GetTrafficStr(int percent)
    {
        string str = string.Empty;

        // Worked example: 30 gives comfortable, 31 and 50 give normal, 99 gives congestion, and
        // 100 gives full. Each result is wrapped in square brackets.
        if (percent <= COMFORTABLE_PAR)
        {
            str = "[" + StringTable.GetStringTable(StringTable.TableData.ST_1249_AUTH_CHANNEL_SELECT_COMFORTABLE) + "]";
        }
        else if(percent <= NORMAL_PAR)
        {
            str = "[" + StringTable.GetStringTable(StringTable.TableData.ST_1250_AUTH_CHANNEL_SELECT_NORMAL) + "]";
        }
        else if (percent <= CONGESTION_PAR)
        {
            str = "[" + StringTable.GetStringTable(StringTable.TableData.ST_1251_AUTH_CHANNEL_SELECT_CONGESTION) + "]";
        }
        else
        {
            str = "[" + StringTable.GetStringTable(StringTable.TableData.ST_1252_AUTH_CHANNEL_SELECT_FULL) + "]";
        }

        return str;
    }

    /// <summary>
    /// バー削除
    /// </summary>
    public void DestroyBar()
    {
        // Destroys the bar objects through the panel and empties the local list, so the two stay
        // in step.
        m_ScrollBarPanel.AllBarDestroy();
        m_BarList.Clear();
    }

    /// <summary>
    /// バーのコリジョン切る
    /// </summary>
    public void ColisionOffBar()
    {
        // Disables every bar collider, then forgets the bars. They stay on screen, but later
        // ButtonOnOff calls no longer touch them.
        for (int i = 0; i < m_BarList.Count; i++)
        {
            m_BarList[i].GetComponent<BoxCollider>().enabled = false;
        }
        m_BarList.Clear();
    }


    /// <summary>
    /// 子供のクリック
    /// </summary>
	public override void OnChildClick(GameObject component)
	{
		// Dispatch is by GameObject name, so renaming a child button in the prefab breaks its
		// handler.
		switch(component.name){
		case "InternationalButton":
            //国際サーバボタンクリック処理
            ClickInternationalButton();
			break;
		case "OriginButton":
            //オリジンボタンクリック処理
            ClickOriginButton();
            break;
		case "OKButton":
			this.StartCoroutine(this.ClickLoginButton());
			break;
		case "BackButton":
			// From the title, the window is deactivated. In game it is destroyed and the main UI
			// shown again.
			if(!m_isInGame){
				CommonUtilBase.SetActiveRecursively(this.gameObject, false);
			}else{
				UIManager.MainUIVisible = true;
				Destroy(gameObject);
			}
			break;

            
        case "HelpBookButton":
            OnClickHelpBook();
            break;
		}
	}

    HelpBookElement helpBookElement;

    void OnClickHelpBook()
    {
        if (helpBookElement == null)
        {
            return;
        }

        // Shrinks the window almost to zero instead of deactivating it, which hides it while the
        // help content is open. The callback restores normal scale.
        this.gameObject.transform.localScale = new Vector3(0.001f,0.001f,0.001f);        

        var exec = HelpContentExec.Create((res) =>
        {
            this.gameObject.transform.localScale = Vector3.one;
        }, helpBookElement);

        
    }

    /// <summary>
    /// 戻るキーが押された時
    /// </summary>
	override public void OnBackKey(){
		// Same as the back button, but ignored while m_isBackKey is false.
		if(m_isBackKey){
			if(!m_isInGame){
                CommonUtilBase.SetActiveRecursively(this.gameObject, false);
			}else{
				UIManager.MainUIVisible = true;
				Destroy(gameObject);
			}
		}
	}

    /// <summary>
    /// 国際サーバボタンクリック処理
    /// </summary>
    void ClickInternationalButton()
    {
        // The button colours change at once, while the server switch and channel refetch finish
        // later in the coroutine.
        StartCoroutine(ClickInternationalButtonTask());

        this.m_InternationalButtonSprite.color = Color.green;
        this.m_OriginButtonSprite.color = Color.white;
    }

    private IEnumerator ClickInternationalButtonTask()
    {
        // Server info is rewritten before the group number and title change, and the channel list
        // is refetched (without last-channel restore) against the new mapping. UpdateFocus then
        // registers the new bars.
        yield return OverWriteCurrentServerInfo(interNationalServerNo);
        this.m_NowServerGroupNo = interNationalServerNo;
        this.m_TitleLabelCom.text = string.Format(
            "{0}[{1}]",
            StringTable.GetStringTable(StringTable.TableData.ST_1245_AUTH_CHANNEL_SELECT),
            StringTable.GetStringTable(StringTable.TableData.ST_3962_INTERNATIONAL_SERVERS)
        );
        yield return this.TitleGetChannelInfo(false);
        UpdateFocus();
    }

    /// <summary>
    /// オリジンサーバーボタンクリック処理
    /// </summary>
    void ClickOriginButton()
    {
        StartCoroutine(ClickOriginButtonTask());

        this.m_InternationalButtonSprite.color = Color.white;
        this.m_OriginButtonSprite.color = Color.green;
    }

    private IEnumerator ClickOriginButtonTask()
    {
        // Mirrors the international task, using the origin group from NetManager.
        yield return OverWriteCurrentServerInfo(NetManager.originServerGroupNo);
        this.m_NowServerGroupNo = NetManager.originServerGroupNo;
        this.m_TitleLabelCom.text = string.Format(
            "{0}[{1}]",
            StringTable.GetStringTable(StringTable.TableData.ST_1245_AUTH_CHANNEL_SELECT),
            StringTable.GetStringTable(StringTable.TableData.ST_3963_GLOBAL_SERVER_FOR_JAPAN)
        );
        yield return this.TitleGetChannelInfo(false);
        UpdateFocus();
    }

    public static IEnumerator OverWriteCurrentServerInfo(int groupNo)
    {
        // Rewrites the current server info for the chosen group, then refreshes the server
        // mapping. The refresh coroutine is owned by GameSystem.inst rather than this window, so
        // deactivating the window does not stop it.
        ServerInfo.OverwriteCurrentServerInfoFromWorldSelectMenu(groupNo, AvabelSetting.Instance.ServerInfoList);
        yield return GameSystem.inst.StartCoroutine(CommonApi.UpdateServerMappingTask());
    }

    /// <summary>
    /// ログインボタンがクリックされたとき用のコルーチン
    /// </summary>
    private IEnumerator ClickLoginButton()
	{
		// In game this switches channel. From the title it performs a full login.
		if(m_isInGame){
			yield return this.ChannelChangeLogin();
		} else {
			yield return this.TitleLogin();
		}
	}

    /// <summary>
    /// タイトル時のログイン
    /// </summary>
	IEnumerator TitleLogin()
	{
		// Back key and colliders stay off while the login request runs, so the selection cannot
		// change under it.
		m_isBackKey = false;
		this.ButtonOnOff(false);

		bool isOK = true;
		// Without a recorded field the traffic query uses field 0. This differs from the field
		// choice in TitleGetChannelInfo.
		int fieldNo = 0;

		//最終記録がフィールドプレイなら現在のチャンネルフィールドを参照、ガーディアン系１万台の場合はプレイヤーの拠点を参照
		if(m_CharaInfo.inFieldNo.HasValue){
			fieldNo = m_CharaInfo.inFieldNo.Value;
		}

		// StartAuth and EndAuth bracket the traffic request.
		yield return NetManager.inst.StartAuth();

		yield return CommonApi.GetMobfieldInfoStart(
            (mobFldInfos) =>
            {
                int selecChennel = m_NowSelectBar.ChannelNo;
                // Rechecks live traffic for the selected channel. At 100 percent or more the login
                // is refused, unless every channel was already full when the list was fetched.
                for (int i = 0; i < mobFldInfos.Length; i++)
                {
                    if (selecChennel == mobFldInfos[i].channel)
                    {
                        if (mobFldInfos[i].connection_status_percent >= 100)
                        {
                            if (m_isAllFull == false)
                            {
                                isOK = false;
                            }
                        }
                    }
                }
            },
			fieldNo);

		NetManager.inst.EndAuth();

		if(isOK){
            // In world-select mode the chosen group is saved for this character, and
            // TitleGetChannelInfo reads it back on the next start.
            if (isWorldSelect)
            {
                //ログイン時のワールド記憶
                CommonApi.SaveLastLoginServer(m_CharaInfo.inCharaNo, this.m_NowServerGroupNo);
            }

            // If already logged in, the window just closes. Otherwise pending notifications for
            // this player are cleared and login starts on the selected channel and the player's
            // map.
            if (NetManager.inst.isLogin)
            {
				UIManager.MainUIVisible = true;
				Destroy(this.gameObject);
            }
            else
            {
                QuestUtilBase.GuerrillaAcceptNotifyClear(m_Info.PlayerNo);
                UserRaidUtil.UserRaidNotifyClear(m_Info.PlayerNo);
                yield return NetManager.inst.StartLogin(m_Info, true, this.m_NowSelectBar.ChannelNo, m_Info.mapNo);
                // On the success path, the buttons come back but m_isBackKey stays false.
                this.ButtonOnOff(true);
            }
        }
        else
        {
			// The full-channel path shows an OK dialog and waits each frame until it is closed. It
			// then refetches the list without restoring the last channel and re-enables input.
			GameObject okWindow = CommonApiBase.CreateUi("UI Root (2D)", "ui/PlayerTower/EditTowerMember/OKWindow");
			OKWindow okw = okWindow.AddComponent<OKWindow>();
			okw.SetText(StringTable.GetStringTable(StringTable.TableData.ST_1254_AUTH_CHANNEL_SELECT_MSG), 
                StringTable.GetStringTable(StringTable.TableData.ST_1253_AUTH_CHANNEL_SELECT_TITLE));
			okw.SetButtonText(StringTable.GetStringTable(StringTable.TableData.ST_11_OK));
			
			while(okWindow.activeSelf){
				yield return null;
			}
			DestroyImmediate(okWindow);
			yield return this.TitleGetChannelInfo(false);
			this.ButtonOnOff(true);
			m_isBackKey = true;
		}
	}

    /// <summary>
    /// インゲーム時のログイン
    /// </summary>
	IEnumerator ChannelChangeLogin()
	{
		// Colliders are off for the duration of the channel change.
		this.ButtonOnOff(false);
		yield return NetManager.inst.ChannelChange(m_NowSelectBar.ChannelNo);
		this.ButtonOnOff(true);
	}

    /// <summary>
    /// ChannelSelectBarがクリックされたとき用のメソッド
    /// </summary>
	void ClickChannelBar(GameObject component)
	{
		// Moves the highlight from the old bar to the clicked one and shows the login button by
		// default.
		m_NowSelectBar.ChangeColor(false);
		m_NowSelectBar = component.GetComponent<ChannelSelectBar>();
		m_NowSelectBar.ChangeColor(true);
		CommonUtilBase.SetActiveRecursively(m_LoginButton.gameObject, true);

		// From the title with every channel full, login stays available. Otherwise a bar at 100
		// percent or more hides it, and in game the current channel also hides it.
		if(!m_isInGame && m_isAllFull == true){
			CommonUtilBase.SetActiveRecursively(m_LoginButton.gameObject, true);
		}else if(100 <= m_NowSelectBar.Traffic){
			CommonUtilBase.SetActiveRecursively(m_LoginButton.gameObject, false);
		}
		if(m_isInGame && m_NowSelectBar.ChannelNo == NetManager.inst.channelNo){
			CommonUtilBase.SetActiveRecursively(m_LoginButton.gameObject, false);
		}
	}

    /// <summary>
    /// ボタンのコリジョンを切り替える
    /// </summary>
	void ButtonOnOff(bool in_Flag)
	{
		// Switches the colliders of login, cancel and every tracked bar together. Visibility is
		// left unchanged.
		m_LoginButton.GetComponent<BoxCollider>().enabled = in_Flag;
		m_CancelButton.GetComponent<BoxCollider>().enabled = in_Flag;
		m_isColStop = !in_Flag;
		for (int i = 0; i < m_BarList.Count; i++)
		{
			m_BarList[i].GetComponent<BoxCollider>().enabled = in_Flag;
		}
	}

    /// <summary>
    /// チャンネルバー生成
    /// </summary>
    void CreateBar(MobfieldInfo[] obj, FieldElement field)
	{
		// The list is rebuilt from scratch on every fetch.
		DestroyBar();

		List<MobfieldInfo> fieldInfoList = new List<MobfieldInfo>();
		
		// An empty reply becomes one channel 1 entry on the recovery field. The field comes from
		// the RecoveryFieldNo constant if present, else 10002, and the field for naming is looked
		// up again to match.
		if(obj.Length == 0)
		{
			MobfieldInfo addobj = new MobfieldInfo();
			addobj.channel = 1;
            int? recvalueValue = GlobalResources.instance.constData.GetIntValueTry("RecoveryFieldNo");
            addobj.field_no = recvalueValue.HasValue ? recvalueValue.Value : 10002;  //復旧フィールドは10002とする予定

            field = GlobalResources.instance.fieldData.find(addobj.field_no);

			fieldInfoList.Add(addobj);
		}else{
			fieldInfoList.AddRange(obj);
		}
		
		// Sorts by channel number, ascending.
		fieldInfoList.Sort((a,b) => a.channel - b.channel);

        //チャンネルバーリスト生成
        m_ScrollBarPanel.CreateAndSetBar<ChannelSelectBar>(
            (bar, idx) => 
            {
   				// Each bar is first reset to channel 0, full traffic and white, then filled. The
   				// player's current in-game channel is shown blue.
   				bar.ChannelNo = 0;
				bar.Traffic = 100;
				bar.SetWhiteColor();

				int ch = fieldInfoList[idx].channel;
                int traffic = fieldInfoList[idx].connection_status_percent;

                if (m_isInGame && ch == NetManager.inst.channelNo)
                {
                    bar.SetBlueColor();
                }

                string fieldName = string.Empty;
                if (field != null)
                {
                    fieldName = field.field_jname;
                }

                // Example: channel 3 at 45 percent gives the field's name, then " ch3", then the
                // bracketed normal-traffic text.
                bar.Label = fieldName + " ch" + ch + GetTrafficStr(traffic);
				bar.ChannelNo = ch;
				bar.Traffic = traffic;

            },
            (list) =>
            {
                // The panel hands back the created bars here. The later read of the first element
                // relies on this having already run.
                m_BarList = list;

            },
            fieldInfoList.Count,
            "ui/ChannelSelect/ChannelSelectBar"
            );

        //スクロールバーを先頭に戻す
        m_ScrollBarPanel.ScrollReset();

        // The list always has at least one entry, because the empty case adds a fallback, so the
        // first bar becomes the default selection.
        m_NowSelectBar = m_BarList[0];
		m_NowSelectBar.ChangeColor(true);   //先頭を選択状態にしておく
	}



    /// <summary>
    /// タイトル時のチャンネル情報取得
    /// </summary>
	IEnumerator TitleGetChannelInfo(bool isStartGet)
	{
        // By default the fetch targets the lobby field, and the selected channel starts as 1.
        int fieldNo = 0;
        int lastChannel = 1;

        // Saved group and channel are restored only on the first fetch from Start. Later refreshes
        // leave them alone.
        if (isStartGet)
        {
            if (isWorldSelect)
            {
                //前回ワールド情報を取得
                int savedServerId = CommonApi.LoadLastLoginServer(m_CharaInfo.inCharaNo, this.m_NowServerGroupNo );

                // A saved group is accepted only if it is the international or origin group. Zero
                // or any other value keeps the current group.
                if (savedServerId != 0)
                {
                    if (savedServerId == interNationalServerNo || savedServerId == NetManager.originServerGroupNo)
                    {
                        this.m_NowServerGroupNo = savedServerId;
                    }
                }

                //国際・オリジン特殊マップは強制に国際鯖に飛ばす
                if (m_CharaInfo.inFieldNo.HasValue && GlobalResources.instance.fieldData.IsInternationalSpecialMap(m_CharaInfo.inFieldNo.Value))
                {
                    //国際鯖強制
                    this.m_NowServerGroupNo = interNationalServerNo;

                    //オリジンボタン選択不可
                    m_OriginButtonSprite.color = Color.gray;
                    // On an international special map the group is forced to international, and
                    // the origin button is greyed and made unclickable.
                    m_OriginLabel.color = Color.gray;
                    m_OriginLabel.transform.parent.GetComponent<Collider>().enabled = false;
                }

                // The server info is rewritten either way. The origin branch applies only when the
                // platform does not force international play, and it marks the origin button as
                // selected.
                if (
                    m_NowServerGroupNo == NetManager.originServerGroupNo
                    && !AvabelSetting.Instance.GetDataOnPlatform().ForceSelectInternationalServer
                    )
                {
                    //ワールドセレクトで適切にセーブされなかった場合の応急処置
                    yield return OverWriteCurrentServerInfo(m_NowServerGroupNo);
                    this.m_TitleLabelCom.text = string.Format(
                        "{0}[{1}]",
                        StringTable.GetStringTable(StringTable.TableData.ST_1245_AUTH_CHANNEL_SELECT),
                        StringTable.GetStringTable(StringTable.TableData.ST_3963_GLOBAL_SERVER_FOR_JAPAN)
                    );

                    //オリジンボタン選択状態
                    m_OriginButtonSprite.color = Color.green;
                    m_InternationalButtonSprite.color = Color.white;
                }
                else
                {
                    //ワールドセレクトで適切にセーブされなかった場合の応急処置
                    yield return OverWriteCurrentServerInfo(m_NowServerGroupNo);
                    this.m_TitleLabelCom.text = string.Format(
                        "{0}[{1}]",
                        StringTable.GetStringTable(StringTable.TableData.ST_1245_AUTH_CHANNEL_SELECT),
                        StringTable.GetStringTable(StringTable.TableData.ST_3962_INTERNATIONAL_SERVERS)
                    );

                    //オリジンボタン非選択状態
                    m_OriginButtonSprite.color = Color.white;
                    m_InternationalButtonSprite.color = Color.green;
                }
            }

            // Reads the character's last channel, passing the current value 1 along with the
            // character number.
            lastChannel = CommonApi.LoadLastLoginChannel(m_CharaInfo.inCharaNo, lastChannel);
        }

        //最終記録がフィールドプレイなら現在のチャンネルフィールドを参照、ガーディアン系１万台の場合はプレイヤーの拠点を参照
        if (m_CharaInfo.inFieldNo.HasValue && m_CharaInfo.inFieldNo.Value != 0 && m_CharaInfo.inFieldNo.Value < 30000 && m_CharaInfo.inFieldNo.Value != 0
            && GlobalResources.instance.fieldData.find(m_CharaInfo.inFieldNo.Value).field_rule == FieldVsRule.GUERRILLA) {
			// The character's own field is used only when it is set, nonzero, below 30000 and a
			// GUERRILLA-rule field. Every other case uses the lobby field.
			fieldNo = m_CharaInfo.inFieldNo.Value;
        }
        else
        {
            fieldNo = FieldSpecialInfo.SystemFieldLoby.fieldId;
        }

        FieldElement ele = GlobalResources.instance.fieldData.find(fieldNo);

        // A connect dialog covers the request and is removed once the auth bracket ends.
        CommonUtilBase.CreateConnectDialog();
        yield return NetManager.inst.StartAuth();

        MobfieldInfo[] mobFldInfos = null;
        yield return CommonApi.GetMobfieldInfoStart(
            (obj) =>
            {
                mobFldInfos = obj;
            },
            fieldNo);
        NetManager.inst.EndAuth();
        CommonUtilBase.DeleteConnectDialog();

        CreateBar(mobFldInfos, ele);

        // Array.TrueForAll is true for an empty array. An empty reply, which CreateBar turns into
        // the fallback channel, therefore counts as all full and keeps login available.
        this.m_isAllFull = Array.TrueForAll(mobFldInfos, (info) =>
        {
            return info.connection_status_percent > 99;
        });


        if (isStartGet)
        {
            // Moves the highlight to the saved channel if a bar for it exists. Otherwise the first
            // bar stays selected.
            if (lastChannel > 0)
            {
                //最後に接続したときのチャンネルを選択
                foreach (var bar in m_BarList)
                {
                    if (bar.ChannelNo == lastChannel)
                    {
                        m_NowSelectBar.ChangeColor(false);
                        bar.ChangeColor(true);
                        m_NowSelectBar = bar;
                        break;
                    }
                }
            }
        }

        // Login and back reappear. Login is then hidden when the selected channel is at 100
        // percent or more, unless every channel is full.
        CommonUtilBase.SetActiveRecursively(this.m_LoginButton.gameObject, true);
        CommonUtilBase.SetActiveRecursively(m_BackButtonLabel.transform.parent.gameObject, true);
        if (m_isAllFull == true)
        {
            CommonUtilBase.SetActiveRecursively(this.m_LoginButton.gameObject, true);
        }
        else if (100 <= m_NowSelectBar.Traffic)
        {
            CommonUtilBase.SetActiveRecursively(this.m_LoginButton.gameObject, false);
        }

        yield break;	
	}

    /// <summary>
    /// インゲーム時のチャンネル情報取得
    /// </summary>
	IEnumerator InGameGetChannelInfo()
	{
        // The main UI is hidden while the window is open in game. Back restores it.
        UIManager.MainUIVisible = false;

        //現在のチャンネル
		int nowChannel = NetManager.inst.channelNo;
        m_TitleLabelCom.text = StringTable.GetStringTable(StringTable.TableData.ST_1255_AUTH_CHANNEL_SELECT_INGAME) + "[ch" + nowChannel + "]";

        //ワールドモードなら現在のサーバーを付記
        if (isWorldSelect)
        {
            string serverSuffix = string.Empty;
            // The title gets the international label when the current group equals
            // interNationalServerNo, and the origin label for any other group.
            if (ServerInfo.currentServerInfo.serverGroupNo == interNationalServerNo)
            {
                serverSuffix = StringTable.GetStringTable(StringTable.TableData.ST_3962_INTERNATIONAL_SERVERS);
            }
            else
            {
                serverSuffix = StringTable.GetStringTable(StringTable.TableData.ST_3963_GLOBAL_SERVER_FOR_JAPAN);
            }
            m_TitleLabelCom.text += serverSuffix;
        }

        int fieldNo = 0;
        fieldNo = NetManager.inst.channelFieldNo;

        FieldElement ele = GlobalResources.instance.fieldData.find(fieldNo);

        yield return CommonApi.GetMobfieldInfoStart(
            (obj) =>
            {
                // The window may be destroyed while the request is pending, so the callback skips
                // building bars on a destroyed object.
                if (!this)
                {
                    return;
                }
                CreateBar(obj, ele);
            },
            fieldNo);

        CommonUtilBase.SetActiveRecursively(this.m_LoginButton.gameObject, true);
        CommonUtilBase.SetActiveRecursively(m_BackButtonLabel.transform.parent.gameObject, true);
        // In game, login is hidden for a full channel or the channel the player is already on. The
        // default selection is the first bar.
        if (100 <= m_NowSelectBar.Traffic)
        {
            CommonUtilBase.SetActiveRecursively(this.m_LoginButton.gameObject, false);
        }
        if (m_NowSelectBar.ChannelNo == NetManager.inst.channelNo)
        {
            CommonUtilBase.SetActiveRecursively(this.m_LoginButton.gameObject, false);
        }
    }

    /// <summary>
    /// ワールドセレクト開始できる専用サーバーか
    /// </summary>
    public static bool isWorldSelect
    {
        get
        {
            // True only when the origin server group appears in
            // GameConstants.WorldSelectServerGroups.
            foreach (var s in GameConstants.WorldSelectServerGroups)
            {
                if (NetManager.originServerGroupNo == s)
                {
                    return true;
                }
            }
            return false;
        }
    }
    /// <summary>
    /// インターナショナルサーバーか
    /// </summary>
    public static bool IsInternationalServer()
    {
        // Matches group 1 or 98 whatever the environment, so either international number counts.
        if (ServerInfo.currentServerInfo.serverGroupNo == 1 || ServerInfo.currentServerInfo.serverGroupNo == PUBLIC_INTERNATIONAL_SERVER_NO)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// ２回目以降接続時、国際鯖から帰る時本サーバーに帰るかの確認メッセージ
    /// </summary>
    public static IEnumerator ReturnOriginServerMsg()
    {
        var field = GlobalResources.instance.fieldData.find(NetManager.inst.channelFieldNo);

        if (field != null)
        {
            // Shows a message naming the origin server label, the current field's name and channel
            // number. The result is ignored.
            OkWindowExec ok = OkWindowExec.Create((res) =>
            {
                // 何もしない
            },
                StringTable.GetStringTable(StringTable.TableData.ST_3967_KEEP_PREVIOUS_SERVER),
                string.Format(
                    StringTable.GetStringTable(StringTable.TableData.ST_3964_IN_GLOBAL_FIELD),
                    StringTable.GetStringTable(StringTable.TableData.ST_3963_GLOBAL_SERVER_FOR_JAPAN),
                    field.field_jname,
                    NetManager.inst.channelNo
                ));

            // Polls each frame until the dialog reference becomes null. Nothing is shown when the
            // current field is not found.
            while (ok != null)
            {
                yield return null;
            }
        }
    }
}
