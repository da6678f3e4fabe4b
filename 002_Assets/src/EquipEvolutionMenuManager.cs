/*
 * Runs the equipment evolution flow as a singleton. Start builds each sub-window once and shows
 * only the select window. m_NowWindow tracks the shown window, and every transition hides it
 * before showing the next one. The sub-menus call back through Inst to move between windows.
 * Before the select screen opens, UpdateItemListTask reloads the bag, garage, crystal case and
 * element case inventories, their weapon and clothing detail dictionaries, and the equip list; its
 * callback then filters these into evolution candidates. The loaded lists also answer later
 * queries: success item counts, item levels, detail lookups and the chosen material equipment.
 * Close destroys every window and clears the singleton, and the fail result panel returns to a
 * freshly reloaded select window.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;


/// <summary>
/// 装備シュレッダーのメニュー遷移と装備のセット
/// コンテナから直接呼び出すメソッドもあり
/// </summary>
public class EquipEvolutionMenuManager : MonoBehaviour
{
    /// <summary>
    /// どのリストか
    /// </summary>
    public enum ITEMLIST_TYPE
    {
        /// <summary>
        /// Values are used as indices into m_BagList, m_WeaponDetailDict and m_ClothDetailDict, so
        /// their order matters: ChangeInitSelectWindow treats indices 2 and 3 (CRYSTALCASE and
        /// ELEMENTCASE) specially, and GetSuccessItemCnt scans only indices 0 and 1.
        /// </summary>
        BAG,
        GARAGE,
        CRYSTALCASE,
        ELEMENTCASE,
        /// <summary>
        /// MAX is 4, the number of lists. UpdateItemListTask creates one bag list per value below
        /// it, and it must equal the hard-coded 4 dictionaries made in Awake.
        /// </summary>
        MAX,
    }

    //! カバー種別
    public enum UI_PROGRESS
    {
        NEXT,     //!< 次
        BACK,     //!< 戻
        OTHER,    //!< その他
    };

    //シングルトン
    static EquipEvolutionMenuManager inst = null;

    //備品強化のシングルトン
    public static EquipEvolutionMenuManager Inst { get { return inst; } }


    /// <summary>
    /// The window currently shown. Each Change method deactivates it first and then points it at
    /// the new window, so it must be set before any transition; CreateWindow sets it to the select
    /// window.
    /// </summary>
    GameObject m_NowWindow = null;

    /// <summary>
    /// 装備選択ウィンドウ
    /// </summary>
    [HideInInspector]
    public EquipEvolutionEquipSelectWindow m_SelectWindow;
    /// <summary>
    /// メインメニューウィンドウ
    /// </summary>
    [HideInInspector]
    public EquipEvolutionMenu m_MainMenu;
    /// <summary>
    /// 詳細表示ウィンドウ
    /// </summary>
    [HideInInspector]
    public EquipEvolutionItemDetailWindow m_ItemDetail;
    /// <summary>
    /// 確認メニューウィンドウ
    /// </summary>
    [HideInInspector]
    public EquipEvolutionConfirmMenu m_ConfirmMenu;
    /// <summary>
    /// 成功結果メニューウィンドウ
    /// </summary>
    [HideInInspector]
    public EquipEvolutionResultSuccessMenu m_SuccessMenu;
    /// <summary>
    /// 失敗結果メニューウィンドウ
    /// </summary>
    [HideInInspector]
    public EquipEvolutionResultFailMenu m_FailMenu;
    /// <summary>
    /// 装備アイテム素材選択メニューウィンドウ
    /// </summary>
    [HideInInspector]
    public EquipEvolutionMatSelectMenu m_MatEquipItemSelect;
    /// <summary>
    /// 装備アイテム素材を含む強化の確認メニューウィンドウ
    /// </summary>
    [HideInInspector]
    public EquipEvolutionConfirmMenu m_MatEquipItemConfirmMenu;
    /// <summary>
    /// 進化素材選択ウィンドウ
    /// </summary>
    [HideInInspector]
    public ItemSelectWindow m_SucessItemSelectWindow;

    /// <summary>
    /// Maps success item number to its total count across all four lists. CheckSuccessItem refills
    /// it and SuccessItemSelectTask reads it to build the choice list.
    /// </summary>
    CompactDictionary<int, int> m_SuccessItemDic;
    /// <summary>
    /// Item number picked in the success item window; GetUseSucesccItemInfo later finds a matching
    /// bag entry by this number.
    /// </summary>
    int m_UseSuccessItemNo;

    /// <summary>
    /// バックに入っているアイテムリスト 
    /// もっている装備アイテム一覧
    /// </summary>
    List<List<InventoryListResponsePacket.Bag>> m_BagList = new List<List<InventoryListResponsePacket.Bag>>();
    /// <summary>
    /// 装備アイテム素材を含む場合の装備アイテムが入っている
    /// </summary>
    List<InventoryListResponsePacket.Bag> m_MatEequipItemInfo = new List<InventoryListResponsePacket.Bag>();
    /// <summary>
    /// 装備一覧
    /// </summary>
    EquipListResponsePacket m_EqListResPacket;
    /// <summary>
    /// Set at the end of UpdateItemListTask and read by CheckEquipItem when candidates are marked
    /// as equipped.
    /// </summary>
    public EquipListResponsePacket EqListResPacket { get { return m_EqListResPacket; } set { m_EqListResPacket = value; } }

    //育成素材アイテム一覧
    int m_LevelSaveItemNo;

    //育成素材アイテムの持ち数
    int m_LevelSaveItemCnt;

    /// <summary>
    /// 武器の詳細リスト
    /// </summary>
    private List<CompactDictionary<long, ItemInfoWeaponResponsePacket>> m_WeaponDetailDict;//バックアイテムごとに必要な各詳細アイテム辞書の保存

    /// <summary>
    /// 衣装の詳細リスト
    /// </summary>
    private List<CompactDictionary<long, ItemInfoClothingResponsePacket>> m_ClothDetailDict;

    //ボックスの中のアイテムを使うのか
    bool _selectItemInCase = false;

    /// <summary>
    /// API通信不可時に処理をキャンセルするためのアクション
    /// </summary>
    public Action ConnectCancelAction
    {
        // Builds a new delegate on every read. The delegate removes the connecting dialog and
        // closes the whole menu, so a failed request during loading ends the flow rather than
        // leaving a half-loaded window.
        get
        {
            Action act = () =>
            {
                CommonUtilBase.DeleteConnectDialog();
                Close();
            };
            return act;
        }
    }

    /// <summary>
    /// Set by ChangeDetailWindow and passed on to the main menu's Init by ChangeMainMenu.
    /// </summary>
    public bool selectItemInCase { get {return _selectItemInCase; }}

    /// <summary>
    /// Registers the singleton and prepares the containers. The level save item number is parsed
    /// from the first value of a constant entry, so a missing or non-numeric value throws here. One
    /// weapon dictionary and one clothing dictionary are made per list index, so UpdateItemListTask
    /// can clear or replace them by index.
    /// </summary>
    void Awake()
    {
        inst = this;
        m_BagList = new List<List<InventoryListResponsePacket.Bag>>();
        m_SuccessItemDic = new CompactDictionary<int, int>();
        m_LevelSaveItemNo = int.Parse( GlobalResources.instance.constData.Find(GameConstants.EVOLUTIONLEVEL_SAVE_ITEM).value[0]);
        m_WeaponDetailDict = new List<CompactDictionary<long, ItemInfoWeaponResponsePacket>>();
        m_ClothDetailDict = new List<CompactDictionary<long, ItemInfoClothingResponsePacket>>();

        for (int i = 0; i < 4; i++)
        {
            m_WeaponDetailDict.Add(new CompactDictionary<long, ItemInfoWeaponResponsePacket>());
            m_ClothDetailDict.Add(new CompactDictionary<long, ItemInfoClothingResponsePacket>());
        }

    }

    /// <summary>
    /// Builds all windows; through ChangeInitSelectWindow this also starts the first inventory
    /// load.
    /// </summary>
    void Start()
    {
        CreateWindow();
    }

    /// <summary>
    /// 必要なウィンドウを作る
    /// </summary>
    void CreateWindow()
    {
        // The select window is left active and becomes m_NowWindow, so the first
        // ChangeInitSelectWindow has a window to hide. Every other window is deactivated right
        // after creation.
        m_SelectWindow = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/EquipEvolutionMenu/EquipEvolutionEquipSelectWindow").GetComponent<EquipEvolutionEquipSelectWindow>();
        m_NowWindow = m_SelectWindow.gameObject;

        m_MainMenu = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/EquipEvolutionMenu/EquipEvolutionMenu").GetComponent<EquipEvolutionMenu>();
        m_MainMenu.gameObject.SetActive(false);

        m_ItemDetail = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/EquipEvolutionMenu/EquipEvolutionItemDetailWindow").GetComponent<EquipEvolutionItemDetailWindow>();
        m_ItemDetail.gameObject.SetActive(false);

        m_ConfirmMenu = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/EquipEvolutionMenu/EquipEvolutionConfirmMenu").GetComponent<EquipEvolutionConfirmMenu>();
        m_ConfirmMenu.gameObject.SetActive(false);

        m_SuccessMenu = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/EquipEvolutionMenu/EquipEvolutionResultSuccessMenu").GetComponent<EquipEvolutionResultSuccessMenu>();
        m_SuccessMenu.gameObject.SetActive(false);

        m_FailMenu = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/EquipEvolutionMenu/EquipEvolutionResultFailMenu").GetComponent<EquipEvolutionResultFailMenu>();
        m_FailMenu.gameObject.SetActive(false);

        // Unlike the others, the material select menu comes from its own factory and receives a
        // direct manager reference.
        m_MatEquipItemSelect = EquipEvolutionMatSelectMenu.Create();
        m_MatEquipItemSelect.manager = this;
        m_MatEquipItemSelect.gameObject.SetActive(false);

        m_MatEquipItemConfirmMenu = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/EquipEvolutionMenu/EquipEvolutionEQItemConfirmMenu").GetComponent<EquipEvolutionConfirmMenu>();
        m_MatEquipItemConfirmMenu.gameObject.SetActive(false);

        m_SucessItemSelectWindow = ItemSelectWindow.CreateMsgWnd();
        m_SucessItemSelectWindow.gameObject.SetActive(false);

        // Starts the asynchronous reload; the select window stays hidden until the load finishes
        // and candidates exist.
        ChangeInitSelectWindow();
    }

    /// <summary>
    /// 初期メインメニュー
    /// </summary>
    public void ChangeSelectWindow()
    {
        // Returns to the select window without reloading inventories or rebuilding its list,
        // unlike ChangeInitSelectWindow.
        m_NowWindow.SetActive(false);
        m_SelectWindow.gameObject.SetActive(true);
        m_NowWindow = m_SelectWindow.gameObject;
    }

    /// <summary>
    /// 初期強化直前に呼ぶやつ
    /// </summary>
    public void ChangeInitSelectWindow()
    {
        // Hides the current window, then reloads all lists. The callback builds one candidate list
        // per list index and hands all four to the select window.
        m_NowWindow.SetActive(false);
        StartCoroutine(UpdateItemListTask(
            () =>
            {
                // Clears material equipment recorded during an earlier evolution so it does not
                // carry over into the new selection.
                m_MatEequipItemInfo.Clear();

                var workSelectItemList = new List<EquipEvolutionEquipSelectBar.BarMetaData>[4];

                //武器混合済みのバック、装備品ボックスなら装備していても選べるようにする
                const int KONGOU_WEAPON = 2;
                // Indices 2 and 3 are CRYSTALCASE and ELEMENTCASE in ITEMLIST_TYPE. Bars from
                // those lists are flagged is_InCase, so they stay selectable even while equipped.
                const int KONGOU_EQUIP = 3;

                for (int i = 0; i < 4; i++)
                {
                    workSelectItemList[i] = new List<EquipEvolutionEquipSelectBar.BarMetaData>();
                    bool isCanEquipSelect = (i == KONGOU_WEAPON || i == KONGOU_EQUIP);

                    for (int j = 0; j < m_BagList[i].Count; j++)
                    {
                        // An item is a candidate only if it is the first material of some recipe;
                        // items with no such recipe are dropped.
                        var data = GlobalResources.instance.clientRecipesData.findByMatZero(m_BagList[i][j].itemNo);
                        if (data == null) continue;

                        var isEquipItem = CheckEquipItem(m_BagList[i][j].itemUniqueNo);

                        // The item also needs a weapon or clothing detail entry in the same list,
                        // and weapon entries are checked first. Entries with neither, such as
                        // plain materials, produce no bar.
                        if (m_WeaponDetailDict[i].ContainsKey(m_BagList[i][j].itemUniqueNo))
                        {
                            var weaponInfo = m_WeaponDetailDict[i][m_BagList[i][j].itemUniqueNo];

                            // Skips items whose upgrade count is below the recipe's required
                            // level. For example, a required level of 10 drops an item at 9 and
                            // keeps one at 10.
                            if (data.key_material_info.item_level > weaponInfo.inUpgradeCount) continue;
                            workSelectItemList[i].Add(new EquipEvolutionEquipSelectBar.BarMetaData
                            {
                                item_info = m_BagList[i][j],
                                weapon_info = weaponInfo,
                                is_equipped = isEquipItem,
                                is_InCase = isCanEquipSelect
                            });
                        }
                        else if (m_ClothDetailDict[i].ContainsKey(m_BagList[i][j].itemUniqueNo))
                        {
                            var clothinfo = m_ClothDetailDict[i][m_BagList[i][j].itemUniqueNo];

                            if (data.key_material_info.item_level > clothinfo.inUpgradeCount) continue;
                            workSelectItemList[i].Add(new EquipEvolutionEquipSelectBar.BarMetaData
                            {
                                item_info = m_BagList[i][j],
                                clothing_info = clothinfo,
                                is_equipped = isEquipItem,
                                is_InCase = isCanEquipSelect
                            });
                        }
                    }
                }


                // Totals the candidates over all four lists. With none, an OK dialog says there
                // are no materials, and dismissing it closes the whole menu.
                int cnt = 0;
                for (int i = 0; i < 4; i++) cnt += workSelectItemList[i].Count;
                if (cnt > 0) 
                {
                    m_SelectWindow.SetItemList(workSelectItemList);
                    m_SelectWindow.gameObject.SetActive(true);
                    m_NowWindow = m_SelectWindow.gameObject;
                }
                else
                {
                    OkWindowExec.Create(
                        (a_res) => 
                        {
                            Close();
                        },
                        StringTable.GetStringTable(StringTable.TableData.W_UP_NO_MAT_TITLE),
                        string.Format(StringTable.GetStringTable(StringTable.TableData.W_UP_NO_MAT_DESC))
                    );
                }
            }
        ));
    }

    /// <summary>
    /// 選択画面から詳細画面に移動
    /// </summary>
    public IEnumerator ChangeDetailWindow(InventoryListResponsePacket.Bag item, bool isInCase)
    {
        // Waits for the detail window to load its data before showing it, so callers must run this
        // as a coroutine. The in-case flag is kept for ChangeMainMenu.
        m_NowWindow.SetActive(false);
        _selectItemInCase = isInCase;
        yield return m_ItemDetail.setInfo(item, isInCase);
        m_ItemDetail.gameObject.SetActive(true);
        m_NowWindow = m_ItemDetail.gameObject;
    }

    /// <summary>
    /// 選択メニュー→強化可能メニュー
    /// </summary>
    public void ChangeMainMenu()
    {
        // For a locked item nothing happens, and the current window stays shown.
        if (!m_SelectWindow.selected_item.item_info.locked)
        {
            m_NowWindow.SetActive(false);
            m_MainMenu.selected_item = m_SelectWindow.selected_item;
            //  メインメニューウィンドウ確認
            m_MainMenu.gameObject.SetActive(true);
            // Set before Init starts. The main menu receives the unlocked level save item total
            // and only the bag and garage lists, not the two cases.
            m_MainMenu.level_save_item_no = m_LevelSaveItemNo;
            StartCoroutine(m_MainMenu.Init(m_LevelSaveItemCnt, ItemList[(int)ITEMLIST_TYPE.BAG], ItemList[(int)ITEMLIST_TYPE.GARAGE], _selectItemInCase));
            m_NowWindow = m_MainMenu.gameObject;
        }
    }

    /// <summary>
    /// Hides the current window and shows the success item choice. The choices come from
    /// m_SuccessItemDic, so CheckSuccessItem should run first; otherwise the dictionary holds
    /// whatever the last call left.
    /// </summary>
    public void ChangeSuccessItemMenu(EquipEvolutionMenu.EvolutionRecipeInfo evoInfo)
    {
        m_NowWindow.gameObject.SetActive(false);
        StartCoroutine(SuccessItemSelectTask(evoInfo));
    }

    IEnumerator SuccessItemSelectTask(EquipEvolutionMenu.EvolutionRecipeInfo evoInfo)
    {
        // Turns each number and count pair into a Bag that carries only itemNo and itemCount, for
        // display in the choice window.
        var workList = new List<InventoryListResponsePacket.Bag>();
        foreach (var item in m_SuccessItemDic)
        {
            var bag = new InventoryListResponsePacket.Bag();
            bag.itemNo = item.Key;
            bag.itemCount = item.Value;
            workList.Add(bag);
        }

        //アイテム番号順にソート
        workList.Sort((x, y) =>
        {
            // Ascending item number, so item 120 is listed before item 305.
            return x.itemNo - y.itemNo;
        });


        m_SucessItemSelectWindow.gameObject.SetActive(true);
        m_NowWindow = m_SucessItemSelectWindow.gameObject;
        // On confirm, the chosen number is stored for GetUseSucesccItemInfo. The flow then goes to
        // the material equipment confirm menu if the recipe needs weapon or armor materials, or to
        // the plain confirm menu if not. On cancel, the same test chooses between the material
        // select menu and the main menu.
        m_SucessItemSelectWindow.InitMsgWnd((res, item)=> {
            if (res)
            {
                m_UseSuccessItemNo = item.itemNo;
                if (Inst.IsMaterialInEquipItem(evoInfo.ele))
                {
                    // Passes null as the selected additional weapon items.
                    Inst.ChangeMatEquipItemConfirmMenu(evoInfo, true, null);
                }
                else
                {
                    Inst.ChangeConfirmMenu(evoInfo, true);
                }
            }
            else
            {
                if (Inst.IsMaterialInEquipItem(evoInfo.ele))
                {
                    Inst.ChangeMatEquipItemSelect();
                }
                else
                {
                    Inst.ChangeMainMenu();
                }
            }
        },workList,
                StringTable.GetStringTable(StringTable.TableData.W_UP_SUCCESS_RECIPE_TITLE),
                StringTable.GetStringTable(StringTable.TableData.W_UP_SUCCESS_RECIPE),
                StringTable.GetStringTable(StringTable.TableData.W_UP_SUCCESS_USE),
                StringTable.GetStringTable(StringTable.TableData.W_UP_SUCCESS_NO),
                string.Empty
        );

        // Nothing is awaited; the coroutine form only lets the method be started through
        // StartCoroutine.
        yield break;
    }

    /// <summary>
    /// 最終強化確認
    /// </summary>
    public void ChangeConfirmMenu(EquipEvolutionMenu.EvolutionRecipeInfo evoInfo,bool isUseSuccessItem)
    {
        // The confirm window is activated before Init is called. The flag tells it whether a
        // success item will be used.
        m_NowWindow.gameObject.SetActive(false);
        m_ConfirmMenu.gameObject.SetActive(true);
        m_ConfirmMenu.Init(evoInfo, isUseSuccessItem);
        m_NowWindow = m_ConfirmMenu.gameObject;
    }

    /// <summary>
    /// 最終強化確認(装備品素材有)
    /// </summary>
    public void ChangeMatEquipItemConfirmMenu(EquipEvolutionMenu.EvolutionRecipeInfo evoInfo, bool isUseSuccessItem,List<InventoryListResponsePacket.Bag> selectedAdditionalWeaponItems)
    {
        m_NowWindow.gameObject.SetActive(false);
        m_MatEquipItemConfirmMenu.gameObject.SetActive(true);
        // The selected additional weapon items are handed over before Init runs.
        m_MatEquipItemConfirmMenu.SelectedAdditionalWeaponItems = selectedAdditionalWeaponItems;
        m_MatEquipItemConfirmMenu.Init(evoInfo, isUseSuccessItem);
        m_NowWindow = m_MatEquipItemConfirmMenu.gameObject;
    }
    /// <summary>
    /// 結果画面失敗
    /// </summary>
    public void ChangeResultFailMenu()
    {
        // Shows the fail panel, whose Init does nothing, and starts the failure effect.
        m_NowWindow.SetActive(false);
        m_FailMenu.gameObject.SetActive(true);
        m_FailMenu.Init();
        EffectManager.inst.StartFailedEffect();
        m_NowWindow = m_FailMenu.gameObject;
    }

    public void ChangeResultSuccessMenu(ClientRecipesElement ele, int useSaveItemCnt, EquipEvolutionMenu.EvolutionRecipeInfo info, CreationResponsePacket response)
    {
        // Shows the success panel with the recipe, the number of level save items used and the
        // server response, then plays the success effect and sound.
        m_NowWindow.SetActive(false);
        m_SuccessMenu.gameObject.SetActive(true);
        m_SuccessMenu.Init(ele, useSaveItemCnt, info, response);
        EffectManager.inst.StartSuccessEffect();
        UISoundManager.PlaySound(UISoundManager.SoundType.BuildUp);
        m_NowWindow = m_SuccessMenu.gameObject;
    }

    /// <summary>
    /// 装備アイテム素材シュレッダー強化
    /// </summary>
    public void ChangeMatEquipItemSelect(EquipEvolutionMenu.EvolutionRecipeInfo evoInfo, bool isHaveSuccessItem, ClientRecipesElement ele, InventoryListResponsePacket.Bag nowSelectItem, List<List<InventoryListResponsePacket.Bag>> selectedAdditionalWeaponItems, bool isWeaponMaterialDeplicate)
    {
        // Full entry into material equipment selection. It clears previously recorded material
        // equipment, passes the recipe and selection state, and calls Init with the fixed extra
        // arguments 1 and 0.
        m_NowWindow.SetActive(false);
        m_MatEequipItemInfo.Clear();
        m_MatEquipItemSelect.gameObject.SetActive(true);
        m_MatEquipItemSelect.SelectedAdditionalWeaponItems = selectedAdditionalWeaponItems;
        m_MatEquipItemSelect.IsWeaponMaterialDeplicate = isWeaponMaterialDeplicate;
        m_MatEquipItemSelect.Init(evoInfo, isHaveSuccessItem, ele, nowSelectItem, 1, 0);
        m_NowWindow = m_MatEquipItemSelect.gameObject;
    }

    /// <summary>
    /// Returns to the material select window as it was left, without calling Init or clearing
    /// chosen materials.
    /// </summary>
    public void ChangeMatEquipItemSelect()
    {
        m_NowWindow.SetActive(false);
        m_MatEquipItemSelect.gameObject.SetActive(true);
        m_NowWindow = m_MatEquipItemSelect.gameObject;
    }

    /// <summary>
    /// このシュレッダーを終了
    /// </summary>
    public void Close()
    {
        // Creates the upgrade select menu and clears the singleton, so Inst reads null from here
        // on. It then destroys each window made in CreateWindow and finally this object.
        CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/EquipEvolutionMenu/UpgradeUISelectMenu", false);
        inst = null;
        Destroy(m_SelectWindow.gameObject);
        m_SelectWindow = null;
        Destroy(m_MainMenu.gameObject);
        m_MainMenu = null;
        Destroy(m_ItemDetail.gameObject);
        m_ItemDetail = null;
        Destroy(m_ConfirmMenu.gameObject);
        m_ConfirmMenu = null;
        Destroy(m_SuccessMenu.gameObject);
        m_SuccessMenu = null;
        Destroy(m_FailMenu.gameObject);
        m_FailMenu = null;
        Destroy(m_MatEquipItemSelect.gameObject);
        m_MatEquipItemSelect = null;
        Destroy(m_MatEquipItemConfirmMenu.gameObject);
        m_MatEquipItemConfirmMenu = null;
        Destroy(m_SucessItemSelectWindow.gameObject);
        m_SucessItemSelectWindow = null;
        Destroy(gameObject);
    }

    /// <summary>
    /// 特殊進化可能か調べる
    /// </summary>
    public bool CheckSuccessItem(int itemNo)
    {
        // Finds the recipe whose first material is itemNo and the level of that recipe's first
        // product. It then totals, over all four lists, every item whose sub kind is 55 and whose
        // generalValue1 is at least that level, merging counts of the same item number across
        // lists. Example: product level 5 and a qualifying item held as 2 in the bag and 1 in the
        // garage give one entry with count 3.
        var ele = GlobalResources.instance.clientRecipesData.findByMatZero(itemNo);
        var num = GlobalResources.instance.itemData.find(ele.createProductInfos[0].item_no).itemLv;
        m_SuccessItemDic.Clear();
        for (int i = 0; i < 4; i++)
        {
            for (int j = 0; j < m_BagList[i].Count; j++)
            {
                var itemEle = GlobalResources.instance.itemData.find(m_BagList[i][j].itemNo);
                if (itemEle.itemsubKind == 55 && num <= itemEle.generalValue1)
                {
                    if (m_SuccessItemDic.ContainsKey(m_BagList[i][j].itemNo))
                    {
                        int num2 = m_SuccessItemDic[m_BagList[i][j].itemNo] + m_BagList[i][j].itemCount;
                        m_SuccessItemDic[m_BagList[i][j].itemNo] = num2;
                    }
                    else
                    {
                        m_SuccessItemDic.Add(m_BagList[i][j].itemNo, m_BagList[i][j].itemCount);
                    }
                }
            }
        }
        // True when at least one qualifying item was found.
        if (m_SuccessItemDic.Count != 0) return true;
        else return false;
    }

    /// <summary>
    /// Counts the item whose number comes from a constant entry, looking only in the bag (index 0)
    /// and then the garage (index 1). If the bag holds any, the garage is not counted. Example: bag
    /// 2 and garage 3 return 2; bag 0 and garage 3 return 3.
    /// </summary>
    public int GetSuccessItemCnt()
    {
        int id = int.Parse(GlobalResources.instance.constData.Find(GameConstants.EQUIP_EVO_SUCESS_ITEM).value[0]);
        int itemNum = 0;
        for (int i = 0; i < 2; i++)
        {
            for (int j = 0; j < m_BagList[i].Count; j++)
            {
                if (m_BagList[i][j].itemNo == id)
                {
                    itemNum += m_BagList[i][j].itemCount;
                }
            }
            if (itemNum != 0) return itemNum;
        }
        return itemNum;
    }


    /// <summary>
    /// 強化の成功率を上げるアイテムを使うなら入れる
    /// </summary>
    public MinimumItemInfo GetUseSucesccItemInfo()
    {
        // The amount is always 1. If several entries match m_UseSuccessItemNo, the last one
        // scanned across all lists wins. If none matches, item_uid and item_no keep the values
        // MinimumItemInfo starts with.
        MinimumItemInfo info = new MinimumItemInfo();
        info.item_amount = 1;
        for (int i = 0; i < m_BagList.Count; i++)
        {
            for (int j = 0; j < m_BagList[i].Count; j++)
            {
                if (m_BagList[i][j].itemNo == m_UseSuccessItemNo)
                {
                    info.item_uid = m_BagList[i][j].itemUniqueNo;
                    info.item_no = m_BagList[i][j].itemNo;
                }
            }
        }
        return info;
    }



    /// <summary>
    /// アイテムIDを元に装備アイテムが必要か検索
    /// </summary>
    public bool IsMaterialInEquipItem(ClientRecipesElement ele)
    {
        // Starts at material index 1, so the first material is never tested. Returns true at the
        // first later material whose item kind is weapon or armor; material numbers missing from
        // item data are skipped.
        for (int i = 1; i < ele.createMaterialInfos.Length; i = i + 1)
        {
            ClientRecipesElement.CreateMaterialInfo info = ele.createMaterialInfos[i];
            var checkItem = GlobalResources.instance.itemData.find(info.item_no);
            if (checkItem != null)
            {
                if (checkItem.itemKind == (byte)ItemElementBase.NewItemKind.WEAPON || checkItem.itemKind == (byte)ItemElementBase.NewItemKind.ARMOR)
                {
                    return true;
                }
            }
        }
        return false;
    }

    public bool CheckEquipItem(long itemUID)
    {
        // Uses the equip list stored by the last UpdateItemListTask.
        return CommonUtil.CheckEquip(EqListResPacket, itemUID);
    }

    /// <summary>
    /// リスト更新
    /// </summary>
    private IEnumerator UpdateItemListTask(Action dst)
    {
        // Shows the connecting dialog, rebuilds the four empty bag lists and clears all detail
        // dictionaries. It also resets the unlocked level save count, which AddItemList adds up
        // again.
        CommonUtilBase.CreateConnectDialog();
        m_BagList.Clear();
        for (int i = 0; i < (int)ITEMLIST_TYPE.MAX; i++)
        {
            m_BagList.Add(new List<InventoryListResponsePacket.Bag>());
        }


        //詳細データのクリア
        for (int i = 0; i < (int)ITEMLIST_TYPE.MAX; i++)
        {
            m_WeaponDetailDict[i].Clear();
            m_ClothDetailDict[i].Clear();
        }

        m_LevelSaveItemCnt = 0;

        // The four inventory requests are all started before any is awaited, so they run together.
        // Each callback appends to its own list by type index.
        var coroutineList = new List<Coroutine>();

        coroutineList.Add( CommonApi.GetInventoryItemListStart(
            (InventoryListResponsePacket obj) => 
            {
                // A null bag response leaves the bag list empty.
                if (obj != null)
                {
                    //バッグ
                    this.AddItemList(obj.inBag, (int)ITEMLIST_TYPE.BAG);
                }
            }
        ));

        //格納庫
        coroutineList.Add( CommonApi.ListupGarageStart(
            (InventoryListResponsePacket.Bag[] arg1, int arg2 ) =>
            {
                AddItemList(arg1, (int)ITEMLIST_TYPE.GARAGE);
            }
        ));
        //装備ボックス
        coroutineList.Add( CommonApi.ListupElementCaseStart(
            (InventoryListResponsePacket.Bag[] arg1, int arg2) =>
            {
                AddItemList(arg1, (int)ITEMLIST_TYPE.ELEMENTCASE);
            }
        ));

        //武器混合ボックス
        coroutineList.Add( CommonApi.ListupCrystalCaseStart(
            (InventoryListResponsePacket.Bag[] arg1, int arg2 ) => 
            {        
                AddItemList(arg1, (int)ITEMLIST_TYPE.CRYSTALCASE);
            }
        ));

        foreach (var coroutine in coroutineList)
        {
            yield return coroutine;
        }
        coroutineList.Clear();

        // Detail lookups start only after every list is filled, because they read m_BagList. Bag
        // and garage use a form without the cancel action. Crystal and element case lookups are
        // started as coroutines here and awaited below.
        CommonUtil.GetEquipItemUniqueInfo(
            (wepDic, clothDic) =>
            {
                int idx= (int)ITEMLIST_TYPE.BAG;
                // Replaces the dictionary object at this index instead of filling the cleared one.
                m_WeaponDetailDict[idx] = wepDic;
                m_ClothDetailDict[idx] =  clothDic;
            }
            , m_BagList[(int)ITEMLIST_TYPE.BAG]);

        //格納庫
        CommonUtil.GetEquipItemUniqueInfo(
            (wepDic, clothDic) =>
            {
                int idx = (int)ITEMLIST_TYPE.GARAGE;
                m_WeaponDetailDict[idx] = wepDic;
                m_ClothDetailDict[idx] =  clothDic;
 
            }
            , m_BagList[(int)ITEMLIST_TYPE.GARAGE]);

        //武器混合ボックス
        coroutineList.Add( StartCoroutine(CommonUtil.GetEquipItemUniqueInfo(
            (wepDic, clothDic) =>
            {
                int idx = (int)ITEMLIST_TYPE.CRYSTALCASE;
                m_WeaponDetailDict[idx] = wepDic;
                m_ClothDetailDict[idx] = clothDic;
            }
            , ConnectCancelAction
            , m_BagList[(int)ITEMLIST_TYPE.CRYSTALCASE], this)));

        //装備ボックス
        coroutineList.Add( StartCoroutine(CommonUtil.GetEquipItemUniqueInfo(
            (wepDic, clothDic) =>
            {
                int idx = (int)ITEMLIST_TYPE.ELEMENTCASE;
                m_WeaponDetailDict[idx] = wepDic;
                m_ClothDetailDict[idx] =  clothDic;
            }
            , ConnectCancelAction
            , m_BagList[(int)ITEMLIST_TYPE.ELEMENTCASE], this)));

        foreach (var coroutine in coroutineList)
        {
            yield return coroutine;
        }

        // Finally the equip list is fetched; CheckEquipItem needs it when the callback marks
        // equipped candidates.
        yield return CommonApi.GetEquipInfoListStart_WaitDialog(
            (obj) => m_EqListResPacket = obj
            , ConnectCancelAction
            );

        CommonUtilBase.DeleteConnectDialog();

        // dst runs only after the lists, detail dictionaries and equip list are stored and the
        // dialog is removed.
        dst();
    }

    //アイテムリストに登録
    void AddItemList(InventoryListResponsePacket.Bag[] itemList, int type)
    {
        // Appends every entry to the list for its type. Unlocked entries of the level save item
        // also add their count to m_LevelSaveItemCnt, while locked ones are listed but not
        // counted. Example: unlocked stacks of 3 and 4 plus a locked 5 give 7.
        for (int i = 0; i < itemList.Length; i++)
        {
            if (itemList[i].itemNo == m_LevelSaveItemNo && !itemList[i].locked)
            {
                m_LevelSaveItemCnt += itemList[i].itemCount;
            }
            m_BagList[type].Add(itemList[i]);
        }
    }

    /// <summary>
    /// アイテムの強化レベルを取得する
    /// </summary>
    public int GetItemLevel(long uid)
    {
        // Searches list by list, weapon before clothing at each index, and returns the first
        // upgrade count found. A uid found in no list yields 1.
        for (int i = 0; i < m_WeaponDetailDict.Count; i++)
        {
            if (m_WeaponDetailDict[i].ContainsKey(uid))
            {
                return m_WeaponDetailDict[i][uid].inUpgradeCount;
            }
            else if (m_ClothDetailDict[i].ContainsKey(uid))
            {
                return m_ClothDetailDict[i][uid].inUpgradeCount;
            }
        }
        return 1;
    }

    /// <summary>
    /// 装備アイテムの素材のアイテム情報の本体をセット
    /// </summary>
    public void AddEquipMaterialItem(InventoryListResponsePacket.Bag item, int index)
    {
        // Pads the list with null entries until index exists. Example: with 1 entry and index 3,
        // three nulls are added for a count of 4, and slot 3 is then set.
        if (m_MatEequipItemInfo.Count <= index)
        {
            m_MatEequipItemInfo.AddRange(new InventoryListResponsePacket.Bag[index + 1 - m_MatEequipItemInfo.Count]);
        }
        m_MatEequipItemInfo[index] = item;
    }

    /// <summary>
    /// 武器の詳細情報を取得
    /// </summary>
    public ItemInfoWeaponResponsePacket GetWeaponInfo(long uniqueId)
    {
        //持ち主は考慮なしにつき
        for (int i = 0; i < m_WeaponDetailDict.Count; i++)
        {
            // Returns the first match in list order regardless of which list holds it; null if no
            // list has the id.
            if (m_WeaponDetailDict[i].ContainsKey(uniqueId))
            {
                return m_WeaponDetailDict[i][uniqueId];
            }
        }
        return null;
    }

    /// <summary>
    /// 衣装の詳細情報を取得
    /// </summary>
    public ItemInfoClothingResponsePacket GetClothInfo(long uniqueId)
    {
        //持ち主は考慮なしにつき
        for (int i = 0; i < m_ClothDetailDict.Count; i++)
        {
            // Same search as GetWeaponInfo over the clothing dictionaries; null if not found.
            if (m_ClothDetailDict[i].ContainsKey(uniqueId))
            {
                return m_ClothDetailDict[i][uniqueId];
            }
        }
        return null;
    }

    /// <summary>
    /// 素材になる装備のリストを取得
    /// </summary>
    public InventoryListResponsePacket.Bag[] MatEquipItem { get { return m_MatEequipItemInfo.ToArray(); } set { m_MatEequipItemInfo.Clear(); m_MatEequipItemInfo.AddRange(value); } }

    /// <summary>
    /// アイテムリストを取得
    /// </summary>
    public List<List<InventoryListResponsePacket.Bag>> ItemList {  get { return m_BagList; } }

    /// <summary>
    /// アイテムリストを取得
    /// </summary>
    public List<InventoryListResponsePacket.Bag> ALLItemList { get { var list = new List<InventoryListResponsePacket.Bag>(); foreach (var item in m_BagList) { list.AddRange(item); } return list; } }

}

/// <summary>
/// Result panel for a failed evolution. Its text and focus are set once in Awake, and both OK and
/// the back key ask the manager singleton to reload and show the select window.
/// </summary>
public class EquipEvolutionResultFailMenu : UiPanelControl
{
    [SerializeField]
    UILabel m_TitleLabel;
    [SerializeField]
    UILabel m_MsgLabel;
    [SerializeField]
    UILabel m_Msg2Label;
    [SerializeField]
    UILabel m_OKButtonLabel;

    protected override void Awake()
    {
        // Base setup runs before the labels are filled and focus is set.
        base.Awake();
        SetText();
        SetFocus();
    }

    void SetText()
    {
        m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.W_UP_FAILURE_TITLE);
        m_MsgLabel.text = StringTable.GetStringTable(StringTable.TableData.W_UP_FAILURE);
        // The material line is shown in red and the following line in white, using the label's
        // inline hex colour tags.
        m_Msg2Label.text = string.Format("[FF0000]{0}[FFFFFF]\n{1}",
            StringTable.GetStringTable(StringTable.TableData.W_UP_FAILURE_MAT),
            StringTable.GetStringTable(StringTable.TableData.W_UP_FAILURE_OTHER));
        m_OKButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_OK);
    }

    public void Init()
    {
    }

    public override void OnChildClick(GameObject component)
    {
        // Dispatches by the clicked child's object name; only OKButton has an action.
        switch (component.name)
        {
            case "OKButton":
                ClickOKButton();
                break;
            default:
                break;
        }
    }

    public override void OnBackKey()
    {
        // Relies on the manager singleton still being alive, since Inst becomes null after Close.
        EquipEvolutionMenuManager.Inst.ChangeInitSelectWindow();
    }

    void ClickOKButton()
    {
        EquipEvolutionMenuManager.Inst.ChangeInitSelectWindow();
    }

    void SetFocus()
    {
        List<GameObject> objList = new List<GameObject>();
        // The OK label's parent is the only focusable object, used in cursor mode.
        objList.Add(m_OKButtonLabel.transform.parent.gameObject);
        UIFocusableComponent.CreateAndSetFocus(objList.ToArray(), UIFocusableComponent.OperationMode.Cursor, gameObject);
    }
}
