/*
 * Shows a paged, searchable list of recruiting guilds. InfoUpdate loads the player's own
 * application state, pages through the server's recruit list until no further page is reported,
 * puts the applied-for guild first, drops guilds whose master is on the player's black list, and
 * keeps the first 100 entries as the search list. CreateInfo computes the page count and
 * CreateExec builds up to ten GuildBar objects for the current page, each starting a coroutine
 * that fills in its member count. Keyword search, policy filter, paging, reset and the checkbox
 * all rebuild from m_guildInfoList. Selecting a bar hides this window and opens a detail window.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 新規作成ギルド一覧表示
/// </summary>
public class GuildListExec : UiPanelControl {

    [SerializeField]
    private UILabel TitleLabel;

    [SerializeField]
    private UILabel GuildNameLabel;
    [SerializeField]
    private UILabel GuildPolicyLabel;
    [SerializeField]
    private UILabel SearchButtonLabel;
    [SerializeField]
    private UILabel ResetButtonLabel;
    [SerializeField]
    private UILabel CloseButtonLabel;
    [SerializeField]
    private UILabel PageLabel;

    [SerializeField]
    InputCheck PageInput;
    [SerializeField]
    InputCheck KeywordInput;

    [SerializeField]
    private PullDownListButton m_GuildPolicyPullDownListButton;

    [SerializeField]
    private UIGrid m_Grid;
    [SerializeField]
    private UIDraggablePanel m_ParentDraggablePanel;

    [SerializeField]
    private UICheckbox m_checkBox;

    /// <summary>
    /// Bar GameObjects of the current page only; DeleteBar destroys them before every rebuild.
    /// </summary>
    private List<GameObject> barList;
    private GameObject barPrefab;
    private SpringPanel springPanel;
    
    /// <summary>
    /// m_guildInfoList holds everything fetched by InfoUpdate, while m_searchInfoList is the subset
    /// that paging and CreateExec draw from.
    /// </summary>
    private List<GuildRecruitListRespons.GuildRecruitInfo> m_guildInfoList;
    private List<GuildRecruitListRespons.GuildRecruitInfo> m_searchInfoList;
    /// <summary>
    /// Maps guild_no to its bar so a member-count reply arriving later can find the bar it belongs
    /// to.
    /// </summary>
    private CompactDictionary<int, GuildBar> m_guildBarList;
    /// <summary>
    /// Policy 0 means no policy filter, matching the "all" entry of the pull-down.
    /// </summary>
    private int m_policy = 0;

    System.Action<GuildManager.Result> result;
    
    /// <summary>
    /// True while InfoUpdate runs, so a checkbox change during a load does not start a second load.
    /// </summary>
    bool m_isInfoUpdate = false;
    private UIFocusableComponent m_FocusCom;
    /// <summary>
    /// PanelPosInit writes these back to put the scroll view at its top.
    /// </summary>
    private readonly Vector3 DEFAULT_PANEL_POS = new Vector3(-15f, -30f, 0f);
    private readonly Vector4 DEFAULT_PANEL_CLIPRANGE = new Vector4(0f, 0f, 690f, 320f);

    /// <summary>
    /// Bars shown per page.
    /// </summary>
    readonly int MAX_BAR_COUNT = 10;
    string guildPolicyAllStr;

    /// <summary>
    /// Overwritten by each member-count reply before it updates its bar.
    /// </summary>
    private int maxMember = 10;
    private int pageMax = 1;
    private int numPage = 1;
    private string m_keyword = string.Empty;

    /// <summary>
    /// The callback receives Back when the window is closed here, or Close when the detail window
    /// closes, and each time this window then destroys itself.
    /// </summary>
    public static GuildListExec Create(System.Action<GuildManager.Result> res)
    {
        GuildListExec inst = CommonApiBase.CreateUi("UI Root (2D)", "ui/GuildWindow/GuildListWindow").GetComponent<GuildListExec>();
        inst.result = res;
        return inst;
    }

    protected override void Awake()
    {
        base.Awake();
        // If the prefab is missing, CreateBar creates nothing and the list stays empty.
        barPrefab = Resources.Load("ui/GuildWindow/GuildBar") as GameObject;
        barList = new List<GameObject>();
        m_guildBarList = new CompactDictionary<int, GuildBar>();
        m_guildInfoList = new List<GuildRecruitListRespons.GuildRecruitInfo>();
        m_searchInfoList = new List<GuildRecruitListRespons.GuildRecruitInfo>();

        TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.GL_MSG00_01);

        GuildNameLabel.text = StringTable.GetStringTable(StringTable.TableData.GL_MSG00_10);
        GuildPolicyLabel.text = StringTable.GetStringTable(StringTable.TableData.GL_MSG00_11);
        SearchButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.GL_MSG00_03);
        ResetButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.GL_MSG00_04);
        CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.GL_MSG00_05);

        KeywordInput.m_placeholderText = StringTable.GetStringTable(StringTable.TableData.GL_MSG00_02);
        KeywordInput.defaultText = StringTable.GetStringTable(StringTable.TableData.GL_MSG00_02);

        m_checkBox.GetComponentInChildren<UILabel>().text = StringTable.GetStringTable(StringTable.TableData.GL_MSG00_09);
        // Start writes this text over entry 0 of the policy list, and choosing it maps back to
        // policy 0.
        guildPolicyAllStr = StringTable.GetStringTable(StringTable.TableData.GL_MSG00_12);

        m_checkBox.isChecked = false;

        // barList is still empty here, so the first focus list has no bars; InfoUpdate and
        // CreateExec refresh it once bars exist.
        SetFocus();
    }

    IEnumerator Start()
    {
        // The checkbox state is sent with each recruit-list request, so toggling it clears the
        // lists and reloads through InitTask.
        m_checkBox.onStateChange = (state) => {
            if (!m_isInfoUpdate)
            {
                StartCoroutine(InitTask());
            }
        };

        List<string> guildPolicyList = new List<string>(GuildUtil.GetGuildPolicyList());
        guildPolicyList[0] = guildPolicyAllStr;
        m_GuildPolicyPullDownListButton.Init(guildPolicyList, (selLabelText) =>
        {
            if (selLabelText == guildPolicyAllStr)
            {
                m_policy = 0;
            }
            else
            {
                m_policy = GuildUtil.GetGuildPolicyIndex(selLabelText);
            }
        });
        // Start waits for the first full load.
        yield return InfoUpdate();
    }
    
    public IEnumerator InfoUpdate()
    {
        // The connect dialog stays up for the whole load and is removed once the list is built.
        CommonUtilBase.CreateConnectDialog();
        m_isInfoUpdate = true;
        // Clears the placeholder name so a placeholder from an earlier load is not reused.
        nonGuildInfo.name = string.Empty;

        //自分の申請状態取得
        yield return CommonApi.GetGuildApplicationStart((in_enable, in_guildNo, in_lastResult) =>
        {
            m_applyInfo.enable = in_enable;
            m_applyInfo.guildNo = in_guildNo;
            m_applyInfo.last_result = in_lastResult;
        });
        // The cancel request is started without waiting, so loading goes on at once.
        if (m_applyInfo.last_result != null)
        {
            CommonApi.CancelGuildApplicationStart((obj)=>
            {
                //完了 通知は閉じたタイミングで送っているので、ここは無視
            });
        }

        // Each request appends its page; the next one starts at the number of entries received so
        // far. For example, 50 entries with exist_next true make the next request start at 50, and
        // a reply with exist_next false ends the loop.
        int search_start_no = 0;
        m_guildInfoList.Clear();
        for (; ; )
        {
            bool exist_next = false;

            yield return CommonApi.ListGuildOrderRecruittStart((in_guildInfo, in_exist_next) =>
            {
                m_guildInfoList.AddRange(in_guildInfo);
                exist_next = in_exist_next;
            }, search_start_no, m_checkBox.isChecked);

            if (exist_next)
            {
                search_start_no = m_guildInfoList.Count;
            }
            else
            {
                break;
            }
        }

        //申請中のギルドの情報を取得する
        int applingGuildNo = 0;
        // Only an active application adds or moves an entry.
        if (m_applyInfo.enable)
        {
            GuildInfo myGuildInfo = new GuildInfo();
            yield return CommonApi.GetGuildInfoStart((info, member) =>
            {
                myGuildInfo = info;
            }, m_applyInfo.guildNo, false);

            if (myGuildInfo.enable)
            {
                // The applied guild is looked up in the fetched list by guild_no.
                GuildRecruitListRespons.GuildRecruitInfo applyInfo = m_guildInfoList.Find(in_info => in_info.guild_no == m_applyInfo.guildNo);

                //募集中なら一番先頭にもってくる
                if (applyInfo.guild_no > 0)
                {
                    // Remembered so the black list filter below never removes the applied guild.
                    applingGuildNo = applyInfo.guild_no;
                    m_guildInfoList.Remove(applyInfo);
                    m_guildInfoList.Insert(0, applyInfo);
                }
                else
                //募集中でなければ、
                {
                    nonGuildInfo.name = StringTable.GetStringTable(StringTable.TableData.GL_MSG00_06);
                    nonGuildInfo.guild_no = m_applyInfo.guildNo;
                    // The placeholder carries the applied guild number, so selecting it opens that
                    // guild's details.
                    m_guildInfoList.Insert(0, nonGuildInfo);
                }
            }
            else 
            {
                //申請中のギルドがなくなっていたら、仮情報で表示
                nonGuildInfo.name = StringTable.GetStringTable(StringTable.TableData.GL_MSG00_07);
                nonGuildInfo.guild_no = m_applyInfo.guildNo;
                m_guildInfoList.Insert(0, nonGuildInfo);
            }
        }

        //ブラックリストにのっている人が作ったギルドは弾く
        BlackListElement[] blackLists = new BlackListElement[0];
	    yield return CommonApi.BlackListGetStart((list) => 
        {
            blackLists = list;
        });
        // Skipped when either list is empty.
        if(blackLists.Length > 0 && m_guildInfoList.Count > 0)
        {
            foreach(var blackList in blackLists) 
            {
                // Walks backwards so RemoveAt does not shift entries still to be visited.
                for(int index = m_guildInfoList.Count-1 ; index >= 0 ; --index) 
                {
			        if(applingGuildNo > 0)
			        {
				        if(m_guildInfoList[index].guild_no == applingGuildNo)
				        {
					        continue;
				        }
			        }
                    if(blackList.charactor_no == m_guildInfoList[index].guild_master_no)
                    {
                        m_guildInfoList.RemoveAt(index);
                        // After one removal for this blocked character, the loop moves on to the
                        // next black list entry.
                        break;
                    }
                }
            }
        }

        //最初の数件を作成
        numPage = 1;
        // Only the first 100 guilds are paged after a load; with 250 fetched, pages run 1 to 10.
        // KeywordSearch filters all of m_guildInfoList instead.
        m_searchInfoList = m_guildInfoList.GetRange(0, Mathf.Min(100,m_guildInfoList.Count));
        CreateInfo(m_searchInfoList);

        m_isInfoUpdate = false;
        CommonUtilBase.DeleteConnectDialog();
        m_FocusCom.SetParts(GetFocusObjList(), true);
    }

    private void CreateInfo(List<GuildRecruitListRespons.GuildRecruitInfo> list)
    {
        // Page count rounded up and at least 1: 23 entries give 2, then 3; 20 give exactly 2; 0
        // give 0, raised to 1. numPage is then pulled down to fit.
        pageMax = list.Count / MAX_BAR_COUNT;
        if (list.Count % (float)MAX_BAR_COUNT > 0)
        {
            ++pageMax;
        }
        if(pageMax == 0)
        {
            ++pageMax;
        }
        if(numPage > pageMax) 
        {
            numPage = pageMax;
        }

        LabelUpdate();
        CreateExec(list);
    }

    private void CreateExec(List<GuildRecruitListRespons.GuildRecruitInfo> list)
    {
        DeleteBar();

        // Index of the first bar and number of bars on this page. With 23 entries on page 3, _sta
        // is 20 and _end is 3; on page 1, _end is capped at 10.
        int _sta = ((numPage - 1) * MAX_BAR_COUNT);
        int _end = list.Count - _sta;
        if (_end > MAX_BAR_COUNT)
        {
            _end = MAX_BAR_COUNT;
        }

        for (int loop = _sta; loop < _sta + _end; ++loop)
        {
            if (CreateBar(list[loop])) 
            {
                // Member counts are requested only for bars that were created.
                GuildInfoGetTask(list[loop].guild_no);
            }
        }
        // Reposition runs once, after all bars for the page exist.
        m_Grid.Reposition();
        m_FocusCom.SetParts(GetFocusObjList(), false);
    }
    
    private bool CreateBar(GuildRecruitListRespons.GuildRecruitInfo in_info)
    {
        if (barPrefab != null)
        {
            GameObject _obj = CommonApiBase.CreatePreUI(barPrefab, m_Grid.transform);
            if (_obj != null)
            {
                // Lets dragging a bar scroll the parent panel.
                var drag = _obj.AddComponent<UIDragPanelContents>();
                drag.draggablePanel = m_ParentDraggablePanel;
                var gldBar = _obj.GetComponent<GuildBar>();
                // Keyed by guild_no for the member-count coroutine.
                m_guildBarList.Add(in_info.guild_no, gldBar);
                gldBar.SetInfo(this, (info) => SelectExec(info), in_info);
                barList.Add(_obj);
                return true;
            }
        }
        return false;
    }
    
    private void DeleteBar()
    {
        if (barList != null)
        {
            for (int loop = 0; loop < barList.Count; ++loop)
            {
                // DestroyImmediate removes the bars at once rather than at the end of the frame.
                DestroyImmediate(barList[loop]);
            }
            barList.Clear();
            // Once the map is cleared, replies for bars from an earlier page find no bar and
            // change nothing.
            m_guildBarList.Clear();
        }
    }

    private void SelectExec(GuildRecruitListRespons.GuildRecruitInfo info)
    {
        // The list is hidden while the detail window is open.
        CommonUtilBase.SetActiveRecursively(this.gameObject, false);
        GuildDetailExec.Create((res) => 
		{
            if (res == GuildManager.Result.Close)
            {
                this.result(GuildManager.Result.Close);
                DestroyImmediate(this.gameObject);
            }
            else
            {
                CommonUtilBase.SetActiveRecursively(this.gameObject, true);
                // For any other result, the list is shown again and the current page rebuilt,
                // which requests member counts anew.
                CreateExec(m_searchInfoList);
            }
		}, info, m_applyInfo);
    }
    
    public void PageUpdate(int in_page)
    {
        // With a single page, the buttons and page input do nothing.
        if(pageMax <= 1)
        {
            return;
        }
        CommonUtilBase.CreateConnectDialog();
        if (this.springPanel == null)
        {
            //バネパネル
            this.springPanel = m_ParentDraggablePanel.GetComponent<SpringPanel>();
        }
        // スプリングパネルが有効な場合には切る
        if(this.springPanel != null)
        {
            this.springPanel.enabled = false;
        }

        // Page numbers wrap: with pageMax 3, page 0 becomes 3 and page 4 becomes 1.
        int _numPage = in_page;
        if (_numPage < 1)
        {
            _numPage = pageMax;
        }
        else if (_numPage > pageMax)
        {
            _numPage = 1;
        }

        this.numPage = _numPage;
        LabelUpdate();
        this.PanelPosInit();
        CreateExec(m_searchInfoList);
        CommonUtilBase.DeleteConnectDialog();
    }
    
    private void PanelPosInit()
    {
        this.m_ParentDraggablePanel.transform.localPosition = this.DEFAULT_PANEL_POS;
        this.m_ParentDraggablePanel.panel.clipRange = DEFAULT_PANEL_CLIPRANGE;
    }
    
    private Coroutine GuildInfoGetTask(int in_guildNo)
    {
        return StartCoroutine(guildInfoGetTask(in_guildNo));
    }

    private IEnumerator guildInfoGetTask(int in_guildNo)
	{
		int member = 0;
		GuildInfoGetRespons guildResPacket = null;
		// The request is sent first and the handler subscribed afterwards. The handler keeps only
		// a GuildInfoGetRespons whose guild_no matches, so the requests started for several bars
		// each pick their own reply.
		NetManager.inst.SendPacket(new GuildInfoGetRequest(in_guildNo, true, false, true), true);

        PacketRecieveHandler handler = (PacketType packetType, ResponsePacket packet) => 
        {
			if (packet is GuildInfoGetRespons && ((GuildInfoGetRespons)packet).info.guild_no == in_guildNo) 
            {
				guildResPacket = (GuildInfoGetRespons)packet;
			}
		};
		NetManager.inst.packetRecieveEvent += handler;

		// Checks once per frame until the matching reply has been stored.
		while (guildResPacket == null)
		{
			yield return null;
		}

		// Unsubscribes so this handler no longer sees later packets.
		NetManager.inst.packetRecieveEvent -= handler;

		// The member count is the length of the returned member array.
		member = guildResPacket.member_infoS.Length;
		// Capacity is DefaultMemberMax plus the effect value of the capacity-expansion skill at
		// the guild's extend_member_lv, or just DefaultMemberMax when no skill entry is found.
		GuildSkillElement ele = GlobalResources.instance.guildSkillData.find((short)GuildSkillElement.SkillKind.CAPACITY_EXPANSION, (byte)guildResPacket.info.extend_member_lv);
		if (ele != null) 
		{
			this.maxMember = GuildManager.DefaultMemberMax + ele.effect_value;
		}
		else 
		{
			this.maxMember = GuildManager.DefaultMemberMax;
		}
		GuildBar bar = null;
        // A page change may have removed the bar meanwhile; TryGetValue then fails and nothing is
        // updated.
        if (m_guildBarList.TryGetValue(in_guildNo, out bar))
        {
			bar.SetMemberCount(member, this.maxMember);
        }
	}

    private void LabelUpdate()
    {
        // Shows the prefix followed by the current and last page, for example "2/5", and copies
        // the page number into the input field.
        PageLabel.text =  StringTable.GetStringTable(StringTable.TableData.GL_MSG00_08) + this.numPage + "/" + this.pageMax;
        this.PageInput.text = this.numPage.ToString();
    }
    
    private void KeywordSearch(string keyword, int policy)
    {
        m_searchInfoList.Clear();
        // Filters the full fetched list, not only the first 100 kept after a load.
        List<GuildRecruitListRespons.GuildRecruitInfo> guildInfoList = m_guildInfoList;
        m_searchInfoList = new List<GuildRecruitListRespons.GuildRecruitInfo>(guildInfoList.FindAll(obj =>
        {
            bool result = false;
            // Policy 0 accepts every guild; any other value must equal the guild's policy.
            if (policy == 0 || obj.policy == policy)
            {
                var compareInfo = System.Globalization.CultureInfo.CurrentCulture.CompareInfo;

                // An empty keyword matches everything. Otherwise the name or message must contain
                // the keyword under the current culture, using any one of kana-type, case or width
                // insensitivity.
                if (string.IsNullOrEmpty(keyword)
                    || compareInfo.IndexOf(obj.name, keyword, System.Globalization.CompareOptions.IgnoreKanaType) >= 0
                    || compareInfo.IndexOf(obj.name, keyword, System.Globalization.CompareOptions.IgnoreCase) >= 0
                    || compareInfo.IndexOf(obj.name, keyword, System.Globalization.CompareOptions.IgnoreWidth) >= 0
                    || compareInfo.IndexOf(obj.message, keyword, System.Globalization.CompareOptions.IgnoreKanaType) >= 0
                    || compareInfo.IndexOf(obj.message, keyword, System.Globalization.CompareOptions.IgnoreCase) >= 0
                    || compareInfo.IndexOf(obj.message, keyword, System.Globalization.CompareOptions.IgnoreWidth) >= 0)
                {
                    result = true;
                }
            }
            return result;
        }));
        PanelPosInit();
        // Every new search result starts on page 1.
        numPage = 1;
        CreateInfo(m_searchInfoList);
    }

    /// <summary>
    /// Clears the keyword and both lists, then reloads. m_policy and the checkbox keep their
    /// values.
    /// </summary>
    private IEnumerator InitTask()
    {
        KeywordInput.text = string.Empty;
        m_keyword = string.Empty;
        m_guildInfoList.Clear();
        m_searchInfoList.Clear();
        PanelPosInit();
        yield return InfoUpdate();
    }

    #region PROPERTY

    /// <summary>
    /// Placeholder row shown first when the applied guild is not recruiting or no longer exists.
    /// </summary>
    public GuildRecruitListRespons.GuildRecruitInfo nonGuildInfo;
    public ApplyInfo m_applyInfo;
    /// <summary>
    /// The player's own application: whether one is active, the guild number and the optional last
    /// result. It is passed on to the detail window.
    /// </summary>
    public struct ApplyInfo
    {
        public bool enable;
        public int guildNo;
        public bool? last_result;
    }
    #endregion

    #region CALLBACK

    public override void OnChildClick(GameObject component)
    {
        StartCoroutine(OnClickTask(component));
    }

    private IEnumerator OnClickTask(GameObject component)
    {
        // Dispatches on the clicked child's GameObject name; other names do nothing.
        switch (component.name)
        {
            case "CloseButton":
                // Back to the caller, then the window destroys itself.
                this.result(GuildManager.Result.Back);
                DestroyImmediate(this.gameObject);
                yield break;
            case "LeftPageButton":
                this.PageUpdate(numPage - 1);
                yield break;
            case "RightPageButton":
                this.PageUpdate(numPage + 1);
                yield break;
            case "SearchButton":
                this.KeywordSearch(m_keyword, m_policy);
                yield break;
            case "ResetButton":
                // Reset waits for the full reload to finish.
                yield return InitTask();
                yield break;
        }
        yield break;
    }

    public override void OnChildSubmit(GameObject component)
    {
        if (component.name == "PageInput")
        {
            // Turns the typed text into a page number using the bounds 1 and pageMax, then writes
            // it back and moves to that page.
            numPage = CommonUtilBase.StringToInt(1, pageMax, PageInput.text);
            PageInput.text = numPage.ToString();
            this.PageUpdate(numPage);
        }
        else if (component.name == "KeywordInput")
        {
            // The keyword is stored only on submit; SearchButton uses the last submitted text.
            m_keyword = KeywordInput.text;
        }
    }

    public override void OnBackKey()
    {
        // The back key acts like the close button.
        this.result(GuildManager.Result.Back);
        DestroyImmediate(base.gameObject);
    }

    #endregion

    #region FOCUS

    void SetFocus()
    {
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, this.gameObject);
    }

    /// <summary>
    /// Focus order: search field, policy pull-down, search and reset buttons, checkbox, the current
    /// bars, then the paging controls and close button.
    /// </summary>
    List<GameObject> GetFocusObjList()
    {
        List<GameObject> _objList = new List<GameObject>();
        _objList.Add(KeywordInput.gameObject);                      //検索
        _objList.AddRange(m_GuildPolicyPullDownListButton.GetFocusObjList());            //ギルドのポリシー絞り込み
        _objList.Add(SearchButtonLabel.transform.parent.gameObject);
        _objList.Add(ResetButtonLabel.transform.parent.gameObject);
        _objList.Add(m_checkBox.gameObject);

        foreach (GameObject bar in barList)
        {
            _objList.Add(bar.gameObject);
        }

        _objList.Add(transform.Find("LeftPageButton").gameObject);
        _objList.Add(transform.Find("PageInput").gameObject);
        _objList.Add(transform.Find("RightPageButton").gameObject);
        _objList.Add(CloseButtonLabel.transform.parent.gameObject);

        return _objList;
    }

    #endregion
}
