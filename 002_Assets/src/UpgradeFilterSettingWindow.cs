/*
 * Runs a modal filter dialog with four pull-down lists (main category, sub category, equip level
 * range, item rank) that edits a working copy of a filter setting and hands the result back
 * through a callback. Create instantiates the prefab and Awake builds the lookup tables and level
 * ranges; Init must follow before Start, because Start reads nowSetting to label the buttons and
 * bind the bars and focus groups. Clicks are routed by GameObject name in OnChildClick, and
 * pull-down buttons go through ClickPullDown, which keeps at most one list open in openState. A
 * modal collider blocks the list buttons while a scale tween runs. Picking a row writes into
 * workSetting and collapses that list; confirm copies workSetting into nowSetting and reports
 * true, back reports null and false, and both destroy the window.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UpgradeFilterSettingWindow : UiPanelControl
{
    /// <summary>
    /// Names the pull-down that is expanded, or CLOSE. ClickPullDown reads it to collapse the open
    /// list before expanding another, and each bar click resets it to CLOSE after toggling its own
    /// list shut.
    /// </summary>
    private OPEN_STATE openState;
    [SerializeField]
    private UILabel titleTextLabel;

    [SerializeField]
    private UILabel mainCategoryTextLabel;

    [SerializeField]
    private UILabel subCategoryTextLabel;

    [SerializeField]
    private UILabel equipLevelTextLabel;

    [SerializeField]
    private UILabel itemRankTextLabel;

    /// <summary>
    /// Full-screen collider that Awake sizes to the UI root and offsets on z. It is enabled while a
    /// pull-down tween plays, and the four list-button handlers return early while it is on;
    /// ScaleAnimationFinish turns it off again.
    /// </summary>
    [SerializeField]
    private BoxCollider m_ModalCol;

    [SerializeField]
    private UILabel backButtonLabel;

    [SerializeField]
    private GameObject backButton;

    [SerializeField]
    private GameObject filteringButton;

    [SerializeField]
    private UILabel filteringButtonLabel;

    [SerializeField]
    private UIButton maincategoryButton;

    [SerializeField]
    private UILabel mainCategoryButtonLabel;

    [SerializeField]
    private ScrollBarPanel mainCategoryScrollPanel;

    [SerializeField]
    private TweenScale mainCategoryTween;

    [SerializeField]
    private UIButton subCategoryButton;

    [SerializeField]
    private UILabel subCategoryButtonLabel;

    [SerializeField]
    private ScrollBarPanel subCategoryScrollPanel;

    [SerializeField]
    private TweenScale subCategoryTween;

    [SerializeField]
    private UISprite subCategoryButtonSprite;

    [SerializeField]
    private Collider subCategoryButtonCollider;

    [SerializeField]
    private UIButton equipLevelButton;

    [SerializeField]
    private UILabel equipLevelButtonLabel;

    [SerializeField]
    private ScrollBarPanel equipLevelScrollPanel;

    [SerializeField]
    private TweenScale equipLevelTween;

    [SerializeField]
    private UIButton itemRankButton;

    [SerializeField]
    private UILabel itemRankButtonLabel;

    [SerializeField]
    private ScrollBarPanel itemRankScrollPanel;

    [SerializeField]
    private TweenScale itemRankTween;


    /// <summary>
    /// Set by Init and invoked just before the window destroys itself, with workSetting and true on
    /// confirm or null and false on back. Invoking it before Init has run throws, because the field
    /// is still null.
    /// </summary>
    private Action<UpgradeFilteringSetting,bool> result;

    /// <summary>
    /// This is the caller's own instance, not a copy, so the field writes in ClickFilteringButton
    /// are visible to the caller apart from the callback argument.
    /// </summary>
    private UpgradeFilteringSetting nowSetting;  //setting data when window open
    /// <summary>
    /// Built from nowSetting with the copy constructor in Init. Bar clicks edit only this object,
    /// and it is the object passed to the callback on confirm.
    /// </summary>
    private UpgradeFilteringSetting workSetting; //setting data when filtering
    /// <summary>
    /// Near-zero scale that CreateBar gives each list's tween root, so every list starts collapsed
    /// until its first Toggle.
    /// </summary>
    private Vector3 tweenScale = new Vector3(0.001f, 0.001f, 0.001f);

    /// <summary>
    /// Button and bar label for each main category, filled in SetText.
    /// </summary>
    private CompactDictionary<UpgradeFilteringSetting.MAIN_CATEGORY, string> mainCategoryTextDic;
    /// <summary>
    /// For each main category, maps a sub-category value (as int) to its label. CreateList creates
    /// an empty inner table for every main category, and SetText fills only the WEAPON and CLOTH
    /// tables.
    /// </summary>
    private CompactDictionary<UpgradeFilteringSetting.MAIN_CATEGORY, CompactDictionary<int, string>> subCategoryTextDic;
    /// <summary>
    /// Keyed by main category as int, this holds the ordered sub-category values that
    /// UpdateSubCategoryBar binds to sub bars. Every main category except WEAPON and CLOTH keeps an
    /// empty list, so all sub bars are hidden for it.
    /// </summary>
    private CompactDictionary<int, List<int>> subCatList;

    private List<StStallCatBar> mainBarList;
    /// <summary>
    /// These bar names are assigned to the bar GameObjects and must match the case labels in
    /// OnChildClick, because clicks are routed by name.
    /// </summary>
    private readonly string mainCategoryBarName = "MainCategoryBar";
    private List<StStallCatBar> subBarList;
    private readonly string subCategoryBarName = "SubCategoryBar";

    private List<StStallCatBar> equipLevelBarList;
    private readonly string equipLevelBarName = "EquipLevelBar";
    /// <summary>
    /// Level ranges built once in CreateEquipLevelList. An equip-level bar with index idx maps to
    /// entry idx - 1, because row 0 is the unfiltered row.
    /// </summary>
    private List<UpgradeFilteringSetting.MinMaxSet> minMaxLvList;
    private List<StStallCatBar> itemRankBarList;
    private readonly string itemRankBarName = "ItemRankBar";

    /// <summary>
    /// Navigation groups: mainFocus covers the window buttons and each of the others covers one
    /// list's bars. SetFocus enables only mainFocus, and a submit on a list button enables that
    /// list's group.
    /// </summary>
    private UIFocusableComponent mainFocus;
    private UIFocusableComponent mainCategoryFocus;
    private UIFocusableComponent subCategoryFocus;
    private UIFocusableComponent equipLevelFocus;
    private UIFocusableComponent rankFocus;
    /// <summary>
    /// Values other than CLOSE name the single pull-down that is expanded.
    /// </summary>
    private enum OPEN_STATE
    {
        CLOSE = 0,
        MAIN,
        SUB,
        EQUIP,
        ITEMRANK,
    }
    /// <summary>
    /// Instantiates the window prefab under the UI root and returns its component. Awake has
    /// already run by then, and the caller must call Init before Start runs.
    /// </summary>
    public static UpgradeFilterSettingWindow Create()
    {
        return CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/EquipUpgrade/UpgradeFilterSettingWindow").GetComponent<UpgradeFilterSettingWindow>();
    }

    /// <summary>
    /// Stores the callback and the caller's setting and makes the working copy that the list clicks
    /// edit. Start depends on this having run.
    /// </summary>
    public void Init(Action<UpgradeFilteringSetting,bool> dst,UpgradeFilteringSetting setting)
    {
        nowSetting = setting;
        workSetting = new UpgradeFilteringSetting(nowSetting);
        result = dst;
    }



    /// <summary>
    /// Runs during instantiation, before Init, so it builds only containers and data that do not
    /// depend on the caller's setting.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        mainCategoryTextDic = new CompactDictionary<UpgradeFilteringSetting.MAIN_CATEGORY, string>();

        subCategoryTextDic = new CompactDictionary<UpgradeFilteringSetting.MAIN_CATEGORY, CompactDictionary<int, string>>();

        subCatList = new CompactDictionary<int, List<int>>();

        minMaxLvList = new List<UpgradeFilteringSetting.MinMaxSet>();

        mainBarList = new List<StStallCatBar>();

        subBarList = new List<StStallCatBar>();

        equipLevelBarList = new List<StStallCatBar>();

        itemRankBarList = new List<StStallCatBar>();

        // Tweens stay disabled until Toggle plays them. Each one reports completion by method name
        // to ScaleAnimationFinish on this object, which releases the modal collider.
        mainCategoryTween.enabled = false;
        subCategoryTween.enabled = false;
        equipLevelTween.enabled = false;
        itemRankTween.enabled = false;
        mainCategoryTween.eventReceiver = gameObject;
        mainCategoryTween.callWhenFinished = "ScaleAnimationFinish";
        subCategoryTween.eventReceiver = gameObject;
        subCategoryTween.callWhenFinished = "ScaleAnimationFinish";
        equipLevelTween.eventReceiver = gameObject;
        equipLevelTween.callWhenFinished = "ScaleAnimationFinish";
        itemRankTween.eventReceiver = gameObject;
        itemRankTween.callWhenFinished = "ScaleAnimationFinish";

        // Sized to the whole UI root so it covers the panel, and kept off until a pull-down is
        // toggled.
        m_ModalCol.center = new Vector3(0f, 0f, -100f);
        m_ModalCol.size = new Vector3(GameSystemBase.UIRootWidth, GameSystemBase.UIRootHeight, 1f);
        m_ModalCol.enabled = false;

        // CreateList fills the containers created above, and SetText later adds labels into the
        // inner tables that CreateList creates.
        CreateList();
        openState = OPEN_STATE.CLOSE;
    }

    /// <summary>
    /// Gives every main category an empty sub-category list and an empty label table. It then fills
    /// the WEAPON and CLOTH lists with every value of their sub-category enums, ALL included, in
    /// the ascending value order of Enum.GetValues. Values are stored as ints so that both sub
    /// enums can share one list type.
    /// </summary>
    private void CreateList()
    {
        foreach (UpgradeFilteringSetting.MAIN_CATEGORY cat in Enum.GetValues(typeof(UpgradeFilteringSetting.MAIN_CATEGORY)))
        {
            subCatList.Add((int)cat,new List<int>());
            subCategoryTextDic.Add(cat, new CompactDictionary<int, string>());
        }
        foreach (UpgradeFilteringSetting.SUB_WEAPON_CATEGORY cat in Enum.GetValues(typeof(UpgradeFilteringSetting.SUB_WEAPON_CATEGORY)))
        {
            subCatList[(int)UpgradeFilteringSetting.MAIN_CATEGORY.WEAPON].Add((int)cat);
        }
        foreach (UpgradeFilteringSetting.SUB_CLOTH_CATEGORY cat in Enum.GetValues(typeof(UpgradeFilteringSetting.SUB_CLOTH_CATEGORY)))
        {
            subCatList[(int)UpgradeFilteringSetting.MAIN_CATEGORY.CLOTH].Add((int)cat);
        }
        CreateEquipLevelList();
    }

    /// <summary>
    /// Builds consecutive level ranges of width interval from minLevel + 1 up past maxLevel,
    /// reading the constant-table entry when it exists and defaults otherwise. With the defaults
    /// (min 0, step 5, max 100) it builds 20 ranges: 1~5, 6~10, ..., 96~100. A nonzero minimum
    /// first adds a single-level range; for example, min 10, step 10 and max 40 give 10~10, 11~20,
    /// 21~30 and 31~40. When the span is not a multiple of the step, the last range ends beyond
    /// maxLevel: for example, max 100 with step 30 ends with 91~120.
    /// </summary>
    private void CreateEquipLevelList()
    {
        ConstElement constE = GlobalResources.instance.constData.Find(GameConstants.AUCTION_SEARCH_EQUIP_LV_SETTING);
        int interval = 5;
        int maxLevel = 100;
        int minLevel = 0;

        // value[0] is the maximum, value[1] the step and value[2] an optional minimum, where an
        // empty entry keeps 0. int.Parse throws on non-numeric text, and the step must be positive
        // for the loop below to finish.
        if(constE != null)
        {
            maxLevel = int.Parse(constE.value[0]);
            interval = int.Parse(constE.value[1]);
            minLevel = string.IsNullOrEmpty(constE.value[2]) ? 0 : int.Parse(constE.value[2]);
        }

        if (minLevel != 0)
        {
            minMaxLvList.Add(new UpgradeFilteringSetting.MinMaxSet(minLevel, minLevel));
        }
        for(int i = minLevel;i<maxLevel;i += interval)
        {
            minMaxLvList.Add(new UpgradeFilteringSetting.MinMaxSet(i + 1, i + interval));
        }
    }

    /// <summary>
    /// Call order matters here. SetText fills the label tables that SetButtonText and the bar
    /// builders read. CreateBar supplies the bar lists that UpdateSubCategoryBar and SetFocus walk,
    /// through the setter callbacks passed to CreateAndSetBar.
    /// </summary>
    private void Start()
    {
        SetText();

        SetButtonText(nowSetting);

        // The sub-category button is greyed out and unclickable while the main category is ALL.
        SetSubCategoryButtonEnable(nowSetting.mainCategory != UpgradeFilteringSetting.MAIN_CATEGORY.ALL);

        CreateBar();
        UpdateSubCategoryBar(nowSetting.mainCategory);
        SetFocus();
    }

    /// <summary>
    /// Fills the static labels and both label tables from the string table. Every weapon
    /// sub-category except ALL is named from the weapon category data, ALL gets a string-table
    /// entry instead, and all cloth names come from the string table.
    /// </summary>
    private void SetText()
    {
        titleTextLabel.text = StringTable.GetStringTable(4698);
        backButtonLabel.text = StringTable.GetStringTable(1);
        filteringButtonLabel.text = StringTable.GetStringTable(1650);

        mainCategoryTextLabel.text = StringTable.GetStringTable(1906);
        subCategoryTextLabel.text = StringTable.GetStringTable(1907);
        equipLevelTextLabel.text = StringTable.GetStringTable(250);
        itemRankTextLabel.text = StringTable.GetStringTable(1929);

        mainCategoryTextDic[UpgradeFilteringSetting.MAIN_CATEGORY.ALL] = StringTable.GetStringTable(1826);
        mainCategoryTextDic[UpgradeFilteringSetting.MAIN_CATEGORY.WEAPON] = StringTable.GetStringTable(1903);
        mainCategoryTextDic[UpgradeFilteringSetting.MAIN_CATEGORY.CLOTH] = StringTable.GetStringTable(1911);

        foreach(UpgradeFilteringSetting.SUB_WEAPON_CATEGORY subCat in Enum.GetValues(typeof(UpgradeFilteringSetting.SUB_WEAPON_CATEGORY)))
        {
            if(subCat == UpgradeFilteringSetting.SUB_WEAPON_CATEGORY.ALL)
            {
                continue;
            }
            subCategoryTextDic[UpgradeFilteringSetting.MAIN_CATEGORY.WEAPON].Add((int)subCat, GlobalResources.instance.weaponCategoryData.find((int)subCat).weaponCategoryName);
        }
        subCategoryTextDic[UpgradeFilteringSetting.MAIN_CATEGORY.WEAPON].Add((int)UpgradeFilteringSetting.SUB_WEAPON_CATEGORY.ALL, StringTable.GetStringTable(1919));
        
        //clothは普通のALL以外ステラ表を見るのが安定
        subCategoryTextDic[(UpgradeFilteringSetting.MAIN_CATEGORY.CLOTH)].Add((int)UpgradeFilteringSetting.SUB_CLOTH_CATEGORY.ALL, StringTable.GetStringTable(1826));
        subCategoryTextDic[(UpgradeFilteringSetting.MAIN_CATEGORY.CLOTH)].Add((int)UpgradeFilteringSetting.SUB_CLOTH_CATEGORY.HEAD, StringTable.GetStringTable(1913));
        subCategoryTextDic[(UpgradeFilteringSetting.MAIN_CATEGORY.CLOTH)].Add((int)UpgradeFilteringSetting.SUB_CLOTH_CATEGORY.TOP, StringTable.GetStringTable(1914));
        subCategoryTextDic[(UpgradeFilteringSetting.MAIN_CATEGORY.CLOTH)].Add((int)UpgradeFilteringSetting.SUB_CLOTH_CATEGORY.BOTTOM, StringTable.GetStringTable(1915));
        subCategoryTextDic[(UpgradeFilteringSetting.MAIN_CATEGORY.CLOTH)].Add((int)UpgradeFilteringSetting.SUB_CLOTH_CATEGORY.SHIELD, StringTable.GetStringTable(5483));
    }

    /// <summary>
    /// Builds each list's rows and then shrinks that list's tween root to tweenScale, so it starts
    /// collapsed.
    /// </summary>
    private void CreateBar()
    {
        CreateMainCategoryBar();
        mainCategoryTween.gameObject.transform.localScale = tweenScale;
        CreateSubCategoryBar();
        subCategoryTween.gameObject.transform.localScale = tweenScale;
        CreateEquipLevelBar();
        equipLevelTween.gameObject.transform.localScale = tweenScale;
        CreateItemRankBar();
        itemRankTween.gameObject.transform.localScale = tweenScale;
    }

    /// <summary>
    /// Creates one bar per main category in Enum.GetValues order, so CatNo holds the enum value
    /// that ClickMainCategoryBar casts back.
    /// </summary>
    private void CreateMainCategoryBar()
    {
        Array mainCategoryS = Enum.GetValues(typeof(UpgradeFilteringSetting.MAIN_CATEGORY));
        Action<StStallCatBar, int> onCreate = (bar, idx) => {
            bar.CatNo = (int)mainCategoryS.GetValue(idx);
            bar.MyActive = true;
            bar.Label.text = mainCategoryTextDic[(UpgradeFilteringSetting.MAIN_CATEGORY)bar.CatNo];
            bar.gameObject.name = mainCategoryBarName;
        };
        mainCategoryScrollPanel.CreateAndSetBar(onCreate, x => mainBarList = x, mainCategoryS.Length, "ui/StreetStall/StStallCategorySelectBar", this);
    }

    /// <summary>
    /// Creates as many bars as the longest sub-category list so that any main category fits. Rows
    /// get a fixed CatNo and label here, which UpdateSubCategoryBar overwrites for each row it
    /// shows.
    /// </summary>
    private void CreateSubCategoryBar()
    {
        //max use weapon category list
        int listNum = 0;
        foreach(List<int> list in subCatList.Values)
        {
            if(listNum < list.Count)
            {
                listNum = list.Count;
            }
        }

        Action<StStallCatBar, int> onCreate = (bar, idx) => {
            bar.CatNo = 1000;
            bar.MyActive = true;
            bar.Label.text = StringTable.GetStringTable(1919);
            bar.gameObject.name = subCategoryBarName;
        };
        subCategoryScrollPanel.CreateAndSetBar(onCreate, x => subBarList = x, listNum, "ui/StreetStall/StStallCategorySelectBar", this);
    }

    /// <summary>
    /// Builds minMaxLvList.Count + 1 rows. Row 0 is unfiltered, and row idx shows minMaxLvList[idx
    /// - 1], through a string-table pattern when the range is a single level or as min~max
    /// otherwise. CatNo keeps the row index, not a level.
    /// </summary>
    private void CreateEquipLevelBar()
    {
        Action<StStallCatBar, int> onCreate = (bar, idx) => {
            if(idx == 0)
            {
                bar.Label.text = StringTable.GetStringTable(1919);
            }
            else
            {
                UpgradeFilteringSetting.MinMaxSet mmSet = minMaxLvList[idx - 1];
                if(mmSet.min == mmSet.max)
                {
                    bar.Label.text = string.Format(string.Format(StringTable.GetStringTable(1930), mmSet.max));
                }
                else
                {
                    bar.Label.text = string.Format("{0}~{1}", mmSet.min, mmSet.max);
                }
            }
            bar.CatNo = idx;
            bar.gameObject.name = equipLevelBarName;
        };
        equipLevelScrollPanel.CreateAndSetBar(onCreate, x => equipLevelBarList = x, minMaxLvList.Count + 1, "ui/StreetStall/StStallCategorySelectBar", this);
    }

    /// <summary>
    /// Builds 12 rows. Row 0 is unfiltered; rows 1 to 10 show a base string with the number
    /// appended, except row 1, which shows the base string alone (row 3 shows the base plus "3");
    /// row 11 goes through a format pattern. CatNo keeps the row number.
    /// </summary>
    private void CreateItemRankBar()
    {
        int maxRank = 10;
        Action<StStallCatBar, int> onCreate = (bar, idx) => {
            if(idx == 0)
            {
                bar.Label.text = StringTable.GetStringTable(1919);
            }
            else if(idx > maxRank)
            {
                bar.Label.text = string.Format(StringTable.GetStringTable(2347), idx);
            }
            else
            {
                string tmp = StringTable.GetStringTable(2344) + ((idx == 1) ? string.Empty : idx.ToString());
                bar.Label.text = tmp;
            }
            bar.CatNo = idx;
            bar.gameObject.name = itemRankBarName;
        };
        itemRankScrollPanel.CreateAndSetBar(onCreate, x => itemRankBarList = x, maxRank + 2 ,"ui/StreetStall/StStallCategorySelectBar", this);
    }

    /// <summary>
    /// Rebinds the fixed pool of sub bars to a main category. Row i gets the i-th value of
    /// subCatList and that value's label, and rows past the end of the list are hidden with
    /// MyActive off; then the scroll position is reset. For a category with an empty list, such as
    /// ALL, every row is hidden.
    /// </summary>
    private void UpdateSubCategoryBar(UpgradeFilteringSetting.MAIN_CATEGORY mainCategory)
    {
        for(int i = 0; i < subBarList.Count;i++)
        {
            if(i < subCatList[(int)mainCategory].Count)
            {
                subBarList[i].MyActive = true;
                subBarList[i].gameObject.SetActive(true);
                int idx = subCatList[(int)mainCategory][i];
                subBarList[i].CatNo = idx;
                subBarList[i].Label.text = subCategoryTextDic[mainCategory][idx];
            }
            else
            {
                subBarList[i].transform.localScale = Vector3.one;
                subBarList[i].MyActive = false;
                subBarList[i].gameObject.SetActive(false);
            }
        }

        subCategoryScrollPanel.ScrollReset(false);
    }

    /// <summary>
    /// Routes clicks by the clicked object's name. Bars carry the names set in the Create*Bar
    /// methods, and a name with no matching case is ignored, since the switch has no default.
    /// </summary>
    public override void OnChildClick(GameObject component)
    {
        switch(component.name)
        {
            case "BackButton":
                ClickBackButton();
                break;

            case "FilteringButton":
                ClickFilteringButton();
                break;

            case "MainCategoryListButton":
                ClickMainCategoryButton();
                break;

            case "SubCategoryListButton":
                ClickSubCategoryButton();
                break;

            case "EquipLvListButton":
                ClickEquipLevelButton();
                break;

            case "ItemRankListButton":
                ClickItemRankButton();
                break;

            case "MainCategoryBar":
                ClickMainCategoryBar(component);
                break;

            case "SubCategoryBar":
                ClickSubCategoryBar(component);
                break;

            case "EquipLevelBar":
                ClickEquipLevelBar(component);
                break;

            case "ItemRankBar":
                ClickItemRankBar(component);
                break;
        }
    }

    /// <summary>
    /// The back key cancels exactly as the back button does.
    /// </summary>
    public override void OnBackKey()
    {
        ClickBackButton();
    }

    /// <summary>
    /// Reports cancellation with null and false, then destroys the window, leaving nowSetting
    /// unchanged.
    /// </summary>
    private void ClickBackButton()
    {
        result(null,false);
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Copies the listed workSetting fields into the caller's nowSetting object, passes workSetting
    /// itself to the callback with true, and destroys the window.
    /// </summary>
    private void ClickFilteringButton()
    {
        nowSetting.mainCategory = workSetting.mainCategory;
        nowSetting.weaponSubCategory = workSetting.weaponSubCategory;
        nowSetting.clothSubCategory = workSetting.clothSubCategory;
        nowSetting.equipLevel = workSetting.equipLevel;
        nowSetting.itemLv = workSetting.itemLv;
        result(workSetting,true);
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Ignored while a tween is running. Otherwise it opens the main list, or closes it if it is
    /// already open.
    /// </summary>
    private void ClickMainCategoryButton()
    {
        if (m_ModalCol.enabled)
        {
            return;
        }
        ClickPullDown(openState, OPEN_STATE.MAIN);
    }

    /// <summary>
    /// SetSubCategoryButtonEnable turns off subCategoryButtonCollider while the main category is
    /// ALL.
    /// </summary>
    private void ClickSubCategoryButton()
    {
        if (m_ModalCol.enabled)
        {
            return;
        }
        ClickPullDown(openState, OPEN_STATE.SUB);

    }

    private void ClickEquipLevelButton()
    {
        if (m_ModalCol.enabled)
        {
            return;
        }
        ClickPullDown(openState, OPEN_STATE.EQUIP);
    }

    private void ClickItemRankButton()
    {
        if (m_ModalCol.enabled)
        {
            return;
        }
        ClickPullDown(openState, OPEN_STATE.ITEMRANK);
    }

    /// <summary>
    /// Stores the chosen main category, relabels its button and rebinds the sub bars. For ALL it
    /// resets only the weapon sub category and greys out the sub button. For WEAPON or CLOTH it
    /// enables the sub button and resets that category's sub value to ALL, showing the matching
    /// label.
    /// </summary>
    private void ClickMainCategoryBar(GameObject bar)
    {
        StStallCatBar statBar = bar.GetComponent<StStallCatBar>();
        workSetting.mainCategory = (UpgradeFilteringSetting.MAIN_CATEGORY)statBar.CatNo;
        mainCategoryButtonLabel.text = mainCategoryTextDic[workSetting.mainCategory];
        UpdateSubCategoryBar(workSetting.mainCategory);

        if(workSetting.mainCategory == UpgradeFilteringSetting.MAIN_CATEGORY.ALL)
        {
            workSetting.weaponSubCategory = UpgradeFilteringSetting.SUB_WEAPON_CATEGORY.ALL;
            SetSubCategoryButtonEnable(false);
        }
        else
        {
            SetSubCategoryButtonEnable(true);
            if(workSetting.mainCategory == UpgradeFilteringSetting.MAIN_CATEGORY.WEAPON)
            {
                workSetting.weaponSubCategory = UpgradeFilteringSetting.SUB_WEAPON_CATEGORY.ALL;
                subCategoryButtonLabel.text = subCategoryTextDic[workSetting.mainCategory][(int)workSetting.weaponSubCategory];
            }
            else
            {
                workSetting.clothSubCategory = UpgradeFilteringSetting.SUB_CLOTH_CATEGORY.ALL;
                subCategoryButtonLabel.text = subCategoryTextDic[workSetting.mainCategory][(int)workSetting.clothSubCategory];
            }
        }
        // Toggling the open tween collapses the list. openState is set to CLOSE so that the next
        // button press does not toggle this list again and reopen it.
        mainCategoryTween.Toggle();
        openState = OPEN_STATE.CLOSE;
    }

    /// <summary>
    /// CatNo is the sub-category value that UpdateSubCategoryBar bound. It goes to the weapon field
    /// when the main category is WEAPON and to the cloth field otherwise, and its label is looked
    /// up under the current main category.
    /// </summary>
    private void ClickSubCategoryBar(GameObject bar)
    {
        StStallCatBar statBar = bar.GetComponent<StStallCatBar>();

        if(workSetting.mainCategory == UpgradeFilteringSetting.MAIN_CATEGORY.WEAPON)
        {
            workSetting.weaponSubCategory = (UpgradeFilteringSetting.SUB_WEAPON_CATEGORY)statBar.CatNo;
        }
        else
        {
            workSetting.clothSubCategory = (UpgradeFilteringSetting.SUB_CLOTH_CATEGORY)statBar.CatNo;
        }

        subCategoryButtonLabel.text = subCategoryTextDic[workSetting.mainCategory][statBar.CatNo];
        subCategoryTween.Toggle();
        openState = OPEN_STATE.CLOSE;
    }

    /// <summary>
    /// Row 0 sets the minimum and maximum fields to 0. Any other row maps to minMaxLvList[idx - 1]
    /// and stores that range as equipLevel; with the default settings, row 1 stores 1~5. The labels
    /// use the same formatting as CreateEquipLevelBar.
    /// </summary>
    private void ClickEquipLevelBar(GameObject bar)
    {
        StStallCatBar statBar = bar.GetComponent<StStallCatBar>();
        int idx = statBar.CatNo;
        if(idx == 0)
        {
            equipLevelButtonLabel.text = StringTable.GetStringTable(1919);
            workSetting.equipMaxLevel = 0;
            workSetting.equipMinLevel = 0;
        }
        else
        {
            UpgradeFilteringSetting.MinMaxSet mmSet = minMaxLvList[idx - 1];
            if(mmSet.max == mmSet.min)
            {
                equipLevelButtonLabel.text = string.Format(StringTable.GetStringTable(1930), mmSet.max);
            }
            else
            {
                equipLevelButtonLabel.text = string.Format("{0}~{1}", mmSet.min, mmSet.max);
            }
            workSetting.equipLevel = mmSet;
        }
        equipLevelTween.Toggle();
        openState = OPEN_STATE.CLOSE;
    }

    /// <summary>
    /// Stores the row number as itemLv and copies the row's own label onto the button, so the
    /// button shows exactly what the list showed, row 11 included.
    /// </summary>
    private void ClickItemRankBar(GameObject bar)
    {
        StStallCatBar statBar = bar.GetComponent<StStallCatBar>();
        workSetting.itemLv = statBar.CatNo;

        itemRankButtonLabel.text = statBar.Label.text;

        itemRankTween.Toggle();
        openState = OPEN_STATE.CLOSE;
    }

    /// <summary>
    /// Called by name from every tween's finish event wired in Awake. Turning off the collider lets
    /// the list buttons respond again, so renaming this method breaks that string link.
    /// </summary>
    private void ScaleAnimationFinish()
    {
        m_ModalCol.enabled = false;
    }

    /// <summary>
    /// Start passes nowSetting here, so the window opens showing the caller's current filter.
    /// </summary>
    private void SetButtonText(UpgradeFilteringSetting setting)
    {
        UpdateMainCategoryButtonText(setting.mainCategory);
        UpdateSubCategoryButtonText(setting.mainCategory,setting.weaponSubCategory,setting.clothSubCategory);
        UpdateEquipLevelButtonText(setting.equipMinLevel, setting.equipMaxLevel);
        UpdateItemRankButtonText(setting.itemLv);
    }
    
    private void UpdateMainCategoryButtonText(UpgradeFilteringSetting.MAIN_CATEGORY main)
    {
        mainCategoryButtonLabel.text = mainCategoryTextDic[main];
    }

    /// <summary>
    /// Any main category other than WEAPON, ALL included, reads the cloth table. At ALL, the
    /// greyed-out sub button therefore shows the label of the cloth sub category.
    /// </summary>
    private void UpdateSubCategoryButtonText(UpgradeFilteringSetting.MAIN_CATEGORY main,UpgradeFilteringSetting.SUB_WEAPON_CATEGORY subWeapon,UpgradeFilteringSetting.SUB_CLOTH_CATEGORY subCloth)
    {
        if(main == UpgradeFilteringSetting.MAIN_CATEGORY.WEAPON)
        {
            subCategoryButtonLabel.text = subCategoryTextDic[UpgradeFilteringSetting.MAIN_CATEGORY.WEAPON][(int)subWeapon];
        }
        else
        {
            subCategoryButtonLabel.text = subCategoryTextDic[UpgradeFilteringSetting.MAIN_CATEGORY.CLOTH][(int)subCloth];
        }
    }

    /// <summary>
    /// A minimum of 0 means unfiltered, whatever the maximum is. Equal bounds such as (10,10) use
    /// the single-level pattern, and other bounds such as (11,20) show "11~20".
    /// </summary>
    private void UpdateEquipLevelButtonText(int min,int max)
    {
        if (min == 0)
        {
            equipLevelButtonLabel.text = StringTable.GetStringTable(1919);
        }
        else if(max == min)
        {
            equipLevelButtonLabel.text = string.Format(StringTable.GetStringTable(1930), max);
        }
        else
        {
            equipLevelButtonLabel.text = string.Format("{0}~{1}", min, max);
        }
    }
    /// <summary>
    /// Follows the rule used for rows 0 to 10 in CreateItemRankBar: 0 is unfiltered, 1 is the base
    /// text alone, and 2 and above append the number.
    /// </summary>
    private void UpdateItemRankButtonText(int idx)
    {
        if(idx == 0)
        {
            itemRankButtonLabel.text = StringTable.GetStringTable(1919);
        }
        else
        {
            string tmp = StringTable.GetStringTable(2344) + ((idx == 1) ? string.Empty : idx.ToString());
            itemRankButtonLabel.text = tmp;
        }
    }

    /// <summary>
    /// Toggles the currently open list shut (CLOSE does nothing) and enables the modal collider
    /// until a tween finishes. Pressing the open list's own button leaves everything closed.
    /// Pressing another button also opens that list: with SUB open, pressing the main button
    /// toggles SUB shut, then MAIN open, and openState becomes MAIN.
    /// </summary>
    private void ClickPullDown(OPEN_STATE nowState,OPEN_STATE nextState)
    {
        ExecPullDown(nowState);
        m_ModalCol.enabled = true;

        if (nowState == nextState)
        {
            openState = OPEN_STATE.CLOSE;
            return;
        }

        if(nextState == OPEN_STATE.CLOSE)
        {
            openState = nextState;
            return;
        }

        openState = nextState;
        ExecPullDown(nextState);
    }

    /// <summary>
    /// Toggle replays a tween in the opposite direction from its last run, so the same call opens a
    /// closed list and closes an open one. It is correct only while openState matches the tweens.
    /// </summary>
    private void ExecPullDown(OPEN_STATE state)
    {
        switch (state)
        {
            case OPEN_STATE.CLOSE:
                break;
            case OPEN_STATE.MAIN:
                mainCategoryTween.Toggle();
                break;
            case OPEN_STATE.SUB:
                subCategoryTween.Toggle();
                break;
            case OPEN_STATE.EQUIP:
                equipLevelTween.Toggle();
                break;
            case OPEN_STATE.ITEMRANK:
                itemRankTween.Toggle();
                break;
        }
    }

    /// <summary>
    /// Greys out the label, updates the UIButton colour and switches the button's collider with the
    /// same flag.
    /// </summary>
    private void SetSubCategoryButtonEnable(bool isEnable)
    {
        subCategoryButton.UpdateColor(isEnable, true);
        Color btnColor = isEnable ? Color.white : Color.gray;
        subCategoryButtonLabel.color = btnColor;
        subCategoryButtonCollider.enabled = isEnable;
    }

    /// <summary>
    /// Builds all five focus groups, which need the bar lists to exist. It then disables every list
    /// group and enables only mainFocus, so navigation starts on the window buttons.
    /// </summary>
    private void SetFocus()
    {
        SetMainFocus();
        SetMainCategoryFocus();
        mainCategoryFocus.enabled = false;
        SetSubCategoryFocus();
        subCategoryFocus.enabled = false;
        SetEquipLevelFocus();
        equipLevelFocus.enabled = false;
        SetItemRankFocus();
        rankFocus.enabled = false;
        mainFocus.enabled = true;
    }

    private void SetMainFocus()
    {
        mainFocus = UIFocusableComponent.CreateAndSetFocus(GetMainFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, this.gameObject);
        // A submit on a list button enables that list's group while mainFocus stays on; a null
        // button is ignored.
        mainFocus.onSubmitKeyAction = (button) =>
        {
            if(button == null)
            {
                return;
            }
            switch (button.name)
            {
                case "MainCategoryListButton":
                    mainCategoryFocus.enabled = true;
                    break;
                case "SubCategoryListButton":
                    subCategoryFocus.enabled = true;
                    break;
                case "EquipLvListButton":
                    equipLevelFocus.enabled = true;
                    break;
                case "ItemRankListButton":
                    rankFocus.enabled = true;
                    break;
            }
        };
    }

    /// <summary>
    /// Sets the navigation order of the window buttons: the four list buttons, then the filtering
    /// button, then the back button.
    /// </summary>
    private List<GameObject> GetMainFocusObjList()
    {
        List<GameObject> ret = new List<GameObject>();
        ret.Add(maincategoryButton.gameObject.gameObject);
        ret.Add(subCategoryButton.gameObject);
        ret.Add(equipLevelButton.gameObject);
        ret.Add(itemRankButton.gameObject);
        ret.Add(filteringButton);
        ret.Add(backButton);

        return ret;
    }

    private void SetMainCategoryFocus()
    {
        mainCategoryFocus = UIFocusableComponent.CreateAndSetFocus(GetMainCategoryFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, this.gameObject);
        // Any submit inside the main list disables this group, leaving mainFocus as the enabled
        // group.
        mainCategoryFocus.onSubmitKeyAction = (button) =>
        {
            mainCategoryFocus.enabled = false;
        };
    }

    /// <summary>
    /// Uses every main bar in the order CreateAndSetBar returned them.
    /// </summary>
    private List<GameObject> GetMainCategoryFocusObjList()
    {
        List<GameObject> ret = new List<GameObject>();
        for(int i = 0;i < mainBarList.Count;i++)
        {
            ret.Add(mainBarList[i].gameObject);
        }

        return ret;
    }

    private void SetSubCategoryFocus()
    {
        subCategoryFocus = UIFocusableComponent.CreateAndSetFocus(GetSubCategoryFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, this.gameObject);
        // As with the main list, a submit disables this group.
        subCategoryFocus.onSubmitKeyAction = (button) =>
        {
            subCategoryFocus.enabled = false;
        };
    }
    /// <summary>
    /// Includes every pooled sub bar, including rows that UpdateSubCategoryBar has hidden.
    /// </summary>
    private List<GameObject> GetSubCategoryFocusObjList()
    {
        List<GameObject> ret = new List<GameObject>();
        for(int i = 0;i < subBarList.Count;i++)
        {
            ret.Add(subBarList[i].gameObject);
        }

        return ret;
    }

    private void SetEquipLevelFocus()
    {
        equipLevelFocus = UIFocusableComponent.CreateAndSetFocus(GetEquipLevelFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, this.gameObject);
        // A submit on any level row disables this group.
        equipLevelFocus.onSubmitKeyAction = (button) =>
        {
            equipLevelFocus.enabled = false;
        };
    }

    /// <summary>
    /// Includes row 0, the unfiltered row, followed by one bar per level range.
    /// </summary>
    private List<GameObject> GetEquipLevelFocusObjList()
    {
        List<GameObject> ret = new List<GameObject>();
        for(int i = 0;i < equipLevelBarList.Count;i++)
        {
            ret.Add(equipLevelBarList[i].gameObject);
        }

        return ret;
    }

    private void SetItemRankFocus()
    {
        rankFocus = UIFocusableComponent.CreateAndSetFocus(GetItemRankFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, this.gameObject);
        // A submit on any rank row disables this group.
        rankFocus.onSubmitKeyAction = (button) =>
        {
            rankFocus.enabled = false;
        };
    }

    /// <summary>
    /// Includes all 12 rank rows in row order.
    /// </summary>
    private List<GameObject> GetItemRankFocusObjList()
    {
        List<GameObject> ret = new List<GameObject>();
        for (int i = 0; i < itemRankBarList.Count; i++)
        {
            ret.Add(itemRankBarList[i].gameObject);
        }

        return ret;
    }
}
