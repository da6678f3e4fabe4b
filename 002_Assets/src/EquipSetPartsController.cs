/*
 * Drives the equipment-set screen. It builds one bar per equipment slot from the manager's current
 * set and sorts the bag into candidate lists for each slot. It also switches among three windows:
 * the set window, the item selection list and the change confirmation window. CreateWindow must
 * run first, because it creates the two child windows, fills the slot-name table and wires the
 * click callbacks; Init then reloads data through Mane, rebuilds bars and lists, and rebuilds the
 * focus cursor. The later paths (set-number change, category change, accessory slot extension,
 * recommended equipment) all repeat the same order: destroy bars, create bars, create item lists,
 * initialize the selection window. Shared state across these paths is the selected bar and slot,
 * the candidate dictionary for each slot, and the m_isBackKey flag that blocks closing while a
 * rebuild is running.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EquipSetPartsController : MonoBehaviour {
    /// <summary>
    /// Resources path of the bar prefab. Awake loads it once, and CreatePartsBar instantiates it
    /// for each visible slot.
    /// </summary>
    private const string PARTS_BAR_PATH = "ui/EquipWindow/EquipPartsBar";
    private const string WEAPON_ICON_NAME = "weapon";
    private const string ACCESSORY_ICON_NAME = "acce";
    /// <summary>
    /// Icon name for each slot. Both hand slots share the weapon icon and the four accessory slots
    /// share one icon. CreatePartsBar, UpdatePart and the DefaultBar calls index this table by
    /// slot, so every slot that can get a bar needs an entry here.
    /// </summary>
    private CompactDictionary<EquipListResponsePacket.EquipParts, string> defaultIconNameTable
        = new CompactDictionary<EquipListResponsePacket.EquipParts, string>() {
            { EquipListResponsePacket.EquipParts.RIGHT, WEAPON_ICON_NAME},
            { EquipListResponsePacket.EquipParts.LEFT, WEAPON_ICON_NAME},
            { EquipListResponsePacket.EquipParts.HEAD, "head" },
            { EquipListResponsePacket.EquipParts.TOP, "top"},
            { EquipListResponsePacket.EquipParts.UNDER, "bottom"},
            { EquipListResponsePacket.EquipParts.ACCESSARY1, ACCESSORY_ICON_NAME},
            { EquipListResponsePacket.EquipParts.ACCESSARY2, ACCESSORY_ICON_NAME},
            { EquipListResponsePacket.EquipParts.ACCESSARY3, ACCESSORY_ICON_NAME},
            { EquipListResponsePacket.EquipParts.ACCESSARY4, ACCESSORY_ICON_NAME},
            { EquipListResponsePacket.EquipParts.JUEL, "orb" }
        };
    /// <summary>
    /// Fallback used in two places: the number of accessory bars shown, when constant data has no
    /// entry, and the usable accessory capacity, when the server reports zero or less.
    /// </summary>
    private const int DEFAULT_EXTEND_NUM = 2;
    // 装備種の表示順
    readonly EquipListResponsePacket.EquipParts[] EquipPartsSort = {
        EquipListResponsePacket.EquipParts.RIGHT,
        EquipListResponsePacket.EquipParts.LEFT,
        EquipListResponsePacket.EquipParts.HEAD,
        EquipListResponsePacket.EquipParts.TOP,
        EquipListResponsePacket.EquipParts.UNDER,
        EquipListResponsePacket.EquipParts.ACCESSARY1,
        EquipListResponsePacket.EquipParts.ACCESSARY2,
        EquipListResponsePacket.EquipParts.ACCESSARY3,
        EquipListResponsePacket.EquipParts.ACCESSARY4,
        EquipListResponsePacket.EquipParts.JUEL
    };
    /// <summary>
    /// ドメインマネージャー
    /// </summary>
    public EquipSetManager Mane { get; set; }
    /// <summary>
    /// メニュー側で破棄するアクション
    /// </summary>
    public System.Action OnClose = () => { };
    /// <summary> 装備種と装備可能リストの辞書 </summary>
    public CompactDictionary<EquipListResponsePacket.EquipParts, List<InventoryListResponsePacket.Bag>> EquipItemDic => m_EquipItemDic;

    /// <summary>
    /// The set window is passed in by CreateWindow. The select and confirm windows are created
    /// there from UI prefabs and stay owned by this controller until ResourcesDestroy.
    /// </summary>
    private EquipSetWindow equipSetWindow;
    private EquipSelectListWindow equipSelectWindow;
    private EquipChangeConformWindow equipChangeWindow;
    private HelpBookElement helpBookElement;

    /// <summary>
    /// Localized slot names, filled once by ResistIconName. The single-bar CreatePartsBar overload
    /// reads them for each bar's head label, so CreateWindow must come before any bar is built.
    /// </summary>
    private CompactDictionary<EquipListResponsePacket.EquipParts, string> m_PartsNameDic;
    /// <summary>
    /// Bars in display order. Index 0 is the first shown bar: TopObject, the default selection
    /// after a rebuild, and GetCurrentBar's fallback.
    /// </summary>
    private List<EquipPartsBar> m_PartsBarList;
    /// <summary>
    /// Whether the jewel slot gets a bar. Awake sets it from the player's PlayerPrefs flag, and
    /// CheckReleaseJewel can set it from the character level.
    /// </summary>
    private bool isReleaseJewel = false;
    /// <summary>
    /// Back-key gate. It is false while Init, UpdatePart or ChangeUiCategory rebuild the screen, so
    /// OnBackKey cannot close the menu halfway through.
    /// </summary>
    private bool m_isBackKey = false;
    private EquipPartsBar currentSelectPartsBar;
    private EquipListResponsePacket.EquipParts currentSelectParts;
    private GameObject m_barPrefab;
    /// <summary>
    /// Candidate items for each slot. The item currently equipped in that slot, when found, sits at
    /// index 0. The List instances are created once in Awake and afterwards only cleared and
    /// refilled.
    /// </summary>
    private CompactDictionary<EquipListResponsePacket.EquipParts, List<InventoryListResponsePacket.Bag>> m_EquipItemDic;
    private UIFocusableComponent focusCom;
    /// <summary>
    /// Cursor target remembered when the confirm window opens, so SetFocusPrevSelectWindow can put
    /// the cursor back on the same list entry.
    /// </summary>
    private GameObject prevSelectOnSelectWindow = null;
    /// <summary>
    /// How many accessory bars are shown at all. Whether each shown bar is usable is decided
    /// separately from the server capacity in CreatePartsBar.
    /// </summary>
    private int accessoryExtensionCount = DEFAULT_EXTEND_NUM;

    /// <summary>
    /// Creates one empty list for every slot in EquipPartsSort, so CreateItemList and
    /// SwitchEquipSelect can index any slot without a presence check.
    /// </summary>
    void Awake() {
        m_PartsBarList = new List<EquipPartsBar>();
        m_PartsNameDic = new CompactDictionary<EquipListResponsePacket.EquipParts, string>();
        m_EquipItemDic = new CompactDictionary<EquipListResponsePacket.EquipParts, List<InventoryListResponsePacket.Bag>>();
        foreach (EquipListResponsePacket.EquipParts part in EquipPartsSort) {
            m_EquipItemDic.Add(part, new List<InventoryListResponsePacket.Bag>());
        }

        m_barPrefab = Resources.Load(PARTS_BAR_PATH) as GameObject;
        accessoryExtensionCount = DEFAULT_EXTEND_NUM;
        ConstElement accExpansion = GlobalResources.instance.constData.Find(GameConstants.EQUIP_ACCESSORY_EXPANSION);
        if (accExpansion != null) {
            // Only the first value of the constant entry is read, as the accessory bar count; a
            // non-numeric value makes int.Parse throw here.
            accessoryExtensionCount = int.Parse(accExpansion.value[0]);
        }
        // Flag for each player number. -1 (absent) means no unlock has been recorded yet, and only
        // the value 1 shows the jewel bar.
        int releaseKey = PlayerPrefs.GetInt("ReleaseCreateJewel" + PlayerController.inst.fieldPlayer.playerNo, -1);
        isReleaseJewel = releaseKey == 1;
        // The instance null check lets the screen open when no tutorial manager exists; in that
        // case the state stays NONE.
        if (TutorialFlowManager.instance && TutorialFlowManager.instance.IsViewRecommendEquipSet) {
            tutorialState = TUTORIAL_STATE.RECOMMEND;
        }
    }

    /// <summary>
    /// Steps of the recommended-equipment guide. RecommendTask moves RECOMMEND to YESNO when its
    /// dialog opens, and YESNO to CLOSE once the player accepts.
    /// </summary>
    public enum TUTORIAL_STATE {
        /// <summary> 通常 </summary>
        NONE,
        /// <summary> かんたん装備おすすめ説明 </summary>
        RECOMMEND,
        /// <summary> かんたん装備おすすめ確認 </summary>
        YESNO,
        /// <summary> チュートリアル終了 </summary>
        CLOSE,
    }
    public TUTORIAL_STATE tutorialState { get; set; } = TUTORIAL_STATE.NONE;

    /// <summary>
    /// Valid only after CreatePartsBar has filled the bar list; with no bars, indexing element 0
    /// throws.
    /// </summary>
    public GameObject TopObject {
        get { return m_PartsBarList[0].gameObject; }
    }

    /// <summary>
    /// Forwards to the set window, which owns the click gate. ChangeEquipset and ChangeUiCategory
    /// close it for the length of their rebuild.
    /// </summary>
    public bool AllowClick {
        get { return equipSetWindow.AllowClick; }
        set { equipSetWindow.AllowClick = value; }
    }

    /// <summary>
    /// ウィンドウ生成
    /// </summary>
    public void CreateWindow(EquipSetWindow ui) {
        // Mane must already be assigned, since SetText reads the current set number. The help book
        // check also hides the set window's button when no book resolves.
        this.equipSetWindow = ui;

        equipSelectWindow = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/EquipWindow/EquipSelectListWindow").GetComponent<EquipSelectListWindow>();
        equipChangeWindow = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/EquipWindow/EquipChangeConformWindow").GetComponent<EquipChangeConformWindow>();
        // The confirm window starts hidden; SwitchEquipChange shows it when an item in the list is
        // chosen.
        this.equipChangeWindow.gameObject.SetActive(false);

        // Back references, so the child windows can call into this controller, for example
        // UpdateItemInfo or the Switch methods.
        equipSelectWindow.Ctrl = this;
        equipChangeWindow.Ctrl = this;

        ResistIconName();
        SetText();
        ResistHelpBookInfo();
        ResistEvent();
    }

    /// <summary>
    /// 部位名をリストに登録
    /// </summary>
    private void ResistIconName() {
        // Names are resolved once, when the window is created. The four accessory slots share one
        // localized word and differ only by the appended digit 1 to 4.
        m_PartsNameDic.Add(EquipListResponsePacket.EquipParts.RIGHT, StringTable.GetStringTable(StringTable.TableData.LOCALIZEEXCELSHEET_ID_1_EQUIP_WEAPON));
        m_PartsNameDic.Add(EquipListResponsePacket.EquipParts.LEFT, StringTable.GetStringTable(StringTable.TableData.LOCALIZEEXCELSHEET_ID_1_EQUIP_SUB_WEAPON));
        m_PartsNameDic.Add(EquipListResponsePacket.EquipParts.HEAD, StringTable.GetStringTable(StringTable.TableData.LOCALIZEEXCELSHEET_ID_1_EQUIP_HEAD));
        m_PartsNameDic.Add(EquipListResponsePacket.EquipParts.TOP, StringTable.GetStringTable(StringTable.TableData.LOCALIZEEXCELSHEET_ID_1_EQUIP_UPPER));
        m_PartsNameDic.Add(EquipListResponsePacket.EquipParts.UNDER, StringTable.GetStringTable(StringTable.TableData.LOCALIZEEXCELSHEET_ID_1_EQUIP_LOWER));
        m_PartsNameDic.Add(EquipListResponsePacket.EquipParts.ACCESSARY1, StringTable.GetStringTable(StringTable.TableData.LOCALIZEEXCELSHEET_ID_1_EQUIP_ACCESSORY) + "1");
        m_PartsNameDic.Add(EquipListResponsePacket.EquipParts.ACCESSARY2, StringTable.GetStringTable(StringTable.TableData.LOCALIZEEXCELSHEET_ID_1_EQUIP_ACCESSORY) + "2");
        m_PartsNameDic.Add(EquipListResponsePacket.EquipParts.ACCESSARY3, StringTable.GetStringTable(StringTable.TableData.LOCALIZEEXCELSHEET_ID_1_EQUIP_ACCESSORY) + "3");
        m_PartsNameDic.Add(EquipListResponsePacket.EquipParts.ACCESSARY4, StringTable.GetStringTable(StringTable.TableData.LOCALIZEEXCELSHEET_ID_1_EQUIP_ACCESSORY) + "4");
        m_PartsNameDic.Add(EquipListResponsePacket.EquipParts.JUEL, StringTable.GetStringTable(StringTable.TableData.LOCALIZEEXCELSHEET_ID_1_EQUIP_GEM));
    }

    private void ResistHelpBookInfo() {
        // The help book is set only when a content-invite entry for the equip window exists, is
        // enabled and its help book id resolves. Otherwise the button is hidden, and ClickHelpBook
        // ignores presses.
        ContentInviteElement? data = GlobalResources.instance.contentInviteData.Find(UiWindowNameEnum.EquipMainWindow);
        if (data != null && data.Value.isEnable) {
            helpBookElement = GlobalResources.instance.helpBookData.find(data.Value.help_book_id);
        }
        if (helpBookElement == null) {
            this.equipSetWindow.HelpBookButtonObject.SetActive(false);
        }
    }

    private void ResistEvent() {
        // ChangeUiCategory calls this again. Each line assigns rather than adds a handler, so
        // repeated calls leave exactly one handler per event.
        equipSetWindow.OnPartsClick = ClickPartsBar;
        equipSetWindow.OnHelpBookButtonClick = ClickHelpBook;
        equipSetWindow.OnEquipSetNoChangeButtonClick = ClickEquipSetNoChange;
        equipSetWindow.OnCloseButtonClick = CloseTask;
        equipSetWindow.OnBackKeyClick = OnBackKey;

        equipSelectWindow.OnEquipBar = ClickEquipBar;
        equipSelectWindow.OnRecommendClick = ClickRecommendEquip;
    }

    /// <summary>
    /// 初期化(装備変更後にも呼ばれる)
    /// </summary>
    public IEnumerator Init() {
        // Back key stays blocked until the whole rebuild has finished. Old bars are destroyed
        // first so the new set does not pile onto them.
        m_isBackKey = false;
        DestroyAllBar();
        CommonUtilBase.CreateConnectDialog();
        // The data refresh and save must finish before the bars and lists read Mane's current set
        // and bag.
        yield return Mane.UpdateInfoRequiredEquipAvatarSet();
        yield return Mane.Save();
        CreatePartsBar();
        CreateItemList();
        CommonUtilBase.DeleteConnectDialog();
        // Focus is rebuilt last, because GetFocusObject gathers the bars and list entries created
        // just above.
        CreateFocus();
        m_isBackKey = true;
        yield break;
    }

    /// <summary>
    /// 指定部位の再取得
    /// </summary>
    /// <param name="selectParts"></param>
    /// <returns></returns>
    public IEnumerator PartReInitialize(EquipListResponsePacket.EquipParts selectParts) {
        // Refreshes data and the candidate lists but keeps the existing bars, which UpdatePart
        // then refreshes in place. The select window is reinitialized before SwitchEquipSelect, so
        // it shows the refreshed list for selectParts.
        CommonUtilBase.CreateConnectDialog();
        yield return Mane.UpdateInfoRequiredEquipAvatarSet();
        yield return Mane.Save();
        CreateItemList();
        yield return equipSelectWindow.Initialize();
        SwitchEquipSelect(selectParts);
        UpdatePart(selectParts);
        CommonUtilBase.DeleteConnectDialog();
    }

    private void SetText() {
        equipSetWindow.TitleLabel = StringTable.GetStringTable(StringTable.TableData.LOCALIZEEXCELSHEET_ID_1_EQUIP_SET);
        equipSetWindow.CloseButtonLabel = StringTable.GetStringTable(StringTable.TableData.LOCALIZEEXCELSHEET_ID_0_CLOSE);
        equipSetWindow.EquipsetNoButtonLabel = GetChangeButtonLabel(Mane.CurrentEquipSetNo);
    }

    private string GetChangeButtonLabel(int setNo) {
        // Localized change label followed by the number; for set 3 the label ends in "3".
        return string.Format("{0}{1}", StringTable.GetStringTable(StringTable.TableData.LOCALIZEEXCELSHEET_ID_1_EQUIP_CHANGE), setNo);
    }

    private void CreateItemList() {
        // Lists are cleared, not replaced, so the List instances created in Awake are reused on
        // every rebuild.
        foreach (List<InventoryListResponsePacket.Bag> value in m_EquipItemDic.Values) {
            value.Clear();
        }

        long[] equipUIDAry = Mane.CurrentSelectedEquipmentList;
        ItemElement firstWeaponEle = null;
        // Main weapon is looked up from the uid equipped in RIGHT. When that uid is 0 or not in
        // the bag, SearchBagItem yields a default Bag, and the element lookup result decides
        // whether the sub-weapon rules below apply.
        InventoryListResponsePacket.Bag currentFirstWeapon = SearchBagItem(equipUIDAry[(int)EquipListResponsePacket.EquipParts.RIGHT]);
        firstWeaponEle = GlobalResources.instance.itemData.find(currentFirstWeapon.itemNo);

        for (int i = 0; i < Mane.BagItemList.Count; i++) {
            InventoryListResponsePacket.Bag item = Mane.BagItemList[i];
            ItemElement ele = GlobalResources.instance.itemData.find(item.itemNo);
            // Attaches the looked-up element to this item, which is the value later inserted into
            // the slot lists.
            item.itemElement = ele;

            // 装備アイテム以外はスルー
            if (!ele.isWeapon && !ele.isArmor) {
                continue;
            }

            // GetEquipParts reduces every weapon to RIGHT and every accessory to ACCESSARY1, so
            // each branch below spreads the item over the slots it may go into.
            EquipListResponsePacket.EquipParts site = GetEquipParts(ele);
            // Weapons: an item equipped in RIGHT or LEFT goes to the front of that slot's list.
            // Any other weapon goes into RIGHT, and also into LEFT when the next condition allows.
            if (site == EquipListResponsePacket.EquipParts.RIGHT) {
                if (equipUIDAry[(int)EquipListResponsePacket.EquipParts.RIGHT] == item.itemUniqueNo) {
                    m_EquipItemDic[EquipListResponsePacket.EquipParts.RIGHT].Insert(0, item);
                } else if (equipUIDAry[(int)EquipListResponsePacket.EquipParts.LEFT] == item.itemUniqueNo) {
                    m_EquipItemDic[EquipListResponsePacket.EquipParts.LEFT].Insert(0, item);
                } else {
                    // 空かじゃなければ、メインウェポンに登録
                    m_EquipItemDic[EquipListResponsePacket.EquipParts.RIGHT].Add(item);

                    // サブウェポンにどんなウェポンもはめられるか、メインウェポンと同武器種のときははめられる
                    if (firstWeaponEle != null) {
                        // LEFT gets the weapon in two cases. If the main weapon and the candidate
                        // are both one-handed, it is added. If the main weapon is two-handed, only
                        // a candidate of the same ItemSubKindId is added. For example, a
                        // one-handed main weapon and a two-handed candidate puts the candidate in
                        // RIGHT only.
                        if ((!ItemData.IsTwoHanded(firstWeaponEle) && !ItemData.IsTwoHanded(ele))
                            || (ItemData.IsTwoHanded(firstWeaponEle) && ele.ItemSubKindId == firstWeaponEle.ItemSubKindId)) {
                            m_EquipItemDic[EquipListResponsePacket.EquipParts.LEFT].Add(item);
                        }
                    }
                }
            } else if (site == EquipListResponsePacket.EquipParts.ACCESSARY1) {
                // Accessories: an item equipped in slot N leads only list N. Any unequipped
                // accessory is added to all four lists, so the same item is offered in every
                // accessory slot.
                if (equipUIDAry[(int)EquipListResponsePacket.EquipParts.ACCESSARY1] == item.itemUniqueNo) {
                    m_EquipItemDic[EquipListResponsePacket.EquipParts.ACCESSARY1].Insert(0, item);
                } else if (equipUIDAry[(int)EquipListResponsePacket.EquipParts.ACCESSARY2] == item.itemUniqueNo) {
                    m_EquipItemDic[EquipListResponsePacket.EquipParts.ACCESSARY2].Insert(0, item);
                } else if (equipUIDAry[(int)EquipListResponsePacket.EquipParts.ACCESSARY3] == item.itemUniqueNo) {
                    m_EquipItemDic[EquipListResponsePacket.EquipParts.ACCESSARY3].Insert(0, item);
                } else if (equipUIDAry[(int)EquipListResponsePacket.EquipParts.ACCESSARY4] == item.itemUniqueNo) {
                    m_EquipItemDic[EquipListResponsePacket.EquipParts.ACCESSARY4].Insert(0, item);
                } else {
                    m_EquipItemDic[EquipListResponsePacket.EquipParts.ACCESSARY1].Add(item);
                    m_EquipItemDic[EquipListResponsePacket.EquipParts.ACCESSARY2].Add(item);
                    m_EquipItemDic[EquipListResponsePacket.EquipParts.ACCESSARY3].Add(item);
                    m_EquipItemDic[EquipListResponsePacket.EquipParts.ACCESSARY4].Add(item);
                }
            } else if (site == EquipListResponsePacket.EquipParts.LEFT) {
                // Sub items: the equipped one leads the list. Others are listed only while a
                // one-handed main weapon is equipped, so with no main weapon or a two-handed one,
                // only the equipped sub item appears.
                if (equipUIDAry[(int)site] == item.itemUniqueNo) {
                    // 装備中
                    m_EquipItemDic[site].Insert(0, item);
                } else if (firstWeaponEle != null && !ItemData.IsTwoHanded(firstWeaponEle)) {
                    // 両手持ち武器じゃなければ登録
                    m_EquipItemDic[site].Add(item);
                }
            } else {
                // Head, top, under and jewel: the equipped item goes to index 0, and everything
                // else is appended in bag order.
                if (equipUIDAry[(int)site] == item.itemUniqueNo) {
                    m_EquipItemDic[site].Insert(0, item);
                } else {
                    m_EquipItemDic[site].Add(item);
                }
            }
        }
    }

    /// <summary>
    /// Weapons map to RIGHT; armor maps by sub kind, with all accessories mapped to ACCESSARY1.
    /// Unmatched armor sub kinds fall through to RIGHT, and CreateItemList then lists them under
    /// the weapon rules.
    /// </summary>
    private EquipListResponsePacket.EquipParts GetEquipParts(ItemElement ele) {
        if (ele.isWeapon) {
            return EquipListResponsePacket.EquipParts.RIGHT;
        } else if (ele.isArmor) {
            switch ((ItemElement.NewItemSubKind)ele.itemsubKind) {
                case ItemElement.NewItemSubKind.HEAD:
                    return EquipListResponsePacket.EquipParts.HEAD;
                case ItemElement.NewItemSubKind.FUKUPPER:
                    return EquipListResponsePacket.EquipParts.TOP;
                case ItemElement.NewItemSubKind.FUKUUNDER:
                    return EquipListResponsePacket.EquipParts.UNDER;
                case ItemElement.NewItemSubKind.ACCESSORY:
                    return EquipListResponsePacket.EquipParts.ACCESSARY1;
                case ItemElement.NewItemSubKind.MAGIC_STONE:
                    return EquipListResponsePacket.EquipParts.JUEL;
                case ItemElement.NewItemSubKind.SUB:
                    return EquipListResponsePacket.EquipParts.LEFT;
                default:
                    break;
            }
        }
        return EquipListResponsePacket.EquipParts.RIGHT;
    }

    /// <summary>
    /// Linear scan of the bag by unique number. When nothing matches it returns a freshly
    /// constructed Bag value instead of null, so callers read its default itemNo.
    /// </summary>
    private InventoryListResponsePacket.Bag SearchBagItem(long uid) {
        List<InventoryListResponsePacket.Bag> bags = Mane.BagItemList;
        for (int i = 0; i < bags.Count; i++) {
            if (uid == bags[i].itemUniqueNo) {
                return bags[i];
            }
        }
        return new InventoryListResponsePacket.Bag();
    }

    /// <summary>
    /// Walks EquipPartsSort, stopping at the shorter of that array and the equipment uid array.
    /// Hidden slots are skipped, so bar indices do not match slot positions.
    /// </summary>
    private void CreatePartsBar() {
        long[] uidAry = Mane.CurrentSelectedEquipmentList;
        int accessoryNum = 0;
        // Usable accessory slots: the server's capacity when it is positive, otherwise 2.
        int accessoryMaxNum = Mane.EquipListRes.equipAccessoryCapacity > 0 ? Mane.EquipListRes.equipAccessoryCapacity : DEFAULT_EXTEND_NUM;
        for (int i = 0; i < uidAry.Length && i < EquipPartsSort.Length; i++) {
            bool isExtend = true;
            EquipListResponsePacket.EquipParts site = EquipPartsSort[i];
            switch (site) {
                case EquipListResponsePacket.EquipParts.ACCESSARY1:
                case EquipListResponsePacket.EquipParts.ACCESSARY2:
                case EquipListResponsePacket.EquipParts.ACCESSARY3:
                case EquipListResponsePacket.EquipParts.ACCESSARY4:
                    // Worked example: with 4 bars allowed and capacity 2, ACCESSARY1 and 2 are
                    // usable and 3 and 4 show as locked. With 2 bars allowed, ACCESSARY3 and 4 get
                    // no bar at all.
                    accessoryNum++;
                    if (accessoryNum > accessoryExtensionCount) {
                        continue;
                    } else {
                        isExtend = accessoryNum <= accessoryMaxNum;
                    }
                    break;

                case EquipListResponsePacket.EquipParts.JUEL:
                    // Jewel bar appears only after the unlock recorded in isReleaseJewel.
                    if (!isReleaseJewel) {
                        continue;
                    }
                    break;

                default:
                    break;
            }
            // The uid array is indexed by the slot's enum value, not by the loop index, because
            // skipped slots shift the loop index.
            EquipPartsBar bar = CreatePartsBar(site, uidAry[(int)site], isExtend);
            m_PartsBarList.Add(bar);
        }

        // Finds the LEFT bar so its look can follow the main weapon: tinted by the main weapon's
        // item number, or darkened when the array's first entry is 0.
        EquipPartsBar second = null;
        for (int i = 0; i < m_PartsBarList.Count; i++) {
            m_PartsBarList[i].gameObject.SetActive(true);
            if (m_PartsBarList[i].m_PartsName == EquipListResponsePacket.EquipParts.LEFT) {
                second = m_PartsBarList[i];
            }
        }

        if (second != null) {
            if (uidAry[0] != 0) {
                InventoryListResponsePacket.Bag firstWeapon = SearchBagItem(uidAry[0]);
                second.ChangeLeftWeaponBarColor(firstWeapon.itemNo);
            } else {
                second.ChangeDark();
            }
        }

        // After every rebuild the first bar becomes the selection, whatever was selected before;
        // ChangeUiCategory restores the earlier slot afterwards.
        currentSelectPartsBar = m_PartsBarList[0];
        currentSelectPartsBar.SetSelect(true);
        currentSelectParts = currentSelectPartsBar.m_PartsName;
        equipSetWindow.PartsBarPanel.ScrollReset(false);
    }

    /// <summary>
    /// Produces one bar in one of four states. A locked accessory shows only the not-extended
    /// label. An empty slot shows the default icon. A uid whose item element is unknown also shows
    /// the default icon. Anything else gets the item plus weapon or armor detail and the buff info
    /// from the manager.
    /// </summary>
    private EquipPartsBar CreatePartsBar(EquipListResponsePacket.EquipParts site, long equipUID, bool isExtend) {
        EquipPartsBar itemBar = CommonApiBase.CreatePreUI(m_barPrefab, null).GetComponent<EquipPartsBar>();
        this.equipSetWindow.PartsBarPanel.AddBar(itemBar.gameObject, this.equipSetWindow);
        itemBar.Init(m_barPrefab.name, site);
        itemBar.SetHeadLabel(m_PartsNameDic[site]);
        itemBar.ChangeIconImage(defaultIconNameTable[site]);
        itemBar.IsExtension = isExtend;

        if (!isExtend) {
            itemBar.ChangeNotExtend("[FFFF00]" + StringTable.GetStringTable(StringTable.TableData.LOCALIZEEXCELSHEET_ID_1_EQUIP_NOT_EXTEND));
            return itemBar;
        }

        if (equipUID == 0) {
            itemBar.DefaultBar(defaultIconNameTable[itemBar.m_PartsName]);
            return itemBar;
        }

        InventoryListResponsePacket.Bag bag = SearchBagItem(equipUID);
        ItemElement itemEle = GlobalResources.instance.itemData.find(bag.itemNo);
        if (itemEle == null) {
            itemBar.DefaultBar(defaultIconNameTable[itemBar.m_PartsName]);
            return itemBar;
        }
        // Remaining special buff time for this unique item, passed to the bar together with the
        // item.
        float remainedSpecialBuffTime = Mane.GetItemSpecialBuffRemainingTime(bag.itemUniqueNo);
        itemBar.SetItem(bag, itemEle, remainedSpecialBuffTime);

        if (itemEle.isWeapon) {
            itemBar.GetWeaponInfo(Mane.WeaponUniqueInfoDic[bag.itemUniqueNo], Mane.BuffInfos);
        } else {
            itemBar.GetArmorInfo(Mane.ClothUniqueInfoDic[bag.itemUniqueNo], Mane.BuffInfos);
        }
        return itemBar;
    }

    /// <summary>
    /// Clears the panel and the list together, so m_PartsBarList never refers to destroyed bars.
    /// </summary>
    private void DestroyAllBar() {
        equipSetWindow.PartsBarPanel.AllBarDestroy();
        m_PartsBarList.Clear();
    }

    /// <summary>
    /// Barのみアイコン、部位名、装備名を更新する
    /// </summary>
    public void UpdatePart(EquipListResponsePacket.EquipParts site) {
        // Refreshes every existing bar from the current equipment array without creating or
        // destroying bars, and re-applies the selection to the given slot.
        CommonUtilBase.CreateConnectDialog();
        m_isBackKey = false;
        foreach (EquipPartsBar bar in m_PartsBarList) {
            bar.SetSelect(false);
            long[] uidAry = Mane.CurrentSelectedEquipmentList;
            long uid = uidAry[(int)bar.m_PartsName];
            if (uid == 0) {
                // Mirrors CreatePartsBar: an empty LEFT slot is darkened when the array's first
                // entry is also 0, and otherwise shows the default icon.
                if (uidAry[0] == 0 && bar.m_PartsName == EquipListResponsePacket.EquipParts.LEFT) {
                    bar.ChangeDark();
                } else {
                    bar.DefaultBar(defaultIconNameTable[bar.m_PartsName]);
                }
                continue;
            }

            InventoryListResponsePacket.Bag bag = SearchBagItem(uid);
            ItemElement itemEle = GlobalResources.instance.itemData.find(bag.itemNo);
            if (itemEle == null) {
                bar.DefaultBar(defaultIconNameTable[bar.m_PartsName]);
                continue;
            }

            float remainedSpecialBuffTime = Mane.GetItemSpecialBuffRemainingTime(bag.itemUniqueNo);
            bar.SetItem(bag, itemEle, remainedSpecialBuffTime);
            if (itemEle.isWeapon) {
                bar.GetWeaponInfo(Mane.WeaponUniqueInfoDic[bag.itemUniqueNo], Mane.BuffInfos);
            } else {
                bar.GetArmorInfo(Mane.ClothUniqueInfoDic[bag.itemUniqueNo], Mane.BuffInfos);
            }
        }

        // If the slot has no bar, for example a hidden jewel or accessory slot, GetCurrentBar
        // falls back to the first bar.
        currentSelectPartsBar = GetCurrentBar(site);
        currentSelectPartsBar.SetSelect(true);
        currentSelectParts = site;

        m_isBackKey = true;
        CommonUtilBase.DeleteConnectDialog();
    }

    /// <summary>
    /// Returns the bar for the slot, or the first bar when none matches. The fallback requires at
    /// least one bar.
    /// </summary>
    private EquipPartsBar GetCurrentBar(EquipListResponsePacket.EquipParts _site) {
        foreach (EquipPartsBar bar in m_PartsBarList) {
            if (bar.m_PartsName == _site) {
                return bar;
            }
        }
        return m_PartsBarList[0];
    }

    /// <summary> バッグアイテム情報を入力する </summary>
    public void UpdateItemInfo(InventoryListResponsePacket.Bag bagItem) {
        // Forwards a bag item's updated info to the select window.
        equipSelectWindow.UpdateBagItemInfo(bagItem);
    }

    /// <summary>
    /// ヘルプブックボタンタスク
    /// </summary>
    void ClickHelpBook() {
        // Presses are ignored when no help book was resolved. Otherwise all three windows are
        // hidden and the help view's completion callback brings the select window back.
        if (helpBookElement == null) {
            return;
        }
        DisableWindow();
        HelpContentExec helpExec = HelpContentExec.Create((res) => { SwitchEquipSelect(); }, helpBookElement);
    }

    /// <summary>
    /// メニューを閉じる(ドメイン側実装)
    /// </summary>
    void CloseTask() {
        // Closing itself is left to OnClose, which the menu side assigns; by default it does
        // nothing.
        OnClose();
    }

    /// <summary> 戻るキー入力時 </summary>
    public void OnBackKey() {
        // Closes only outside a rebuild and while the confirm window is not showing.
        if (m_isBackKey && !equipChangeWindow.isActiveAndEnabled) {
            OnClose();
        }
    }

    /// <summary>
    /// かんたん装備ボタン押下
    /// </summary>
    public void ClickRecommendEquip() {
        // Runs on this component, so the coroutine stops if this object is disabled or destroyed.
        StartCoroutine(RecommendTask());
    }

    /// <summary>
    /// 作成したウィンドウが閉じられないため削除
    /// </summary>
    public void ResourcesDestroy() {
        // Both windows were created under the UI root rather than as children of this object, so
        // they are destroyed explicitly here.
        if (equipSelectWindow != null) {
            GameObject.Destroy(equipSelectWindow.gameObject);
        }
        if (equipChangeWindow != null) {
            GameObject.Destroy(equipChangeWindow.gameObject);
        }
    }

    /// <summary>
    /// 装備セット番号変更ボタン押下
    /// </summary>
    void ClickEquipSetNoChange() {
        StartCoroutine(ChangeEquipset());
    }

    /// <summary>
    /// Clicks are blocked and the connect dialog is shown for the whole switch. The bars and lists
    /// are rebuilt for the new set before the select window is reinitialized and shown.
    /// </summary>
    IEnumerator ChangeEquipset() {
        equipSetWindow.AllowClick = false;
        CommonUtilBase.CreateConnectDialog();
        yield return Mane.ChangeEquipList();
        DestroyAllBar();
        CreatePartsBar();
        CreateItemList();
        yield return equipSelectWindow.Initialize();
        // currentSelectPartsBar is the first bar that CreatePartsBar just selected, so after a set
        // change the compare item and the shown list are for the first slot.
        equipChangeWindow.SetCompareItem(currentSelectPartsBar.m_Item.itemNo);
        SwitchEquipSelect(currentSelectPartsBar.m_PartsName);

        equipSetWindow.EquipsetNoButtonLabel = GetChangeButtonLabel(Mane.CurrentEquipSetNo);
        CommonUtilBase.DeleteConnectDialog();
        CreateFocus();
        equipSetWindow.AllowClick = true;
    }

    /// <summary>
    /// 装備外すなどの上画面のカテゴリ変更に伴う処理
    /// </summary>
    public void OnChangeUiCategory() {
        StartCoroutine(ChangeUiCategory());
    }

    /// <summary>
    /// Remembers the selected slot, rebuilds the whole screen, then reselects that slot.
    /// </summary>
    IEnumerator ChangeUiCategory() {
        equipSetWindow.AllowClick = false;
        m_isBackKey = false;

        EquipListResponsePacket.EquipParts oldCurrentParts = currentSelectParts;
        // May show a modal unlock dialog and waits for it, so a newly unlocked jewel bar is
        // included in the rebuild.
        yield return CheckReleaseJewel();
        ResistEvent();
        SetText();

        SwitchEquipSelect();
        DestroyAllBar();
        CreatePartsBar();
        CreateItemList();
        yield return equipSelectWindow.Initialize();

        // If the old slot has no bar now, GetCurrentBar returns the first bar. The bar chosen by
        // CreatePartsBar is deselected before the old one is reselected.
        EquipPartsBar bar = GetCurrentBar(oldCurrentParts);
        currentSelectPartsBar.SetSelect(false);
        bar.SetSelect(true);
        currentSelectPartsBar = bar;
        currentSelectParts = oldCurrentParts;

        CreateFocus();
        m_isBackKey = true;
        equipSetWindow.AllowClick = true;
    }

    void ClickPartsBar(GameObject component) {
 
        // A locked accessory bar starts the accessory extension flow instead of selecting the
        // slot.
        EquipPartsBar bar = component.GetComponent<EquipPartsBar>();
        if (!bar.IsExtension) {
            CommonUtilBase.StartCoroutine(DoExtendAccessory());
            return;
        }
        currentSelectPartsBar.SetSelect(false);
        bar.SetSelect(true);
        currentSelectPartsBar = bar;
        currentSelectParts = currentSelectPartsBar.m_PartsName;
        // Selecting a bar sets the confirm window's compare item to that bar's item and shows the
        // candidate list for its slot.
        equipChangeWindow.SetCompareItem(currentSelectPartsBar.m_Item.itemNo);
        SwitchEquipSelect(currentSelectPartsBar.m_PartsName);
    }

    void ClickEquipBar(ItemBarBase bar, EquipListResponsePacket.EquipParts parts) {
        // Clicks on list entries are ignored unless they belong to the slot that is currently
        // selected.
        if (parts != currentSelectParts) {
            return;
        }
        // An entry whose E mark is enabled is treated as a removal; any other entry is treated as
        // equipping.
        SwitchEquipChange(parts, bar.Emark.enabled ? EquipChangeConformWindow.ChangeKind.Remove : EquipChangeConformWindow.ChangeKind.Equip, bar.ItemInfo);
    }

    /// <summary>
    /// Decides the jewel unlock once per player: it runs only while the flag is still -1 and
    /// records 1 after the unlock message has been dismissed.
    /// </summary>
    IEnumerator CheckReleaseJewel() {
        string key = "ReleaseCreateJewel" + PlayerController.inst.fieldPlayer.playerNo;
        int release = PlayerPrefs.GetInt(key, -1);
        if (release == -1) {
            // Worked example: with an unlock level of 20 and a base level of 25, 20 ≤ 25 unlocks
            // the jewel. At level 19 nothing is stored, so the check runs again next time.
            int jewelReleaseLv = int.Parse(GlobalResources.instance.constData.Find(GameConstants.JEWEL_RELEASE_LV).value[0]);
            isReleaseJewel = (jewelReleaseLv <= Mane.CharaStatus.inBaseLv);
            if (isReleaseJewel) {
                OKWindowWithFrame okw = OKWindowWithFrame.Create(false);
                okw.SetModal();
                okw.SetMsg(StringTable.GetStringTable(StringTable.TableData.LOCALIZEEXCELSHEET_ID_1_EQUIPCHANGE_RELEASE_TITLE)
                          , StringTable.GetStringTable(StringTable.TableData.LOCALIZEEXCELSHEET_ID_1_EQUIPCHANGE_RELEASE_MESSAGE)
                          , StringTable.GetStringTable(StringTable.TableData.LOCALIZEEXCELSHEET_ID_1_EQUIPCHANGE_RELEASE_MESSAGE2));
                // A destroyed Unity object tests false, so this waits until the message window is
                // closed.
                while (okw) {
                    yield return null;
                }

                PlayerPrefs.SetInt(key, 1);
            }
        }
    }

    /// <summary>
    /// 装備拡張タスク
    /// </summary>
    /// <returns></returns>
    IEnumerator DoExtendAccessory() {
        // Hides all windows, then steps through four checks: is extension possible, is the
        // extension item owned, is it unlocked, does the player confirm. Each early exit shows the
        // select window again.
        DisableWindow();

        EquipPartsExtendController equipExtedCol = new EquipPartsExtendController();
        ItemElement extendItemEle = null;
        bool canExtend = false;
        // Results come back through callbacks into these locals, and they are checked right after
        // the call returns.
        equipExtedCol.CanExtendParts((result, itemEle) => {
            canExtend = result;
            extendItemEle = itemEle;
        }, GameConstants.EQUIP_ACCESSORY_EXTEND_ITEMNO);
        // そもそも拡張可能でないときは何もしない
        if (extendItemEle == null || !canExtend) {
            SwitchEquipSelect();
            yield break;
        }

        bool haveItem = false;
        // Nullable because the Bag is a value; it is read only after haveItem is true.
        InventoryListResponsePacket.Bag? extendBag = null;
        equipExtedCol.HaveExtendItem((res, bag) => {
            haveItem = res;
            extendBag = bag;
        }, Mane.BagItemList, extendItemEle.itemNo);
        if (!haveItem) {
            OkWindowExec.Create(res => SwitchEquipSelect(),
                                StringTable.GetStringTable(StringTable.TableData.LOCALIZEEXCELSHEET_ID_1_INVENTORY_UPDATE_TITLE),
                                string.Format(StringTable.GetStringTable(StringTable.TableData.LOCALIZEEXCELSHEET_ID_1_INVENTORY_ITEM_NOT_HAVED), extendItemEle.jpName));
            yield break;
        }
        if (extendBag.Value.locked) {
            OkWindowExec.Create(res => SwitchEquipSelect(),
                                StringTable.GetStringTable(StringTable.TableData.LOCALIZEEXCELSHEET_ID_1_INVENTORY_UPDATE_TITLE),
                                string.Format(StringTable.GetStringTable(StringTable.TableData.LOCALIZEEXCELSHEET_ID_0_ITEM_LOCKED), extendItemEle.jpName));
            yield break;
        }

        // 使用確認
        bool isDoExtend = false;
        YesNoExec yesNoWin = YesNoExec.Create((res) => { isDoExtend = res; },
                                                              StringTable.GetStringTable(StringTable.TableData.LOCALIZEEXCELSHEET_ID_1_INVENTORY_UPDATE_TITLE),
                                                              string.Format(StringTable.GetStringTable(StringTable.TableData.LOCALIZEEXCELSHEET_ID_1_INVENTORY_UPDATE_TEXT),
                                                                            extendItemEle.jpName) + "\n" +
                                                              StringTable.GetStringTable(StringTable.TableData.LOCALIZEEXCELSHEET_ID_1_INVENTORY_ITEM_DECREASE_WARNING));
        // Waits until the confirmation dialog is destroyed; isDoExtend holds the player's choice.
        while (yesNoWin != null) {
            yield return null;
        }
        if (!isDoExtend) {
            SwitchEquipSelect();
            yield break;
        }

        // 拡張実行
        CommonUtilBase.CreateConnectDialog();
        InventoryUseResponsePacket resultPacket = null;
        // Uses the extension item by its unique number on the server, with the connect dialog
        // shown for the duration of the request.
        yield return equipExtedCol.UsePartsExtensionItem((res) => { resultPacket = res; }, extendBag.Value.itemUniqueNo);
        CommonUtilBase.DeleteConnectDialog();

        string message = null;
        // Success names the used item; any other result shows the generic failure text.
        if (resultPacket.inResult == InventoryUseResponsePacket.Result.OK) {
            message = string.Format(StringTable.GetStringTable(StringTable.TableData.LOCALIZEEXCELSHEET_ID_1_INVENTORY_ITEM_USE), extendItemEle.jpName);
        } else {
            message = string.Format(StringTable.GetStringTable(StringTable.TableData.LOCALIZEEXCELSHEET_ID_1_INVENTORY_USE_FAILED), new object[0]);
        }

        // 結果ウィンドウ
        OkWindowExec okw = OkWindowExec.Create((res) => { SwitchEquipSelect(); }, StringTable.GetStringTable(StringTable.TableData.LOCALIZEEXCELSHEET_ID_1_INVENTORY_UPDATE_TITLE), message);
        // Waits for the result window; its callback has already restored the select window.
        while (okw != null) {
            yield return null;
        }
        // Only a successful use triggers a full Init, which rebuilds the bars with the new
        // accessory capacity.
        if (resultPacket.inResult == InventoryUseResponsePacket.Result.OK) {
            yield return Init();
        }
    }

    /// <summary>
    /// Shows the confirm window over the set window and hides the list, without changing the item
    /// it shows. The list's cursor target is remembered first.
    /// </summary>
    public void SwitchEquipChange() {
        prevSelectOnSelectWindow = focusCom.selectedObject;
        equipChangeWindow.gameObject.SetActive(true);
        equipSelectWindow.gameObject.SetActive(false);
        equipSetWindow.gameObject.SetActive(true);
    }

    /// <summary>
    /// Fills the confirm window with slot, item and kind before Init, then re-registers focus so
    /// the confirm buttons become reachable.
    /// </summary>
    public void SwitchEquipChange(EquipListResponsePacket.EquipParts selectParts, EquipChangeConformWindow.ChangeKind equipKind, InventoryListResponsePacket.Bag in_Bag) {
        prevSelectOnSelectWindow = focusCom.selectedObject;
        equipChangeWindow.gameObject.SetActive(true);
        equipSelectWindow.gameObject.SetActive(false);
        equipSetWindow.gameObject.SetActive(true);

        equipChangeWindow.SetPartsName(selectParts);
        equipChangeWindow.SetItem(in_Bag);
        equipChangeWindow.SetKind(equipKind);
        equipChangeWindow.Init();
        UpdateFocus();

        // 装備解除時は、解除ボタンを初期選択対象に
        if (equipKind == EquipChangeConformWindow.ChangeKind.Remove && selectParts == EquipListResponsePacket.EquipParts.RIGHT) {
            // Removing the main weapon starts the cursor on Cancel; every other case starts on
            // Decide.
            focusCom.selectedObject = equipChangeWindow.CancelButton;
        } else {
            focusCom.selectedObject = equipChangeWindow.DecideButton;
        }
    }

    /// <summary>
    /// Shows the set window with the list and hides the confirm window. Callers use it to restore
    /// the screen after dialogs.
    /// </summary>
    public void SwitchEquipSelect() {
        equipChangeWindow.gameObject.SetActive(false);
        equipSelectWindow.gameObject.SetActive(true);
        equipSetWindow.gameObject.SetActive(true);
    }

    /// <summary>
    /// Also loads the slot's candidate list into the select window and puts the cursor on its first
    /// entry. The slot must exist in m_EquipItemDic, which Awake ensures for every sorted slot.
    /// </summary>
    public void SwitchEquipSelect(EquipListResponsePacket.EquipParts selectParts) {
        SwitchEquipSelect();
        equipSelectWindow.SetDispEquipKind(selectParts, m_EquipItemDic[selectParts]);
        UpdateFocus();
        focusCom.selectedObject = equipSelectWindow.TopObject;
    }

    /// <summary>
    /// Hides all three windows while a dialog or help view takes over. Callers bring the screen
    /// back with SwitchEquipSelect when that dialog closes.
    /// </summary>
    public void DisableWindow() {
        equipChangeWindow.gameObject.SetActive(false);
        equipSelectWindow.gameObject.SetActive(false);
        equipSetWindow.gameObject.SetActive(false);
    }

    /// <summary>
    /// Destroys any focus component objects left under this object before creating a new one, so
    /// repeated rebuilds keep a single cursor controller.
    /// </summary>
    private void CreateFocus() {
        UIFocusableComponent[] ChildObjects = this.gameObject.transform.GetComponentsInChildren<UIFocusableComponent>();
        foreach (UIFocusableComponent ChildObject in ChildObjects) {
            GameObject.Destroy(ChildObject.gameObject);
        }
        focusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObject().ToArray(), UIFocusableComponent.OperationMode.Cursor, this.gameObject);
        focusCom.SetCancelButtonChange(equipSetWindow.cancelObject);
        // Cancel key moves the cursor to the confirm window's Cancel while it is shown, and to the
        // set window's cancel object otherwise.
        focusCom.onCancelKeyAction = () => {
            if (equipChangeWindow.isActiveAndEnabled) {
                focusCom.SelectObject(equipChangeWindow.CancelButton, false);
            } else {
                focusCom.SelectObject(equipSetWindow.cancelObject, false);
            }
        };

        equipSelectWindow.barlist.SetFocusMoveAction(focusCom);
        // After normal extra input handling, the list scroll is reset whenever the cursor lands on
        // the list's first entry.
        focusCom.CheckExInputAction = () =>
         {
             focusCom.CheckEXInput();
             if (focusCom.selectedObject.Equals(equipSelectWindow.TopObject)) {
                 equipSelectWindow.barlist.ScrollReset();
             }
         };
    }

    /// <summary>
    /// Focus targets in order: set window, then selection list, then confirm window. UpdateFocus
    /// relinks between these groups.
    /// </summary>
    List<GameObject> GetFocusObject() {
        List<GameObject> focusObjList = equipSetWindow.GetFocusObjList();
        focusObjList.AddRange(equipSelectWindow.GetFocusObjList());
        focusObjList.AddRange(equipChangeWindow.GetFocusObjList());
        return focusObjList;
    }

    /// <summary>
    /// Re-registers targets after windows change, then links navigation: set window to list top,
    /// list to set top, and the confirm window back to the set window's first entry.
    /// </summary>
    public void UpdateFocus() {
        focusCom.SetParts(GetFocusObject(), true);
        focusCom.ResetItemLinkElem();
        equipSetWindow.SetFocusLink(focusCom, equipSetWindow.cancelObject, equipSelectWindow.TopObject);
        equipSelectWindow.barlist.SetFocusLink(focusCom, equipSetWindow.TopObject, equipSetWindow.cancelObject);
        equipChangeWindow.SetFocusLink(focusCom, equipSetWindow.TopObject, equipSetWindow.TopObject);
    }

    /// <summary>
    /// Does nothing when no selection was recorded, for example before the confirm window has ever
    /// opened.
    /// </summary>
    public void SetFocusPrevSelectWindow() {
        if (prevSelectOnSelectWindow != null) {
            focusCom.selectedObject = prevSelectOnSelectWindow;
        }
    }

    /// <summary>
    /// Asks for confirmation, computes a recommended set into the current set info, saves it and
    /// equips it on the server, refreshes data, reports the result and rebuilds the screen.
    /// Tutorial steps advance at the dialog and at acceptance.
    /// </summary>
    IEnumerator RecommendTask() {
        if (tutorialState == TUTORIAL_STATE.RECOMMEND) {
            tutorialState = TUTORIAL_STATE.YESNO;
        }
        DisableWindow();
        bool isOkay = false;
        YesNoExec dialog = YesNoExec.Create(res => isOkay = res,
                                            StringTable.GetStringTable(StringTable.TableData.LOCALIZEEXCELSHEET_ID_1_EQUIP_RECOMMEND_YESNO_TITLE),
                                            StringTable.GetStringTable(StringTable.TableData.LOCALIZEEXCELSHEET_ID_1_EQUIP_RECOMMEND_YESNO_MESSAGE));
        dialog.SetHelpBookElement(UiWindowNameEnum.RecommendEquipSet);
        if (tutorialState == TUTORIAL_STATE.YESNO) {
            dialog.SetFinger(true);
        }
        GameObject dialogObj = dialog.gameObject;
        // The lambda tests the Unity object itself, so the wait ends once the dialog object is
        // destroyed.
        yield return new WaitWhile(() => dialogObj);
        if (!isOkay) {
            SwitchEquipSelect();
            yield break;
        }
        if (tutorialState == TUTORIAL_STATE.YESNO) {
            tutorialState = TUTORIAL_STATE.CLOSE;
            equipSetWindow.CreateTutorialGuideFinger(tutorialState);
        }

        CommonUtilBase.CreateConnectDialog();
        // Writes the recommendation directly into the equipment array of the current set info,
        // which the save call below sends.
        yield return GetRecommendEquipSetTask(Mane.BagItemList, Mane.CurrentEquipAvatarSetInfo(), Mane.CharaStatus.inJobNo);

        // Starts as Retry, so anything but an OK from the save, and then from the equip call,
        // leads to the failure message.
        ServerApiResult result = ServerApiResult.Retry;
        yield return CommonApi.EquipSetSaveStart((dst) => result = dst.result,
            Mane.CurrentEquipAvatarSetInfo().setNo, Mane.CurrentSelectedEquipmentList, Mane.CurrentSelectedAvatarList);
        if (result == ServerApiResult.GAMEAPIRESULT_OK) {
            // The equip call runs only after a successful save, and its result replaces the save
            // result.
            yield return CommonApi.EquipSetEquipStart((dst) => result = dst.result, Mane.CurrentEquipAvatarSetInfo().setNo, true, false);
        }
        // Data is refreshed whatever the outcome, so the rebuilt screen reflects the server's
        // state.
        yield return Mane.UpdateInfoRequiredEquipAvatarSet();
        yield return Mane.Save();
        CommonUtilBase.DeleteConnectDialog();
        string message = null;
        if (result == ServerApiResult.GAMEAPIRESULT_OK) {
            UISoundManager.PlaySound(UISoundManager.SoundType.Equipment);
            message = StringTable.GetStringTable(StringTable.TableData.LOCALIZEEXCELSHEET_ID_1_EQUIP_RECOMMEND_RESULT_OK);
        } else {
            message = StringTable.GetStringTable(StringTable.TableData.LOCALIZEEXCELSHEET_ID_1_EQUIP_RECOMMEND_RESULT_NG);
        }
        dialogObj = OkWindowExec.Create(null,
                                        StringTable.GetStringTable(StringTable.TableData.LOCALIZEEXCELSHEET_ID_1_EQUIP_RECOMMEND_YESNO_TITLE),
                                        message).gameObject;
        yield return new WaitWhile(() => dialogObj);
        // The rebuild resets the selection to the first bar, the same way as ChangeEquipset.
        SwitchEquipSelect();
        DestroyAllBar();
        CreatePartsBar();
        CreateItemList();
        yield return equipSelectWindow.Initialize();
        equipChangeWindow.SetCompareItem(currentSelectPartsBar.m_Item.itemNo);
        SwitchEquipSelect(currentSelectPartsBar.m_PartsName);
    }

    /// <summary>
    /// Filters the bag to items this character can wear, groups them by slot, sorts each group
    /// best-first for the job's attack type, and fills targetSet's equipment array with the
    /// leaders.
    /// </summary>
    IEnumerator GetRecommendEquipSetTask(List<InventoryListResponsePacket.Bag> equipList, EquipSetManager.EquipSet targetSet, int jobNo) {
        FeaturesElement jobEle = GlobalResources.instance.featuresData.FindByJobID(jobNo);
        List<InventoryListResponsePacket.Bag> weaponList = new List<InventoryListResponsePacket.Bag>();
        List<InventoryListResponsePacket.Bag> headList = new List<InventoryListResponsePacket.Bag>();
        List<InventoryListResponsePacket.Bag> topList = new List<InventoryListResponsePacket.Bag>();
        List<InventoryListResponsePacket.Bag> bottomList = new List<InventoryListResponsePacket.Bag>();
        List<InventoryListResponsePacket.Bag> accList = new List<InventoryListResponsePacket.Bag>();
        for (int i = 0; i < equipList.Count; ++i) {
            InventoryListResponsePacket.Bag item = equipList[i];
            if (!item.itemElement.isWeapon && !item.itemElement.isArmor) {
                continue;
            }
            // Skips items above the character's base level, unless the item's released character
            // number equals the player's character number.
            if (item.itemElement.equipLv > Mane.CharaStatus.inBaseLv && item.released_character_no != PlayerController.inst.playerStatus.charaNo) {
                // 武器レベル > キャラレベル
                continue;
            }
            if (!item.itemElement.CheckEquipJobAllTree(jobNo)) {
                // 装備制限
                continue;
            }
            // Avatar sex number plus one is compared with the item's gender flag; unisex items
            // always pass.
            byte gender = (byte)(PlayerController.inst.GetAvatar.sex_no + 1);
            if (item.itemElement.gender != (int)ItemGenderFlag.Unisex && item.itemElement.gender != gender) {
                // 性別制限
                continue;
            }
            // Groups are checked in a fixed order, accessory first. Items that match none of the
            // five flags are dropped.
            if (item.itemElement.isAccessory) {
                accList.Add(item);
            } else if (item.itemElement.isHead) {
                headList.Add(item);
            } else if (item.itemElement.isTop) {
                topList.Add(item);
            } else if (item.itemElement.isBottom) {
                bottomList.Add(item);
            } else if (item.itemElement.isWeapon) {
                weaponList.Add(item);
            }
        }
        // For attack types other than Physical and Magical, no sorting happens, and each slot
        // takes its first item in bag order.
        switch (jobEle.recommmendAttackType) {
            case FeaturesElement.AttackType.Physical:
                weaponList.Sort(PhysicalComparison);
                headList.Sort(PhysicalComparison);
                topList.Sort(PhysicalComparison);
                bottomList.Sort(PhysicalComparison);
                accList.Sort(PhysicalComparison);
                break;
            case FeaturesElement.AttackType.Magical:
                weaponList.Sort(MagicalComparison);
                headList.Sort(MagicalComparison);
                topList.Sort(MagicalComparison);
                bottomList.Sort(MagicalComparison);
                accList.Sort(MagicalComparison);
                break;
        }
        // Yields one frame before writing the result.
        yield return null;
        // Worked example: with capacity 3 and 5 suitable accessories, slots 1 to 3 get the top
        // three and slot 4 is set to 0.
        int acceCapacity = Mane.EquipListRes.equipAccessoryCapacity > 0 ? Mane.EquipListRes.equipAccessoryCapacity : DEFAULT_EXTEND_NUM;
        targetSet.equipItemList[(int)EquipListResponsePacket.EquipParts.RIGHT] = weaponList.Count > 0 ? weaponList[0].itemUniqueNo : 0;
        // Sub weapon slot is always cleared. The jewel slot is not touched and keeps its current
        // value.
        targetSet.equipItemList[(int)EquipListResponsePacket.EquipParts.LEFT] = 0;
        targetSet.equipItemList[(int)EquipListResponsePacket.EquipParts.HEAD] = headList.Count > 0 ? headList[0].itemUniqueNo : 0;
        targetSet.equipItemList[(int)EquipListResponsePacket.EquipParts.TOP] = topList.Count > 0 ? topList[0].itemUniqueNo : 0;
        targetSet.equipItemList[(int)EquipListResponsePacket.EquipParts.UNDER] = bottomList.Count > 0 ? bottomList[0].itemUniqueNo : 0;
        targetSet.equipItemList[(int)EquipListResponsePacket.EquipParts.ACCESSARY1] = acceCapacity > 0 && accList.Count > 0 ? accList[0].itemUniqueNo : 0;
        targetSet.equipItemList[(int)EquipListResponsePacket.EquipParts.ACCESSARY2] = acceCapacity > 1 && accList.Count > 1 ? accList[1].itemUniqueNo : 0;
        targetSet.equipItemList[(int)EquipListResponsePacket.EquipParts.ACCESSARY3] = acceCapacity > 2 && accList.Count > 2 ? accList[2].itemUniqueNo : 0;
        targetSet.equipItemList[(int)EquipListResponsePacket.EquipParts.ACCESSARY4] = acceCapacity > 3 && accList.Count > 3 ? accList[3].itemUniqueNo : 0;
    }

    /// <summary>
    /// Orders best first: each return is B minus A, so a larger value for B places B earlier. For
    /// example, STR 8 against STR 5 gives 3, so the STR 8 item comes first.
    /// </summary>
    int PhysicalComparison(InventoryListResponsePacket.Bag itemA, InventoryListResponsePacket.Bag itemB) {
        int disable = 0;
        ItemElement eleA = itemA.itemElement;
        ItemElement eleB = itemB.itemElement;

        // Accessories compare stat bonuses in the order STR, DEX, VIT, MEN, INT. When all five
        // tie, the comparison continues with the checks below.
        if (eleA.isAccessory) {
            if (eleA.adjustSTR != eleB.adjustSTR) {
                return eleB.adjustSTR - eleA.adjustSTR;
            }
            if (eleA.adjustDEX != eleB.adjustDEX) {
                return eleB.adjustDEX - eleA.adjustDEX;
            }
            if (eleA.adjustVIT != eleB.adjustVIT) {
                return eleB.adjustVIT - eleA.adjustVIT;
            }
            if (eleA.adjustMEN != eleB.adjustMEN) {
                return eleB.adjustMEN - eleA.adjustMEN;
            }
            if (eleA.adjustINT != eleB.adjustINT) {
                return eleB.adjustINT - eleA.adjustINT;
            }
        }

        // Weapons compare maximum attack and armor compares defense, both higher first.
        if (eleA.isWeapon) {
            disable = itemB.max_atk - itemA.max_atk;
        } else if (eleA.isArmor) {
            disable = itemB.def - itemA.def;
        }

        if (disable != 0) {
            return disable;
        }

        // Final tiebreak by tier: Astra items count 3, random-status items 2, others 1. Higher
        // tiers come first, and equal tiers return 0.
        int specialA = eleA.isAstra ? 3 : (eleA.isRandomStatusItem ? 2 : 1);
        int specialB = eleB.isAstra ? 3 : (eleB.isRandomStatusItem ? 2 : 1);
        return specialB - specialA;
    }

    /// <summary>
    /// Same scheme as PhysicalComparison, but tuned for magic: weapons compare maximum magic
    /// attack.
    /// </summary>
    int MagicalComparison(InventoryListResponsePacket.Bag itemA, InventoryListResponsePacket.Bag itemB) {
        int disable = 0;
        ItemElement eleA = itemA.itemElement;
        ItemElement eleB = itemB.itemElement;

        // Accessories put INT first and STR last. When all five stats tie, they return 0 without
        // reaching the tier tiebreak.
        if (eleA.isAccessory) {
            if (eleA.adjustINT != eleB.adjustINT) {
                return eleB.adjustINT - eleA.adjustINT;
            }
            if (eleA.adjustDEX != eleB.adjustDEX) {
                return eleB.adjustDEX - eleA.adjustDEX;
            }
            if (eleA.adjustVIT != eleB.adjustVIT) {
                return eleB.adjustVIT - eleA.adjustVIT;
            }
            if (eleA.adjustMEN != eleB.adjustMEN) {
                return eleB.adjustMEN - eleA.adjustMEN;
            }
            if (eleA.adjustSTR != eleB.adjustSTR) {
                return eleB.adjustSTR - eleA.adjustSTR;
            }
            return 0;
        }

        if (eleA.isWeapon) {
            disable = itemB.max_magatk - itemA.max_magatk;
        } else if (eleA.isArmor) {
            disable = itemB.def - itemA.def;
        }

        if (disable != 0) {
            return disable;
        }

        int specialA = eleA.isAstra ? 3 : (eleA.isRandomStatusItem ? 2 : 1);
        int specialB = eleB.isAstra ? 3 : (eleB.isRandomStatusItem ? 2 : 1);
        return specialB - specialA;
    }
}
