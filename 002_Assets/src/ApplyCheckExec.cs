/*
 * Shows a paged list of incoming party, friend and guild applications and lets the player answer
 * them. Awake builds ten reusable bars once and wires page changes and bar clicks to them. Start
 * picks the first tab, and every tab switch goes through InfoUpdate, which fetches what that kind
 * needs (player profiles for party and friend, guild application rows for guild) and ends in
 * UpdateBar, which fills the bars for the current page. A bar click opens a reply or notice
 * window, and each answer path ends by rerunning InfoUpdate, directly or from the window's
 * callback. m_SelectKind, m_ApplyInfoArray and the profile cache are shared by these coroutines.
 * Gamepad focus uses two focus components: one for the tabs and close button, and one for the bars
 * and page controls.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 申請確認画面.
/// </summary>
public class ApplyCheckExec : UiPanelControl
{
    //申請の種類
    public enum BarKind
    {
        /// <summary>
        /// These values are cast directly to FriendManager.ApplyKind in UpdateBar, ClickBar and
        /// InfoUpdate, so their numeric values decide which FriendManager list is read; reordering
        /// them changes the list.
        /// </summary>
        Party,
        Friend,
        Guild,
    };

	//縦表記タイトル
	[SerializeField]
	private UILabel m_TitleLabel;

	//パーティ申請
	[SerializeField]
	private UILabel m_PartyApplyLabel;

	//フレンド申請
	[SerializeField]
	private UILabel m_FriendApplyLabel;

	//ギルド申請
	[SerializeField]
	private UILabel m_GuildApplyLabel;

	//閉じるボタン
	[SerializeField]
	private UILabel m_CloseLabel;

	//到着数表記
	[SerializeField]
	private UILabel m_ApplyNumLabel;

	//パーティ申請背景
	[SerializeField]
	private UISprite m_PartyButtonBack;

	//フレンド申請背景
	[SerializeField]
	private UISprite m_FriendButtonBack;

	//ギルド申請背景
	[SerializeField]
	private UISprite m_GuildButtonBack;

	/// <summary>
	/// Its collider is turned off by ButtonColorChange when the guild tab is unavailable, and no
	/// code here turns it back on.
	/// </summary>
	[SerializeField]
	private GameObject m_GuildButtonObj;

    //到着一覧
    [SerializeField]
    private BarPageControl m_BarPageCtrl;

    //プレイヤーバー
    [SerializeField]
    private ScrollBarPanel_lambda m_ScrollBarPanel;

    /// <summary>
    /// Hidden in Awake when no help entry is found for this window.
    /// </summary>
    [SerializeField]
    private GameObject m_helpBookButton;

    /// <summary>
    /// Stays null unless the invite data has an enabled entry for this window and the help lookup
    /// succeeds; OnClickHelpBook does nothing while it is null.
    /// </summary>
    private HelpBookElement helpBookElement;

	//プレイヤーバーの表示数
	private readonly int MAX_BAR_COUNT = 10;

	//リストバーリスト
	private List<FriendApplyPlayerBar> m_BarList;

	//リストバープレハブ
	private GameObject m_BarPrefab;

	//現在のApplyKind
	private BarKind m_SelectKind;

	//キャラクタープロフィール一時情報取得用辞書
	private CompactDictionary<int , GetCharacterProfileRespons.CharacterProfileInfo> m_ProfDict;

	//色の指定
	private readonly Color32 SELECT_COLOR = new Color32( 153 , 255 , 51 , 255 );
	/// <summary>
	/// Applied to the guild tab when it is disabled; the Party and Friend cases of
	/// ButtonColorChange reset the guild tab to white only with guild permission, so the grey
	/// otherwise stays.
	/// </summary>
	private readonly Color32 OFF_COLOR = new Color32( 141 , 141 , 141 , 255 );

    //フォーカスを合わせるオブジェクトリスト
    private UIFocusableComponent m_FocusCom;
    /// <summary>
    /// Focus over the bars and page controls; disabled in Start, enabled when a tab is submitted,
    /// and disabled again on cancel, so the cursor moves between the two focus groups.
    /// </summary>
    private UIFocusableComponent m_ApplyFocusCom;

    /// <summary>
    /// Rows for the guild tab, rebuilt by InfoUpdate with master-change entries first and then the
    /// server list; UpdateBar reads this list, not FriendManager's, when the guild tab is shown.
    /// </summary>
    private List<GuildApplicationListRespons.GuildApplicationInfo> m_ApplyInfoArray = new List<GuildApplicationListRespons.GuildApplicationInfo>();

    //インスタンス
    static private ApplyCheckExec m_Instance = null;
	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so it is null while no window exists; a second window
	/// would overwrite it.
	/// </summary>
	static public ApplyCheckExec inst{get{return m_Instance;}}
	
	static public ApplyCheckExec Create()
	{
        // GetComponent below returns null if the created object carries no ApplyCheckExec.
        GameObject canvas = CommonApiBase.CreateUi("UI Root (2D)", "ui/FriendWindow/ApplyCheckWindow");
        return canvas.GetComponent<ApplyCheckExec>();
    }

	/// <summary>
	/// Order matters here: the bars must exist before SetFocus, because GetApplyFocusObjList reads
	/// m_BarList, and Start later adds the link elements for those same bars.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		m_Instance = this;
		// Both close paths, the close button and OnBackKey, set this back to true.
		UIManager.MainUIVisible = false;

		m_BarList = new List<FriendApplyPlayerBar>();
		// Loaded once; CreateBar instantiates it MAX_BAR_COUNT times.
		m_BarPrefab = Resources.Load( "ui/FriendWindow/FriendApplyPlayerBar" ) as GameObject;

		// Keyed by character number; entries are added in InfoUpdate and never removed in this
		// class, so getProfile skips any player already in it.
		m_ProfDict = new CompactDictionary<int, GetCharacterProfileRespons.CharacterProfileInfo>();

		//文言取得
		m_TitleLabel.text = StringTable.GetStringTable( 1005 );
		m_PartyApplyLabel.text = StringTable.GetStringTable( 1006 );
		m_FriendApplyLabel.text = StringTable.GetStringTable( 1007 );
		m_GuildApplyLabel.text = StringTable.GetStringTable( 1016 );
		m_CloseLabel.text = StringTable.GetStringTable( 1008 );

		//バー作成
		CreateBar();

		//ページ送り機能追加
		m_BarPageCtrl.UpdateFunc = ( int page )=>
		{
			// The page argument is ignored because UpdateBar reads NowPage from the page
			// controller itself.
			UpdateBar();
		};

		//バークリック機能追加
		m_ScrollBarPanel.BarClickFunc = ( GameObject bar )=>
		{
			// ClickBar returns early for a null object or one without a FriendApplyPlayerBar.
			ClickBar( bar );
		};

        // Find yields a nullable struct; a help entry is looked up only when an entry exists and
        // is enabled.
        ContentInviteElement? data = GlobalResources.instance.contentInviteData.Find(UiWindowNameEnum.ApplyCheckExec);

        if (data != null)
        {
            if (data.Value.isEnable) {
                helpBookElement = GlobalResources.instance.helpBookData.find(data.Value.help_book_id);
            }
        }
        if (helpBookElement == null) {
            m_helpBookButton.SetActive(false);
        }

        // Builds both focus groups now; their bar links are added in Start.
        SetFocus(); // ゲームパッド用フォーカス処理
    }

	/// <summary>
	/// Runs as a coroutine after Awake and picks the first tab: Party if party applications exist,
	/// else Friend if friend applications exist, else Party. For example, 0 party and 3 friend
	/// applications open the Friend tab.
	/// </summary>
	private IEnumerator Start()
    {
        // Needs the focus component from SetFocus and the ten bars from CreateBar, both made in
        // Awake.
        AddFocusEle();
        if (m_ApplyFocusCom != null)
        {
            // Bar focus starts off, so the gamepad cursor begins on the tabs.
            m_ApplyFocusCom.enabled = false;
        }

        if (FriendManager.m_inst.GetApplyList(FriendManager.ApplyKind.Party).Count > 0)
        {
			//パーティ申請がある場合は処理を行う(速度優先にPartyApplyListがあるか確認を行う)
			yield return InfoUpdate( BarKind.Party );
		}
		else if( FriendManager.m_inst.GetApplyList( FriendManager.ApplyKind.Friend ).Count > 0 )
        {
			//フレンド申請がある場合は処理を行う(保持データを見て判定できる為フレンドリスト決定後速度優先で判定)
			yield return InfoUpdate( BarKind.Friend );
		}
		else
        {
			//初期設定
			yield return InfoUpdate( BarKind.Party );
		}
	}

	//現在表示の部分(小タブ)の背景色を変更＆ギルドが無い場合の色設定
	private void ButtonColorChange()
	{
		// Guild permission decides both whether the guild tab stays usable and whether its colors
		// are reset below.
		var isGuild = GuildManager.permmisionFlag;

		//ギルドを所持して無い場合は色を暗くする
		if( !isGuild &&
		   	!FriendManager.m_inst.isGuildMasterTrustApply())
		{
			// Without permission and without a pending master-change application, the guild tab is
			// greyed and its collider turned off so it cannot be clicked.
			m_GuildButtonObj.GetComponent<Collider>().enabled = false;
			m_GuildButtonBack.color = OFF_COLOR;
			m_GuildApplyLabel.color = OFF_COLOR;

		}

		//選択されているタブを黄色っぽく
		switch( m_SelectKind )
		{
		case BarKind.Party:
			{
				m_PartyButtonBack.color = SELECT_COLOR;
				m_FriendButtonBack.color = Color.white;
				// A greyed guild tab stays grey here; with a master-change application but no
				// permission, the guild colors are left as they were.
				if( isGuild )
				{
					m_GuildButtonBack.color = Color.white;
					m_GuildApplyLabel.color = Color.white;
				}
				break;
			}
		case BarKind.Friend:
			{
				m_PartyButtonBack.color = Color.white;
				m_FriendButtonBack.color = SELECT_COLOR;
				if( isGuild )
				{
					m_GuildButtonBack.color = Color.white;
					m_GuildApplyLabel.color = Color.white;
				}
				break;
			}
		case BarKind.Guild:
			{
				m_PartyButtonBack.color = Color.white;
				m_FriendButtonBack.color = Color.white;
				// The guild label is set to white regardless of permission, since this case is
				// reached only after the guild tab was chosen.
				m_GuildApplyLabel.color = Color.white;
				m_GuildButtonBack.color = SELECT_COLOR;
				break;
			}
		}

	}

	//バー作成
	private void CreateBar()
	{
		//バーリストの作成と初期化
		for( int i = 0 ; i < MAX_BAR_COUNT ; ++i )
		{
			//バー作成
			FriendApplyPlayerBar bar   = CommonApiBase.CreatePreUI(m_BarPrefab,m_ScrollBarPanel.BarRoot.transform).GetComponent<FriendApplyPlayerBar>();
			//バーのスクロール用コンポーネント取得、セット
			var component = bar.gameObject.AddComponent<UIDragPanelContents>();
			// Pointing the drag contents at the scroll panel lets a drag that starts on a bar
			// scroll the list.
			component.draggablePanel = m_ScrollBarPanel.draggablePanel;
			//バーを登録
			m_ScrollBarPanel.AddBar( bar.gameObject );
			// Bars start hidden; UpdateBar shows only those that receive data.
			bar.gameObject.SetActive( false );
			//リストへ登録
			m_BarList.Add( bar );
		}

		//念のためソートしておく
		m_ScrollBarPanel.BarRoot.Reposition();
	}

	//バー情報の内容を更新
	private void UpdateBar()
	{
		//現在ページの表示開始バー番号
		int BarNum = ( m_BarPageCtrl.NowPage - 1 ) * MAX_BAR_COUNT;

        //表示する種類の申請一覧を取得
        var List = FriendManager.m_inst.GetApplyList( (FriendManager.ApplyKind)m_SelectKind );

        //ギルド申請以外はここに入る
        if (m_SelectKind != BarKind.Guild)
        {
            //バーの更新
            for (int i = 0; i < MAX_BAR_COUNT; ++i)
            {
                //到着一覧から読み込むプレイヤ番号を求める
                int pl_no = BarNum + i;

                //データが無い場合は非表示
                if (pl_no >= List.Count)
                {
                    // Bars past the end of the list are hidden. For example, 23 applications on
                    // page 3 give a start of 20, so bars 0 to 2 show entries 20 to 22 and bars 3
                    // to 9 are hidden.
                    m_BarList[i].gameObject.SetActive(false);
                }
                else {
                    m_BarList[i].gameObject.SetActive(true);
                    m_BarList[i]._ApplyInfo = List[pl_no];
                    m_BarList[i].Kind = m_SelectKind;
                    if (m_ProfDict.ContainsKey(List[pl_no].playerNo)) {
                        // The profile is assigned only when it is already cached; otherwise the
                        // bar keeps whatever Profile it had.
                        m_BarList[i].Profile = m_ProfDict[List[pl_no].playerNo];
                    }
                    // Marks each displayed application as Old, so it is no longer flagged new the
                    // next time it is listed.
                    List[pl_no].newOld = FriendManager.ApplyInfo.NewOld.Old;
                }
            }
        }
        else
        {
            // Rows come from m_ApplyInfoArray; the FriendManager guild list is used only to find
            // each row's new flag by matching names.
            for (int i = 0; i < MAX_BAR_COUNT; ++i)
            {
                //到着一覧から読み込むプレイヤ番号を求める
                int pl_no = BarNum + i;

                if (pl_no < m_ApplyInfoArray.Count)
                {
                    m_BarList[i].gameObject.SetActive(true);
                    m_BarList[i]._GuildApplyInfo = m_ApplyInfoArray[pl_no];
                    m_BarList[i].Kind = m_SelectKind;

                    if (List.Count > 0)
                    {
                        var data = List.Find((FriendManager.ApplyInfo obj) =>
                        {
                            return m_ApplyInfoArray[pl_no].name == obj.name;
                        });

                        if (data != null)
                        {
                            // The bar's new mark is copied before the entry is removed or marked
                            // Old below.
                            m_BarList[i].IsNew = data.newOld == FriendManager.ApplyInfo.NewOld.New;
                            if (!data.guildMasterTrust) {
                                // Ordinary guild applications are dropped from FriendManager's
                                // list once shown, while master-change entries are kept and marked
                                // Old, because InfoUpdate rebuilds the master-change rows from
                                // that list.
                                List.Remove(data);
                            }
                            else {
                                data.newOld = FriendManager.ApplyInfo.NewOld.Old;
                            }
                        }
                    }
                }
                else {
                    // Hides bars with no guild row for this page, as in the other branch.
                    m_BarList[i].gameObject.SetActive(false);
                }
            }
        }

        //バーの更新後は、念のためスクロール位置を最上部に設定
        m_ScrollBarPanel.ScrollReset();
	}

	//バークリック動作
	private void ClickBar( GameObject obj )
	{
		if( obj == null )
		{
			return;
		}
		FriendApplyPlayerBar bar = obj.GetComponent<FriendApplyPlayerBar>();

		if( bar == null )
		{
			return;
		}

        // Party and friend bars carry _ApplyInfo; guild bars carry _GuildApplyInfo instead, so
        // each branch reads only its own field.
        if (bar.Kind != ApplyCheckExec.BarKind.Guild)
        {
            //削除ボタン処理
            if (bar.IsDeleteFlag)
            {
                // A bar flagged for deletion shows a notice instead of a reply prompt; that notice
                // removes the application when closed.
                ApplyFailureTask(bar.Kind, bar._ApplyInfo);
            }
            else {
                //返事
                FriendPromptExec.Create((GameConstants.WindowResult res) =>
                {
                    //削除処理
                    if (res != GameConstants.WindowResult.CANCEL)
                    {
                        // Any result other than CANCEL removes the application from its list
                        // before the reload.
                        FriendManager.m_inst.GetApplyList((FriendManager.ApplyKind)bar.Kind).Remove(bar._ApplyInfo);
                    }

                    // Shows the panel again, then reloads the tab still selected.
                    this.gameObject.SetActive(true);
                    StartCoroutine(InfoUpdate(m_SelectKind));
                },
                bar._ApplyInfo.playerNo ,
                bar._ApplyInfo.name ,
                bar._ApplyInfo.message ,
                bar.Kind,
                bar._ApplyInfo.party_no
                );

                // The panel is hidden while the prompt is open; the callback above shows it again.
                this.gameObject.SetActive(false);
            }
        }
        else {
            // Master-change rows get a yes/no answer to the change; other rows get the join
            // accept, hold or refuse choice.
            if (bar._GuildApplyInfo.master_trust)
            {
                CommonUtilBase.StartCoroutine(GuildMasterTrustAnswerExec(bar._GuildApplyInfo));
            }
            else {
                CommonUtilBase.StartCoroutine(ApplyAnswerExec(bar._GuildApplyInfo));
            }
        }

        
	}

    /// <summary>
    /// 情報を更新
    /// </summary>
    /// <param name="kind">情報を更新するバーの種類</param>
    public IEnumerator InfoUpdate( BarKind kind )
    {
        // The kind is set first so ButtonColorChange highlights the right tab.
        m_SelectKind = kind;
        ButtonColorChange();

        // The connecting dialog stays up through every wait below and is removed before UpdateBar.
        CommonUtilBase.CreateConnectDialog();
        //ギルド以外なら下の処理
        if (m_SelectKind != BarKind.Guild)
        {
            //表示する種類で申請の人数を取得
            var List = FriendManager.m_inst.GetApplyList((FriendManager.ApplyKind)m_SelectKind);

            //種類でテキスト表記を変更
            string tmp = (m_SelectKind == BarKind.Party) ?
                                            StringTable.GetStringTable(1009) :
                                            (m_SelectKind == BarKind.Friend) ? StringTable.GetStringTable(1010) : StringTable.GetStringTable(1017);
            // The count is formatted into the text for the chosen kind.
            m_ApplyNumLabel.text = string.Format(tmp, List.Count.ToString());

            //バーページコントローラの情報を変更する
            m_BarPageCtrl.CalcMaxPage(List.Count, MAX_BAR_COUNT);
            // Every refresh returns to the first page.
            m_BarPageCtrl.NowPage = 1;

            //プレイヤ情報の更新
            int prof_cnt = 0;
            // One profile request per application; each callback raises prof_cnt, including the
            // null callback for an already cached player. For example, 3 applications with one
            // cached give one immediate null callback and two network replies, so prof_cnt reaches
            // 3.
            foreach (var p in List)
            {
                //プレキャラクタープロフィール情報取得
                GetProfile(p.playerNo,
                    (prof) =>
                    {
                        prof_cnt++;
                        if (prof != null)
                        {
                            m_ProfDict.Add(prof.info.character_no, prof.info);
                        }
                    }
                );
            }
            // Waits until every request has called back, so UpdateBar later finds the profiles in
            // the cache.
            while (prof_cnt < List.Count)
            {
                yield return null;
            }
        }
        else {//ギルドだったら下の処理
            //ギルド申請者配列を空にして
            m_ApplyInfoArray.Clear();
            //リストを持ってくる
            var List = FriendManager.m_inst.GetApplyList((FriendManager.ApplyKind)m_SelectKind);
            //親交代リストだけは先に取ってこないと表示されない　親交代をしたやつはリストから消す
            foreach (var applyinfo in List)
            {
                // Each master-change entry becomes a temporary row with its name and master_trust
                // set; its character number is filled from the guild leader, and these fetches run
                // one after another.
                if (applyinfo.guildMasterTrust)
                {
                    //一時的に作る
                    GuildApplicationListRespons.GuildApplicationInfo _new_info = new GuildApplicationListRespons.GuildApplicationInfo();
                    _new_info.name = applyinfo.name;
                    _new_info.master_trust = true;
                    //実行
                    yield return CommonApi.GetGuildInfoStart(
                        (guildInfo, memberInfo) =>
                        {
                            //charactor_noだけ上書きしてやる
                            _new_info.charactor_no = guildInfo.leader_no;
                        }
                        , 0, true);
                    //追加
                    m_ApplyInfoArray.Add(_new_info);

                }
            }
            //権限があるかどうかの判定を挟みます
            if (GuildManager.permmisionFlag)
            {
                //取得する
                yield return CommonApi.ListGuildApplicationStart(
                    (GuildApplicationListRespons.GuildApplicationInfo[] infos) =>
                    {
                        //追加する
                        m_ApplyInfoArray.AddRange(infos);

                        // When no rows exist after adding the server list, the guild applications
                        // held by FriendManager are cleared.
                        if (m_ApplyInfoArray == null || m_ApplyInfoArray.Count <= 0)
                        {
                            FriendManager.m_inst.GuildApplyInfoClear();
                        }
                    }
                );
            }

            //ギルドマスター変更申請が取ってこれていないためここでテキストを変更する
            m_ApplyNumLabel.text = string.Format(StringTable.GetStringTable(1017), m_ApplyInfoArray.Count);

            //バーページコントローラの情報を変更する
            m_BarPageCtrl.CalcMaxPage(m_ApplyInfoArray.Count, MAX_BAR_COUNT);
            // The count text and page count above include the master-change rows as well as the
            // server rows.
            m_BarPageCtrl.NowPage = 1;
        }

        CommonUtilBase.DeleteConnectDialog();

        // Runs after the data is ready so the bars show the new kind on page 1.
        UpdateBar();
    }


    /// <summary>
    /// 新しく来た申請をMyAppyListにまとめるかどうかの判定
    /// </summary>
    /// <param name="in_info"></param>
    /// <param name="in_kind"></param>
    public void AddBar( FriendManager.ApplyInfo in_info , BarKind in_kind )
	{
		//表示している種類とは異なる情報が来た場合は更新処理を行わない
		if( m_SelectKind != in_kind )
		{
			// Applications of a kind other than the shown tab do not touch the bars.
			return;
		}

        //GuildKindの時はボタンがNewから来ることがないため早期リターン
        if (in_kind == ApplyCheckExec.BarKind.Guild) return;

		// The in_info argument is not read; UpdateBar reloads the current page from
		// FriendManager's list.
		UpdateBar();
    }

    #region 他プレイヤ情報の収集

    /// <summary>
    /// キャラクタープロフィール情報取得
    /// </summary>
    private Coroutine GetProfile(int pl_no, System.Action<GetCharacterProfileRespons> prof)
    {
        // Started on this component, so Unity stops it if this object is destroyed or deactivated.
        return StartCoroutine(getProfile(pl_no, prof));
    }
    private IEnumerator getProfile(int pl_no, System.Action<GetCharacterProfileRespons> prof)
    {
        // A cached player gets a null callback without a request, which InfoUpdate still counts.
        if (m_ProfDict.ContainsKey(pl_no))
        {
            prof(null);
            yield break;
        }

        //レスポンス格納先
        GetCharacterProfileRespons profileRespons = null;

        //送信
        NetManager.inst.SendPacket(new GetCharacterProfileRequest(pl_no), true);
        //レスポンス処理を行う度にコールされるイベントハンドラ
        PacketRecieveHandler handler = (PacketType packetType, ResponsePacket packet) =>
        {
            // Only a profile reply for this character number is kept; other packets pass through.
            if (packet is GetCharacterProfileRespons && ((GetCharacterProfileRespons)packet).info.character_no == pl_no)
            {
                profileRespons = (GetCharacterProfileRespons)packet;
            }
        };
        //イベント登録
        NetManager.inst.packetRecieveEvent += handler;
        //返信を待つ
        while (profileRespons == null) yield return null;

        //イベント削除
        NetManager.inst.packetRecieveEvent -= handler;

        // The callback runs after the handler is removed from the event.
        prof(profileRespons);
    }

    #endregion

    //申請説得失敗 タップイベント
    public void ApplyFailureTask(BarKind in_kind, FriendManager.ApplyInfo in_applyInfo)
    {
        // On close, the application is removed from its own kind's list, but the Party tab is
        // reloaded regardless of in_kind.
        OkWindowExec.Create(
            (bool res) =>
            {
                this.gameObject.SetActive(true);
                FriendManager.m_inst.GetApplyList((FriendManager.ApplyKind)in_kind).Remove(in_applyInfo);
                StartCoroutine(InfoUpdate(BarKind.Party));
            },
            StringTable.GetStringTable(1011),
            StringTable.GetStringTable(1012)
        );
        // Hidden while the notice is open; the callback shows it again.
        this.gameObject.SetActive(false);
    }

	//申請の返事をする
	private IEnumerator ApplyAnswerExec(GuildApplicationListRespons.GuildApplicationInfo info)
	{

        // The panel stays hidden through the guild lookup, the answer window and the server call.
        this.gameObject.SetActive(false);
        CommonUtilBase.CreateConnectDialog();

        // Filled by the guild info callback and used for the capacity check when accepting.
        int memberNum = 0;
        int MemberMaxCount = 0;
		//ギルド情報取得
        yield return CommonApi.GetGuildInfoStart(
            (guildInfo, memberInfo) =>
            {
                memberNum = memberInfo.Length;
                // The member cap is the default maximum plus the effect value for the guild's
                // extend level; for example, a default of 30 and an effect value of 5 give 35, and
                // 35 members would mean the guild is full.
                GuildSkillElement ele = GlobalResources.instance.guildSkillData.find(2, (byte)guildInfo.extend_member_lv);
                if (ele != null)
                {
                    MemberMaxCount = GuildManager.DefaultMemberMax + ele.effect_value;
                }
                else
                {
                    MemberMaxCount = GuildManager.DefaultMemberMax;
                }
            }, 0, true, false, true);

        CommonUtilBase.DeleteConnectDialog();

		//  0:保留
		//  1:受付
		//  それ以外:拒否
        bool isReserve = false;

        bool YesNoflag = false;

        //返事
        yield return CommonUtilBase.StartCoroutine(GuildManager.CreateJoinApplyWindowTask((sbyte res) =>
            {
                // The window answers 0 to hold, 1 to accept, and any other value to refuse.
                if (res == 0)
                {
                    //保留
                    isReserve = true;
                }
                else
                {
                    YesNoflag = (res == 1);
                }
            },
            info.name + " Lv" + info.lv.ToString(),
            string.Format(StringTable.GetStringTable(923), info.name) + "\n" + StringTable.GetStringTable(924))); 

        // A hold makes no server call; the panel is shown again and the current tab reloaded.
        if (isReserve)
        {
            //保留なら戻る
            this.gameObject.SetActive(true);
            StartCoroutine(InfoUpdate(m_SelectKind));
            yield break;
        }

        CommonUtilBase.CreateConnectDialog();
        string GoText = "";
        // Accepting first checks capacity; a full guild refuses the application instead of adding
        // the member.
        if (YesNoflag)
        {
            //ギルドメンバーの数チェック
            if (memberNum < MemberMaxCount)
            {
                //認証コールして
                yield return CommonApi.AddGuildMemberStart(
                    (ServerApiResult res) =>
                    {
                        switch (res)
                        {
                            case ServerApiResult.GAMEAPIRESULT_OK:
                                // Success text includes the applicant's name.
                                GoText = string.Format(StringTable.GetStringTable(926), info.name);
                                break;
                            case ServerApiResult.ERROR_GUILD_FULL:
                                GoText = StringTable.GetStringTable(10);
                                break;
                            default:
                                StringTable.GetStringTable(927);
                                break;
                        }
                    }, info.charactor_no);
            }
            else {
                //満員の場合
                //認証を拒絶する
                yield return CommonApi.RefuseGuildApplicationStart((ServerApiResult res) =>
                {
                    // A full guild gets its own refusal text when the refusal succeeds.
                    GoText = (res == ServerApiResult.GAMEAPIRESULT_OK) ? StringTable.GetStringTable(928) :  StringTable.GetStringTable(931) ;

                }, info.charactor_no);
            }
        }
        else {
            //認証を拒絶する
            yield return CommonApi.RefuseGuildApplicationStart((ServerApiResult res) =>
            {
                // A plain refusal uses a different success text from the full-guild refusal.
                GoText = (res == ServerApiResult.GAMEAPIRESULT_OK)? StringTable.GetStringTable(930) : StringTable.GetStringTable(931);
            }, info.charactor_no);
        }


        CommonUtilBase.DeleteConnectDialog();

        //制約としてボタンが押されたことを確認してから破棄する必要がある
        OkWindowExec.Create(
           (bool res) =>
           {
               // The panel returns and reloads only after the result window is dismissed.
               this.gameObject.SetActive(true);
               StartCoroutine(InfoUpdate(m_SelectKind));
           },
           StringTable.GetStringTable(925),
           GoText
        );

    }

    //ギルドマスター変更申請の返事をする
    private IEnumerator GuildMasterTrustAnswerExec(GuildApplicationListRespons.GuildApplicationInfo info)
    {
        // Stays false unless the yes/no window reports yes, and that answer is sent as 1 or 0.
        bool YesNoflag = false;

        yield return GuildManager.CreateYesNoWindowTask((bool bSendMassage) => {
            YesNoflag = bSendMassage;
        },
                        StringTable.GetStringTable(1018),
                        string.Format(StringTable.GetStringTable(1019), info.name)
                            + "\n\n[FF0000]" + StringTable.GetStringTable(1020));
            
        // Starts as ERROR, so unless the callback reports OK the failure notice below is shown.
        ServerApiResult _result = ServerApiResult.ERROR;
        yield return CommonApi.GuildChangeMasterAns(
        (ServerApiResult res) =>
            {
                _result = res;
            }
            , (YesNoflag) ? 1 : 0);

        //実行OKならMyListから削除
        if (_result == ServerApiResult.GAMEAPIRESULT_OK)
        {
            // On success the master-change entries are removed and the Party tab reloaded, with no
            // notice.
            FriendManager.m_inst.ApplyListRemoveGuildMaster();
            StartCoroutine(InfoUpdate(BarKind.Party));
            yield break;
        }

        // On failure a notice is shown, and the Party tab reloads once it is closed.
        OkWindowExec.Create(
                  (bool res) =>
                  {
                      StartCoroutine(InfoUpdate(BarKind.Party));
                  },
                  StringTable.GetStringTable(1021),
                  StringTable.GetStringTable(974)
               );

    }

    //ウィンドウのオンオフ
    private void WindowOnOff( bool in_active )
	{
		// Toggles each direct child recursively while this object itself stays active.
		for( int i = 0 ; i < transform.childCount ; ++i )
		{
			GameObject child_object = transform.GetChild( i ).gameObject;

			CommonUtilBase.SetActiveRecursively( child_object , in_active );
		}
	}

    #region ボタンコールバック関数
    //タブボタン処理
    public override void OnChildClick(GameObject component)
    {
        // Runs as a coroutine so a tab switch can wait for InfoUpdate.
        StartCoroutine(OnClickTask(component));
    }

    private IEnumerator OnClickTask(GameObject component)
    {
        // Dispatch is by GameObject name, so the button objects must keep these exact names.
        switch (component.name)
        {
            case "PartyApplyButton":
                yield return InfoUpdate(BarKind.Party);
                break;
            case "FriendApplyButton":
                yield return InfoUpdate(BarKind.Friend);
                break;
            case "GuildApplyButton":
                yield return InfoUpdate(BarKind.Guild);
                break;
            case "CloseButton":
                //リスト表示数確認
                FriendManager.m_inst.ApplyListCountCheck();
                // Restores the main UI hidden in Awake, as OnBackKey also does.
                UIManager.MainUIVisible = true;
                // Reset to false on both close paths.
                SceneManager.invalidGamePlay = false;
                // Destroy takes effect at the end of the frame, unlike the DestroyImmediate used
                // by OnBackKey.
                Destroy(this.gameObject);
				break;
            case "HelpBookButton":
                OnClickHelpBook();
                break;
        }
    }

    private void OnClickHelpBook()
    {
        if (helpBookElement == null)
        {
            return;
        }

        // Hidden while the help window is open; its callback shows it again.
        this.gameObject.SetActive(false);

        var obj = HelpContentExec.Create(
            (bool res) =>
            {
                this.gameObject.SetActive(true);
            },
            helpBookElement
        );

    }

    //もどるボタン処理
    public override void OnBackKey()
    {
        //リスト表示数確認
        FriendManager.m_inst.ApplyListCountCheck();
        UIManager.MainUIVisible = true;
        SceneManager.invalidGamePlay = false;
        // Removes the window at once; OnDestroy then clears the static instance.
        DestroyImmediate(this.gameObject);
    }


    //インスタンス終了
    private void OnDestroy()
	{
		// Clears the static instance so inst is null once the window is gone.
		m_Instance = null;
	}
	#endregion

    #region ゲームパッド用のフォーカス処理
    private void SetFocus()
    {
        // Tab focus covers the three tab buttons and the close button.
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(
           GetFocusObjList().ToArray(),
           UIFocusableComponent.OperationMode.Cursor,
           this.gameObject
        );
        // Submitting on a tab hands the cursor to the bars by enabling the bar focus and resetting
        // its selection.
        m_FocusCom.onSubmitKeyAction = obj =>
        {
            //申請種類並びは運よく全部一緒のオブジェクト名になります
            if (obj != null && (obj.name == "PartyApplyButton" || obj.name == "FriendApplyButton" || obj.name == "GuildApplyButton"))
            {
                m_ApplyFocusCom.enabled = true;
                m_ApplyFocusCom.SelectReset();
            }
        };
        //プレイヤ選択用フォーカス
        m_ApplyFocusCom = UIFocusableComponent.CreateAndSetFocus(GetApplyFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, this.gameObject);
        // Cancel on the bars disables that focus, so control falls back to the tabs.
        m_ApplyFocusCom.onCancelKeyAction = () => {
            m_ApplyFocusCom.enabled = false;
        };
        m_FocusCom.onCancelKeyAction = () => {
            // Cancel on the tabs moves the cursor to the close button rather than closing the
            // window.
            m_FocusCom.SelectObject(m_CloseLabel.transform.parent.gameObject,false);
        };
    }
    //フォーカスオブジェクトリスト取得
    private List<GameObject> GetFocusObjList()
    {
        // The buttons are the labels' parent objects, so each label must stay a direct child of
        // its button.
        var objList = new List<GameObject>();

        objList.Add(m_PartyApplyLabel.transform.parent.gameObject);
        objList.Add(m_FriendApplyLabel.transform.parent.gameObject);
        objList.Add(m_GuildApplyLabel.transform.parent.gameObject);
        objList.Add(m_CloseLabel.transform.parent.gameObject);

        return objList;
    }
    private List<GameObject> GetApplyFocusObjList()
    {
        var objList = new List<GameObject>();
        // All ten bars are added even when hidden, followed by the page controller's focus
        // objects.
        foreach (var bar in m_BarList)
        {
            objList.Add(bar.gameObject);
        }
        objList.AddRange(m_BarPageCtrl.GetFocusObjList());

        return objList;
    }
    public void AddFocusEle()
    {
        // Default left/right movement is off so the links below decide horizontal movement.
        m_ApplyFocusCom.disableDefaultLRMove = true;
        //次以降のオブジェクトをセットしていく
        for (int i = 0; i < m_BarList.Count; i++)
        {
            // The bars form a ring through the page arrows: bar 0 goes left to the right arrow,
            // and bar 9 goes right to the left arrow.
            GameObject left = (i <= 0) ?
                    m_BarPageCtrl.RightArrowObject : m_BarList[i - 1].gameObject;
            GameObject right = (i >= (m_BarList.Count - 1)) ?
                    m_BarPageCtrl.LeftArrowObject : m_BarList[i + 1].gameObject;

            m_ApplyFocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_BarList[i].gameObject,
                                                               left,
                                                               right,
                                                               null,
                                                               null));
        }
        // MAX_BAR_COUNT - 1 indexes the last bar, which relies on CreateBar having filled exactly
        // MAX_BAR_COUNT bars; each page control links to the last and first bar in the slots the
        // bars use for left and right.
        m_ApplyFocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_BarPageCtrl.LeftArrowObject,
                                                           m_BarList[MAX_BAR_COUNT - 1].gameObject,
                                                           m_BarList[0].gameObject,
                                                           m_BarPageCtrl.PageInputObject,
                                                           m_BarPageCtrl.RightArrowObject));
        
        // The page input links to the two arrows in its remaining two slots.
        m_ApplyFocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_BarPageCtrl.PageInputObject,
                                                           m_BarList[MAX_BAR_COUNT - 1].gameObject,
                                                           m_BarList[0].gameObject,
                                                           m_BarPageCtrl.RightArrowObject,
                                                           m_BarPageCtrl.LeftArrowObject));
        
        // The three page controls link to each other in the last two slots, in a cycle.
        m_ApplyFocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_BarPageCtrl.RightArrowObject,
                                                           m_BarList[MAX_BAR_COUNT - 1].gameObject,
                                                           m_BarList[0].gameObject,
                                                           m_BarPageCtrl.LeftArrowObject,
                                                           m_BarPageCtrl.PageInputObject));
    }
    #endregion
}
