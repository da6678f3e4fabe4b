/*
 * Drives the collection book's main screen. Awake fills the fixed labels, hides the bookmark and
 * search buttons, looks up an optional help book and sets up cursor focus over the buttons. Init,
 * run as a coroutine, reads the access permission from the server for the player's own book, then
 * sets the button states, builds one name bar per category in the manager's AssortItemDic and
 * shows the total registered count. CollectBookMenuManager.Inst supplies ownership, paper mode,
 * item dictionaries and counts, and takes every navigation call. The open setting is cycled
 * locally and sent to the server only when the screen closes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CollectBookMainMenu : UiPanelControl
{
    /// <summary>
    /// Each of OPEN, FRIEND and HIDE maps to ACCESS_PUBLIC, ACCESS_FRIENDONLY and ACCESS_PRIVATE in
    /// both Init and ClickClose. ClickOpenSetting cycles modulo 3, so MAX is never selected.
    /// </summary>
    public enum CollectOpenSetting
    {
        OPEN = 0,
        FRIEND = 1,
        HIDE = 2,
        MAX = 3
    }

    /// <summary>
    /// Set to OPEN in Awake and replaced by the server value in Init for an own book. If the server
    /// returns a permission outside the three handled cases, the previous value is kept.
    /// </summary>
    private CollectBookMainMenu.CollectOpenSetting m_OpenSetting;

    /// <summary>
    /// ButtonUpdate reads these keys as string literals with the same text, so a change here must
    /// be mirrored there.
    /// </summary>
    public const string BOOKMARK_OPEN_FLAG_KEY = "CollectBookFlagBookMark";
    public const string SEARCH_OPEN_FLAG_KEY = "CollectBookFlagSearchMark";

    [SerializeField]
    private GameObject m_BookMarkButton;

    [SerializeField]
    private GameObject m_SearchButton;

    [SerializeField]
    private GameObject m_RegistButton;

    [SerializeField]
    private GameObject m_OpenSettingButton;

    [SerializeField]
    private UILabel m_TitleLabel;

    [SerializeField]
    private UILabel m_RegistButtonLabel;

    [SerializeField]
    private UILabel m_BookMarkButtonLabel;

    [SerializeField]
    private UILabel m_SearchButtonLabel;

    [SerializeField]
    private UILabel m_OpenSettingButtonLabel;

    [SerializeField]
    private UILabel m_CloseButtonLabel;

    [SerializeField]
    private UILabel m_CatLabel;

    [SerializeField]
    private UILabel m_TotalRegistLabel;

    [SerializeField]
    private UILabel m_TotalRegistValLabel;

    [SerializeField]
    private UILabel m_OpenSettingLabel;

    [SerializeField]
    private UISprite m_RegistButtonSprite;

    [SerializeField]
    private UISprite m_OpenSettingButtonSprite;

    [SerializeField]
    private ScrollBarPanel m_ScrollBarPanel;

    /// <summary>
    /// Replaced by the list callback in CreateBar. UpdateBar indexes it by position in the key
    /// order of AssortItemDic, so it must hold at least as many bars as there are keys. It is empty
    /// in Awake, so the first focus list contains no bars.
    /// </summary>
    private List<NameBar> m_BarList;
    private CollectBookMenuManager m_Mane;
    /// <summary>
    /// Stays false while Init is loading and once ClickClose starts, so the back key cannot start a
    /// second close or close during the load.
    /// </summary>
    private bool m_IsBackKey;

    [SerializeField]
    private GameObject m_helpBookButton;

    /// <summary>
    /// Stays null unless an invite entry exists for this window and is enabled; a null value hides
    /// the help button and makes OnClickHelpBook do nothing.
    /// </summary>
    private HelpBookElement helpBookElement;

    /// <summary>
    /// Created in Awake with only the buttons, then given the full list, including bars, at the end
    /// of Init.
    /// </summary>
    private UIFocusableComponent m_FocusCom;

    public CollectBookMainMenu.CollectOpenSetting OpenSetting
    {
        get
        {
            return this.m_OpenSetting;
        }
    }

    public string TotalRegistValLabelText
    {
        set
        {
            this.m_TotalRegistValLabel.text = value;
        }
    }

    public static CollectBookMainMenu Create()
    {
        CollectBookMainMenu collectBookMainMenu = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/CollectBook/CollectBookMainMenu").GetComponent<CollectBookMainMenu>();
        CommonApiBase.AddDeleteUIObject(collectBookMainMenu.gameObject);
        return collectBookMainMenu;
    }

    protected override void Awake()
    {
        base.Awake();
        this.SetText();
        this.m_BarList = new List<NameBar>();
        this.m_Mane = CollectBookMenuManager.Inst;
        this.m_OpenSetting = CollectBookMainMenu.CollectOpenSetting.OPEN;
        this.m_SearchButton.SetActive(false);
        this.m_BookMarkButton.SetActive(false);
        this.m_IsBackKey = true;
        // The entry is returned as a nullable struct, so both HasValue and isEnable must hold
        // before the help book id is used.
        ContentInviteElement? nullable = GlobalResources.instance.contentInviteData.Find(UiWindowNameEnum.CollectBookMenuMain);
        if (nullable.HasValue)
        {
            if (nullable.Value.isEnable)
            {
                this.helpBookElement = GlobalResources.instance.helpBookData.find(nullable.Value.help_book_id);
            }
        }
        if (this.helpBookElement == null)
        {
            this.m_helpBookButton.SetActive(false);
        }
        // Runs before any bars exist, so focus covers only the fixed buttons until Init calls
        // SetParts.
        this.SetFocus();
    }

    private void SetText()
    {
        // The open setting button text set at the end of this method is only a default;
        // ButtonUpdate and ClickOpenSetting replace it to match the current setting.
        this.m_TitleLabel.text = StringTable.GetStringTable((StringTable.TableData)3733);
        this.m_RegistButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)3728);
        this.m_BookMarkButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)3727);
        this.m_SearchButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)1934);
        this.m_CloseButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)0);
        this.m_CatLabel.text = StringTable.GetStringTable((StringTable.TableData)216);
        this.m_OpenSettingLabel.text = StringTable.GetStringTable((StringTable.TableData)3734);
        this.m_TotalRegistLabel.text = StringTable.GetStringTable((StringTable.TableData)3732);
        this.m_OpenSettingButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)3729);
    }

    /// <summary>
    /// Must be started as a coroutine after Awake. For another player's book the permission fetch
    /// is skipped and m_OpenSetting keeps its current value. The ServerApiResult passed to the
    /// callback is not checked; only the permission drives the switch.
    /// </summary>
    public IEnumerator Init()
    {
        this.m_IsBackKey = false;
        CommonUtilBase.CreateConnectDialog();
        if (this.m_Mane.IsOwn)
        {
            yield return CommonApi.CollectBookPermissionGet(delegate(ServerApiResult arg1, CollectBookPermissionGetResponse.AccessPermission arg2)
            {
                switch (arg2)
                {
                case CollectBookPermissionGetResponse.AccessPermission.ACCESS_PUBLIC:
                    this.m_OpenSetting = CollectBookMainMenu.CollectOpenSetting.OPEN;
                    break;
                case CollectBookPermissionGetResponse.AccessPermission.ACCESS_FRIENDONLY:
                    this.m_OpenSetting = CollectBookMainMenu.CollectOpenSetting.FRIEND;
                    break;
                case CollectBookPermissionGetResponse.AccessPermission.ACCESS_PRIVATE:
                    this.m_OpenSetting = CollectBookMainMenu.CollectOpenSetting.HIDE;
                    break;
                }
            }, this.m_Mane.OpenCharaNo);
        }
        // Runs after the permission fetch so that the open setting label shows the server value.
        // CreateBar must run before SetParts so the new bars can take focus.
        this.ButtonUpdate();
        this.CreateBar();
        this.m_TotalRegistValLabel.text = this.m_Mane.TotalCompItemNum.ToString();
        CommonUtilBase.DeleteConnectDialog();
        this.m_IsBackKey = true;
        this.m_FocusCom.SetParts(this.GetFocusObjList(), true);
        yield break;
    }

    /// <summary>
    /// Removes any earlier bars and creates one bar per category key. BarIdx is numbered from 1, so
    /// the first bar gets 1. UpdateBar then labels the bars and relies on m_BarList already holding
    /// the new list.
    /// </summary>
    private void CreateBar()
    {
        this.m_ScrollBarPanel.AllBarDestroy();
        this.m_BarList.Clear();
        this.m_ScrollBarPanel.CreateAndSetBar<NameBar>(delegate(NameBar bar, int idx)
        {
            bar.BarIdx = idx + 1;
        }, delegate(List<NameBar> list)
        {
            this.m_BarList = list;
        }, this.m_Mane.AssortItemDic.Count, NameBar.ResPath, this);
        this.UpdateBar();
    }

    /// <summary>
    /// Walks the category keys in dictionary order and labels bar N with the Nth key plus its
    /// registered count. For example, key "Fish" with a count of 3 becomes "Fish (3)". ExAttr1
    /// keeps the bare key, because ClickBar needs it without the count suffix.
    /// </summary>
    public void UpdateBar()
    {
        int num = 0;
        foreach (string text in this.m_Mane.AssortItemDic.Keys)
        {
            NameBar nameBar = this.m_BarList[num];
            nameBar.NameText = text;
            NameBar nameBar2 = nameBar;
            string nameText = nameBar2.NameText;
            nameBar2.NameText = string.Concat(new object[]
            {
                nameText,
                " (",
                this.m_Mane.GetRegistItemNum(text, string.Empty),
                ")"
            });
            nameBar.ExAttr1 = text;
            num++;
        }
        // Returns the scroll view to its start after relabelling.
        this.m_ScrollBarPanel.ScrollReset(false);
    }

    /// <summary>
    /// For an own book, the regist button is enabled only when the manager has items to register
    /// and paper mode is off; otherwise it is grayed and its collider is disabled. For another
    /// player's book, regist and the open setting are always disabled, the bookmark is hidden and
    /// search is shown.
    /// </summary>
    private void ButtonUpdate()
    {
        if (this.m_Mane.IsOwn)
        {
            if (this.m_Mane.IsHaveRegistItem && !this.m_Mane.IsUsePaperMode)
            {
                this.m_RegistButtonLabel.color = Color.white;
                this.m_RegistButtonSprite.color = Color.white;
                this.m_RegistButton.GetComponent<Collider>().enabled = true;
            }
            else
            {
                this.m_RegistButtonLabel.color = Color.gray;
                this.m_RegistButtonSprite.color = Color.gray;
                this.m_RegistButton.GetComponent<Collider>().enabled = false;
            }
            // The bookmark button needs three things: the flag must be set, the stored item number
            // must be nonzero (0 means no bookmark), and the item must still be registered.
            if (PlayerPrefs.GetInt("CollectBookFlagBookMark", 0) != 0)
            {
                int bookMarkItemNo = PlayerPrefs.GetInt("CollectBookBookMarkItemNo", 0);
                if (bookMarkItemNo != 0 && this.m_Mane.IsRegistItem(bookMarkItemNo))
                {
                    this.m_BookMarkButton.SetActive(true);
                }
                else
                {
                    this.m_BookMarkButton.SetActive(false);
                }
            }
            else
            {
                this.m_BookMarkButton.SetActive(false);
            }
            if (PlayerPrefs.GetInt("CollectBookFlagSearchMark", 0) != 0)
            {
                this.m_SearchButton.SetActive(true);
            }
            else
            {
                this.m_SearchButton.SetActive(false);
            }
            switch (this.m_OpenSetting)
            {
            case CollectBookMainMenu.CollectOpenSetting.OPEN:
                this.m_OpenSettingButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)3729);
                break;
            case CollectBookMainMenu.CollectOpenSetting.FRIEND:
                this.m_OpenSettingButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)3730);
                break;
            case CollectBookMainMenu.CollectOpenSetting.HIDE:
                this.m_OpenSettingButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)3731);
                break;
            }
            // This branch has no else, so nothing here re-enables the open setting once paper mode
            // has disabled it.
            if (this.m_Mane.IsUsePaperMode)
            {
                this.m_OpenSettingButtonSprite.color = Color.gray;
                this.m_OpenSettingButtonLabel.color = Color.gray;
                // The clickable collider sits on the label's parent object, not on the sprite.
                this.m_OpenSettingButtonLabel.transform.parent.GetComponent<Collider>().enabled = false;
                this.m_OpenSettingLabel.color = Color.gray;
            }
        }
        else
        {
            this.m_RegistButtonLabel.color = Color.gray;
            this.m_RegistButtonSprite.color = Color.gray;
            this.m_RegistButton.GetComponent<Collider>().enabled = false;
            this.m_OpenSettingButtonSprite.color = Color.gray;
            this.m_OpenSettingButtonLabel.color = Color.gray;
            this.m_OpenSettingButtonLabel.transform.parent.GetComponent<Collider>().enabled = false;
            this.m_OpenSettingLabel.color = Color.gray;
            switch (this.m_OpenSetting)
            {
            case CollectBookMainMenu.CollectOpenSetting.OPEN:
                this.m_OpenSettingButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)3729);
                break;
            case CollectBookMainMenu.CollectOpenSetting.FRIEND:
                this.m_OpenSettingButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)3730);
                break;
            case CollectBookMainMenu.CollectOpenSetting.HIDE:
                this.m_OpenSettingButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)3731);
                break;
            }
            this.m_BookMarkButton.SetActive(false);
            this.m_SearchButton.SetActive(true);
        }
    }

    /// <summary>
    /// Dispatches on the clicked object's name, so bars must keep the name "NameBar" and buttons
    /// their exact names; any other name is ignored.
    /// </summary>
    public override void OnChildClick(GameObject component)
    {
        string name = component.name;
        switch (name)
        {
        case "NameBar":
            this.ClickBar(component);
            break;
        case "CloseButton":
            base.StartCoroutine(this.ClickClose());
            break;
        case "OpenSettingButton":
            this.ClickOpenSetting();
            break;
        case "SearchButton":
            this.ClickSearch();
            break;
        case "RegistButton":
            this.ClickRegist();
            break;
        case "BookMarkButton":
            this.ClickBookMark();
            break;
        case "HelpBookButton":
            this.OnClickHelpBook();
            break;
        }
    }

    public override void OnBackKey()
    {
        if (this.m_IsBackKey)
        {
            base.StartCoroutine(this.ClickClose());
        }
    }

    /// <summary>
    /// Hides this whole panel while the help content is shown. The callback shows it again whatever
    /// result it receives.
    /// </summary>
    private void OnClickHelpBook()
    {
        if (this.helpBookElement == null)
        {
            return;
        }
        base.gameObject.SetActive(false);
        HelpContentExec.Create(delegate(bool res)
        {
            base.gameObject.SetActive(true);
        }, this.helpBookElement);
    }

    /// <summary>
    /// A category with zero registered items does not open its submenu.
    /// </summary>
    private void ClickBar(GameObject obj)
    {
        NameBar component = obj.GetComponent<NameBar>();
        int registItemNum = this.m_Mane.GetRegistItemNum(component.ExAttr1, string.Empty);
        if (registItemNum == 0)
        {
            return;
        }
        this.m_Mane.ChangeCatSelectMenu(component.ExAttr1);
    }

    /// <summary>
    /// Cycles OPEN, FRIEND, HIDE, then back to OPEN: (2 + 1) % 3 gives 0. Only the label changes
    /// here; ClickClose sends the value to the server.
    /// </summary>
    private void ClickOpenSetting()
    {
        this.m_OpenSetting = (CollectBookMainMenu.CollectOpenSetting)(((int)this.m_OpenSetting + 1) % 3);
        switch (this.m_OpenSetting)
        {
        case CollectBookMainMenu.CollectOpenSetting.OPEN:
            this.m_OpenSettingButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)3729);
            break;
        case CollectBookMainMenu.CollectOpenSetting.FRIEND:
            this.m_OpenSettingButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)3730);
            break;
        case CollectBookMainMenu.CollectOpenSetting.HIDE:
            this.m_OpenSettingButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)3731);
            break;
        }
    }

    private void ClickSearch()
    {
        this.m_Mane.ChangeSearchMenu();
    }

    private void ClickRegist()
    {
        this.m_Mane.StartCoroutine(this.m_Mane.ItemRegistTaskLoop());
    }

    /// <summary>
    /// Opens the registered list for the bookmarked item at its page. The item's cat1_name and
    /// cat2_name must both exist as keys in AssortItemDic, or the dictionary lookup throws.
    /// </summary>
    private void ClickBookMark()
    {
        int bookMarkItemNo = PlayerPrefs.GetInt("CollectBookBookMarkItemNo", 0);
        if (bookMarkItemNo != 0)
        {
            int page = 0;
            int pageIdx = 0;
            CollectBookItemElement itemElement = GlobalResources.instance.collectBookItemData.find(bookMarkItemNo);
            List<CollectBookUI.CollectBookItemInfo> list = this.m_Mane.AssortItemDic[itemElement.cat1_name][itemElement.cat2_name];
            for (int i = 0; i < list.Count; i++)
            {
                if (bookMarkItemNo == list[i].itemNo)
                {
                    // Pages hold 10 items; page is counted from 1 and pageIdx from 0. For i = 9:
                    // (10)/10 + 1 = 2, and because 10 % 10 == 0 the page drops to 1, giving
                    // pageIdx 9. For i = 10: page 2, pageIdx 0. The result equals i / 10 + 1.
                    page = (i + 1) / 10 + 1;
                    if (i != 0)
                    {
                        if ((i + 1) % 10 == 0)
                        {
                            page--;
                        }
                    }
                    pageIdx = i - (page - 1) * 10;
                    // Setting i to the count ends the loop after the first match. If there is no
                    // match, page and pageIdx both stay 0.
                    i = list.Count;
                }
            }
            this.m_Mane.ChangeRegistListMenu(list, base.gameObject, itemElement.cat2_name, page, pageIdx);
        }
    }

    /// <summary>
    /// Turns the local setting back into a server permission. The setting is sent only for an own
    /// book outside paper mode, and the reply is ignored. The back key is not re-enabled because
    /// the manager closes the screen.
    /// </summary>
    private IEnumerator ClickClose()
    {
        CommonUtilBase.CreateConnectDialog();
        this.m_IsBackKey = false;
        CollectBookPermissionGetResponse.AccessPermission perm = CollectBookPermissionGetResponse.AccessPermission.ACCESS_PUBLIC;
        switch (this.m_OpenSetting)
        {
        case CollectBookMainMenu.CollectOpenSetting.OPEN:
            perm = CollectBookPermissionGetResponse.AccessPermission.ACCESS_PUBLIC;
            break;
        case CollectBookMainMenu.CollectOpenSetting.FRIEND:
            perm = CollectBookPermissionGetResponse.AccessPermission.ACCESS_FRIENDONLY;
            break;
        case CollectBookMainMenu.CollectOpenSetting.HIDE:
            perm = CollectBookPermissionGetResponse.AccessPermission.ACCESS_PRIVATE;
            break;
        }
        if (this.m_Mane.IsOwn)
        {
            if (!this.m_Mane.IsUsePaperMode)
            {
                yield return CommonApi.CollectBookPermissionSet(delegate(ServerApiResult arg1)
                {
                }, perm);
            }
        }
        CommonUtilBase.DeleteConnectDialog();
        this.m_Mane.Close();
        yield break;
    }

    private void SetFocus()
    {
        this.m_FocusCom = UIFocusableComponent.CreateAndSetFocus(this.GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, base.gameObject);
    }

    /// <summary>
    /// Sets the focus order: regist, open setting, close (the close label's parent), bookmark,
    /// search, then the bars in m_BarList order. Bookmark and search are added even when they are
    /// inactive.
    /// </summary>
    private List<GameObject> GetFocusObjList()
    {
        List<GameObject> list = new List<GameObject>();
        list.Add(this.m_RegistButton);
        list.Add(this.m_OpenSettingButton);
        list.Add(this.m_CloseButtonLabel.transform.parent.gameObject);
        list.Add(this.m_BookMarkButton);
        list.Add(this.m_SearchButton);
        foreach (NameBar current in this.m_BarList)
        {
            list.Add(current.gameObject);
        }
        return list;
    }
}
