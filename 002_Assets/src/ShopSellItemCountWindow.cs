/*
 * Shows a quantity picker for an item in a shop window, with a summary of the item loaded over the
 * network. Boot opens the panel with a maximum count and starts GetItemInfo, which fetches bag,
 * garage and equipment data, starts one info request per weapon or armour item and waits until
 * every reply is stored before filling either a description view or a bar view. The click, press
 * and back-key handlers only set flags. Update turns those flags into a selection, steps the count
 * while an arrow is held, clamps it and refreshes the arrows and label. The owner calls SetManager
 * and Boot, then reads IsEnd, SelectKind and ItemCount.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShopSellItemCountWindow : UiPanelControl
{
    /// <summary>
    /// Item type value for which BarParamSet appends no weapon type name; any other value is looked
    /// up in the weapon type table.
    /// </summary>
    private const int TYPE_WEAK = 1;
    private const string BLUE_COLOR = "[4CCCFF]";

    [SerializeField]
    private GameObject m_UpButton;
    [SerializeField]
    private GameObject m_DownButton;
    [SerializeField]
    private GameObject m_OkButton;
    [SerializeField]
    private GameObject m_CancelButton;
    [SerializeField]
    private UILabel m_TitleLabel;
    [SerializeField]
    private UILabel m_OkButtonLabel;
    [SerializeField]
    private UILabel m_CancelButtonLabel;
    [SerializeField]
    private UILabel m_ItemCountNameLabel;
    [SerializeField]
    private UILabel m_ItemCountLabel;
    [SerializeField]
    private BoxCollider m_IgnoreButtonCollision;
    [SerializeField]
    private bool m_IsDetail;
    [SerializeField]
    private UILabel m_DescLabel;
    [SerializeField]
    private UIScrollBar m_ScrollBar;
    [SerializeField]
    private BoxCollider m_ScrollCol;
    [SerializeField]
    private DispItemBarBase m_DispItemBar;                                                          //! アイテム表示用

    /// <summary>
    /// Set by SetManager. Start reads label texts from its table and GetItemInfo reads its
    /// equipment list, so it must be assigned before this component's Start runs and before Boot.
    /// </summary>
    private ShopWindowManager m_Manager;
    /// <summary>
    /// Stays Invalid while the window is open. Update sets Ok or Cancel, after which IsEnd is true
    /// and the click and press handlers return early.
    /// </summary>
    private eSelect m_Select = eSelect.Invalid;
    private int m_ItemNo;
    private long m_ItemUniqueNo;
    /// <summary>
    /// Current quantity. Boot sets it to the maximum, and Update, the arrow clicks and
    /// OnInputItemCount each clamp it against 1 and m_CountMax.
    /// </summary>
    private int m_Count;
    private int m_CountMax;
    private int m_ReleaseCharaNo;                                                                   //! リリースキャラNO
    private int m_ItemType;                                                                         //! 武器ならば強化タイプが入る
    /// <summary>
    /// One-frame click flags: input callbacks set them and the end of each Update clears them.
    /// </summary>
    private bool m_IsButtonOk = false;
    private bool m_IsButtonCancel = false;
    private bool m_IsButtonUp = false;
    private bool m_IsButtonDown = false;
    /// <summary>
    /// Held-arrow state for auto-repeat. Unlike the click flags these persist across frames until
    /// the press ends, OK or Cancel is clicked, End runs, or the arrow is hidden.
    /// </summary>
    private bool m_IsPressUp = false;
    private bool m_IsPressDown = false;
    /// <summary>
    /// Seconds the current press has lasted; once it reaches COUNT_CHANGE_SPEED_UP_TIME the repeat
    /// interval drops from the normal to the fast value.
    /// </summary>
    private float m_ChangeSpeedUpTime = 0f;
    /// <summary>
    /// Seconds since the last auto-repeat step; reset to zero each time a step fires and when a
    /// press starts.
    /// </summary>
    private float m_PressTime = 0f;
    /// <summary>
    /// With these values a held arrow steps about four times a second for the first 5 seconds, then
    /// about twenty times a second.
    /// </summary>
    private const float COUNT_INTERVAL_TIME_NORMAL = 0.25f;
    private const float COUNT_INTERVAL_TIME_FAST = 0.05f;
    private const float COUNT_CHANGE_SPEED_UP_TIME = 5f;

    /// <summary>
    /// Optional full bag entry passed to Boot. DescriptionSet describes it directly when present,
    /// and BarParamSet checks it for the enhanced-type highlight.
    /// </summary>
    private InventoryListResponsePacket.Bag? m_ItemStack;

    /// <summary>
    /// Filled by LoadText with one entry per TEXT_KEY member, keyed by the member's integer value.
    /// </summary>
    public CompactDictionary<int, string> m_TextDict;                                               //! テーブルデータ
    public EquipListResponsePacket m_EquipPacket;                                                   //! 装備リストパケット
    public InventoryListResponsePacket m_BagPacket;                                                 //! 所持リストパケット
    public GarageListResponsePacket m_WarehousePacket;                                              //! ガレージリストパケット
    /// <summary>
    /// Rebuilt by GetItemInfo with exactly five entries, one per equipment slot in slot order; a
    /// slot with no matching bag item holds a default Bag.
    /// </summary>
    public List<InventoryListResponsePacket.Bag> m_EquipUpgradeItemInfo = null;                     //! 装備強化武器情報
    /// <summary>
    /// Every bag entry whose unique number appears in the equipment or avatar list, rebuilt by
    /// GetItemInfo.
    /// </summary>
    public List<InventoryListResponsePacket.Bag> m_EquipAllItemList;                                //! 装備中の全アイテム

    /// <summary>
    /// Set by WepoanInfoGet when the fetched weapon is one of the entries in
    /// m_EquipUpgradeItemInfo.
    /// </summary>
    public ItemInfoWeaponResponsePacket m_EQWeaponInfo = null;                                      //! 強化可能装備武器情報
    /// <summary>
    /// Three slots created as nulls in Awake; ArmorInfoGet fills index 0, 1 or 2 for equipped
    /// armour of sub-kind 1, 2 or 3.
    /// </summary>
    public List<ItemInfoClothingResponsePacket> m_EQClothInfoList = null;                           //! 強化可能装備衣装情報リスト
    /// <summary>
    /// One reply per unique number. GetItemInfo counts the entries of both dictionaries to know
    /// when all requests have answered, and BarParamSet looks the shown item up here.
    /// </summary>
    public CompactDictionary<long, ItemInfoWeaponResponsePacket> m_WeaponUniqueDict;                //! 一時保存用武器ユニークNOをキーにした一時的なもの
    public CompactDictionary<long, ItemInfoClothingResponsePacket> m_ClothUniqueDict;               //! 一時保存用装備ユニークNOをキーにした一時的なもの

    /// <summary>
    /// Focus controller created in Awake. Boot requests focus for it, and the Up and Down click
    /// handlers change the count only when it exists.
    /// </summary>
    private UIFocusableComponent m_FocusCom;

    /// <summary>
    /// Sprite names for the item icon frame; Boot resets the frame to the white one on every open.
    /// </summary>
    private readonly string WAKU_WHITE = "waku";
    private readonly string WAKU_BLUE = "waku_blue";

    /// <summary>
    /// Keys for m_TextDict. LoadText creates an entry for each member by position, so every member
    /// maps to its declaration index starting at 0.
    /// </summary>
    public enum TEXT_KEY
    {
        SELECT_TITLE = 0,      //! 選択画面タイトル
        SEL_WEAPON,            //! 武器
        SEL_HEAD,              //! 頭
        SEL_TOPS,              //! 胴
        SEL_BOTTOMS,           //! 腕
        SEL_EQ_NONE,           //! 装備無し

        SEL_CHK_NON_DET,
        SEL_CHK_CNT,
        SEL_CHK_EQ_ITEM,
        SEL_CHK_EQ_ITEM_DESC,

        SEL_UP_CONF_TITLE,
        SEL_UP_ERR_MSG_MAX,
        SEL_UP_ERR_MSG_CANNOT,

        CLOSE,
        OK,
        BACK,
        CANCEL,

        //-------------------
        MAT_RIGHT_TITLE_BAG,
        MAT_RIGHT_TITLE_WAREHOUSE,
        MAT_LEFT_TITLE,
        MAT_MSG,
        MAT_COST_NAME,
        MAT_OK,

        //-------------------
        MAT_CAT_USE,
        MAT_CAT_WEAPON,
        MAT_CAT_ARMOR,
        MAT_CAT_COLLECT,
        MAT_CAT_ALL,
        MAT_CAT_AVA_WEAPON,
        MAT_CAT_AVA_ARMOR,
        MAT_ITEM_NONE,
        MAT_SELECT,

        MAT_USE,
        MAT_EQUIP_MSG,
        MAT_NOT_USE,
        MATD_TITLE,
        MAT_MAT_MAX,
        MAT_BAR_MSG_1,

        MAT_BAR_MSG_2,

        MAT_EXP_NAME,
        MAT_CAT_NAME,
        MAT_MSG2,
        MAT_BAG_NAME_1,

        MAT_BAG_NAME_2,
        MAT_BAG,
        MAT_HAVE_MONEY,

        //-------------------
        CNT_TITLE,
        CNT_COUNT,
        CNT_SELECT,
        CNT_CANCEL,
        CNT_DELETE,

        //-------------------
        CONF_TITLE,
        CONF_UPG_EQ,
        CONF_UPG_ITEM,
        CONF_UPG_COST,

        CONF_UPG_PROB,         //! 確率
        CONF_MSG,
        CONF_UPGRADE,
        CONF_CANCEL,

        //-------------------
        SUCCESS_TITLE,
        SUCCESS_MSG,

        FAIL_TITLE,
        FAIL_MSG,
        FAIL_ITEM_NONE,
        FAIL_MONEY_LOW,

        //-------------------
        BS_TITLE,
        BS_ITEM_BACK,
        BS_WAREHOUSE,

        //-------------------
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

    public enum eSelect
    {
        Invalid,    //!< 不正値
        Ok,         //!< OKボタン
        Cancel,     //!< キャンセルボタン

    }

    /// <summary>
    /// True once Update has applied an OK or Cancel flag. The click and press handlers ignore input
    /// from then on until Boot resets the result.
    /// </summary>
    public bool IsEnd
    {
        get
        {
            return m_Select != eSelect.Invalid;
        }
    }

    public eSelect SelectKind
    {
        get
        {
            return m_Select;
        }
    }

    /// <summary>
    /// Quantity to read after IsEnd. Update applies the floor of 1 before the ceiling of
    /// m_CountMax, so a maximum of 0 yields a count of 0.
    /// </summary>
    public int ItemCount
    {
        get
        {
            return m_Count;
        }
    }

    /// <summary>
    /// Builds the text table, empties the packet references, creates the containers that
    /// GetItemInfo later clears and fills, and registers the focusable objects.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        LoadText();

        // 破棄予定のものなのでNULLで初期化
        m_EquipPacket = null;
        m_BagPacket = null;

        // 情報取得用の初期化
        m_EQWeaponInfo = null;
        m_EQClothInfoList = new List<ItemInfoClothingResponsePacket>();
        // The counter runs 2, 3 and 4, so the list gets exactly three null slots, matching the
        // indices 0 to 2 that ArmorInfoGet writes.
        for (int Cnt = 2; Cnt < 5; Cnt++)
        {
            m_EQClothInfoList.Add(null);
        }

        m_EquipUpgradeItemInfo = new List<InventoryListResponsePacket.Bag>();

        m_WeaponUniqueDict = new CompactDictionary<long, ItemInfoWeaponResponsePacket>();
        m_ClothUniqueDict = new CompactDictionary<long, ItemInfoClothingResponsePacket>();

        m_EquipAllItemList = new List<InventoryListResponsePacket.Bag>();
        // Creates m_FocusCom, which Boot asks the focus manager to prioritise and the arrow click
        // handlers check.
        SetFocus();
    }

    private void Start()
    {
        // Labels come from the manager's text table, not from m_TextDict, so SetManager must have
        // run before this Start.
        m_TitleLabel.text = m_Manager.m_TextDict[((int)ShopWindowManager.TEXT_KEY.CNT_TITLE)];
        m_OkButtonLabel.text = m_Manager.m_TextDict[((int)ShopWindowManager.TEXT_KEY.OK)];
        m_CancelButtonLabel.text = m_Manager.m_TextDict[((int)ShopWindowManager.TEXT_KEY.CANCEL)];
        m_ItemCountNameLabel.text = m_Manager.m_TextDict[((int)ShopWindowManager.TEXT_KEY.CNT_COUNT)];
		//! ギルドポイント取得の場合
		if (m_Manager.IsGuildPointGet)
		{
			m_TitleLabel.text = m_Manager.m_TextDict[((int)ShopWindowManager.TEXT_KEY.CNT_TITLE2)];
		}
    }

    void Update()
    {
        // Works on a copy of the count so the auto-repeat step and both clamps are applied before
        // m_Count is written once.
        int count = m_Count;
        // OK takes precedence when the OK and Cancel flags are both set in the same frame.
        if (m_IsButtonOk == true)
        {
            m_Select = eSelect.Ok;
        }
        else
        {
            if (m_IsButtonCancel == true)
            {
                m_Select = eSelect.Cancel;
            }
        }

        // Auto-repeat runs only while no choice has been made.
        if (IsEnd == false)
        {
            if ((m_IsPressUp == true) || (m_IsPressDown == true))
            {
                float intervalTime = COUNT_INTERVAL_TIME_NORMAL;

                // Example: after Up has been held for 5.0 seconds the interval becomes 0.05, so at
                // 60 frames per second a step fires roughly every third frame.
                m_ChangeSpeedUpTime += Time.deltaTime;
                if (m_ChangeSpeedUpTime >= COUNT_CHANGE_SPEED_UP_TIME)
                {
                    intervalTime = COUNT_INTERVAL_TIME_FAST;
                }

                m_PressTime += Time.deltaTime;
                // Because OnChildPress zeroes m_PressTime, the first repeat step comes 0.25
                // seconds after a press starts, and each later step another interval after that.
                if (m_PressTime >= intervalTime)
                {
                    m_PressTime = 0;

                    // Up wins if both held flags are set, though OnChildPress refuses to start one
                    // press while the other is held.
                    if (m_IsPressUp == true)
                    {
                        count++;
                    }
                    else
                    {
                        if (m_IsPressDown == true)
                        {
                            count--;
                        }
                    }
                }
            }
        }

        // The floor is applied before the ceiling. With m_CountMax 5, a value of 7 becomes 5 and a
        // value of 0 becomes 1; with m_CountMax 0 the result is 0.
        if (count <= 1)
        {
            count = 1;
        }

        if (count > m_CountMax)
        {
            count = m_CountMax;
        }

        m_Count = count;

        // With a single item there is nothing to choose, so both arrows are hidden. Otherwise each
        // arrow shows only while it can still move the count: with max 3 and count 3 only Down is
        // visible.
        if (m_CountMax == 1)
        {
            CommonUtilBase.SetActiveRecursively(m_UpButton, false);
            CommonUtilBase.SetActiveRecursively(m_DownButton, false);

        }
        else
        {
            CommonUtilBase.SetActiveRecursively(m_UpButton, (m_Count < m_CountMax));
            CommonUtilBase.SetActiveRecursively(m_DownButton, (m_Count > 1));
        }

        // Dropping the held state once its arrow is hidden stops auto-repeat at the limit instead
        // of leaving the flag set until a later release.
        if (m_UpButton.activeSelf == false)
        {
            m_IsPressUp = false;
        }

        if (m_DownButton.activeSelf == false)
        {
            m_IsPressDown = false;
        }

        m_ItemCountLabel.text = m_Count.ToString();

        // Cleared every frame so each click is acted on once; m_Select keeps the result.
        m_IsButtonOk = false;
        m_IsButtonCancel = false;

        m_IsButtonUp = false;
        m_IsButtonDown = false;
    }

    /// <summary>
    /// Dispatches on the clicked child's GameObject name, so the buttons must be named exactly
    /// OKButton, CancelButton, UpButton and DownButton. OK and Cancel only raise flags for the next
    /// Update, while Up and Down change the count at once by one step.
    /// </summary>
    public override void OnChildClick(GameObject _component)
    {
        if (IsEnd == true)
        {
            return;
        }

        switch (_component.name)
        {
            case "OKButton":
                m_IsButtonOk = true;
                // Stopping any hold keeps auto-repeat from moving the count in the frame that
                // commits the choice.
                m_IsPressUp = m_IsPressDown = false;
                break;

            case "CancelButton":
                m_IsButtonCancel = true;
                m_IsPressUp = m_IsPressDown = false;
                break;

            case "UpButton":
                // Arrow clicks are ignored if no focus controller was created in Awake.
                if(m_FocusCom != null )
                {
                    int count = m_Count;
                    count++;

                    // Same ceiling as Update: with max 4 and count 4, a click leaves the count at
                    // 4.
                    if (count > m_CountMax)
                    {
                        count = m_CountMax;
                    }

                    m_Count = count;
                }
                break;

            case "DownButton":
                if (m_FocusCom != null )
                {
                    int count = m_Count;
                    count--;

                    // Same floor as Update: with count 1, a click leaves the count at 1.
                    if (count <= 1)
                    {
                        count = 1;
                    }

                    m_Count = count;
                }
               
                break;
        }
    }

    /// <summary>
    /// Tracks holding of Up or Down for auto-repeat. A press on one arrow is ignored while the
    /// other is held, so this path never sets both held flags. Starting a press resets both timers,
    /// so every hold begins at the normal interval.
    /// </summary>
    public override void OnChildPress(GameObject _component, bool _isPressed)
    {
        if (IsEnd == true)
        {
            return;
        }

        switch (_component.name)
        {
            case "UpButton":
                if (m_IsPressDown == true)
                {
                    break;
                }
                
                // A release sets the flag back to false, ending auto-repeat for this arrow.
                m_IsPressUp = _isPressed;
                if (_isPressed == true)
                {
                    m_IsButtonUp = true;
                    m_PressTime = 0.0f;
                    m_ChangeSpeedUpTime = 0.0f;
                }
                break;

            case "DownButton":
                if (m_IsPressUp == true)
                {
                    break;
                }
                m_IsPressDown = _isPressed;
                if (_isPressed == true)
                {
                    m_IsButtonDown = true;
                    m_PressTime = 0.0f;
                    m_ChangeSpeedUpTime = 0.0f;
                }
                break;
        }
    }

    /// <summary>
    /// Same effect as the Cancel button: the flag is turned into a Cancel selection by the next
    /// Update, and any hold is stopped.
    /// </summary>
    public override void OnBackKey()
    {
        m_IsButtonCancel = true;
        m_IsPressUp = m_IsPressDown = false;
    }


    /// <summary>
    /// コンポーネント類をキャッシュ
    /// </summary>
    public void SetManager(ShopWindowManager _manager)
    {
        // Stores the owning manager. Call it before this component's Start and before Boot,
        // because both read from the manager.
        m_Manager = _manager;
    }

    /// <summary>
    /// Opens the panel for one item: activates it, reopens input, sets both the count and its
    /// maximum to _itemCount, clears the summary labels and starts GetItemInfo. Because the count
    /// starts at the maximum, the picker opens on the full stack, for example 12 of 12.
    /// </summary>
    public void Boot(int _itemNo, long _itemUniqueNo, int _itemCount, int _releaseCharaNo, int ItemType, InventoryListResponsePacket.Bag? itemStack)
    {
        CommonUtilBase.SetActiveRecursively(gameObject, true);

        // Resetting to Invalid reopens input, because the handlers return early while IsEnd is
        // true.
        m_Select = eSelect.Invalid;
        m_ItemStack = itemStack;
        m_ItemNo = _itemNo;
        m_ItemUniqueNo = _itemUniqueNo;
        m_Count = m_CountMax = _itemCount;

        m_ReleaseCharaNo = _releaseCharaNo;
        m_ItemType = ItemType;

        // Sized to 1.5 times the UI root in both axes, for example 1920 by 1620 for a 1280 by 1080
        // root.
        m_IgnoreButtonCollision.size = new Vector3(GameSystemBase.UIRootWidth * 1.5f, GameSystemBase.UIRootHeight * 1.5f, 1.0f);
        m_IgnoreButtonCollision.enabled = true;

        // The description label is optional, so it is cleared only when one is assigned.
        if (m_DescLabel != null)
        {
            m_DescLabel.text = string.Empty;
        }

        // 初期化
        if (m_DispItemBar.NameLabel != null)
        {
            m_DispItemBar.NameLabel.text = string.Empty;
        }
        if (m_DispItemBar.ParamLabel != null)
        {
            m_DispItemBar.ParamLabel.text = string.Empty;
        }
        // Resetting the frame on every open keeps the previous item's frame from carrying over.
        m_DispItemBar.IconWaku.spriteName = WAKU_WHITE;

        // Runs as a coroutine, so Boot returns before the summary is filled.
        StartCoroutine(GetItemInfo());
        // フォーカス最優先
        UIFocusManager.RequestFocus(m_FocusCom);
    }

    /// <summary>
    /// Hides the panel and drops any held arrow state. m_Select is left unchanged, so the owner can
    /// still read the result afterwards.
    /// </summary>
    public void End()
    {
        CommonUtilBase.SetActiveRecursively(gameObject, false);
        m_IsPressUp = m_IsPressDown = false;
    }

    /// <summary>
    /// Turns typed text into a count. Any non-digit character makes the whole input count as 1, and
    /// the value is then clamped to 1..m_CountMax; empty input leaves the count unchanged. For
    /// example, "abc" gives 1, "0" gives 1, and "99" with a maximum of 12 gives 12.
    /// </summary>
    private void OnInputItemCount(string _message)
    {
        char[] textArray = _message.ToCharArray();

        if (textArray.Length != 0)
        {
            for (int index = 0; index < textArray.Length; ++index)
            {
                if ((textArray[index] < '0') || (textArray[index] > '9'))
                {
                    _message = "1";
                    break;
                }
            }

            int count = int.Parse(_message);
            if (count <= 0)
            {
                count = 1;
            }
            else if (count > m_CountMax)
            {
                count = m_CountMax;
            }
            m_Count = count;

            m_ItemCountLabel.text = m_Count.ToString();
            // Typed input replaces any hold in progress, so auto-repeat does not move the count
            // the user just entered.
            m_IsPressUp = m_IsPressDown = false;
        }
    }

    /// <summary>
    /// Loads everything the summary needs while a connecting dialog is shown: the inventory and
    /// garage lists, the equipped item for each slot, and one info reply per weapon or armour item
    /// in the bag and the garage. It waits until the two reply dictionaries together hold as many
    /// entries as requests were started, then fills the detail or bar view.
    /// </summary>
    public IEnumerator GetItemInfo()
    {
        //! 装備衣装情報のリセット
        m_EQWeaponInfo = null;
        // State from a previous Boot is cleared so the wait below starts from zero stored replies.
        m_EquipUpgradeItemInfo.Clear();
        
        m_WeaponUniqueDict.Clear();
        m_ClothUniqueDict.Clear();
        
        CommonUtilBase.CreateConnectDialog();
        // The equipment list comes from the manager rather than from a new request.
        m_EquipPacket = m_Manager.EquipListPacket;

        // The two list requests run one after the other, and their callbacks store the packets the
        // loops below read.
        yield return CommonApi.GetInventoryItemListStart((obj) => { m_BagPacket = obj; });
        yield return CommonApi.ListupGarageStart((res) => { m_WarehousePacket = res; });
        //装備情報のみ取得しにいく
        //部位は固定済み
       
        
        for (int i = 0; i < 5; i++)
        {
            // For each of the first five equipment slots, finds the bag entry with the same unique
            // number. A slot with no match adds a default Bag, so the list keeps slot order.
            InventoryListResponsePacket.Bag info = new InventoryListResponsePacket.Bag();
            for (int j = 0; j < m_BagPacket.inBagItemCount; j++)
            {
                //所持品から装備情報の検索
                if ( m_BagPacket.inBag[j].itemUniqueNo == m_EquipPacket.inEquipItemList[i])
                {

                    info = m_BagPacket.inBag[j];
                    // Setting j to the item count ends the inner loop after the first match.
                    j = m_BagPacket.inBagItemCount;
                }
            }
            m_EquipUpgradeItemInfo.Add( info );
        }

        //装備中の全アイテムリストを作成
        m_EquipAllItemList.Clear();
        // An item listed in both the equipment and avatar lists, or listed twice, is added once
        // per match.
        foreach (InventoryListResponsePacket.Bag item in m_BagPacket.inBag)
        {
            
            for (int i = 0; i < m_EquipPacket.inEquipItemList.Length; i++)
            {
                //所持品から装備アイテムの検索
                if (item.itemUniqueNo == m_EquipPacket.inEquipItemList[i])
                {
                    m_EquipAllItemList.Add(item);
                }
            }

            for (int i = 0; i < m_EquipPacket.avatarItemList.Length; i++)
            {
                //所持品からアバターの検索
                if (item.itemUniqueNo == m_EquipPacket.avatarItemList[i])
                {
                    m_EquipAllItemList.Add(item);
                }
            }
        }
        
        // Number of info requests started; the wait loop compares it with the number of stored
        // replies.
        int eqCnt = 0;
        foreach (InventoryListResponsePacket.Bag bag in m_BagPacket.inBag)
        {
            // Only the item kind from the static item table decides whether a request is started;
            // other kinds are not fetched or counted.
            ItemElement itemElem = GlobalResources.instance.itemData.find(bag.itemNo);

            //武器の場合
            if (itemElem.itemKind == (byte)ItemElementBase.NewItemKind.WEAPON)
            {
                StartCoroutine( WepoanInfoGet(bag.itemUniqueNo));
                eqCnt++;
            }
            //防具の場合
            else if (itemElem.itemKind == (byte)ItemElementBase.NewItemKind.ARMOR)
            {
                StartCoroutine(ArmorInfoGet(bag.itemUniqueNo));
                eqCnt++;
            }
        }

        // Garage items are requested the same way and counted into the same total.
        foreach (InventoryListResponsePacket.Bag bag in m_WarehousePacket.dataS)
        {
            ItemElement itemElem = GlobalResources.instance.itemData.find(bag.itemNo);

            //武器の場合
            if (itemElem.itemKind == (byte)ItemElementBase.NewItemKind.WEAPON)
            {
                StartCoroutine(WepoanInfoGet(bag.itemUniqueNo));
                eqCnt++;
            }
            //防具の場合
            else if (itemElem.itemKind == (byte)ItemElementBase.NewItemKind.ARMOR)
            {
                StartCoroutine(ArmorInfoGet(bag.itemUniqueNo));
                eqCnt++;
            }
        }
        //全部取得するまで待つ
        while ((eqCnt != m_WeaponUniqueDict.Count + m_ClothUniqueDict.Count))
        {
            // Polls once per frame until the stored replies in both dictionaries add up to the
            // number of requests started.
            yield return null;
        }

        // yield return runs the chosen summary step before the dialog is removed. DescriptionSet's
        // description fetch then continues in its own coroutine.
        if (m_IsDetail == true)
        {
            yield return DescriptionSet();
        }
        else
        {
            yield return BarParamSet();
        }

        // The connecting dialog is removed here, after the summary step has run.
        CommonUtilBase.DeleteConnectDialog();
    }

    //! 武器情報取得
    private IEnumerator WepoanInfoGet(long UniqueNo)
    {
        //! 取得用一時変数
        ItemInfoWeaponResponsePacket weaponRes = null;
        //! 取得リクエスト
        NetManager.inst.SendPacket(new ItemInfoRequestPacket(UniqueNo), true);

        // Requests one weapon's info and listens on the shared packet event. The handler accepts
        // only a weapon reply with the same unique number, so concurrent requests for other items
        // do not mix.
        PacketRecieveHandler handler = (PacketType packetType, ResponsePacket packet) =>
        {
            if (packet is ItemInfoWeaponResponsePacket)
            {
                if (((ItemInfoWeaponResponsePacket)packet).inUniqueNo == UniqueNo)
                {
                    weaponRes = (ItemInfoWeaponResponsePacket)packet;
                }
            }
        };
        //! パケット受け取りらんだ
        NetManager.inst.packetRecieveEvent += handler;

        //! 取得するまで処理ストップ
        while (weaponRes == null)
        {
            // Waits a frame at a time until the handler has captured the matching reply.
            yield return null;
        }

        // Unsubscribing after the match keeps a finished request from inspecting later packets.
        NetManager.inst.packetRecieveEvent -= handler;

        // GetItemInfo counts this entry, and BarParamSet later reads it.
        m_WeaponUniqueDict.Add(UniqueNo, weaponRes);
        // If the weapon sits in one of the five equipped slots, its reply becomes the equipped
        // weapon info.
        foreach (InventoryListResponsePacket.Bag item in m_EquipUpgradeItemInfo)
        {
            if (item.itemUniqueNo == UniqueNo)
            {
                m_EQWeaponInfo = weaponRes;
            }
        }
    }

    //! 防具情報取得
    private IEnumerator ArmorInfoGet(long UniqueNo)
    {
        //! 取得用一時変数
        ItemInfoClothingResponsePacket clothRes = null;
        //! 取得リクエスト
        NetManager.inst.SendPacket(new ItemInfoRequestPacket(UniqueNo), true);

        // Same request-and-listen pattern as WepoanInfoGet, but matching only clothing replies
        // with this unique number.
        PacketRecieveHandler handler = (PacketType packetType, ResponsePacket packet) =>
        {
            if (packet is ItemInfoClothingResponsePacket)
            {
                if (((ItemInfoClothingResponsePacket)packet).inUniqueNo == UniqueNo)
                {
                    clothRes = (ItemInfoClothingResponsePacket)packet;
                }
            }
        };
        //! パケット受け取りらんだ
        NetManager.inst.packetRecieveEvent += handler;

        //! 取得するまで処理ストップ
        while (clothRes == null)
        {
            yield return null;
        }

        NetManager.inst.packetRecieveEvent -= handler;

        // Adds to the armour dictionary that GetItemInfo counts.
        m_ClothUniqueDict.Add(UniqueNo, clothRes);
        foreach(InventoryListResponsePacket.Bag item in m_EquipUpgradeItemInfo)
        {
            if (item.itemUniqueNo == UniqueNo)
            {
                ItemElement itemElem = GlobalResources.instance.itemData.find(item.itemNo);

                // Sub-kinds 1, 2 and 3 map to slots 0, 1 and 2; any other sub-kind is stored only
                // in the dictionary.
                switch (itemElem.itemsubKind)
                {
                    case 1:
                        m_EQClothInfoList[0] = clothRes;
                        break;

                    case 2:
                        m_EQClothInfoList[1] = clothRes;
                        break;

                    case 3:
                        m_EQClothInfoList[2] = clothRes;
                        break;
                }
            }
        }
    }

    //! 更新
    private IEnumerator BarParamSet()
    {
        // Builds the one-line summary: the name, an optional weapon type name and upgrade level, a
        // colour highlight, and parameter text from the fetched reply. It needs a reply stored
        // under m_ItemUniqueNo for weapons and for armour other than sub-kind 4.
        ItemElement itemElem = GlobalResources.instance.itemData.find(m_ItemNo);
        
        // アイテム表示（バー形式）
        m_DispItemBar.NameLabel.text = itemElem.jpName;
        m_DispItemBar.ParamLabel.text = string.Empty;

        //! 武器情報
        if (itemElem.itemKind == (byte)ItemElementBase.NewItemKind.WEAPON)
        {
            ItemInfoWeaponResponsePacket info = null;
            
            // 一時保存用
            info = m_WeaponUniqueDict[m_ItemUniqueNo];

            // Any type other than TYPE_WEAK appends that weapon type's name from the type table.
            if (m_ItemType != TYPE_WEAK)
            {
                WeaponTypeElement typeElem = GlobalResources.instance.wepTypeData.find(m_ItemType);
                m_DispItemBar.NameLabel.text += typeElem.name;
            }

            // Only the upgrade count appears in the text: a count of 3 appends " Lv3", and a count
            // of 0 adds nothing.
            if (info.inUpgradeCount != 0)
            {
                m_DispItemBar.NameLabel.text += string.Format(" Lv{0}", info.inUpgradeCount, itemElem.upgMaxLv);
            }

            string lockName = CommonUtil.GetUnlockEquipLvItemCharaNameFromCharaNo(m_ReleaseCharaNo);
            // Highlighted when the release character number yields a non-empty name, or when a
            // stack was passed and is reported as an enhanced type. The whole name, level
            // included, is wrapped in colour tags.
            if ((lockName != string.Empty)
                || (m_ItemStack != null && CommonUtil.GetItemTypeEnhanced(m_ItemStack.Value)))//! 常時解放していないか
            {
                m_DispItemBar.NameLabel.text = "[00FF00]" + m_DispItemBar.NameLabel.text + "[FFFFFF]";
            }

            m_DispItemBar.ParamLabel.text += CommonUtil.GetWeaponParamText(info, null);
        }
        //防具情報
        else if (itemElem.itemKind == (byte)ItemElementBase.NewItemKind.ARMOR && itemElem.itemsubKind != 4)
        {
            // Armour of sub-kind 4 and items of any other kind skip this block and get only the
            // name and the icon.
            ItemInfoClothingResponsePacket info = null;

            //一時保存用
            info = m_ClothUniqueDict[m_ItemUniqueNo];

            if (info.inUpgradeCount != 0 && itemElem.itemsubKind != 4)
            {
                m_DispItemBar.NameLabel.text += string.Format(" Lv{0}", info.inUpgradeCount, itemElem.upgMaxLv);
            }

            string lockName = CommonUtil.GetUnlockEquipLvItemCharaNameFromCharaNo(m_ReleaseCharaNo);
            if ((lockName != string.Empty)
                || (m_ItemStack != null && CommonUtil.GetItemTypeEnhanced(m_ItemStack.Value)))//! 常時解放していないか
            {
                m_DispItemBar.NameLabel.text = "[00FF00]" + m_DispItemBar.NameLabel.text + "[FFFFFF]";
            }

            m_DispItemBar.ParamLabel.text += CommonUtil.GetClothParamText(info, null);
        }

        // アイテムアイコン設定
        m_DispItemBar.SetItemIcon(itemElem);

        // Completes in the same step in which GetItemInfo yields it.
        yield break;
    }

    //! 説明欄対応型
    private IEnumerator DescriptionSet()
    {
        // Fills the description view. It clears the labels and builds the Bag to describe, then
        // starts the description coroutine, whose callback fills the text and the item bar.
        m_DescLabel.text = string.Empty;

        m_DispItemBar.NameLabel.text = string.Empty;
        m_DispItemBar.ParamLabel.text = string.Empty;

        // アイテム情報
        InventoryListResponsePacket.Bag itemInfo = new InventoryListResponsePacket.Bag();

        // Without a stack, the Bag is built from the Boot arguments, the current count and the
        // item type, which goes into uneven_reduce.
        if (m_ItemStack == null)
        {
            itemInfo.itemUniqueNo = m_ItemUniqueNo;
            itemInfo.itemNo = m_ItemNo;
            itemInfo.itemCount = m_Count;
            itemInfo.uneven_reduce = m_ItemType;
        }
        else
        {
            itemInfo = m_ItemStack.Value;
        }

        // 説明文取得コルーチン呼び出し
        StartCoroutine(ItemDescription.SetDescription(itemInfo, 0, (ret) =>
        {
            // The callback, not this method, writes the description text and the item bar details.
            m_DescLabel.text = ret.desc;
            // アイテムテーブルを取得
            ItemElement itemElem = GlobalResources.instance.itemData.find(itemInfo.itemNo);
            // アイテム細分化別に，判断しつつ説明文を表示
            m_DispItemBar.SetItemDescInfo(ret, itemElem);
        }));

        // The scroll position is reset to the top right away, before the description callback has
        // necessarily run.
        m_ScrollBar.scrollValue = 0;

        yield break;
    }

    private void LoadText()
    {
        // Builds the text table: every key first gets a placeholder, so the indexer assignments
        // below replace existing entries. Several keys then share one string table entry;
        // MAT_LEFT_TITLE, MATD_TITLE and BS_TITLE all read SELECT_MAT_LEFT_TITLE.
        m_TextDict = new CompactDictionary<int, string>();

        // The entry count comes from the enum's member names, so a new TEXT_KEY member gets a
        // placeholder entry even before a lookup line is added for it.
        for (int i = 0; i < Enum.GetNames(typeof(TEXT_KEY)).Length; ++i)
        {
            string text2 = "aa";
            m_TextDict.Add(i, text2);
        }

        //! 字句確定
        m_TextDict[(int)TEXT_KEY.SELECT_TITLE] = StringTable.GetStringTable(StringTable.TableData.SELECT_SELECT_TITLE);
        m_TextDict[(int)TEXT_KEY.SEL_WEAPON] = StringTable.GetStringTable(StringTable.TableData.SELECT_SELECT_WEAPON);
        m_TextDict[(int)TEXT_KEY.SEL_HEAD] = StringTable.GetStringTable(StringTable.TableData.SELECT_SELECT_HEAD);
        m_TextDict[(int)TEXT_KEY.SEL_TOPS] = StringTable.GetStringTable(StringTable.TableData.SELECT_SELECT_TOPS);
        m_TextDict[(int)TEXT_KEY.SEL_BOTTOMS] = StringTable.GetStringTable(StringTable.TableData.SELECT_SELECT_BOTTOMS);
        m_TextDict[(int)TEXT_KEY.SEL_EQ_NONE] = StringTable.GetStringTable(StringTable.TableData.SELECT_SELECT_EQ_NONE);

        m_TextDict[(int)TEXT_KEY.SEL_CHK_NON_DET] = StringTable.GetStringTable(StringTable.TableData.SELECT_SELECT_CHK_NON_DET);
        m_TextDict[(int)TEXT_KEY.SEL_CHK_CNT] = StringTable.GetStringTable(StringTable.TableData.SELECT_SELECT_CHK_CNT);
        m_TextDict[(int)TEXT_KEY.SEL_CHK_EQ_ITEM] = StringTable.GetStringTable(StringTable.TableData.SELECT_SELECT_CHK_EQ_ITEM);
        m_TextDict[(int)TEXT_KEY.SEL_CHK_EQ_ITEM_DESC] = StringTable.GetStringTable(StringTable.TableData.SELECT_SELECT_CHK_EQ_ITEM_DESC);

        m_TextDict[(int)TEXT_KEY.SEL_UP_CONF_TITLE] = StringTable.GetStringTable(StringTable.TableData.SELECT_SELECT_UP_CONF_TITLE);
        m_TextDict[(int)TEXT_KEY.SEL_UP_ERR_MSG_MAX] = StringTable.GetStringTable(StringTable.TableData.SELECT_SELECT_UP_ERR_MSG_MAX);
        m_TextDict[(int)TEXT_KEY.SEL_UP_ERR_MSG_CANNOT] = StringTable.GetStringTable(StringTable.TableData.SELECT_SELECT_UP_ERR_MSG_CANNOT);

        m_TextDict[(int)TEXT_KEY.CLOSE] = StringTable.GetStringTable(StringTable.TableData.SELECT_CLOSE);
        m_TextDict[(int)TEXT_KEY.OK] = StringTable.GetStringTable(StringTable.TableData.SELECT_OK);
        m_TextDict[(int)TEXT_KEY.BACK] = StringTable.GetStringTable(StringTable.TableData.CS_CM_BACK);
        m_TextDict[(int)TEXT_KEY.CANCEL] = StringTable.GetStringTable(StringTable.TableData.CS_CM_CANCEL);

        m_TextDict[(int)TEXT_KEY.MAT_RIGHT_TITLE_BAG] = StringTable.GetStringTable(StringTable.TableData.SELECT_MAT_RIGHT_TITLE_BAG);
        m_TextDict[(int)TEXT_KEY.MAT_RIGHT_TITLE_WAREHOUSE] = StringTable.GetStringTable(StringTable.TableData.SELECT_MAT_RIGHT_TITLE_BAG);
        m_TextDict[(int)TEXT_KEY.MAT_LEFT_TITLE] = StringTable.GetStringTable(StringTable.TableData.SELECT_MAT_LEFT_TITLE);
        m_TextDict[(int)TEXT_KEY.MAT_MSG] = StringTable.GetStringTable(StringTable.TableData.SELECT_MAT_MSG);
        m_TextDict[(int)TEXT_KEY.MAT_COST_NAME] = StringTable.GetStringTable(StringTable.TableData.SELECT_MAT_COST_NAME);
        m_TextDict[(int)TEXT_KEY.MAT_OK] = StringTable.GetStringTable(StringTable.TableData.COMMON_OK);

        m_TextDict[(int)TEXT_KEY.MAT_CAT_USE] = StringTable.GetStringTable(StringTable.TableData.SELECT_MAT_CAT_USE);
        m_TextDict[(int)TEXT_KEY.MAT_CAT_WEAPON] = StringTable.GetStringTable(StringTable.TableData.SELECT_MAT_CAT_WEAPON);
        m_TextDict[(int)TEXT_KEY.MAT_CAT_ARMOR] = StringTable.GetStringTable(StringTable.TableData.SELECT_MAT_CAT_ARMOR);
        m_TextDict[(int)TEXT_KEY.MAT_CAT_COLLECT] = StringTable.GetStringTable(StringTable.TableData.SELECT_MAT_CAT_COLLECT);
        m_TextDict[(int)TEXT_KEY.MAT_CAT_ALL] = StringTable.GetStringTable(StringTable.TableData.SELECT_MAT_CAT_ALL);

        m_TextDict[(int)TEXT_KEY.MAT_CAT_AVA_WEAPON] = StringTable.GetStringTable(StringTable.TableData.SELECT_MAT_CAT_AVA_WEAPON);
        m_TextDict[(int)TEXT_KEY.MAT_CAT_AVA_ARMOR] = StringTable.GetStringTable(StringTable.TableData.SELECT_MAT_CAT_AVA_ARMOR);
        m_TextDict[(int)TEXT_KEY.MAT_ITEM_NONE] = StringTable.GetStringTable(StringTable.TableData.SELECT_MAT_ITEM_NONE);
        m_TextDict[(int)TEXT_KEY.MAT_SELECT] = StringTable.GetStringTable(StringTable.TableData.SELECT_MAT_SELECT);
        m_TextDict[(int)TEXT_KEY.MAT_USE] = StringTable.GetStringTable(StringTable.TableData.SELECT_MAT_USE);

        m_TextDict[(int)TEXT_KEY.MAT_EQUIP_MSG] = StringTable.GetStringTable(StringTable.TableData.SELECT_MAT_EQUIP_MSG);
        m_TextDict[(int)TEXT_KEY.MAT_NOT_USE] = StringTable.GetStringTable(StringTable.TableData.SELECT_MAT_NOT_USE);
        m_TextDict[(int)TEXT_KEY.MATD_TITLE] = StringTable.GetStringTable(StringTable.TableData.SELECT_MAT_LEFT_TITLE);
        m_TextDict[(int)TEXT_KEY.MAT_MAT_MAX] = StringTable.GetStringTable(StringTable.TableData.SELECT_MAT_MAT_MAX);
        m_TextDict[(int)TEXT_KEY.MAT_BAR_MSG_1] = StringTable.GetStringTable(StringTable.TableData.SELECT_MAT_BAR_MSG_1);

        m_TextDict[(int)TEXT_KEY.MAT_BAR_MSG_2] = StringTable.GetStringTable(StringTable.TableData.SELECT_MAT_BAR_MSG_2);

        m_TextDict[(int)TEXT_KEY.MAT_EXP_NAME] = StringTable.GetStringTable(StringTable.TableData.SELECT_MAT_EXP_NAME);
        m_TextDict[(int)TEXT_KEY.MAT_CAT_NAME] = StringTable.GetStringTable(StringTable.TableData.SELECT_MAT_CAT_NAME);
        m_TextDict[(int)TEXT_KEY.MAT_MSG2] = StringTable.GetStringTable(StringTable.TableData.SELECT_MAT_MSG2);
        m_TextDict[(int)TEXT_KEY.MAT_BAG_NAME_1] = StringTable.GetStringTable(StringTable.TableData.SELECT_MAT_BAG_NAME_1);

        m_TextDict[(int)TEXT_KEY.MAT_BAG_NAME_2] = StringTable.GetStringTable(StringTable.TableData.SELECT_MAT_BAG_NAME_2);

        m_TextDict[(int)TEXT_KEY.MAT_BAG] = StringTable.GetStringTable(StringTable.TableData.SELECT_MAT_BAG);
        m_TextDict[(int)TEXT_KEY.MAT_HAVE_MONEY] = StringTable.GetStringTable(StringTable.TableData.SELECT_MAT_HAVE_MONEY);

        m_TextDict[(int)TEXT_KEY.CNT_TITLE] = StringTable.GetStringTable(StringTable.TableData.SELECT_CNT_TITLE);
        m_TextDict[(int)TEXT_KEY.CNT_COUNT] = StringTable.GetStringTable(StringTable.TableData.SELECT_CNT_COUNT);
        m_TextDict[(int)TEXT_KEY.CNT_SELECT] = StringTable.GetStringTable(StringTable.TableData.SELECT_MAT_SELECT);
        m_TextDict[(int)TEXT_KEY.CNT_CANCEL] = StringTable.GetStringTable(StringTable.TableData.COMMON_CANCEL);
        m_TextDict[(int)TEXT_KEY.CNT_DELETE] = StringTable.GetStringTable(StringTable.TableData.SELECT_CNT_DECISION);

        m_TextDict[(int)TEXT_KEY.CONF_TITLE] = StringTable.GetStringTable(StringTable.TableData.SELECT_CONF_TITLE);
        m_TextDict[(int)TEXT_KEY.CONF_UPG_EQ] = StringTable.GetStringTable(StringTable.TableData.SELECT_CONF_UPG_EQ);
        m_TextDict[(int)TEXT_KEY.CONF_UPG_ITEM] = StringTable.GetStringTable(StringTable.TableData.SELECT_CONF_UPG_ITEM);
        m_TextDict[(int)TEXT_KEY.CONF_UPG_COST] = StringTable.GetStringTable(StringTable.TableData.SELECT_MAT_COST_NAME);

        m_TextDict[(int)TEXT_KEY.CONF_UPG_PROB] = StringTable.GetStringTable(StringTable.TableData.SELECT_CONF_UPG_PROB);

        m_TextDict[(int)TEXT_KEY.CONF_MSG] = StringTable.GetStringTable(StringTable.TableData.SELECT_MAT_MSG);
        m_TextDict[(int)TEXT_KEY.CONF_UPGRADE] = StringTable.GetStringTable(StringTable.TableData.SELECT_CONF_UPGRADE);
        m_TextDict[(int)TEXT_KEY.CONF_CANCEL] = StringTable.GetStringTable(StringTable.TableData.SELECT_CONF_CANCEL);

        m_TextDict[(int)TEXT_KEY.SUCCESS_TITLE] = StringTable.GetStringTable(StringTable.TableData.SELECT_SUCCESS_TITLE);
        m_TextDict[(int)TEXT_KEY.SUCCESS_MSG] = StringTable.GetStringTable(StringTable.TableData.SELECT_SUCCESS_MSG);

        m_TextDict[(int)TEXT_KEY.FAIL_TITLE] = StringTable.GetStringTable(StringTable.TableData.SELECT_FAIL_TITLE);
        m_TextDict[(int)TEXT_KEY.FAIL_MSG] = StringTable.GetStringTable(StringTable.TableData.SELECT_FAIL_MSG);
        m_TextDict[(int)TEXT_KEY.FAIL_ITEM_NONE] = StringTable.GetStringTable(StringTable.TableData.SELECT_FAIL_ITEM_NONE);
        m_TextDict[(int)TEXT_KEY.FAIL_MONEY_LOW] = StringTable.GetStringTable(StringTable.TableData.SELECT_FAIL_MONEY_LOW);

        m_TextDict[(int)TEXT_KEY.BS_TITLE] = StringTable.GetStringTable(StringTable.TableData.SELECT_MAT_LEFT_TITLE);
        m_TextDict[(int)TEXT_KEY.BS_ITEM_BACK] = StringTable.GetStringTable(StringTable.TableData.CHOICE_ITEM);
        m_TextDict[(int)TEXT_KEY.BS_WAREHOUSE] = StringTable.GetStringTable(StringTable.TableData.CHOICE_WAREHOUSE);

        m_TextDict[(int)TEXT_KEY.ITD_EQ_CAN_SEX] = StringTable.GetStringTable(StringTable.TableData.SELECT_ITD_EQ_CAN_SEX);
        m_TextDict[(int)TEXT_KEY.ITD_EQ_CAN_LV] = StringTable.GetStringTable(StringTable.TableData.SELECT_ITD_EQ_CAN_LV);
        m_TextDict[(int)TEXT_KEY.ITD_EQ_CAN_JOB] = StringTable.GetStringTable(StringTable.TableData.SELECT_ITD_EQ_CAN_JOB);
        m_TextDict[(int)TEXT_KEY.ITD_KIND] = StringTable.GetStringTable(StringTable.TableData.SELECT_ITD_KIND);
        m_TextDict[(int)TEXT_KEY.ITD_WEAPON] = StringTable.GetStringTable(StringTable.TableData.SELECT_ITD_WEAPON);
        m_TextDict[(int)TEXT_KEY.ITD_ARMOR] = StringTable.GetStringTable(StringTable.TableData.SELECT_ITD_ARMOR);
        m_TextDict[(int)TEXT_KEY.ITD_HEAD] = StringTable.GetStringTable(StringTable.TableData.SELECT_ITD_HEAD);
        m_TextDict[(int)TEXT_KEY.ITD_TOPS] = StringTable.GetStringTable(StringTable.TableData.SELECT_ITD_TOPS);

        m_TextDict[(int)TEXT_KEY.ITD_BOTTOMS] = StringTable.GetStringTable(StringTable.TableData.SELECT_ITD_BOTTOMS);
        m_TextDict[(int)TEXT_KEY.ITD_ACCESSARY] = StringTable.GetStringTable(StringTable.TableData.SELECT_ITD_ACCESSARY);
        m_TextDict[(int)TEXT_KEY.ITD_USE] = StringTable.GetStringTable(StringTable.TableData.SELECT_ITD_USE);
        m_TextDict[(int)TEXT_KEY.ITD_COLLECT] = StringTable.GetStringTable(StringTable.TableData.SELECT_ITD_COLLECT);
        m_TextDict[(int)TEXT_KEY.ITD_QUEST] = StringTable.GetStringTable(StringTable.TableData.SELECT_ITD_QUEST);
        m_TextDict[(int)TEXT_KEY.ITD_AVATAR_WEAPON] = StringTable.GetStringTable(StringTable.TableData.SELECT_ITD_AVATAR_WEAPON);
        m_TextDict[(int)TEXT_KEY.ITD_AVATAR_ARMOR] = StringTable.GetStringTable(StringTable.TableData.SELECT_ITD_AVATAR_ARMOR);
        m_TextDict[(int)TEXT_KEY.ITD_MAN] = StringTable.GetStringTable(StringTable.TableData.SELECT_ITD_MAN);

        m_TextDict[(int)TEXT_KEY.ITD_WOMAN] = StringTable.GetStringTable(StringTable.TableData.SELECT_ITD_WOMAN);
        m_TextDict[(int)TEXT_KEY.ITD_MAX_STACK] = StringTable.GetStringTable(StringTable.TableData.SELECT_ITD_MAX_STACK);
        m_TextDict[(int)TEXT_KEY.ITD_WEIGHT] = StringTable.GetStringTable(StringTable.TableData.SELECT_ITD_WEIGHT);
        m_TextDict[(int)TEXT_KEY.ITD_EXP] = StringTable.GetStringTable(StringTable.TableData.SELECT_ITD_EXP);
        m_TextDict[(int)TEXT_KEY.ITD_MAX_LV] = StringTable.GetStringTable(StringTable.TableData.SELECT_ITD_MAX_LV);
    }

    /// <summary>
    /// Returns the text LoadText stored for the key; every member has an entry after Awake.
    /// </summary>
    public string GetText(TEXT_KEY key)
    {
        return m_TextDict[(int)key];
    }

    /// <summary>
    /// フォーカス優先設定
    /// </summary>
    private void SetFocus()
    {
        // フォーカス用オブジェクトリスト生成
        var list = GetFocusObjList();
        // WindowControllerで，フォーカスの決定や，自動復帰など行う
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(list.ToArray(), UIFocusableComponent.OperationMode.Cursor, gameObject);
    }

    /// <summary>
    /// フォーカスオブジェクトを取得
    /// 優先順位という方法で指定
    /// </summary>
    /// <returns></returns>
    private List<GameObject> GetFocusObjList()
    {
        // Orders the focusable objects: the description scroll collider first when one is
        // assigned, then Down, Up, OK and Cancel. SetFocus passes this order to
        // UIFocusableComponent in Cursor mode.
        List<GameObject> objList = new List<GameObject>();

        // 説明文スクロール有効
        if (m_ScrollCol != null)
        {
            // Windows without a scrollable description have no scroll collider and skip this
            // entry.
            objList.Add(m_ScrollCol.gameObject);
        }

        // ボタン関係
        objList.Add(m_DownButton);
        objList.Add(m_UpButton);
        objList.Add(m_OkButton);
        objList.Add(m_CancelButton);

        return objList;
    }
}
