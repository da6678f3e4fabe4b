/*
 * Runs the avatar (appearance) equipment screen. It builds one bar per avatar slot, fills each
 * slot's candidate list from the bag inventory, shows the icons and names of what is worn, and
 * handles switching the set, unlocking accessory slots by using an item, and cursor focus across
 * three windows. CreateWindow makes the select and change windows, and Awake allocates the
 * dictionaries and caches. OnChangeUiCategory then wires events, builds the bars, runs
 * UpdateAvatarInfo and finishes with ReLoadInit. UpdateAvatarInfo fills the two item caches and
 * the per-slot lists that the icon, accessory-check and preview methods read afterwards.
 * CreateFocus, run from ReLoadInit, must have run before any method that touches focusCom.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class EquipSetAvatarPartsController : MonoBehaviour {


    private const string WEAPON_ICON_NAME = "knife";
    private const string LWEAPON_ICON_NAME = "knife";
    private const string HEAD_ICON_NAME = "head";
    private const string TOP_ICON_NAME = "top";
    private const string BOTTOM_ICON_NAME = "bottom";
    private const string ACCE_ICON_NAME = "acce";

    /// <summary>
    /// Fallback icon names per avatar slot, used by SetPartsIcon when no worn item supplies an
    /// icon; all four accessory slots share one name.
    /// </summary>
    private readonly CompactDictionary<EquipListResponsePacket.AvatarParts,string> defaultIconNameTable
        = new CompactDictionary<EquipListResponsePacket.AvatarParts,string>() {
            {EquipListResponsePacket.AvatarParts.RIGHT,WEAPON_ICON_NAME},
            {EquipListResponsePacket.AvatarParts.LEFT,LWEAPON_ICON_NAME},
            {EquipListResponsePacket.AvatarParts.HEAD,HEAD_ICON_NAME},
            {EquipListResponsePacket.AvatarParts.TOP,TOP_ICON_NAME},
            {EquipListResponsePacket.AvatarParts.UNDER,BOTTOM_ICON_NAME},
            {EquipListResponsePacket.AvatarParts.ACCESSARY1,ACCE_ICON_NAME},
            {EquipListResponsePacket.AvatarParts.ACCESSARY2,ACCE_ICON_NAME},
            {EquipListResponsePacket.AvatarParts.ACCESSARY3,ACCE_ICON_NAME},
            {EquipListResponsePacket.AvatarParts.ACCESSARY4,ACCE_ICON_NAME}
        };

    /// <summary>
    /// Fixed slot order: bars are created and added to the panel in this order, and the candidate
    /// lists and icon refreshes follow it too.
    /// </summary>
    private readonly EquipListResponsePacket.AvatarParts[] AvatarPartsSort = new EquipListResponsePacket.AvatarParts[]{
        EquipListResponsePacket.AvatarParts.RIGHT,
        EquipListResponsePacket.AvatarParts.LEFT,
        EquipListResponsePacket.AvatarParts.HEAD,
        EquipListResponsePacket.AvatarParts.TOP,
        EquipListResponsePacket.AvatarParts.UNDER,
        EquipListResponsePacket.AvatarParts.ACCESSARY1,
        EquipListResponsePacket.AvatarParts.ACCESSARY2,
        EquipListResponsePacket.AvatarParts.ACCESSARY3,
        EquipListResponsePacket.AvatarParts.ACCESSARY4
    };

    /// <summary>
    /// The four accessory slots; position i in this array is treated as accessory number i+1 when
    /// compared with ExtendCountMax and the unlocked capacity.
    /// </summary>
    private readonly EquipListResponsePacket.AvatarParts[] ACCESSORY_KINDS = new EquipListResponsePacket.AvatarParts[]{
        EquipListResponsePacket.AvatarParts.ACCESSARY1,
        EquipListResponsePacket.AvatarParts.ACCESSARY2,
        EquipListResponsePacket.AvatarParts.ACCESSARY3,
        EquipListResponsePacket.AvatarParts.ACCESSARY4
    };

    /// <summary>
    /// Slots covered by each composite avatar item. UpdateAvatarInfo lists such an item under every
    /// covered slot, and SettingCompositeAvatarPartsName writes its name on each; for example,
    /// Avatar_Composite covers HEAD, TOP and UNDER.
    /// </summary>
    public readonly CompactDictionary<ItemElementBase.NewItemSubKind, EquipListResponsePacket.AvatarParts[]> compositeAvatarArrayTable
        = new CompactDictionary<ItemElementBase.NewItemSubKind, EquipListResponsePacket.AvatarParts[]>() {
            {ItemElementBase.NewItemSubKind.Avatar_Dress, new EquipListResponsePacket.AvatarParts[]{EquipListResponsePacket.AvatarParts.HEAD, EquipListResponsePacket.AvatarParts.TOP}},
            {ItemElementBase.NewItemSubKind.Avatar_DressUnder, new EquipListResponsePacket.AvatarParts[]{EquipListResponsePacket.AvatarParts.TOP, EquipListResponsePacket.AvatarParts.UNDER}},
            {ItemElementBase.NewItemSubKind.Avatar_Composite, new EquipListResponsePacket.AvatarParts[]{EquipListResponsePacket.AvatarParts.HEAD, EquipListResponsePacket.AvatarParts.TOP, EquipListResponsePacket.AvatarParts.UNDER}},
            {ItemElementBase.NewItemSubKind.Avatar_AllInOne, new EquipListResponsePacket.AvatarParts[]{EquipListResponsePacket.AvatarParts.HEAD,
                EquipListResponsePacket.AvatarParts.TOP,
                EquipListResponsePacket.AvatarParts.UNDER,
                EquipListResponsePacket.AvatarParts.ACCESSARY1,
                EquipListResponsePacket.AvatarParts.ACCESSARY2,
                EquipListResponsePacket.AvatarParts.ACCESSARY3,
                EquipListResponsePacket.AvatarParts.ACCESSARY4
            }}
        };


    /// <summary>
    /// Item definitions for the regular equipment set, filled by UpdateAvatarInfo and indexed by
    /// casting an EquipParts value to int.
    /// </summary>
    private ItemElement[] equipCacheArray;
    /// <summary>
    /// Item definitions for the avatar set, indexed by casting an AvatarParts value to int; a
    /// composite item sits at the TOP index, which SetPartsIcon relies on.
    /// </summary>
    private ItemElement[] equipAvatarCacheArray;

    private EquipSetWindow equipSetWindow;
    private AvatarChangeSelectWindow avatarSelectWindow;
    private AvatarChangeEquipWindow avatarChangeWindow;

    /// <summary>
    /// Starts as an empty lambda so that ClickCloseButton and OnBackKey can invoke it when nothing
    /// has subscribed.
    /// </summary>
    public System.Action OnClose = () => { };

    /// <summary>
    /// Stays null when no enabled help entry exists; the help button is then hidden and clicks are
    /// ignored.
    /// </summary>
    private HelpBookElement helpBookElement;

    /// <summary>
    /// One bar per slot, rebuilt by CreatePartsBarList; code that indexes it directly needs the
    /// bars to exist already.
    /// </summary>
    private CompactDictionary<EquipListResponsePacket.AvatarParts, AvatarChangePartsBar> m_PartsBarDict;
    /// <summary>
    /// Candidate bags per slot, with the worn item (when present) inserted at index 0; the keys are
    /// added once in Awake, and only the lists are cleared and refilled afterwards.
    /// </summary>
    private CompactDictionary<EquipListResponsePacket.AvatarParts, List<InventoryListResponsePacket.Bag>> m_AvatarItemList;

    private EquipListResponsePacket.AvatarParts currentSelectParts = EquipListResponsePacket.AvatarParts.RIGHT;

    /// <summary>
    /// Two is both the fallback maximum number of visible accessory bars and the unlocked count
    /// used when the server reports zero or less.
    /// </summary>
    private const int DEFAULT_EXTEND_NUM = 2;

    private int ExtendCountMax = DEFAULT_EXTEND_NUM;

    /// <summary>
    /// Focus target saved by SwitchAvatarPreview and restored by SetFocusPrevSelectWindow.
    /// </summary>
    private GameObject prevSelectOnSelectWindow;

    private UIFocusableComponent focusCom;
    /// <summary>
    /// Returns the live dictionary itself, so callers see each refill done by UpdateAvatarInfo.
    /// </summary>
    public CompactDictionary<EquipListResponsePacket.AvatarParts, List<InventoryListResponsePacket.Bag>> AvatarItemDic
    {
        get { return m_AvatarItemList; }
    }

    /// <summary>
    /// Supplies the selected set arrays, the bag list, the set number and the server requests; it
    /// must be assigned before LoadText or UpdateAvatarInfo runs.
    /// </summary>
    public EquipSetManager Mane { get; set; }

    /// <summary>
    /// Creates the select and change windows under the 2D UI root and gives each a back-reference
    /// to this controller; the change window starts hidden. equipSetWindow is assigned first
    /// because ResistHelpBookInfo may hide its help button.
    /// </summary>
    public void CreateWindow( EquipSetWindow commonUi )
    {
        equipSetWindow = commonUi;
        GameObject go = CommonApiBase.CreateUi("UI Root (2D)", "ui/AvatarChangeWindow/AvatarSelectWindow");
        avatarSelectWindow = go.GetComponent<AvatarChangeSelectWindow>();
        avatarSelectWindow.ctrl = this;

        go = CommonApiBase.CreateUi("UI Root (2D)", "ui/AvatarChangeWindow/AvatarChangeEquipWindow");
        avatarChangeWindow = go.GetComponent<AvatarChangeEquipWindow>();
        avatarChangeWindow.ctrl = this;
        go.SetActive(false);

        ResistHelpBookInfo();
    }

    protected void Awake()
    {
        m_AvatarItemList = new CompactDictionary<EquipListResponsePacket.AvatarParts, List<InventoryListResponsePacket.Bag>>();
        m_PartsBarDict = new CompactDictionary<EquipListResponsePacket.AvatarParts, AvatarChangePartsBar>();

        // UpdateAvatarInfo loops over these lengths (10 and 9) and indexes the equipment and
        // avatar unique-number arrays with them, so those arrays must be at least this long.
        equipCacheArray = new ItemElement[10];
        equipAvatarCacheArray = new ItemElement[9];


        currentSelectParts = EquipListResponsePacket.AvatarParts.RIGHT;
        // An empty list is created per slot so that later m_AvatarItemList[part] lookups always
        // find a key.
        for (int i = 0; i < AvatarPartsSort.Length; i++)
        {
            m_AvatarItemList.Add(AvatarPartsSort[i],new List<InventoryListResponsePacket.Bag>());
        }
        ExtendCountMax = DEFAULT_EXTEND_NUM;
        // A constant entry, when present, overrides the maximum accessory bar count; int.Parse
        // throws FormatException if its first value is not an integer.
        ConstElement element = GlobalResources.instance.constData.Find(GameConstants.AVATAR_ACCESSORY_EXPANSION);
        if (element != null)
        {
            ExtendCountMax = int.Parse(element.value[0]);
        }
    }

    public void SettingUiWords()
    {
        LoadText();
    }

    /// <summary>
    /// The help book is loaded only if an invite entry exists for the select window and is enabled;
    /// otherwise, or if the lookup yields null, the help button is hidden.
    /// </summary>
    private void ResistHelpBookInfo()
    {
        ContentInviteElement? element = GlobalResources.instance.contentInviteData.Find(UiWindowNameEnum.AvatarChangeSelectWindow);

        if( element.HasValue )
        {
            if (element.Value.isEnable)
            {
                helpBookElement = GlobalResources.instance.helpBookData.find(element.Value.help_book_id);
            }
        }

        if( helpBookElement == null )
        {
            equipSetWindow.HelpBookButtonObject.SetActive(false);
        }
    }

	/// <summary>
	/// Assigns rather than adds the handlers, so the repeated calls from OnChangeUiCategory replace
	/// the earlier ones instead of stacking them.
	/// </summary>
	private void ResistEvent()
	{
        equipSetWindow.OnHelpBookButtonClick = OnClickHelpBook;
        equipSetWindow.OnEquipSetNoChangeButtonClick = () => { StartCoroutine( SelectButton() ); };
        equipSetWindow.OnPartsClick = ChangeAvatarPartsCategory;
        equipSetWindow.OnCloseButtonClick = ClickCloseButton;
        equipSetWindow.OnBackKeyClick = OnBackKey;
    }

    /// <summary>
    /// Unlocked bars first get the placeholder text, and LoadAvatarName then overwrites the ones
    /// that have an item, so empty slots keep the placeholder. After that the current category is
    /// reselected, accessory lock state, names and icons are refreshed, and focus is rebuilt.
    /// </summary>
    private void ReLoadInit()
    {
        foreach (AvatarChangePartsBar bar in m_PartsBarDict.Values)
        {
            if (!bar.IsExtend) continue;
            bar.Text.text = StringTable.GetStringTable( StringTable.TableData.AssignStatusConf );
        }
        // With the same part, ChangePartsCategory deselects and reselects the current bar and
        // makes the select window visible again.
        ChangePartsCategory(currentSelectParts);
        CheckAccessoryPartsExtend();
        LoadAvatarName();
        for (int i = 0; i < AvatarPartsSort.Length; i++)
        {
            SetPartsIcon(AvatarPartsSort[i]);
        }
        // Rebuilds focusCom on every reload so that it covers the newly created bars.
        CreateFocus();
    }


    private void LoadText()
    {
        equipSetWindow.TitleLabel = StringTable.GetStringTable( StringTable.TableData.CharaEquipment );
        equipSetWindow.CloseButtonLabel = StringTable.GetStringTable( StringTable.TableData.DialogCloseBtn );
        equipSetWindow.EquipsetNoButtonLabel = GetChangeButtonLabel(Mane.CurrentAvatarSetNo);
    }


    /// <summary>
    /// Sets 1 to 3 get their own label; any other number, such as 0 or 4, falls back to the label
    /// for set 1.
    /// </summary>
    private string GetChangeButtonLabel( int setNo )
    {
        switch( setNo )
        {
            case 1:
                return StringTable.GetStringTable( StringTable.TableData.EquipmentChangeBtn1 );
            case 2:
                return StringTable.GetStringTable( StringTable.TableData.EquipmentChangeBtn2 );
            case 3:
                return StringTable.GetStringTable( StringTable.TableData.EquipmentChangeBtn3 );
            default:
                return StringTable.GetStringTable( StringTable.TableData.EquipmentChangeBtn1 );
        }
    }
   

    /// <summary>
    /// Destroys the old bars, then creates one per slot in AvatarPartsSort order. Each bar is added
    /// to m_PartsBarDict before SetPartsBarInfo runs because SetPartsIcon looks the bar up there.
    /// The icons set here come from the old caches; ReLoadInit refreshes them after
    /// UpdateAvatarInfo.
    /// </summary>
    private void CreatePartsBarList()
    {

        equipSetWindow.PartsBarPanel.AllBarDestroy();
        m_PartsBarDict.Clear();
        for( int i = 0; i < AvatarPartsSort.Length; i++ )
        {
            GameObject bar = CommonApiBase.CreateUi("UI Root (2D)", "ui/AvatarChangeWindow/AvatarChangePartsBar", true);
            AvatarChangePartsBar partsBar = bar.GetComponent<AvatarChangePartsBar>();
            equipSetWindow.PartsBarPanel.AddBar(partsBar.gameObject, equipSetWindow);
            m_PartsBarDict.Add(AvatarPartsSort[i],partsBar);
            SetPartsBarInfo(partsBar, AvatarPartsSort[i]);
        }
        equipSetWindow.PartsBarPanel.ScrollReset(false);
    }


    private void SetPartsBarInfo(AvatarChangePartsBar bar ,EquipListResponsePacket.AvatarParts barKind)
    {
        bar.parts     = barKind;
        bar.PartsName.text = GetPartsName(barKind);
        SetPartsIcon(barKind);
    }


    /// <summary>
    /// The four accessory slots share one base string with a suffix from 1 to 4; any unlisted value
    /// yields an empty string.
    /// </summary>
    private string GetPartsName(EquipListResponsePacket.AvatarParts barKind)
    {
        switch (barKind)
        {
            case EquipListResponsePacket.AvatarParts.RIGHT:
                return StringTable.GetStringTable( StringTable.TableData.Weapon );
            case EquipListResponsePacket.AvatarParts.LEFT:
                return StringTable.GetStringTable( StringTable.TableData.Shield );
            case EquipListResponsePacket.AvatarParts.HEAD:
                return StringTable.GetStringTable( StringTable.TableData.AvatarHead );
            case EquipListResponsePacket.AvatarParts.TOP:
                return StringTable.GetStringTable( StringTable.TableData.AvatarTops );
            case EquipListResponsePacket.AvatarParts.UNDER:
                return StringTable.GetStringTable( StringTable.TableData.AvatarBot );
            case EquipListResponsePacket.AvatarParts.ACCESSARY1:
                return StringTable.GetStringTable( StringTable.TableData.EquipmentName ) + "1";
            case EquipListResponsePacket.AvatarParts.ACCESSARY2:
                return StringTable.GetStringTable( StringTable.TableData.EquipmentName ) + "2";
            case EquipListResponsePacket.AvatarParts.ACCESSARY3:
                return StringTable.GetStringTable( StringTable.TableData.EquipmentName ) + "3";
            case EquipListResponsePacket.AvatarParts.ACCESSARY4:
                return StringTable.GetStringTable( StringTable.TableData.EquipmentName ) + "4";
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Rebuilds both item caches and every slot's candidate list from the bag list in two passes
    /// over the bags: first it resolves which items are worn, then it sorts every bag into the
    /// slots it may fill.
    /// </summary>
    public void UpdateAvatarInfo()
    {
        // The caches are cleared so that a slot whose unique number matches no bag ends up null.
        for (int i = 0; i < equipCacheArray.Length; i++)
        {
            equipCacheArray[i] = null;
        }

        for (int i = 0; i < equipAvatarCacheArray.Length; i++)
        {
            equipAvatarCacheArray[i] = null;
        }
        // Both arrays hold item unique numbers per slot and are matched against bag.itemUniqueNo;
        // the definition is then looked up by bag.itemNo.
        long[] avatarSetNoInfo = Mane.CurrentSelectedAvatarList;
        long[] equipSetInfo = Mane.CurrentSelectedEquipmentList;
        List<InventoryListResponsePacket.Bag> itemList = Mane.BagItemList;
        foreach (InventoryListResponsePacket.Bag bag in itemList)
        {

            for (int i = 0; i < equipCacheArray.Length; i++)
            {
                if (equipSetInfo[i] == bag.itemUniqueNo)
                {
                    ItemElement item = GlobalResources.instance.itemData.find(bag.itemNo);
                    equipCacheArray[i] = item;
                }
            }

            for (int i = 0; i < equipAvatarCacheArray.Length; i++)
            {
                if (avatarSetNoInfo[i] == bag.itemUniqueNo)
                {
                    ItemElement item = GlobalResources.instance.itemData.find(bag.itemNo);
                    equipAvatarCacheArray[i] = item;
                }
            }
        }

        // Whether the regular right-hand weapon in slot 0 is two-handed; it stays false when that
        // slot is empty.
        bool   isTwoHand = false;
        if (equipCacheArray[0] != null)
        {
            isTwoHand = ItemData.IsTwoHanded(equipCacheArray[0]);
        }

        // True whenever any avatar item fills the right slot, whether two-handed or not;
        // avatarEleIsTwoHand records whether that item is two-handed.
        bool isAvatarTwoHand = (equipAvatarCacheArray[(int)EquipListResponsePacket.AvatarParts.RIGHT] != null);
        bool avatarEleIsTwoHand = false;
        if (isAvatarTwoHand)
        {
            avatarEleIsTwoHand = ItemData.IsTwoHanded(equipAvatarCacheArray[(int)EquipListResponsePacket.AvatarParts.RIGHT]);
        }

        // Clears the lists but keeps the keys, so the indexers below stay valid.
        foreach ( List<InventoryListResponsePacket.Bag> list in m_AvatarItemList.Values )
        {
            list.Clear();
        }
        foreach (InventoryListResponsePacket.Bag bag in itemList)
        {
            ItemElement element = GlobalResources.instance.itemData.find(bag.itemNo);
            if (element == null) continue;
            // The worn right-hand weapon goes to the front without the job check; any other weapon
            // is added only if CheckEquipJobAllTree accepts the player's featureNo.
            if (element.itemKind == (byte)ItemElementBase.NewItemKind.WEAPON)
            {
				//装備不可能な武器をはじく
                if((bag.itemUniqueNo == avatarSetNoInfo[(int)EquipListResponsePacket.AvatarParts.RIGHT]))
                {
                    m_AvatarItemList[EquipListResponsePacket.AvatarParts.RIGHT].Insert(0, bag);
                }
                else if( element.CheckEquipJobAllTree(PlayerController.inst.playerStatus.featureNo) )
                {
                    m_AvatarItemList[EquipListResponsePacket.AvatarParts.RIGHT].Add(bag);
                }

                // One-handed weapons may also go to LEFT. Since && binds tighter than ||, LEFT is
                // open when the avatar right item is one-handed, or when there is no avatar right
                // item and the regular weapon is not two-handed. For example, with no avatar right
                // item and a two-handed regular weapon, nothing is added to LEFT.
                if (!ItemData.IsTwoHanded(element))
                {
                    if ((isAvatarTwoHand && !avatarEleIsTwoHand) || (!isAvatarTwoHand) && !isTwoHand)
                    {
                        if (bag.itemUniqueNo == avatarSetNoInfo[(int)EquipListResponsePacket.AvatarParts.LEFT])
                        {
                            m_AvatarItemList[EquipListResponsePacket.AvatarParts.LEFT].Insert(0, bag);
                            // The worn left weapon is taken out of the RIGHT list, so it appears
                            // only under LEFT, while other one-handed weapons can appear under
                            // both.
                            m_AvatarItemList[EquipListResponsePacket.AvatarParts.RIGHT].Remove(bag);
                        }
                        else if (element.CheckEquipJobAllTree(PlayerController.inst.playerStatus.featureNo))
                        {
                            m_AvatarItemList[EquipListResponsePacket.AvatarParts.LEFT].Add(bag);
                        }
                    }
                }
            }
            else if( element.itemKind == (byte)ItemElementBase.NewItemKind.ARMOR )
            {
                // Armor is routed by sub-kind; any sub-kind without a case here is not listed in
                // any slot.
                switch( (ItemElementBase.NewItemSubKind)element.itemsubKind )
                {
                    case ItemElementBase.NewItemSubKind.Avatar_Shield:
                        // Shields use the same LEFT condition as one-handed weapons but get no job
                        // check.
                        if ((isAvatarTwoHand && !avatarEleIsTwoHand) || (!isAvatarTwoHand) && !isTwoHand)
                        {
                            if (bag.itemUniqueNo == avatarSetNoInfo[(int)EquipListResponsePacket.AvatarParts.LEFT])
                            {
                                m_AvatarItemList[EquipListResponsePacket.AvatarParts.LEFT].Insert(0, bag);
                            }
                            else
                            {
                                m_AvatarItemList[EquipListResponsePacket.AvatarParts.LEFT].Add(bag);
                            }
                        }
                        break;

                    case ItemElementBase.NewItemSubKind.Avatar_Accessory:
                        // Accessories need per-slot handling because one item may fill any of the
                        // four slots.
                        SortingAccessory(bag,avatarSetNoInfo,element);
                        break;

                    case ItemElementBase.NewItemSubKind.Avatar_Face:
                        if (bag.itemUniqueNo == avatarSetNoInfo[(int)EquipListResponsePacket.AvatarParts.HEAD])
                        {
                            m_AvatarItemList[EquipListResponsePacket.AvatarParts.HEAD].Insert(0, bag);
                        }
                        else
                        {
                            m_AvatarItemList[EquipListResponsePacket.AvatarParts.HEAD].Add(bag);
                        }
                        break;

                    case ItemElementBase.NewItemSubKind.Avatar_Tops:
                        if (bag.itemUniqueNo == avatarSetNoInfo[(int)EquipListResponsePacket.AvatarParts.TOP])
                        {
                            m_AvatarItemList[EquipListResponsePacket.AvatarParts.TOP].Insert(0, bag);
                        }
                        else
                        {
                            m_AvatarItemList[EquipListResponsePacket.AvatarParts.TOP].Add(bag);
                        }
                        break;

                    case ItemElementBase.NewItemSubKind.Avatar_Under:
                        if (bag.itemUniqueNo == avatarSetNoInfo[(int)EquipListResponsePacket.AvatarParts.UNDER])
                        {
                            m_AvatarItemList[EquipListResponsePacket.AvatarParts.UNDER].Insert(0, bag);
                        }
                        else
                        {
                            m_AvatarItemList[EquipListResponsePacket.AvatarParts.UNDER].Add(bag);
                        }
                        break;

                    //複合装備
                    case ItemElementBase.NewItemSubKind.Avatar_Dress:
                    case ItemElementBase.NewItemSubKind.Avatar_DressUnder:
                    case ItemElementBase.NewItemSubKind.Avatar_AllInOne:
                    case ItemElementBase.NewItemSubKind.Avatar_Composite:
                        EquipListResponsePacket.AvatarParts[] parts = compositeAvatarArrayTable[  (ItemElementBase.NewItemSubKind) element.itemsubKind ];

                        if (bag.itemUniqueNo == avatarSetNoInfo[(int)EquipListResponsePacket.AvatarParts.TOP])
                        {
                            for( int i = 0; i < parts.Length; i++ )
                            {
                                m_AvatarItemList[parts[i]].Insert(0, bag);
                            }
                        }
                        else
                        {
                            for (int i = 0; i < parts.Length; i++)
                            {
                                m_AvatarItemList[parts[i]].Add(bag);
                            }
                        }

                        break;
                }
            }
        }
    }


    /// <summary>
    /// If the bag is worn in an accessory slot, it goes to the front of that slot's list only and
    /// nowhere else; otherwise it is appended to all four accessory lists. For example, an item
    /// worn in ACCESSARY2 appears only under ACCESSARY2.
    /// </summary>
    private void SortingAccessory(InventoryListResponsePacket.Bag item, long[] equipAvatarInfo, ItemElement ele)
    {
        long[] avatarSetNoInfo = Mane.CurrentSelectedAvatarList;
        for (int i = 0; i < ACCESSORY_KINDS.Length; i++) {
            EquipListResponsePacket.AvatarParts part = ACCESSORY_KINDS[i];
            if (avatarSetNoInfo[( int ) part] == item.itemUniqueNo) {
                m_AvatarItemList[part].Insert(0, item);
                return;
            }
        }
        for (int i = 0; i < ACCESSORY_KINDS.Length; i++) {
            m_AvatarItemList[ACCESSORY_KINDS[i]].Add(item);
        }
    }


    /// <summary>
    /// Icon priority: a composite item in TOP that covers HEAD or UNDER supplies those bars' icons,
    /// then the avatar item in the slot, then (for the weapon slots) the regular weapon, and
    /// finally the default name. It returns quietly when the bar has not been created yet.
    /// </summary>
    private void SetPartsIcon(EquipListResponsePacket.AvatarParts partsKind)
    {
        if (!m_PartsBarDict.ContainsKey(partsKind)) return;
        AvatarChangePartsBar bar = m_PartsBarDict[partsKind];

        ItemElement ele = equipAvatarCacheArray[(int)EquipListResponsePacket.AvatarParts.TOP];
        // For example, an Avatar_Dress in TOP gives the HEAD bar the dress icon, while UNDER falls
        // through to its own item or the default.
        if (ele != null && partsKind == EquipListResponsePacket.AvatarParts.HEAD && IsCompositeEquipIncludingHeadEquip(ele.itemsubKind))
        {
            bar.SetIcon(ele.iconPath);
            return;
        }
        if (ele != null && partsKind == EquipListResponsePacket.AvatarParts.UNDER && IsCompositeEquipIncludingUnderEquip(ele.itemsubKind))
        {
            bar.SetIcon(ele.iconPath);
            return;
        }

        ItemElement avatarEle = equipAvatarCacheArray[(int)partsKind];
        if (avatarEle != null)
        {
            bar.SetIcon(avatarEle.iconPath);
            return;
        }

        switch (partsKind)
        {
            case EquipListResponsePacket.AvatarParts.RIGHT:
                // The weapon slots index equipCacheArray through EquipParts, not through
                // AvatarParts.
                string weaponIconName = GetWeaponIconName(EquipListResponsePacket.EquipParts.RIGHT, defaultIconNameTable[partsKind]);
                bar.SetIcon(weaponIconName);
                break;

            case EquipListResponsePacket.AvatarParts.LEFT:
                string lWeaponIconName = GetWeaponIconName(EquipListResponsePacket.EquipParts.LEFT, defaultIconNameTable[partsKind]);
                bar.SetIcon(lWeaponIconName);
                break;

            case EquipListResponsePacket.AvatarParts.HEAD:
            case EquipListResponsePacket.AvatarParts.TOP:
            case EquipListResponsePacket.AvatarParts.UNDER:
            case EquipListResponsePacket.AvatarParts.ACCESSARY1:
            case EquipListResponsePacket.AvatarParts.ACCESSARY2:
            case EquipListResponsePacket.AvatarParts.ACCESSARY3:
            case EquipListResponsePacket.AvatarParts.ACCESSARY4:
                bar.SetIcon(defaultIconNameTable[partsKind]);
                break;
        }
    }

    /// <summary>
    /// Returns the regular equipment icon path for the part, or the given default when that slot is
    /// empty.
    /// </summary>
    private string GetWeaponIconName(EquipListResponsePacket.EquipParts parts, string defaultIconName)
    {
        ItemElement ele = equipCacheArray[(int)parts];
        if (ele == null)
        {
            return defaultIconName;
        }
        return ele.iconPath;
    }

    /// <summary>
    /// Dress, AllInOne and Composite cover the head slot, matching the HEAD entries in
    /// compositeAvatarArrayTable.
    /// </summary>
    public bool IsCompositeEquipIncludingHeadEquip(byte itemSubKind)
    {
        switch ((ItemElementBase.NewItemSubKind)itemSubKind)
        {
            case ItemElementBase.NewItemSubKind.Avatar_Dress:
            case ItemElementBase.NewItemSubKind.Avatar_AllInOne:
            case ItemElementBase.NewItemSubKind.Avatar_Composite:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// DressUnder, AllInOne and Composite cover the under slot, matching the UNDER entries in
    /// compositeAvatarArrayTable.
    /// </summary>
    public bool IsCompositeEquipIncludingUnderEquip(byte itemSubKind)
    {
        switch ((ItemElementBase.NewItemSubKind)itemSubKind)
        {
            case ItemElementBase.NewItemSubKind.Avatar_DressUnder:
            case ItemElementBase.NewItemSubKind.Avatar_AllInOne:
            case ItemElementBase.NewItemSubKind.Avatar_Composite:
                return true;
            default:
                return false;
       }
    }

    /// <summary>
    /// An item with modelGroupID 0 is always allowed. Otherwise the item is refused when a
    /// different accessory slot already holds an item of the same model group. For example,
    /// selecting ACCESSARY1 while ACCESSARY3 holds group 7 refuses a group-7 candidate, but a
    /// group-7 item in ACCESSARY1 itself does not block it. If currentSelect is not an accessory
    /// slot, the result is true.
    /// </summary>
    public bool IsEquipableAccessory(ItemElement ele, EquipListResponsePacket.AvatarParts currentSelect)
    {
        if( ele.modelGroupID == 0 ) return true;
        for( int i = 0; i < ACCESSORY_KINDS.Length; i++ )
        {
            if (currentSelect != ACCESSORY_KINDS[i]) continue;
            for( int j = 0; j < ACCESSORY_KINDS.Length; j++ )
            {
                ItemElement inEle = equipAvatarCacheArray[(int)ACCESSORY_KINDS[j]];
                if (i == j || inEle == null || inEle.modelGroupID != ele.modelGroupID) continue;

                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// For each bag whose unique number is in the avatar list, the position of the first match is
    /// cast to AvatarParts to find the bar, and the item name is written on it. This relies on the
    /// avatar list being ordered by AvatarParts value.
    /// </summary>
    private void LoadAvatarName()
    {

        long[] avatarSetNoInfo = Mane.CurrentSelectedAvatarList;
        foreach (InventoryListResponsePacket.Bag bagItem in Mane.BagItemList)
        {
            int index = System.Array.FindIndex( avatarSetNoInfo , it => it == bagItem.itemUniqueNo );
            if (index >= 0)
            {
                ItemElement ele = GlobalResources.instance.itemData.find(bagItem.itemNo);
                m_PartsBarDict[(EquipListResponsePacket.AvatarParts)index].Text.text = ele.jpName;
                SettingCompositeAvatarPartsName(ele);
            }
        }
    }

    /// <summary>
    /// The sub-kind id is narrowed to byte before the enum cast; non-composite items return at
    /// once, and composite names are copied onto each covered slot's bar.
    /// </summary>
    private void SettingCompositeAvatarPartsName(ItemElement ele)
    {
        ItemElementBase.NewItemSubKind eleSubKind = (ItemElementBase.NewItemSubKind) (byte) ele.ItemSubKindId;
        if (!compositeAvatarArrayTable.ContainsKey(eleSubKind))
        {
            return;
        }
        EquipListResponsePacket.AvatarParts[] parts = compositeAvatarArrayTable[eleSubKind];
        for( int i = 0; i <  parts.Length; i++ )
        {
            SettingPartsName(parts[i], ele.jpName);
        }
    }

    /// <summary>
    /// Bars that are not unlocked keep their lock text; for example, an AllInOne item with two
    /// unlocked accessory slots leaves the ACCESSARY3 and ACCESSARY4 bars untouched.
    /// </summary>
    private void SettingPartsName(EquipListResponsePacket.AvatarParts parts, string itemName )
    {
        if( !m_PartsBarDict[parts].IsExtend )
        {
            return;
        }
        m_PartsBarDict[parts].Text.text = itemName;
    }

	/// <summary>
	/// Writes the preview item ids onto the avatar display obtained from the player controller and
	/// returns it.
	/// </summary>
	public AvatarDisplay CreatePreviewDisplay()
	{
		AvatarDisplay avatar = PlayerController.inst.GetAvatar;

        // The avatar item wins over the regular equipment item, and 0 means neither exists; for
        // example, an empty avatar head slot with a regular head item gives headId that item's
        // number.
        System.Func<ItemElement, ItemElement, int> charaIDCreate = ( avatarEle, equipEle ) =>
        {
            if( avatarEle != null ) return avatarEle.itemNo;

            if (equipEle != null) return equipEle.itemNo;

            return 0;
        };

        avatar.rightWeaponId = charaIDCreate(equipAvatarCacheArray[(int)EquipListResponsePacket.AvatarParts.RIGHT],equipCacheArray[(int)EquipListResponsePacket.EquipParts.RIGHT]);
        avatar.leftWeaponId = charaIDCreate(equipAvatarCacheArray[(int)EquipListResponsePacket.AvatarParts.LEFT],equipCacheArray[(int)EquipListResponsePacket.EquipParts.LEFT]);
        avatar.headId = charaIDCreate(equipAvatarCacheArray[2],equipCacheArray[2]);
        avatar.topsId = charaIDCreate(equipAvatarCacheArray[(int)EquipListResponsePacket.AvatarParts.TOP],equipCacheArray[3]);
        avatar.bottomsId = charaIDCreate(equipAvatarCacheArray[(int)EquipListResponsePacket.AvatarParts.UNDER],equipCacheArray[4]);
        // Accessory slots have no regular equipment fallback, so an empty accessory slot gives 0.
        avatar.acce1Id = charaIDCreate(equipAvatarCacheArray[5],null);
        avatar.acce2Id = charaIDCreate(equipAvatarCacheArray[6],null);
        avatar.acce3Id = charaIDCreate(equipAvatarCacheArray[7],null);
        avatar.acce4Id = charaIDCreate(equipAvatarCacheArray[8],null);

        return avatar;
    }

    /// <summary>
    /// Hides all three windows before opening help; the help callback restores the equip-set and
    /// select windows.
    /// </summary>
    private void OnClickHelpBook()
    {
        if ( helpBookElement == null ) return;

        DisableWindow();
        HelpContentExec exec = HelpContentExec.Create((res) => { EnablePrevWindow(); }, helpBookElement );
    }


    /// <summary>
    /// Objects without a parts bar are ignored; a click on a locked accessory bar starts the unlock
    /// flow instead of selecting it.
    /// </summary>
    private void ChangeAvatarPartsCategory(GameObject obj)
    {
        AvatarChangePartsBar bar = obj.GetComponent<AvatarChangePartsBar>();
        if (bar == null)
        {
            return;
        }

        if (!bar.IsExtend )
        {
            StartCoroutine(DoExtendAccessory());
        }
        else
        {
            ChangePartsCategory(bar.parts);
        }

    }
    /// <summary>
    /// Shows the select window, moves the highlight from the old bar to the new one and tells the
    /// select window which slot to list; both bars must exist in m_PartsBarDict.
    /// </summary>
    private void ChangePartsCategory(EquipListResponsePacket.AvatarParts kind)
    {
        SwitchAvatarSelect();
        m_PartsBarDict[currentSelectParts].NonSelect();
        currentSelectParts = kind;
        m_PartsBarDict[currentSelectParts].Select();

        avatarSelectWindow.ChangePartsCategory(kind);

    }

    /// <summary>
    /// Blocks clicks and shows the connect dialog while waiting for the next set, then refreshes
    /// the label, the caches and the bars before removing the dialog and allowing clicks again.
    /// </summary>
    private IEnumerator SelectButton()
    {
        equipSetWindow.AllowClick = false;
        CommonUtilBase.CreateConnectDialog();
        yield return Mane.ChangeNextAvatarSet();
        equipSetWindow.EquipsetNoButtonLabel = GetChangeButtonLabel(Mane.CurrentAvatarSetNo);
        UpdateAvatarInfo();
        ReLoadInit();
        CommonUtilBase.DeleteConnectDialog();
        equipSetWindow.AllowClick = true;
    }

    /// <summary>
    /// After an avatar change, waits for the set refresh and then the save before rebuilding the
    /// screen. The saved focus is applied first, but SwitchAvatarSelect runs last and moves focus
    /// to the select window's top object.
    /// </summary>
    public IEnumerator ChangeAvatarAfter(EquipListResponsePacket.AvatarParts parts)
    {
        CommonUtilBase.CreateConnectDialog();

        yield return Mane.UpdateInfoRequiredEquipAvatarSet();
        yield return Mane.Save();
        CommonUtilBase.DeleteConnectDialog();
        equipSetWindow.EquipsetNoButtonLabel = GetChangeButtonLabel(Mane.CurrentAvatarSetNo);
        UpdateAvatarInfo();
        ReLoadInit();
        SetFocusPrevSelectWindow();
        SwitchAvatarSelect(parts);
    }

    /// <summary>
    /// Main entry when this screen is shown: wiring, labels and window visibility come first, then
    /// the bars, the caches and ReLoadInit, which also creates focus. Clicks stay blocked
    /// throughout.
    /// </summary>
    public void OnChangeUiCategory()
    {
        equipSetWindow.AllowClick = false;
        ResistEvent();

        LoadText();

        SwitchAvatarSelect();

        CreatePartsBarList();
        UpdateAvatarInfo();
        ReLoadInit();
        equipSetWindow.AllowClick = true;
    }

    private void ClickCloseButton()
    {
        OnClose();
    }

    /// <summary>
    /// The back key closes the screen only while the change window is not active.
    /// </summary>
    public void OnBackKey()
    {
        if (!avatarChangeWindow.isActiveAndEnabled)
        {
            OnClose();
        }
    }

    /// <summary>
    /// Destroys only the two windows made in CreateWindow; equipSetWindow is not destroyed here.
    /// </summary>
    public void ResourcesDestroy()
    {
        if (avatarSelectWindow != null)
        {
            Destroy(avatarSelectWindow.gameObject);
        }

        if (avatarChangeWindow != null)
        {
            Destroy(avatarChangeWindow.gameObject);
        }
    }

    /// <summary>
    /// Saves the current focus, hides the select window and configures the change window with the
    /// item, mode, unique id and slot before showing it. It then rebuilds the focus links and
    /// focuses the window's default object, so focusCom must exist.
    /// </summary>
    public void SwitchAvatarPreview(AvatarChangeEquipWindow.WindowMode mode, ItemElement ele, long uid, EquipListResponsePacket.AvatarParts site)
    {
        prevSelectOnSelectWindow = focusCom.selectedObject;
        equipSetWindow.gameObject.SetActive(true);
        avatarSelectWindow.gameObject.SetActive(false);
        avatarChangeWindow.selectItem = ele;
        avatarChangeWindow.Mode = mode;
        avatarChangeWindow.ItemUID = uid;
        avatarChangeWindow.currentSelectParts = site;
        avatarChangeWindow.SetActive(true);

        UpdateFocus();
        focusCom.selectedObject = avatarChangeWindow.defaultFocus;
    }
    /// <summary>
    /// Restores the equip-set and select windows without changing focus or category.
    /// </summary>
    public void SwitchAvatarSelect()
    {
        equipSetWindow.gameObject.SetActive(true);
        avatarChangeWindow.SetActive(false);
        avatarSelectWindow.gameObject.SetActive(true);
    }

    /// <summary>
    /// Same as the overload without a slot, but also switches the listed slot, rebuilds the focus
    /// links and focuses the select window's top object.
    /// </summary>
    public void SwitchAvatarSelect( EquipListResponsePacket.AvatarParts site)
    {
        equipSetWindow.gameObject.SetActive(true);
        avatarChangeWindow.SetActive(false);
        avatarSelectWindow.gameObject.SetActive(true);
        avatarSelectWindow.ChangePartsCategory(site);
        UpdateFocus();
        focusCom.selectedObject = avatarSelectWindow.TopObject;
    }

    public void EnablePrevWindow()
    {
        equipSetWindow.gameObject.SetActive(true);
        avatarSelectWindow.gameObject.SetActive(true);
        avatarChangeWindow.SetActive(false);
    }

    public void DisableWindow()
    {
        equipSetWindow.gameObject.SetActive(false);
        avatarSelectWindow.gameObject.SetActive(false);
        avatarChangeWindow.SetActive(false);
    }

    /// <summary>
    /// Unlock flow for an accessory slot. It checks that unlocking is possible, that the unlock
    /// item is owned and not locked, and asks for confirmation, then uses the item and refreshes.
    /// Every early exit restores the windows.
    /// </summary>
    private IEnumerator DoExtendAccessory()
    {
        DisableWindow();
        EquipPartsExtendController equipExtedCol = new EquipPartsExtendController();
        ItemElement extendItemEle = null;
        bool canExtend = false;
        // The results are read right after this call, so the callback must run before
        // CanExtendParts returns; the same holds for HaveExtendItem.
        equipExtedCol.CanExtendParts((result, itemEle) => { canExtend = result; extendItemEle = itemEle; }, GameConstants.AVATAR_ACCESSORY_EXTEND_ITEMNO);
        if (extendItemEle == null || !canExtend)
        {
            EnablePrevWindow();
            yield break;
        }
        bool haveItem = false;
        InventoryListResponsePacket.Bag? extendBag = null;
        equipExtedCol.HaveExtendItem((res, bag) => { haveItem = res; extendBag = bag; }, Mane.BagItemList, extendItemEle.itemNo);
        if (!haveItem)
        {
            OkWindowExec.Create((res) => { EnablePrevWindow(); }, StringTable.GetStringTable(StringTable.TableData.DialogInformationTitle), string.Format(StringTable.GetStringTable( StringTable.TableData.DialogItemAbsent ), extendItemEle.jpName));
            yield break;
        }
        // A locked bag cannot be used, so the user is told and the flow stops.
        if (extendBag.Value.locked)
        {
            OkWindowExec.Create((res) => { EnablePrevWindow(); }, StringTable.GetStringTable(StringTable.TableData.DialogInformationTitle), string.Format(StringTable.GetStringTable(StringTable.TableData.DialogLockedItem), extendItemEle.jpName));
            yield break;
        }
        bool isDoExtend = false;
        YesNoExec yesNoWin = YesNoExec.Create((res) => { isDoExtend = res; }, StringTable.GetStringTable(StringTable.TableData.DialogInformationTitle), string.Format(StringTable.GetStringTable( StringTable.TableData.DialogConfirmToUseItem ), extendItemEle.jpName) + "\n" + StringTable.GetStringTable( StringTable.TableData.DialogCannotRetrieveOnceUsed));
        // Waits each frame until yesNoWin compares equal to null, then acts on the answer stored
        // by the callback.
        while( yesNoWin != null )
        {
            yield return null;
        }
        if (!isDoExtend)
        {
            EnablePrevWindow();
            yield break;
        }

        CommonUtilBase.CreateConnectDialog();

        InventoryUseResponsePacket resultPacket = null;
        // Waits for the item-use request; resultPacket is set only through the callback.
        yield return equipExtedCol.UsePartsExtensionItem((res) => { resultPacket = res; }, extendBag.Value.itemUniqueNo);
        string message = null;
        // On OK the success message names the item and the screen is refreshed; any other result
        // shows the generic failure message.
        if (resultPacket.inResult == InventoryUseResponsePacket.Result.OK)
        {
            message = string.Format(StringTable.GetStringTable( StringTable.TableData.DialogItemUsed ), extendItemEle.jpName);
            yield return ChangeAvatarAfter(currentSelectParts);
        }
        else
        {
            message = string.Format(StringTable.GetStringTable( StringTable.TableData.DialogProcFailed ));
        }

        CommonUtilBase.DeleteConnectDialog();

        OkWindowExec okw = OkWindowExec.Create((res) => { }, StringTable.GetStringTable(StringTable.TableData.DialogInformationTitle), message);
        // Keeps the flow paused until the message dialog compares equal to null.
        while( okw != null )
        {
            yield return null;
        }

        if (resultPacket.inResult == InventoryUseResponsePacket.Result.OK)
        {
            yield return ChangeAvatarAfter(currentSelectParts);
        }
        EnablePrevWindow();
    }

    /// <summary>
    /// Accessory bar i (counting from 0) is hidden when i+1 exceeds ExtendCountMax, and otherwise
    /// unlocked when i+1 is at most the server capacity (or 2 when that capacity is zero or less).
    /// For example, a maximum of 4 and a capacity of 3 unlock ACCESSARY1 to ACCESSARY3 and show
    /// ACCESSARY4 locked.
    /// </summary>
    private void CheckAccessoryPartsExtend()
    {
        for (int i = 0; i < ACCESSORY_KINDS.Length; i++)
        {
            AvatarChangePartsBar bar = m_PartsBarDict[ACCESSORY_KINDS[i]];
            if (i + 1 > ExtendCountMax)
            {
                bar.gameObject.SetActive(false);
                continue;
            }
            int extendCount = Mane.EquipListRes.avatarAccessoryCapacity > 0 ? Mane.EquipListRes.avatarAccessoryCapacity : DEFAULT_EXTEND_NUM;
            // The assignment sets IsExtend and its value is tested in the same step; locked bars
            // get the label with a color tag prefix.
            if (!(m_PartsBarDict[ACCESSORY_KINDS[i]].IsExtend = i + 1 <= extendCount))
            {
                m_PartsBarDict[ACCESSORY_KINDS[i]].ChangeNonExtendState("[FFFF00]" + StringTable.GetStringTable( StringTable.TableData.AvatarParts ));
            }
        }
    }


	/// <summary>
	/// Adds one link element per bar that points at the given right and left objects, with null for
	/// the two other directions.
	/// </summary>
	public void SetFocusLink(UIFocusableComponent focusCom, GameObject left, GameObject right)
	{
        foreach( AvatarChangePartsBar bar in m_PartsBarDict.Values )
        {
            focusCom.AddItemLinkElem(new UIFocusableItemLinkElem(bar.gameObject, null, null, right, left));
        }
    }
    /// <summary>
    /// Builds cursor-mode focus over all three windows' focusable objects. Cancel jumps to the
    /// cancel object of whichever window is active, and extra input resets the select list's scroll
    /// when its top object is selected.
    /// </summary>
    private void CreateFocus()
    {
        focusCom = UIFocusableComponent.CreateAndSetFocus( GetFocusObject().ToArray(),UIFocusableComponent.OperationMode.Cursor, this.gameObject);

        focusCom.SetCancelButtonChange(equipSetWindow.cancelObject);
        focusCom.onCancelKeyAction = () =>
        {
            if (avatarChangeWindow.isActiveAndEnabled)
            {
                focusCom.SelectObject(avatarChangeWindow.cancelObject, false );
            }
            else
            {
                focusCom.SelectObject(equipSetWindow.cancelObject, false);
            }
        };

        avatarSelectWindow.avatarBarList.SetFocusMoveAction(focusCom);

        focusCom.CheckExInputAction = () =>
        {
            focusCom.CheckEXInput();

            if( focusCom.selectedObject.Equals(avatarSelectWindow.TopObject) )
                avatarSelectWindow.avatarBarList.ScrollReset();
        };
        UpdateFocus();
    }

    /// <summary>
    /// Collects the focusable objects in the order equip-set window, select window, change window.
    /// </summary>
    private List<GameObject> GetFocusObject()
    {
        List<GameObject> result = new List<GameObject>();
        result.AddRange(equipSetWindow.GetFocusObjList());
        result.AddRange(avatarSelectWindow.GetFocusObjList());
        result.AddRange(avatarChangeWindow.GetFocusObjList());

        return result;
    }

    /// <summary>
    /// Replaces the focus parts and all link elements, then links the equip-set window and the
    /// select window to each other; it is called again after visibility changes.
    /// </summary>
    public void UpdateFocus()
    {
        focusCom.SetParts(GetFocusObject(), true);

        focusCom.ResetItemLinkElem();

        equipSetWindow.SetFocusLink(focusCom, equipSetWindow.cancelObject, avatarSelectWindow.TopObject);

        avatarSelectWindow.SetFocusLink(focusCom, equipSetWindow.TopObject, equipSetWindow.cancelObject);
    }

    /// <summary>
    /// Restores the focus saved by SwitchAvatarPreview, and only when one was saved.
    /// </summary>
    public void SetFocusPrevSelectWindow()
    {
        if(prevSelectOnSelectWindow != null)
            focusCom.selectedObject = prevSelectOnSelectWindow;
    }

}
