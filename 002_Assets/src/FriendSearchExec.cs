/*
 * Lists nearby player characters, leaving out black-listed ones, those already in the caller's
 * friend list, and names with a GM prefix; it shows them ten per page, with a pull-down to re-sort
 * and a profile view on click. Create makes the window and hands it the friend list. Awake builds
 * a fixed pool of ten reusable bars and wires paging and bar clicks. Start sets up the pull-down
 * and the focus links, then loads the nearby list. m_OpcList is the one list every redraw reads,
 * and UpdateBar copies the current page of it into the pooled bars.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FriendSearchExec : UiPanelControl
{
    /// <summary>
    /// Sort orders offered by the pull-down. The pull-down shows them in a different order from
    /// this enum, so a choice is matched by its text through m_CatNameDic, not by index.
    /// </summary>
    private enum Category
    {
        Name,
        Descend,
        Ascend,
        Job,
    }

    /// <summary>
    /// Bars per page and also the size of the bar pool; AddFocusEle indexes the last bar by this
    /// count, so the pool must hold exactly this many.
    /// </summary>
    private readonly int MAX_BAR_COUNT = 10;

    [SerializeField]
    private UILabel m_TitleLabel;

    [SerializeField]
    private UILabel m_BackButtonLabel;

    [SerializeField]
    private UILabel m_SortTextLabel;

    [SerializeField]
    private UILabel m_MessageLabel;

    [SerializeField]
    private PullDownListButton m_PullDownButton;

    [SerializeField]
    private ScrollBarPanel_lambda m_ScrollBarPanel;

    [SerializeField]
    private BarPageControl m_BarPageCtrl;

    /// <summary>
    /// Nearby characters after filtering; SortExec sorts it in place and UpdateBar pages it.
    /// </summary>
    private List<NearCharacterInfoResponse.NearCharacterInfo> m_OpcList;

    private List<FriendSearchBar> m_BarList;

    private GameObject m_BarPrefab;

    private FriendAddressBar m_SelectBar;

    private Category m_SelectCategory;

    private int m_NowSelectNo;

    /// <summary>
    /// Copy of the caller's friend array, read only by InfoUpdate to drop nearby characters who are
    /// already friends.
    /// </summary>
    private List<FriendInfo> m_FriendInfos;

    private CompactDictionary<Category, string> m_CatNameDic;
    private UIFocusableComponent m_FocusCom;

    private Action<GameConstants.WindowResult> m_Result;

    public static FriendSearchExec Create(Action<GameConstants.WindowResult> result, FriendInfo[] infos)
    {
        var exe = CommonApiBase.CreateUi("UI Root (2D)", "ui/FriendWindow/FriendSearchWindow").GetComponent<FriendSearchExec>();
        exe.Init(result, infos);
        return exe;
    }

    /// <summary>
    /// Runs right after the prefab is instantiated, so the friend list is in place before Start
    /// calls InfoUpdate. A null infos array would throw in the List constructor.
    /// </summary>
    private void Init(Action<GameConstants.WindowResult> result, FriendInfo[] infos)
    {
        m_Result = result;
        m_FriendInfos = new List<FriendInfo>(infos);
    }

    /// <summary>
    /// Bars are built here, before Start runs SetFocus, which needs them for the focus links.
    /// Changing page only re-renders the current slice and does not re-sort.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        m_BarList = new List<FriendSearchBar>();
        m_OpcList = new List<NearCharacterInfoResponse.NearCharacterInfo>();
        m_BarPrefab = (GameObject)Resources.Load("ui/FriendWindow/FriendSearchBar");

        m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.F_FRIEND_SEARCH_TITLE);
        m_MessageLabel.text = StringTable.GetStringTable(StringTable.TableData.F_FRIEND_SEARCH_MESSAGE);
        m_SortTextLabel.text = StringTable.GetStringTable(StringTable.TableData.F_FRIEND_SEARCH_0003);
        m_BackButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.F_FRIEND_BACK);

        m_CatNameDic = new CompactDictionary<Category, string>();
        m_CatNameDic.Add(Category.Name, StringTable.GetStringTable(StringTable.TableData.F_FRIEND_SEARCH_NAME));
        m_CatNameDic.Add(Category.Ascend, StringTable.GetStringTable(StringTable.TableData.C_SEARCH_ASCEND));
        m_CatNameDic.Add(Category.Descend, StringTable.GetStringTable(StringTable.TableData.C_SEARCH_DESCEND));
        m_CatNameDic.Add(Category.Job, StringTable.GetStringTable(StringTable.TableData.F_FRIEND_SEARCH_POSSIBILITY));

        CreateBar();

        m_BarPageCtrl.UpdateFunc = (int page) =>
        {
            UpdateBar();
        };

        m_ScrollBarPanel.BarClickFunc = (GameObject bar) =>
        {
            ClickBar(bar);
        };
    }

    private IEnumerator Start()
    {
        var catNameList = new List<string>();
        catNameList.Add(StringTable.GetStringTable(StringTable.TableData.F_FRIEND_SEARCH_NAME));
        catNameList.Add(StringTable.GetStringTable(StringTable.TableData.C_SEARCH_ASCEND));
        catNameList.Add(StringTable.GetStringTable(StringTable.TableData.C_SEARCH_DESCEND));
        catNameList.Add(StringTable.GetStringTable(StringTable.TableData.F_FRIEND_SEARCH_POSSIBILITY));

        m_PullDownButton.Init(catNameList, (string name) =>
        {
            Category cat = Category.Name;
            // Maps the chosen caption back to its category. With no match the name sort is used,
            // and if two captions were equal, the later dictionary entry would win because the
            // loop does not stop.
            foreach (var pair in m_CatNameDic.GetEnumerable())
            {
                if (pair.Value == name)
                {
                    cat = pair.Key;
                }
            }
            SortExec(cat);
        });

        SetFocus();

        yield return InfoUpdate();
    }

    /// <summary>
    /// Replaces the list with a fresh server fetch behind a connection dialog, skipping
    /// black-listed characters and those found in m_FriendInfos. The page count comes from the
    /// filtered count, then the list is sorted by name and page 1 is shown.
    /// </summary>
    public IEnumerator InfoUpdate()
    {
        CommonUtilBase.CreateConnectDialog();

        m_OpcList.Clear();
        yield return CommonApi.NearCharacterListStart(
            delegate (NearCharacterInfoResponse.NearCharacterInfo[] info)
            {
                foreach (NearCharacterInfoResponse.NearCharacterInfo pc in info)
                {
                    if (pc.name.StartsWith("GM") || pc.name.StartsWith("ＧＭ")){ //GM可能性のあるユーザーはスキップする
                        continue;
                    }
                    if (BlackListManager.Contains(pc.player_no)) {
                        continue;
                    }
                    int findRes = m_FriendInfos.FindIndex(item => pc.player_no == item.inCharaNo);
                    if (findRes >= 0) //意味なさそうだけど念のためフレンドリストにいる場合は登録しない
                    {
                        continue;
                    }

                    m_OpcList.Add(pc);
                }
            });
        m_BarPageCtrl.CalcMaxPage(m_OpcList.Count, MAX_BAR_COUNT);
        m_BarPageCtrl.NowPage = 1;
        SortExec(Category.Name);

        UpdateBar();

        CommonUtilBase.DeleteConnectDialog();
    }

    /// <summary>
    /// Instantiates the pooled bars once; each is made draggable with the scroll panel and stays
    /// hidden until UpdateBar gives it data.
    /// </summary>
    private void CreateBar()
    {
        for (int i = 0; i < MAX_BAR_COUNT; i++)
        {
            GameObject bar = CommonApiBase.CreatePreUI(m_BarPrefab, m_ScrollBarPanel.BarRoot.transform).GetComponent<FriendSearchBar>().gameObject;
            bar.AddComponent<UIDragPanelContents>().draggablePanel = m_ScrollBarPanel.draggablePanel;
            m_ScrollBarPanel.AddBar(bar);

            bar.gameObject.SetActive(false);

            m_BarList.Add(bar.GetComponent<FriendSearchBar>());
        }

        m_ScrollBarPanel.BarRoot.Reposition();
    }

    /// <summary>
    /// Shows the slice of m_OpcList for the current 1-based page and hides the bars past its end.
    /// Example: page 3 with 23 entries gives startNo 20, so bars 0 to 2 show entries 20 to 22 and
    /// bars 3 to 9 are hidden.
    /// </summary>
    private void UpdateBar()
    {
        int startNo = (m_BarPageCtrl.NowPage - 1) * MAX_BAR_COUNT;

        for (int i = 0; i < MAX_BAR_COUNT; i++)
        {
            int opcNo = startNo + i;
            if (opcNo < m_OpcList.Count)
            {
                m_BarList[i].gameObject.SetActive(true);
                m_BarList[i].CharInfo = m_OpcList[opcNo];
            }
            else
            {
                m_BarList[i].gameObject.SetActive(false);
            }
        }

        m_ScrollBarPanel.ScrollReset();
    }

    /// <summary>
    /// Ignores clicks that are not on a search bar. This window is hidden while the profile is
    /// open. A Back result shows it again; any other result clears FriendManager through AllDelete
    /// and destroys this window.
    /// </summary>
    private void ClickBar(GameObject obj)
    {
        if (obj == null)
        {
            return;
        }

        FriendSearchBar bar = obj.GetComponent<FriendSearchBar>();
        if (bar == null)
        {
            return;
        }

        FriendProfileExec.Create(
            res => 
            {
                if (res == FriendManager.Result.Back)
                {
                    gameObject.SetActive(true);
                }
                else
                {
                    FriendManager.m_inst.AllDelete();
                    Destroy(gameObject);
                }
            },
            bar.CharInfo);

        gameObject.SetActive(false);
    }

    /// <summary>
    /// Sorts m_OpcList in place and jumps to page 1. Descend puts the highest level first and
    /// Ascend the lowest; Job orders by ascending job_no; Name compares ordinal character codes
    /// rather than culture rules.
    /// </summary>
    private void SortExec(Category cat)
    {
        m_SelectCategory = cat;
        switch (m_SelectCategory)
        {
            case Category.Name:
                m_OpcList.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
                break;

            case Category.Descend:
                m_OpcList.Sort((a, b) => b.level - a.level);
                break;

            case Category.Ascend:
                m_OpcList.Sort((a, b) => a.level - b.level);
                break;

            case Category.Job:
                m_OpcList.Sort((a, b) => a.job_no - b.job_no);
                break;
        }

        m_BarPageCtrl.NowPage = 1;
        UpdateBar();
    }

    public override void OnChildClick(GameObject component)
    {
        StartCoroutine(OnClickTask(component));
    }

    /// <summary>
    /// Only the back button is handled here; it reports Back and closes the window, the same as the
    /// back key.
    /// </summary>
    private IEnumerator OnClickTask(GameObject component)
    {
        switch (component.name)
        {
            case "BackButton":
                m_Result(GameConstants.WindowResult.Back);
                Destroy(gameObject);
                break;
        }

        yield break;
    }

    public override void OnBackKey()
    {
        m_Result(GameConstants.WindowResult.Back);
        Destroy(gameObject);
    }

    /// <summary>
    /// The cancel key moves the cursor to the back button instead of closing the window.
    /// </summary>
    private void SetFocus()
    {
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(this.GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, this.gameObject);
        this.AddFocusEle();
        m_FocusCom.onCancelKeyAction = () =>
        {
            m_FocusCom.SelectObject(m_BackButtonLabel.transform.parent.gameObject, false);
        };
    }

    /// <summary>
    /// Cursor order: pull-down entries, then all pooled bars (hidden ones included), then the page
    /// controls, then the back button.
    /// </summary>
    private List<GameObject> GetFocusObjList()
    {
        var objs = new List<GameObject>();
        objs.AddRange(this.m_PullDownButton.GetFocusObjList());
        foreach (var bar in m_BarList)
        {
            objs.Add(bar.gameObject);
        }
        objs.AddRange(this.m_BarPageCtrl.GetFocusObjList());
        objs.Add(m_BackButtonLabel.transform.parent.gameObject);

        return objs;
    }

    /// <summary>
    /// Turns off the default left/right moves and uses explicit links instead. Each bar's up link
    /// goes to the previous bar, and the first bar's to the pull-down button. Each down link goes
    /// to the next bar, and the last bar's to the page control's left arrow. The three page
    /// controls all lead up to the last bar and down to the back button, and each lists the other
    /// two as its side neighbours.
    /// </summary>
    public void AddFocusEle()
    {
        m_FocusCom.disableDefaultLRMove = true;

        for (int i = 0; i < m_BarList.Count; ++i)
        {
            GameObject top = i > 0 ? this.m_BarList[i - 1].gameObject : this.m_PullDownButton.ButtonObj;
            GameObject bottom = i < m_BarList.Count - 1 ? this.m_BarList[i + 1].gameObject : this.m_BarPageCtrl.LeftArrowObject;
            m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(this.m_BarList[i].gameObject, top, bottom, null, null));
        }

        m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_BarPageCtrl.LeftArrowObject,
                    m_BarList[MAX_BAR_COUNT- 1].gameObject,
                    m_BackButtonLabel.transform.parent.gameObject,
                    m_BarPageCtrl.PageInputObject,
                    m_BarPageCtrl.RightArrowObject));

        m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_BarPageCtrl.PageInputObject,
                    m_BarList[MAX_BAR_COUNT - 1].gameObject,
                    m_BackButtonLabel.transform.parent.gameObject,
                    m_BarPageCtrl.RightArrowObject,
                    m_BarPageCtrl.LeftArrowObject));

        m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_BarPageCtrl.RightArrowObject,
                    m_BarList[MAX_BAR_COUNT - 1].gameObject,
                    m_BackButtonLabel.transform.parent.gameObject,
                    m_BarPageCtrl.LeftArrowObject,
                    m_BarPageCtrl.PageInputObject));
    }
}
