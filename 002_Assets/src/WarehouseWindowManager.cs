/*
 * Runs a two-panel warehouse screen: a deposit panel and a drawer panel, each with a count-input
 * window, plus a count-only window, all built from resources and given this manager as a
 * back-reference. Awake fills the localized text table and the category and sort name maps. Start
 * builds the windows, hides the main UI, restores the saved sort kinds, and waits behind a connect
 * dialog until both panels report IsInit. Picking an item swaps to a count window; DepositTask or
 * DrawerTask then calls the server, shows the result, waits for the OK window to close, and
 * ChangeToMain reloads both panels. CloseAll saves the sort settings, raises OnClose and destroys
 * every object it created.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lives on the prefab that Create instantiates, and its lifetime ends in CloseAll, which destroys
/// it together with every window it built.
/// </summary>
public class WarehouseWindowManager : MonoBehaviour {

    //===============================================
    // PUBLIC : (NON-STATIC)
    //===============================================
    public bool IsOpenDetail { get { return m_Drawer.IsOpenDetail; } }
    /// <summary>
    /// Like IsOpenDetail, this reads from the drawer panel, so it can only be read after Start has
    /// run CreateWindow; before that m_Drawer is null.
    /// </summary>
    public bool IsSelectCount { get { return m_Drawer.IsSelectCount; } }
    /// <summary>
    /// Set from outside; ChangeToMain resets it to false as its last step, once the screen has
    /// returned to the two main panels.
    /// </summary>
    public bool isClickBarTask { get; set; }
    /// <summary>
    /// False from Awake; CloseAll sets it to true as its first step, before anything is destroyed.
    /// </summary>
    public bool IsClose { get; set; }
    /// <summary>
    /// Starts as an empty lambda, so CloseAll can invoke it without a null check even when nothing
    /// has subscribed.
    /// </summary>
    public event System.Action OnClose = () => { };
    public WarehouseCountOnlyWindow CountOnlyWindow { get { return m_countOnly; } }
    /// <summary>
    /// Fixed once in Awake and not changed afterwards.
    /// </summary>
    public bool IsUseNewFilterSort { get { return m_useNewFilterSort; } }

    /// <summary>
    /// Each read returns a new delegate that removes the connect dialog and then tears down the
    /// whole warehouse through CloseAll.
    /// </summary>
    public System.Action ConnectCancelAction {
        get {
            return ()=> {
                CommonUtilBase.DeleteConnectDialog();
                CloseAll();
            };
        }
    }

    /// <summary>
    /// Awake runs during Instantiate, so the text and name maps are ready when this returns; the
    /// panels and count windows are only created later, when Start runs.
    /// </summary>
    public static WarehouseWindowManager Create() {
        UnityEngine.Object obj = Resources.Load("ui/Warehouse/WarehouseWindowManager");
        GameObject clone = (GameObject)GameObject.Instantiate(obj);
        return clone.GetComponent<WarehouseWindowManager>();
    }

    //===============================================
    // PRIVATE : (NON-STATIC)
    //===============================================
    private const string SORT_SETTING_DEPOSIT_KEY = "WareHouseDepositSortSetting";
    /// <summary>
    /// PlayerPrefs keys that hold each panel's last SortKind as an int; Start reads them and
    /// CloseAll writes them.
    /// </summary>
    private const string SORT_SETTING_DRAWER_KEY = "WareHouseDrawerSortSetting";
    private GameObject m_DepositCountObj;
    private WarehouseDepositCountWindow m_DepositCountCom;
    private GameObject m_DrawerCountObj;
    private WarehouseDrawerCountWindow m_DrawerCountCom;
    private WarehouseDepositWindow m_Deposit;
    private WarehouseDrawerWindow m_Drawer;
    private CompactDictionary<ItemKind, string> m_CatNameDic;
    private CompactDictionary<SortFilterUtil.SortKind, string> m_SortNameDic;
    private WarehouseCountOnlyWindow m_countOnly;
    /// <summary>
    /// X position for the deposit count window: the deposit panel's x plus half the scale x of the
    /// window's "Back" child. For example, a panel at x = -200 with a Back scale of 400 gives -200
    /// + 200 = 0.
    /// </summary>
    private float m_DespoitCountPosX;
    /// <summary>
    /// Mirror of the deposit value, but the half width is subtracted. For example, a drawer at x =
    /// 200 with a Back scale of 400 gives 200 - 200 = 0.
    /// </summary>
    private float m_DrawerCountPosX;
    /// <summary>
    /// One cursor-focus component that covers the focus objects of both panels; UpdateFocusList
    /// rebuilds its parts.
    /// </summary>
    private UIFocusableComponent m_MainFocusCom;
    /// <summary>
    /// Must be set before CreateCategoryDic runs, because that method adds the SORT_FILTER category
    /// only when this is true.
    /// </summary>
    private bool m_useNewFilterSort = false;

    /// <summary>
    /// Keyed by (int)TEXT_KEY. After LoadText has run, every TEXT_KEY value has an entry, so the
    /// indexers used by the tasks never miss.
    /// </summary>
    public CompactDictionary<int, string> m_TextDict;
    /// <summary>
    /// Categories offered by the panels. MAX never gets a name, and SORT_FILTER gets one only when
    /// the new filter sort is enabled.
    /// </summary>
    public enum ItemKind
    {
        ALL,
        USE,
        WEAPON,
        CLOTH,
        COLLECT,
        AVA_WEAPON,
        AVA_CLOTH,
        SORT_FILTER,
        MAX,
    }

    /// <summary>
    /// The values are consecutive from 0, so LoadText can use the count of names as the range of
    /// integer keys.
    /// </summary>
    public enum TEXT_KEY {
        DPM_TITLE,
        DPM_CAT,
        DPM_ALL,
        DPM_USE,
        DPM_EQ,
        DPM_WEAPON,
        DPM_ARMOR,
        DPM_COLLECT,
        DPM_AVATAR_WEAPON,
        DPM_AVATAR_ARMOR,
        DPM_WEIGHT,
        DPM_FRAME,
        DPMD_TITLE,
        DPMD_NO_DEP,
        DRM_TITLE,
        DRM_CAT,
        DRM_ALL,
        DRM_USE,
        DRM_EQ,
        DRM_WEAPON,
        DRM_ARMOR,
        DRM_COLLECT,
        DRM_AVATAR_WEAPON,
        DRM_AVATAR_ARMOR,
        DRM_FRAME,
        DPC_TITLE,
        DPC_COUNT,
        DPC_OK,
        DPCD_TITLE,
        DPCD_SUCCESS_MSG,
        DPCD_FULL_MSG,
        DPCD_FAIL_MSG,
        DRC_TITLE,
        DRC_COUNT,
        DRC_OK,
        DRCD_TITLE,
        DRCD_SUCCESS_MSG,
        DRCD_STACKOVER_MSG,
        DRCD_FULL_MSG,
        BAR_ITEM_NONE,
        OK,
        CANCEL,
        CLOSE,
        ITD_EQ_CAN_SEX,
        ITD_EQ_CAN_LV,
        ITD_EQ_CAN_JOB,
        ITD_KIND,
        ITD_WEAPON,
        ITD_ARMOR,
        ITD_HEAD,
        ITD_TOPS,
        ITD_BOTTOMS,
        ITD_ACCESSARY,
        ITD_USE,
        ITD_COLLECT,
        ITD_QUEST,
        ITD_AVATAR_WEAPON,
        ITD_AVATAR_ARMOR,
        ITD_MAN,
        ITD_WOMAN,
        ITD_MAX_STACK,
        ITD_WEIGHT,
        ITD_EXP,
        ITD_MAX_LV,
    };

    //===============================================
    // PROTECTED : (VIRTUAL / OVERRIDE)
    //===============================================
    void Awake() {
        IsClose = false;
        LoadText();
        // Has to come before CreateCategoryDic, which reads m_useNewFilterSort.
        m_useNewFilterSort = SortFilterUtil.IsEnableUseNewFilterSort(GameConstants.USE_NEW_SORT_FILTER_GARAGE);
        CreateCategoryDic();
        CreateSortDic();
    }

    // Use this for initialization
    IEnumerator Start() {
        // Must run first: LoadSortSetting, the Init coroutines and the IsInit checks all use the
        // panels created here.
        CreateWindow();
        // Hides the main UI while the warehouse is open; CloseAll shows it again.
        UIManager.MainUIVisible = false;
        LoadSortSetting();
        // Both Init coroutines run at the same time. The loop below polls once per frame until
        // both have set IsInit, and the connect dialog stays up until then.
        StartCoroutine(m_Deposit.Init());
        StartCoroutine(m_Drawer.Init());

        CommonUtilBase.CreateConnectDialog();
        while (!m_Deposit.IsInit || !m_Drawer.IsInit) yield return null;
        CommonUtilBase.DeleteConnectDialog();

    }

    /// <summary>
    /// First adds a placeholder entry for every TEXT_KEY, so each indexer assignment below targets
    /// a key that already exists. It then overwrites each entry with its localized string. Some
    /// rows are shared: for example, DPM_WEAPON and DRM_WEAPON both read
    /// WAREHOUSEWINDOW_STRING_003.
    /// </summary>
    private void LoadText() {
        m_TextDict = new CompactDictionary<int, string>();
        // The loop bound is the number of TEXT_KEY names. With 64 names, keys 0 to 63 are added,
        // one for each enum value.
        for (int i = 0; i < System.Enum.GetNames(typeof(TEXT_KEY)).Length; ++i) {
            string str = "aa";

            m_TextDict.Add(i, str);
        }

        m_TextDict[(int)TEXT_KEY.DPM_TITLE] = StringTable.GetStringTable(StringTable.TableData.WAREHOUSEWINDOW_STRING_000);
        m_TextDict[(int)TEXT_KEY.DPM_CAT] = StringTable.GetStringTable(StringTable.TableData.WAREHOUSEWINDOW_STRING_001);
        m_TextDict[(int)TEXT_KEY.DPM_ALL] = StringTable.GetStringTable(StringTable.TableData.WAREHOUSEWINDOW_STRING_010);
        m_TextDict[(int)TEXT_KEY.DPM_USE] = StringTable.GetStringTable(StringTable.TableData.WAREHOUSEWINDOW_STRING_011);
        m_TextDict[(int)TEXT_KEY.DPM_EQ] = StringTable.GetStringTable(StringTable.TableData.WAREHOUSEWINDOW_STRING_002);
        m_TextDict[(int)TEXT_KEY.DPM_WEAPON] = StringTable.GetStringTable(StringTable.TableData.WAREHOUSEWINDOW_STRING_003);
        m_TextDict[(int)TEXT_KEY.DPM_ARMOR] = StringTable.GetStringTable(StringTable.TableData.WAREHOUSEWINDOW_STRING_007);
        m_TextDict[(int)TEXT_KEY.DPM_COLLECT] = StringTable.GetStringTable(StringTable.TableData.WAREHOUSEWINDOW_STRING_004);
        m_TextDict[(int)TEXT_KEY.DPM_AVATAR_WEAPON] = StringTable.GetStringTable(StringTable.TableData.WAREHOUSEWINDOW_STRING_008);
        m_TextDict[(int)TEXT_KEY.DPM_AVATAR_ARMOR] = StringTable.GetStringTable(StringTable.TableData.WAREHOUSEWINDOW_STRING_009);
        m_TextDict[(int)TEXT_KEY.DPM_WEIGHT] = StringTable.GetStringTable(StringTable.TableData.WAREHOUSEWINDOW_STRING_012);
        m_TextDict[(int)TEXT_KEY.DPM_FRAME] = StringTable.GetStringTable(StringTable.TableData.WAREHOUSEWINDOW_STRING_013);
        m_TextDict[(int)TEXT_KEY.DPMD_TITLE] = StringTable.GetStringTable(StringTable.TableData.WAREHOUSEWINDOW_STRING_014);
        m_TextDict[(int)TEXT_KEY.DPMD_NO_DEP] = StringTable.GetStringTable(StringTable.TableData.WAREHOUSEWINDOW_STRING_015);
        m_TextDict[(int)TEXT_KEY.DRM_TITLE] = StringTable.GetStringTable(StringTable.TableData.WAREHOUSEWINDOW_STRING_016);
        m_TextDict[(int)TEXT_KEY.DRM_CAT] = StringTable.GetStringTable(StringTable.TableData.WAREHOUSEWINDOW_STRING_017);
        m_TextDict[(int)TEXT_KEY.DRM_ALL] = StringTable.GetStringTable(StringTable.TableData.WAREHOUSEWINDOW_STRING_020);
        m_TextDict[(int)TEXT_KEY.DRM_USE] = StringTable.GetStringTable(StringTable.TableData.WAREHOUSEWINDOW_STRING_021);
        m_TextDict[(int)TEXT_KEY.DRM_EQ] = StringTable.GetStringTable(StringTable.TableData.WAREHOUSEWINDOW_STRING_018);
        // The drawer's weapon, armor and avatar labels reuse the same rows as the deposit side.
        m_TextDict[(int)TEXT_KEY.DRM_WEAPON] = StringTable.GetStringTable(StringTable.TableData.WAREHOUSEWINDOW_STRING_003);
        m_TextDict[(int)TEXT_KEY.DRM_ARMOR] = StringTable.GetStringTable(StringTable.TableData.WAREHOUSEWINDOW_STRING_007);
        m_TextDict[(int)TEXT_KEY.DRM_COLLECT] = StringTable.GetStringTable(StringTable.TableData.WAREHOUSEWINDOW_STRING_024);
        m_TextDict[(int)TEXT_KEY.DRM_AVATAR_WEAPON] = StringTable.GetStringTable(StringTable.TableData.WAREHOUSEWINDOW_STRING_008);
        m_TextDict[(int)TEXT_KEY.DRM_AVATAR_ARMOR] = StringTable.GetStringTable(StringTable.TableData.WAREHOUSEWINDOW_STRING_009);
        m_TextDict[(int)TEXT_KEY.DRM_FRAME] = StringTable.GetStringTable(StringTable.TableData.WAREHOUSEWINDOW_STRING_033);
        m_TextDict[(int)TEXT_KEY.DPC_TITLE] = StringTable.GetStringTable(StringTable.TableData.WAREHOUSEWINDOW_STRING_040);
        m_TextDict[(int)TEXT_KEY.DPC_COUNT] = StringTable.GetStringTable(StringTable.TableData.WAREHOUSEWINDOW_STRING_041);
        m_TextDict[(int)TEXT_KEY.DPC_OK] = StringTable.GetStringTable(StringTable.TableData.WAREHOUSEWINDOW_STRING_042);
        m_TextDict[(int)TEXT_KEY.DPCD_TITLE] = StringTable.GetStringTable(StringTable.TableData.WAREHOUSEWINDOW_STRING_046);
        m_TextDict[(int)TEXT_KEY.DPCD_SUCCESS_MSG] = StringTable.GetStringTable(StringTable.TableData.WAREHOUSEWINDOW_STRING_047);
        m_TextDict[(int)TEXT_KEY.DPCD_FULL_MSG] = StringTable.GetStringTable(StringTable.TableData.WAREHOUSEWINDOW_STRING_048);
        m_TextDict[(int)TEXT_KEY.DPCD_FAIL_MSG] = StringTable.GetStringTable(StringTable.TableData.WAREHOUSEWINDOW_STRING_049);
        m_TextDict[(int)TEXT_KEY.DRC_TITLE] = StringTable.GetStringTable(StringTable.TableData.WAREHOUSEWINDOW_STRING_035);
        m_TextDict[(int)TEXT_KEY.DRC_COUNT] = StringTable.GetStringTable(StringTable.TableData.WAREHOUSEWINDOW_STRING_036);
        m_TextDict[(int)TEXT_KEY.DRC_OK] = StringTable.GetStringTable(StringTable.TableData.WAREHOUSEWINDOW_STRING_037);
        m_TextDict[(int)TEXT_KEY.DRCD_TITLE] = StringTable.GetStringTable(StringTable.TableData.WAREHOUSEWINDOW_STRING_050);
        m_TextDict[(int)TEXT_KEY.DRCD_SUCCESS_MSG] = StringTable.GetStringTable(StringTable.TableData.WAREHOUSEWINDOW_STRING_051);
        m_TextDict[(int)TEXT_KEY.DRCD_STACKOVER_MSG] = StringTable.GetStringTable(StringTable.TableData.WAREHOUSEWINDOW_STRING_052);
        m_TextDict[(int)TEXT_KEY.DRCD_FULL_MSG] = StringTable.GetStringTable(StringTable.TableData.WAREHOUSEWINDOW_STRING_053);
        m_TextDict[(int)TEXT_KEY.BAR_ITEM_NONE] = StringTable.GetStringTable(StringTable.TableData.WAREHOUSEWINDOW_STRING_039);
        // OK, CANCEL and CLOSE come from common rows rather than from the warehouse rows.
        m_TextDict[(int)TEXT_KEY.OK] = StringTable.GetStringTable(StringTable.TableData.OK);
        m_TextDict[(int)TEXT_KEY.CANCEL] = StringTable.GetStringTable(StringTable.TableData.CANCEL);
        m_TextDict[(int)TEXT_KEY.CLOSE] = StringTable.GetStringTable(StringTable.TableData.CLOSE);
        m_TextDict[(int)TEXT_KEY.ITD_EQ_CAN_SEX] = StringTable.GetStringTable(StringTable.TableData.WAREHOUSEWINDOW_STRING_043);
        m_TextDict[(int)TEXT_KEY.ITD_EQ_CAN_LV] = StringTable.GetStringTable(StringTable.TableData.WAREHOUSEWINDOW_STRING_044);
        m_TextDict[(int)TEXT_KEY.ITD_EQ_CAN_JOB] = StringTable.GetStringTable(StringTable.TableData.WAREHOUSEWINDOW_STRING_045);
        m_TextDict[(int)TEXT_KEY.ITD_KIND] = StringTable.GetStringTable(StringTable.TableData.WAREHOUSEWINDOW_STRING_038);
        // The item-detail kind labels use COMMON_ITEM rows; CreateCategoryDic reuses several of
        // the same rows as category names.
        m_TextDict[(int)TEXT_KEY.ITD_WEAPON] = StringTable.GetStringTable(StringTable.TableData.COMMON_ITEM_091);
        m_TextDict[(int)TEXT_KEY.ITD_ARMOR] = StringTable.GetStringTable(StringTable.TableData.COMMON_ITEM_092);
        m_TextDict[(int)TEXT_KEY.ITD_HEAD] = StringTable.GetStringTable(StringTable.TableData.COMMON_ITEM_101);
        m_TextDict[(int)TEXT_KEY.ITD_TOPS] = StringTable.GetStringTable(StringTable.TableData.COMMON_ITEM_102);
        m_TextDict[(int)TEXT_KEY.ITD_BOTTOMS] = StringTable.GetStringTable(StringTable.TableData.COMMON_ITEM_103);
        m_TextDict[(int)TEXT_KEY.ITD_ACCESSARY] = StringTable.GetStringTable(StringTable.TableData.COMMON_ITEM_104);
        m_TextDict[(int)TEXT_KEY.ITD_USE] = StringTable.GetStringTable(StringTable.TableData.COMMON_ITEM_110);
        m_TextDict[(int)TEXT_KEY.ITD_COLLECT] = StringTable.GetStringTable(StringTable.TableData.COMMON_ITEM_112);
        m_TextDict[(int)TEXT_KEY.ITD_QUEST] = StringTable.GetStringTable(StringTable.TableData.COMMON_ITEM_113);
        m_TextDict[(int)TEXT_KEY.ITD_AVATAR_WEAPON] = StringTable.GetStringTable(StringTable.TableData.COMMON_ITEM_184);
        m_TextDict[(int)TEXT_KEY.ITD_AVATAR_ARMOR] = StringTable.GetStringTable(StringTable.TableData.COMMON_ITEM_185);
        m_TextDict[(int)TEXT_KEY.ITD_MAN] = StringTable.GetStringTable(StringTable.TableData.WAREHOUSEWINDOW_STRING_054);
        m_TextDict[(int)TEXT_KEY.ITD_WOMAN] = StringTable.GetStringTable(StringTable.TableData.WAREHOUSEWINDOW_STRING_055);
        m_TextDict[(int)TEXT_KEY.ITD_MAX_STACK] = StringTable.GetStringTable(StringTable.TableData.WAREHOUSEWINDOW_STRING_060);
        m_TextDict[(int)TEXT_KEY.ITD_WEIGHT] = StringTable.GetStringTable(StringTable.TableData.WAREHOUSEWINDOW_STRING_061);
        m_TextDict[(int)TEXT_KEY.ITD_EXP] = StringTable.GetStringTable(StringTable.TableData.WAREHOUSEWINDOW_STRING_062);
        m_TextDict[(int)TEXT_KEY.ITD_MAX_LV] = StringTable.GetStringTable(StringTable.TableData.WAREHOUSEWINDOW_STRING_063);
    }

    /// <summary>
    /// Maps each category to its display name, and GetCategoryKind reverses the lookup by text. ALL
    /// uses the same row as DRM_ALL (WAREHOUSEWINDOW_STRING_020).
    /// </summary>
    private void CreateCategoryDic() {
        m_CatNameDic = new CompactDictionary<ItemKind, string>();
        m_CatNameDic.Add(ItemKind.ALL, StringTable.GetStringTable(StringTable.TableData.WAREHOUSEWINDOW_STRING_020));
        m_CatNameDic.Add(ItemKind.USE, StringTable.GetStringTable(StringTable.TableData.COMMON_ITEM_110));
        m_CatNameDic.Add(ItemKind.WEAPON, StringTable.GetStringTable(StringTable.TableData.COMMON_ITEM_091));
        m_CatNameDic.Add(ItemKind.CLOTH, StringTable.GetStringTable(StringTable.TableData.COMMON_ITEM_092));
        m_CatNameDic.Add(ItemKind.COLLECT, StringTable.GetStringTable(StringTable.TableData.COMMON_ITEM_112));
        m_CatNameDic.Add(ItemKind.AVA_WEAPON, StringTable.GetStringTable(StringTable.TableData.COMMON_ITEM_184));
        m_CatNameDic.Add(ItemKind.AVA_CLOTH, StringTable.GetStringTable(StringTable.TableData.COMMON_ITEM_185));
        // Only when new filter sort is on does the category list returned by GetCategoryNameList
        // get this extra entry.
        if (m_useNewFilterSort) {
            m_CatNameDic.Add(ItemKind.SORT_FILTER, StringTable.GetStringTable(StringTable.TableData.WAREHOUSEWINDOW_STRING_064)); // 絞り込み検索
        }
    }

    /// <summary>
    /// Display names for the three sort kinds that GetSortNameList, GetSortKind and GetSortName
    /// work from.
    /// </summary>
    private void CreateSortDic() {
        m_SortNameDic = new CompactDictionary<SortFilterUtil.SortKind, string>();
        m_SortNameDic.Add(SortFilterUtil.SortKind.OLDER, StringTable.GetStringTable(StringTable.TableData.WAREHOUSEWINDOW_STRING_065)); // 古い順
        m_SortNameDic.Add(SortFilterUtil.SortKind.CATEGORY, StringTable.GetStringTable(StringTable.TableData.WAREHOUSEWINDOW_STRING_066)); // カテゴリ順
        m_SortNameDic.Add(SortFilterUtil.SortKind.ALPHABET_ASC, StringTable.GetStringTable(StringTable.TableData.WAREHOUSEWINDOW_STRING_067)); // アルファベット順
    }

    private void CreateWindow() {
        m_Deposit = WarehouseDepositWindow.Create();
        m_Drawer = WarehouseDrawerWindow.Create();
        // Both count windows are created under "UI Root (2D)"; the panels and the count-only
        // window come from their own Create methods.
        m_DrawerCountObj = CommonApiBase.CreateUi("UI Root (2D)", "ui/Warehouse/WarehouseDrawerCountInputWindow", true);
        m_DrawerCountCom = m_DrawerCountObj.GetComponent<WarehouseDrawerCountWindow>();
        m_DepositCountObj = CommonApiBase.CreateUi("UI Root (2D)", "ui/Warehouse/WarehouseCountInputWindow", true);
        m_DepositCountCom = m_DepositCountObj.GetComponent<WarehouseDepositCountWindow>();
        m_countOnly = WarehouseCountOnlyWindow.Create();

        // Each window gets a back-reference to this manager.
        m_DepositCountCom.Manager = this;
        m_DrawerCountCom.Manager = this;
        m_countOnly.Manager = this;
        m_Deposit.Manager = this;
        m_Drawer.Manager = this;

        // The count windows and the count-only window start hidden; ChangeToDeposit and
        // ChangeToDrawer show the count windows on demand.
        CommonUtilBase.SetActiveRecursively(m_DepositCountObj, false);
        CommonUtilBase.SetActiveRecursively(m_DrawerCountObj, false);
        m_countOnly.gameObject.SetActive(false);

        // Initial positions, worked out the same way as in ChangeToDeposit and ChangeToDrawer.
        // Those methods recompute them each time a count window opens.
        m_DespoitCountPosX = m_Deposit.transform.localPosition.x + m_DepositCountObj.transform.Find("Back").localScale.x / 2;
        m_DrawerCountPosX = m_Drawer.transform.localPosition.x - m_DrawerCountObj.transform.Find("Back").localScale.x / 2;

        // Needs both panels to exist, because it gathers their focus objects.
        SetFocus();
    }

    public void CloseAll() {
        UIManager.MainUIVisible = true;
        IsClose = true;

        // Raised before anything is destroyed, so subscribers still see the panels alive.
        OnClose();

        // Passes the deposit panel's bag list and equipment info to the shortcut manager. This has
        // to run before the deposit panel is destroyed a few lines below.
        ShortCutManager.m_inst.AllItemUpdate(m_Deposit.BagItemList, m_Deposit.EquipInfo);
        // Reads SelectSortKind from both panels, so it must run before they are destroyed.
        SaveSortSetting();
        Destroy(m_Deposit.gameObject);
        Destroy(m_Drawer.gameObject);
        Destroy(m_DepositCountObj);
        Destroy(m_DrawerCountObj);
        Destroy(m_countOnly.gameObject);
        Destroy(gameObject);
    }

    /// <summary>
    /// Sends a deposit of itemCount units to the server and shows the outcome. The result starts as
    /// SERVERAPIRESULT_UNIQUE_RESPONSE, so if the callback never assigns it, the UNIQUE_RESPONSE
    /// case below is taken.
    /// </summary>
    public IEnumerator DepositTask(InventoryListResponsePacket.Bag item, ItemElement ele, int itemCount) {
        ServerApiResult result = ServerApiResult.SERVERAPIRESULT_UNIQUE_RESPONSE;

        CommonUtilBase.CreateConnectDialog();
        // Yields on the server call; the lambda stores the result it reports, and the connect
        // dialog covers the wait.
        yield return CommonApi.MoveToGarageStart((obj) => result = obj, item.itemUniqueNo, itemCount);
        CommonUtilBase.DeleteConnectDialog();

        // The modal OK window is created before the switch, and every case sets its text or hides
        // it.
        GameObject okWindow = CommonApiBase.CreateUi("UI Root (2D)", "ui/PlayerTower/EditTowerMember/OKWindow");
        OKWindow okw = okWindow.AddComponent<OKWindow>();
        okw.SetModal();

        switch (result) {
            case ServerApiResult.SERVERAPIRESULT_WAREHOUSE_EXCHANGE_FAIL:
                okw.SetText(m_TextDict[(int)WarehouseWindowManager.TEXT_KEY.DPCD_TITLE], m_TextDict[(int)WarehouseWindowManager.TEXT_KEY.DPCD_FAIL_MSG]);
                break;
            case ServerApiResult.SERVERAPIRESULT_WAREHOUSE_INCORRECT_ITEM:
                // The message depends on ele.isDeposit: 0 picks the same row as DPMD_NO_DEP (015),
                // and any other value picks the same row as DPCD_FAIL_MSG (049).
                string warehouseName = ele.isDeposit == 0 ? StringTable.GetStringTable(StringTable.TableData.WAREHOUSEWINDOW_STRING_015) : StringTable.GetStringTable(StringTable.TableData.WAREHOUSEWINDOW_STRING_049);
                okw.SetText(m_TextDict[(int)WarehouseWindowManager.TEXT_KEY.DPCD_TITLE], warehouseName);
                break;
            case ServerApiResult.SERVERAPIRESULT_UNIQUE_RESPONSE:
                okw.SetText(m_TextDict[(int)WarehouseWindowManager.TEXT_KEY.DPCD_TITLE], m_TextDict[(int)WarehouseWindowManager.TEXT_KEY.DRCD_STACKOVER_MSG]);
                break;
            // On success, quest progress for the item gets a negative count because the items left
            // the bag; depositing 5 passes -5.
            case ServerApiResult.GAMEAPIRESULT_OK:
                okw.SetText(m_TextDict[(int)WarehouseWindowManager.TEXT_KEY.DPCD_TITLE], string.Format(m_TextDict[(int)WarehouseWindowManager.TEXT_KEY.DPCD_SUCCESS_MSG], ele.jpName, itemCount));
                SceneManager.questProgressManager.SetTargetItemInfo(ele.itemNo, -itemCount);
                // With no detail open, the message goes to the inform text window and the OK
                // window is hidden at once, so the wait loop below ends without yielding.
                if (!IsOpenDetail) {
                    UGUI.InformTextWindow.ShowText(string.Format(m_TextDict[(int)WarehouseWindowManager.TEXT_KEY.DPCD_SUCCESS_MSG], ele.jpName, itemCount), false);
                    okw.gameObject.SetActive(false);
                }
                break;
            case ServerApiResult.SERVERAPIRESULT_WAREHOUSE_ITEM_FULL:
                okw.SetText(m_TextDict[(int)WarehouseWindowManager.TEXT_KEY.DPCD_TITLE], m_TextDict[(int)WarehouseWindowManager.TEXT_KEY.DPCD_FULL_MSG]);
                break;
            default:
                okw.SetText(m_TextDict[(int)WarehouseWindowManager.TEXT_KEY.DPCD_TITLE], m_TextDict[(int)WarehouseWindowManager.TEXT_KEY.DPCD_FAIL_MSG]);
                break;
        }

        //데이터 갱신처리
        while (okWindow.activeSelf) {
            yield return null;
        }

        // DestroyImmediate removes the window in this frame. The reload then runs as a coroutine
        // on GameSystem.inst rather than on this component.
        DestroyImmediate(okWindow);
        GameSystem.inst.StartCoroutine(ChangeToMain(true));
    }

    /// <summary>
    /// Withdrawal counterpart of DepositTask. It calls the server's move-from-garage API and uses
    /// the DRCD texts.
    /// </summary>
    public IEnumerator DrawerTask(InventoryListResponsePacket.Bag item, ItemElement ele, int itemCount) {
        ServerApiResult result = ServerApiResult.SERVERAPIRESULT_UNIQUE_RESPONSE;

        CommonUtilBase.CreateConnectDialog();
        yield return CommonApi.MoveFromGarageStart((obj) => result = obj, item.itemUniqueNo, itemCount);
        CommonUtilBase.DeleteConnectDialog();

        GameObject okWindow = CommonApiBase.CreateUi("UI Root (2D)", "ui/PlayerTower/EditTowerMember/OKWindow");
        OKWindow okw = okWindow.AddComponent<OKWindow>();
        okw.SetModal();

        switch (result) {
            case ServerApiResult.SERVERAPIRESULT_WAREHOUSE_STACKOVER:
                okw.SetText(m_TextDict[(int)WarehouseWindowManager.TEXT_KEY.DRCD_TITLE], m_TextDict[(int)WarehouseWindowManager.TEXT_KEY.DRCD_STACKOVER_MSG]);
                break;
            case ServerApiResult.SERVERAPIRESULT_UNIQUE_RESPONSE:
                okw.SetText(m_TextDict[(int)WarehouseWindowManager.TEXT_KEY.DRCD_TITLE], m_TextDict[(int)WarehouseWindowManager.TEXT_KEY.DRCD_STACKOVER_MSG]);
                break;
            case ServerApiResult.SERVERAPIRESULT_WAREHOUSE_ITEM_FULL:
            // Both a full bag and an overweight result show the same full message.
            case ServerApiResult.SERVERAPIRESULT_WAREHOUSE_WEIGHT_OVER:
                okw.SetText(m_TextDict[(int)WarehouseWindowManager.TEXT_KEY.DRCD_TITLE], m_TextDict[(int)WarehouseWindowManager.TEXT_KEY.DRCD_FULL_MSG]);
                break;
            case ServerApiResult.GAMEAPIRESULT_OK:
                string okMessage = string.Format(m_TextDict[(int)WarehouseWindowManager.TEXT_KEY.DRCD_SUCCESS_MSG], ele.jpName, itemCount);
                // A positive count, because withdrawn items return to the bag; withdrawing 3
                // passes +3.
                SceneManager.questProgressManager.SetTargetItemInfo(ele.itemNo, itemCount);
                if (!IsOpenDetail) {
                    UGUI.InformTextWindow.ShowText(okMessage, false);
                    okw.gameObject.SetActive(false);
                } else {
                    // The success text is set on the OK window only when a detail view is open;
                    // otherwise the window is hidden as in DepositTask.
                    okw.SetText(m_TextDict[(int)WarehouseWindowManager.TEXT_KEY.DRCD_TITLE],okMessage);
                }
                // If the whole stack was withdrawn, this is the stack's unique number; otherwise
                // it is -1. A stack of 10 withdrawn as 10 stores itemUniqueNo, while 3 of 10
                // stores -1.
                m_Drawer.drawerUniqueID = item.itemCount == itemCount ? item.itemUniqueNo : -1;
                break;
        }

        //데이터 갱신처리
        while (okWindow.activeSelf) {
            yield return null;
        }

        DestroyImmediate(okWindow);
        GameSystem.inst.StartCoroutine(ChangeToMain(true));
    }

    /// <summary>
    /// Hides both panels and shows the deposit count window. The position is recomputed from the
    /// deposit panel's current x first, and the window is placed before it is activated and
    /// initialized.
    /// </summary>
    public void ChangeToDeposit(InventoryListResponsePacket.Bag in_Item) {
        m_Deposit.gameObject.SetActive(false);
        m_Drawer.gameObject.SetActive(false);
        m_DespoitCountPosX = m_Deposit.transform.localPosition.x + m_DepositCountObj.transform.Find("Back").localScale.x / 2;
        Vector3 pos = new Vector3(m_DespoitCountPosX, m_DepositCountObj.transform.localPosition.y);
        m_DepositCountCom.SetPos(pos);
        CommonUtilBase.SetActiveRecursively(m_DepositCountObj, true);
        m_DepositCountCom.Init(in_Item);
    }

    /// <summary>
    /// Same swap for the drawer side; the caller's bag array is passed by ref on to the count
    /// window's Init.
    /// </summary>
    public void ChangeToDrawer(InventoryListResponsePacket.Bag in_Item, ref InventoryListResponsePacket.Bag[] bag) {
        m_Drawer.gameObject.SetActive(false);
        m_Deposit.gameObject.SetActive(false);
        m_DrawerCountPosX = m_Drawer.gameObject.transform.localPosition.x - m_DrawerCountObj.transform.Find("Back").localScale.x / 2;
        Vector3 pos = new Vector3(m_DrawerCountPosX, m_DrawerCountObj.transform.localPosition.y);
        m_DrawerCountCom.SetPos(pos);
        CommonUtilBase.SetActiveRecursively(m_DrawerCountObj, true);
        m_DrawerCountCom.Init(in_Item, ref bag);
    }

    /// <summary>
    /// Hides whichever count window is active and shows both panels again. If the deposit count
    /// window is not active, the drawer count window is hidden whether or not it was shown.
    /// </summary>
    public IEnumerator ChangeToMain(bool isInit) {
        if (m_DepositCountObj.activeSelf) {
            m_DepositCountObj.SetActive(false);
            m_Deposit.gameObject.SetActive(true);
            m_Drawer.gameObject.SetActive(true);
        } else {
            m_DrawerCountObj.SetActive(false);
            m_Drawer.gameObject.SetActive(true);
            m_Deposit.gameObject.SetActive(true);
        }

        // With isInit false, this coroutine never yields and ends on its first step. With isInit
        // true, it reloads both panels behind a connect dialog, the same way Start does.
        if (isInit) {
            CommonUtilBase.CreateConnectDialog();
            StartCoroutine(m_Drawer.Init());
            StartCoroutine(m_Deposit.Init());
            while (!m_Deposit.IsInit || !m_Drawer.IsInit) yield return null;
            CommonUtilBase.DeleteConnectDialog();
        }

        isClickBarTask = false;
    }

    /// <summary>
    /// Shows or hides the two main panels together.
    /// </summary>
    public void SetMainActive(bool b) {
        m_Deposit.gameObject.SetActive(b);
        m_Drawer.gameObject.SetActive(b);
    }

    /// <summary>
    /// Reads only the ALL list, so itemDic must contain ItemKind.ALL. Each bag is wrapped in a
    /// SortItemInfo that carries the bag itself as metadata, and ExecFilterSort may reorder or drop
    /// entries through the ref list.
    /// </summary>
    public List<InventoryListResponsePacket.Bag> CreateFilterList(CompactDictionary<ItemKind, List<InventoryListResponsePacket.Bag>> itemDic, ItemSortFilterWindow.SortFilterSettings sortFilterSettings) {
        // ItemKind.ALLの倉庫リストからSortItemInfo配列を作成し
        var sortItemInfos = new List<SortFilterUtil.SortItemInfo>();
        foreach (var bagItem in itemDic[ItemKind.ALL]) {
            sortItemInfos.Add(new SortFilterUtil.SortItemInfo(bagItem.index, bagItem.itemElement, bagItem));
        }

        // ソート、フィルタリングを実行
        SortFilterUtil.ExecFilterSort(ref sortItemInfos, sortFilterSettings);

        // ItemKind.ALLの倉庫リストから、SortInfoに含まれるアイテムのみを追加したリストを生成
        var sortFilterList = new List<InventoryListResponsePacket.Bag>();
        // Unwraps the metadata back to a Bag. Any entry whose metadata is not a Bag fails the
        // nullable cast and is skipped, so the result follows the sorted order of the surviving
        // entries.
        foreach (var sortInfo in sortItemInfos) {
            var bag = sortInfo.metaData as InventoryListResponsePacket.Bag?;
            if (bag.HasValue) {
                sortFilterList.Add(bag.Value);
            }
        }

        return sortFilterList;
    }

    /// <summary>
    /// Returns the names in the order of m_CatNameDic.Values; GetCategoryKind maps a chosen name
    /// back to its kind.
    /// </summary>
    public List<string> GetCategoryNameList() {
        var list = new List<string>();
        foreach (var name in m_CatNameDic.Values) {
            list.Add(name);
        }
        return list;
    }

    /// <summary>
    /// Reverse lookup by display text; any text not in the map falls back to ItemKind.ALL.
    /// </summary>
    public ItemKind GetCategoryKind(string categoryName) {
        foreach (var kv in m_CatNameDic.GetEnumerable()) {
            if (kv.Value == categoryName) {
                return kv.Key;
            }
        }
        return ItemKind.ALL;
    }

    public List<string> GetSortNameList() {
        var list = new List<string>();
        foreach (var name in m_SortNameDic.Values) {
            list.Add(name);
        }
        return list;
    }

    /// <summary>
    /// Reverse lookup by display text; any unknown name falls back to SortKind.OLDER.
    /// </summary>
    public SortFilterUtil.SortKind GetSortKind(string sortName) {
        foreach(var kv in m_SortNameDic.GetEnumerable()) {
            if(kv.Value == sortName) {
                return kv.Key;
            }
        }
        return SortFilterUtil.SortKind.OLDER;
    }

    /// <summary>
    /// Falls back to the first stored name when kind has no entry.
    /// </summary>
    public string GetSortName(SortFilterUtil.SortKind kind) {
        foreach (var kv in m_SortNameDic.GetEnumerable()) {
            if (kv.Key == kind) {
                return kv.Value;
            }
        }
        return m_SortNameDic.Values[0];
    }

    /// <summary>
    /// When no value has been saved, GetInt returns 0 and that is cast to SortKind. The null checks
    /// let this run even if a panel is missing.
    /// </summary>
    private void LoadSortSetting() {
        if(m_Deposit != null) {
            m_Deposit.SelectSortKind = (SortFilterUtil.SortKind)PlayerPrefs.GetInt(SORT_SETTING_DEPOSIT_KEY, 0);
        }
        if(m_Drawer != null) {
            m_Drawer.SelectSortKind = (SortFilterUtil.SortKind)PlayerPrefs.GetInt(SORT_SETTING_DRAWER_KEY, 0);
        }
    }

    /// <summary>
    /// Stores each panel's SortKind as an int under its own key, so each side restores its own sort
    /// kind on the next Start.
    /// </summary>
    private void SaveSortSetting() {
        if(m_Deposit != null) {
            PlayerPrefs.SetInt(SORT_SETTING_DEPOSIT_KEY, (int)m_Deposit.SelectSortKind);
        }
        if(m_Drawer != null) {
            PlayerPrefs.SetInt(SORT_SETTING_DRAWER_KEY, (int)m_Drawer.SelectSortKind);
        }
    }

    /// <summary>
    /// Combines both panels' focus objects into one cursor-mode focus set with the deposit panel
    /// focused first. Each panel is then linked to the other through this focus component.
    /// </summary>
    private void SetFocus() {
        m_MainFocusCom = UIFocusableComponent.CreateAndSetFocus(GetMainFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, m_Deposit.gameObject); // 初期フォーカスは預け入れウィンドウ
        m_Deposit.AddLinkEle(m_MainFocusCom, m_Drawer);
        m_Drawer.AddLinkEle(m_MainFocusCom, m_Deposit);
    }

    /// <summary>
    /// Deposit objects come first, then drawer objects.
    /// </summary>
    private List<GameObject> GetMainFocusObjList() {
        var objList = new List<GameObject>();
        objList.AddRange(m_Deposit.GetFocusObjList());
        objList.AddRange(m_Drawer.GetFocusObjList());
        return objList;
    }

    /// <summary>
    /// Rebuilds the focus parts from both panels' current focus lists. It must be called after
    /// those lists change, because the focus component keeps only the set it was last given.
    /// </summary>
    public void UpdateFocusList() {
        m_MainFocusCom.SetParts(GetMainFocusObjList(), true);
    }
}
