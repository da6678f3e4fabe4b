/*
 * Drives one row of the equipment upgrade list, showing an inventory bag entry's icon, name,
 * parameter text, count, upgrade experience, element icon, rank icons, lock state and equip mark.
 * Assigning Item redraws the icon and then runs SetUniqueInfo, which reads master data from
 * GlobalResources and per-item weapon or clothing info from EQUpgradeWindowManager.inst. SetWeapon
 * and SetCloth instead take the server packet directly and choose the style from the experience
 * ratio and upgrade count. ChangeNormalBar and ChangeDarkBar also set isEnableSelect, so the last
 * style call made decides whether the row can be selected. NotExist and NormalBar clear the row
 * into an empty slot, and SelectState and NonSelectState only swap the frame.
 */
using UnityEngine;
using System;
using System.Linq;

public class EQUpgradeItemBar : MonoBehaviour {

    public const string BarResourcePath = "ui/EquipUpgrade/EQUpgradeItemBar";

    // アイコン判定画像定数
    private const string FILL_SLOT_ICON = "Jewel_yellow";
    private const string EMPTY_SLOT_ICON = "Jewel_space";

    [SerializeField] private UILabel m_NameLabel;
    [SerializeField] private UILabel m_ParamLabel;
    [SerializeField] private UILabel m_CountLabel;
    [SerializeField] private UILabel m_ExpLabel;
    [SerializeField] private UILabel m_DisableSelectLabel;
    [SerializeField] private UISlicedSprite m_Back;
    [SerializeField] private UILabel m_EMark;
    [SerializeField] private BoxCollider m_collider;
    [SerializeField] private UISlider m_ExpBar;
    [SerializeField] private UIFilledSprite m_ExpIcon;
    [SerializeField] private UILabel m_SlashLabel;
    [SerializeField] private UIGrid m_RankRoot;
    [SerializeField] private UISprite m_ElementIcon;
    [SerializeField] private UISprite m_LockIcon;
    /// <summary>アイテムアイコンを表示する土台</summary>
    [SerializeField] private Transform itemIconRoot;


    private UIDraggablePanel m_Panel;
    private InventoryListResponsePacket.Bag m_Item;
    private bool m_isEquip;
    private bool m_isUpg = false;
    /// <summary>
    /// Copy of the element icon's visibility taken when the row is filled, so SwitchStatusDetail
    /// can bring the icon back after hiding it.
    /// </summary>
    private bool m_isElemant;

    private int m_Count;
    /// <summary>
    /// x holds the upper and y the lower vertical edge of the scroll panel's clip area, computed
    /// once in Start.
    /// </summary>
    private Vector2 m_PanelLimit;

    /// <summary>
    /// 選択できているかどうかを返す
    /// </summary>
    public bool isEnableSelect { get; protected set; }

    /// <summary>
    /// The setter redraws the icon before SetUniqueInfo, and both read m_Item. For weapons and
    /// non-accessory armor, SetUniqueInfo expects an entry for itemUniqueNo in the manager's
    /// unique-info dictionaries.
    /// </summary>
    public InventoryListResponsePacket.Bag Item
    {
        get
        {
            return m_Item;
        }
        set
        {
            m_Item = value;
            SetItemIcon();
            SetUniqueInfo();
        }
    }

    public UIGrid RankIconRoot
    {
        get
        {
            return m_RankRoot;
        }
        set
        {
            m_RankRoot = value;
        }
    }
    public bool ExpLabelEnable
    {
        set
        {
            m_ExpLabel.enabled = value;
        }
    }

    private bool _isCase = false;
    /// <summary>
    /// Write-only, and it must be set before Item is assigned, because SetItemIcon reads it at
    /// assignment time.
    /// </summary>
    public bool isCase { set { _isCase = value; } }

    /// <summary>
    /// The setter does more than store the flag: true shows the E mark and brightens the row, false
    /// hides it and dims the row, and either way isEnableSelect changes with it.
    /// </summary>
    public bool IsEquip
    {
        get
        {
            return m_isEquip;
        }
        set
        {
            m_isEquip = value;
            if (value)
            {
                m_EMark.enabled = true;
                ChangeNormalBar();
            }
            else
            {
                m_EMark.enabled = false;
                ChangeDarkBar();
            }
        }
    }

    /// <summary>
    /// Storing true brightens the row and makes it selectable, while false dims it and blocks
    /// selection.
    /// </summary>
    public bool IsUpg
    {
        get
        {
            return m_isUpg;
        }
        set
        {
            m_isUpg = value;
            if (value)
            {
                ChangeNormalBar();
            }
            else
            {
                ChangeDarkBar();
            }
        }
    }

    public int Count
    {
        get
        {
            return m_Count;
        }
    }

    /// <summary>
    /// フレームの黒背景のスプライト名
    /// </summary>
    private readonly string NON_SELECT_SPRITE = "windowFrameBlack";
    /// <summary>
    /// フレームの白背景のスプライト名（選択時表示）
    /// </summary>
    private readonly string SELECT_SPRITE = "windowFrameWhite";

    /// <summary>
    /// 非選択時の色（白）
    /// </summary>
    private readonly UnityEngine.Color32 NON_SELECT_COLOR = new Color32(255, 255, 255, 255);
    /// <summary>
    /// 選択時の色
    /// </summary>
    private readonly UnityEngine.Color32 SELECT_COLOR = new Color32(84, 255, 0, 80);

    /// <summary>
    /// Normal and dark tints for the experience icon, used by ChangeNormalBar and ChangeDarkBar.
    /// </summary>
    private readonly UnityEngine.Color32 NORMAL_GREEN = new Color32(53, 255, 94, 255);
    private readonly UnityEngine.Color32 DARK_GREEN = new Color32(26, 128, 47, 255);

    private readonly UnityEngine.Color32 DARK_RED = new Color32(128, 0, 0, 255);
    private readonly UnityEngine.Color32 NORMAL_RED = new Color32(255, 80, 80, 255);

    // アイテムアイコン
    ItemIcon itemIcon;

    /// <summary>
    /// アイテムアイコンを適切に判定して表示
    /// </summary>
    private void SetItemIcon()
    {
        // The master data is looked up even when the case icon is shown, but only the non-case
        // branch uses it.
        var itemElement = GlobalResources.instance.itemData.find(m_Item.itemNo);
        if (_isCase)
        {
            itemIcon.SetIcon("crysta");
        }
        else
        {
            itemIcon.SetItemInfo(itemElement);
        }
    }

    protected ItemBarCommonParts CommonParts;


    /// <summary>
    /// itemIcon is created here, and SetItemIcon, ChangeNormalBar and ChangeDarkBar all call it, so
    /// they rely on Awake having run first.
    /// </summary>
    private void Awake()
    {
        m_NameLabel.text = string.Empty;
        CommonParts.GetRankIcon(m_RankRoot, m_SlashLabel);
        m_ElementIcon.enabled = false;

        itemIcon = ItemIcon.Create(itemIconRoot);
    }

    void Start()
    {
        // The scroll panel is looked up two levels above this row. Example: panel local y 100,
        // clip y -20 and clipRange.z 400 give a centre of 80, an upper limit of 280 and a lower
        // limit of -120.
        m_Panel = transform.parent.parent.gameObject.GetComponent<UIDraggablePanel>();
        float centerY = (m_Panel.gameObject.transform.localPosition.y + m_Panel.panel.clipRange.y);
        m_PanelLimit.x = centerY + (m_Panel.panel.clipRange.z / 2);//上限
        m_PanelLimit.y = centerY - (m_Panel.panel.clipRange.z / 2);//下限
    }

    /// <summary>
    /// Clears the texts and starts bright, then dims the row if the item is in the manager's
    /// equip-upgrade list or has an upgExp of zero. Nothing after that brightens it again, so
    /// either condition leaves the row unselectable. The experience label gets grouped digits, for
    /// example 12345 becomes "12,345pt".
    /// </summary>
    private void SetUniqueInfo()
    {
        m_NameLabel.text = string.Empty;
        m_ParamLabel.text = string.Empty;
        m_CountLabel.text = string.Empty;
        m_ExpBar.sliderValue = 0f;
        ChangeNormalBar();

        EQUpgradeWindowManager msgManager = EQUpgradeWindowManager.inst;
        ItemElement Gdata = GlobalResources.instance.itemData.find(m_Item.itemNo);

        //////UIの表示状態の切り替え

        //自分が所持しているかどうかの確認
        int H = m_Item.itemCount;
        m_Count = H;
        // Here m_isEquip means the item is already in the manager's selected upgrade list, and
        // that row is dimmed.
        if (msgManager.m_EquipUpgradeItemInfo.Contains(m_Item))
        {
            m_EMark.enabled = true;
            m_isEquip = true;
            ChangeDarkBar();
        }
        else
        {
            m_EMark.enabled = false;
            m_isEquip = false;
        }
        //強化することができるかどうかの判別
		if (Gdata.upgExp == 0)
        {
            m_isUpg = false;
            ChangeDarkBar();
        }
        else
        {
            m_isUpg = true;
        }

        //アイテムアイコン表示
        CommonParts.SetInfoEx(m_Item);

        //アイテムの画像と名前の表示
			if (Gdata.itemKind == (byte)ItemElementBase.NewItemKind.WEAPON)
			{
				// Weapons take their name, parameters, element and slot icons from the weapon
				// packet, with no percentage suffix because isExpDisp is false.
				var weaponInfo = msgManager.m_WeaponUniqueDict[m_Item.itemUniqueNo];
				SetWeaponUniqueInfo(ref m_Item, weaponInfo, false);
			}
			else if (Gdata.itemKind == (byte)ItemElementBase.NewItemKind.ARMOR && Gdata.itemsubKind != (byte)ItemElementBase.NewItemSubKind.ACCESSORY)
            {
                var clothInfo = msgManager.m_ClothUniqueDict[m_Item.itemUniqueNo];
                SetClothUniqueInfo(ref m_Item, clothInfo, false);
            }
            else
            {
                // Every other kind shows only the master-data name and never an element icon.
                m_NameLabel.text = $"{Gdata.jpName}";
                m_ElementIcon.enabled = false;
            }

        //所持数を表示する種類のアイテムの場合
        if (Gdata.itemKind == (byte)ItemElementBase.NewItemKind.USE || Gdata.itemKind == (byte)ItemElementBase.NewItemKind.COLLECTION || Gdata.itemKind == (byte)ItemElementBase.NewItemKind.QUEST)
        {
            // Only use, collection and quest items show a count.
            m_CountLabel.text = m_Count.ToString();
        }

        // Taken after the branches above, since the weapon and clothing paths may have turned the
        // element icon on.
        m_isElemant = m_ElementIcon.enabled;

        /////アイテムの強化経験値を表示(その他も追加)

        m_ExpLabel.text = string.Format("{0:#,0}pt", Gdata.upgExp);
    }

    /// <summary>
    /// The caller supplies the packet, so no manager lookup happens here. The count and experience
    /// labels are hidden. The row dims and cannot be chosen when the ratio has reached 100, or when
    /// a non-astra item's upgrade count is at its cap. Example: upgMaxLv 5, inUpgradeCount 5 and a
    /// ratio of 40 give a dark row. m_isEquip is stored directly, so the equip flag does not affect
    /// the colour.
    /// </summary>
    public void SetWeapon(InventoryListResponsePacket.Bag item, ItemInfoWeaponResponsePacket weaponInfo, bool isEquip, bool isExpDisp)
    {
        m_EMark.enabled = isEquip;
        m_isEquip = isEquip;
        m_LockIcon.enabled = item.locked;

        CommonParts.SetInfoEx(item);
        int exp = SetWeaponUniqueInfo(ref item, weaponInfo, isExpDisp);

        m_CountLabel.enabled = false;

        m_isElemant = m_ElementIcon.enabled;
        m_ExpLabel.enabled = false;
        if (exp >= 100 || (
            !item.itemElement.isAstra
            && weaponInfo.inUpgradeCount >= item.itemElement.upgMaxLv))
        {
            ChangeDarkBar();
            m_isUpg = false;
        }
        else
        {
            ChangeNormalBar();
            m_isUpg = true;
        }
    }

    /// <summary>
    /// Stores the item, redraws its icon and fills name, parameters, element and slot icons through
    /// the CommonUtil callback. It then sets the experience bar from the integer percent, for
    /// example 45 becomes a slider value of 0.45 and, with isExpDisp, adds "(45%)" to the name. It
    /// returns that percent for the caller's upgrade check.
    /// </summary>
    private int SetWeaponUniqueInfo(ref InventoryListResponsePacket.Bag item, ItemInfoWeaponResponsePacket weaponInfo, bool isExpDisp)
    {
        m_Item = item;
        SetItemIcon();
        CommonUtil.GetWeaponUniqueInfo(m_Item, weaponInfo, (arg1) =>
        {
            m_NameLabel.text = arg1.name;
            m_ParamLabel.text = arg1.param;
            //　補正値が０なら非表示
            if (arg1.ElementIconPath != string.Empty)
            {
                m_ElementIcon.enabled = true;
                m_ElementIcon.spriteName = arg1.ElementIconPath;
            }
            else
            {
                m_ElementIcon.enabled = false;
            }
            CommonParts.SetSlotIcon(arg1);
        }, true);
        // A missing arousal count is treated as zero.
        byte arousalCount = item.arousal_count.HasValue ? item.arousal_count.Value : (byte)0;
        int expInt = EQUpgradeWindowManager.GetExpRatio(weaponInfo.inUpgradeCount, weaponInfo.Exp, item.itemElement, arousalCount);
        m_ExpBar.sliderValue = expInt / (float)100;

        if (isExpDisp)
        {
            m_NameLabel.text += "(" + expInt + "%)";
        }

        return expInt;
    }

    /// <summary>
    /// Same flow as SetWeapon, but it uses the clothing packet and its upgrade count for the cap
    /// check.
    /// </summary>
    public void SetCloth(InventoryListResponsePacket.Bag item, ItemInfoClothingResponsePacket clothInfo, bool isEquip, bool isExpDisp)
    {
        m_EMark.enabled = isEquip;
        m_isEquip = isEquip;
        m_LockIcon.enabled = item.locked;

        CommonParts.SetInfoEx(item);
        int exp = SetClothUniqueInfo(ref item, clothInfo, isExpDisp);

        m_CountLabel.enabled = false;

        m_isElemant = m_ElementIcon.enabled;
        m_ExpLabel.enabled = false;
        if (exp >= 100 || (
            !item.itemElement.isAstra
            && clothInfo.inUpgradeCount >= item.itemElement.upgMaxLv))
        {
            ChangeDarkBar();
            m_isUpg = false;
        }
        else
        {
            ChangeNormalBar();
            m_isUpg = true;
        }
    }

    /// <summary>
    /// Mirrors SetWeaponUniqueInfo for clothing and returns the same integer percent, for example
    /// 80 gives a slider value of 0.8.
    /// </summary>
    private int SetClothUniqueInfo(ref InventoryListResponsePacket.Bag item, ItemInfoClothingResponsePacket clothInfo, bool isExpDisp)
    {
        m_Item = item;
        SetItemIcon();
        CommonUtil.GetClothUniqueInfo(m_Item, clothInfo, (clothingArg) =>
        {
            m_NameLabel.text = clothingArg.name;
            m_ParamLabel.text = clothingArg.param;
            //　補正値が０なら非表示
            if (clothingArg.ElementIconPath != string.Empty)
            {
                m_ElementIcon.enabled = true;
                m_ElementIcon.spriteName = clothingArg.ElementIconPath;
            }
            else
            {
                m_ElementIcon.enabled = false;
            }
            CommonParts.SetSlotIcon(clothingArg);
        }, true);
        byte arousalCount = item.arousal_count.HasValue ? item.arousal_count.Value : (byte)0;
        int expInt = EQUpgradeWindowManager.GetExpRatio(clothInfo.inUpgradeCount, clothInfo.Exp, item.itemElement, arousalCount);
        m_ExpBar.sliderValue = expInt / (float)100;

        if (isExpDisp)
        {
            m_NameLabel.text += "(" + expInt + "%)";
        }

        return expInt;
    }
    

    /// <summary>
    /// Restores full colour on every part, tints the E mark red and the experience icon green, and
    /// marks the row selectable. Only the frame colour changes, not its sprite, so a frame switched
    /// by SelectState stays switched.
    /// </summary>
    public void ChangeNormalBar()
    {
        m_Back.color = UnityEngine.Color.white;
        m_NameLabel.color = UnityEngine.Color.white;
        m_EMark.color = NORMAL_RED;
        itemIcon.SetColor(UnityEngine.Color.white);
        m_ParamLabel.color = UnityEngine.Color.white;
        m_CountLabel.color = UnityEngine.Color.white;
        m_ExpLabel.color = UnityEngine.Color.white;
        m_ExpIcon.color = NORMAL_GREEN;
        m_ElementIcon.color = UnityEngine.Color.white;
        RankIconsColorChange(UnityEngine.Color.white);
        m_LockIcon.color = UnityEngine.Color.white;
        isEnableSelect = true;
    }


    /// <summary>
    /// Greys every part except the E mark, whose colour is left as it was, and marks the row
    /// unselectable.
    /// </summary>
    private void ChangeDarkBar()
    {
        m_Back.color = UnityEngine.Color.black;
        m_NameLabel.color = UnityEngine.Color.gray;
        itemIcon.SetColor(UnityEngine.Color.gray);
        m_ParamLabel.color = UnityEngine.Color.gray;
        m_CountLabel.color = UnityEngine.Color.gray;
        m_ExpLabel.color = UnityEngine.Color.gray;
        m_ExpIcon.color = DARK_GREEN;
        m_ElementIcon.color = UnityEngine.Color.gray;
        RankIconsColorChange(UnityEngine.Color.gray);
        m_LockIcon.color = UnityEngine.Color.gray;
        isEnableSelect = false;
    }

    public void EnableSelect()
    {
        ChangeNormalBar();
        m_DisableSelectLabel.enabled = false;
    }

    /// <summary>
    /// Dims the row and shows the given reason in cyan on the disable label.
    /// </summary>
    public void DisableSelect(string reason)
    {
        ChangeDarkBar();
        m_DisableSelectLabel.enabled = true;
        m_DisableSelectLabel.text = reason;
        m_DisableSelectLabel.color = UnityEngine.Color.cyan;
    }

    /// <summary>
    /// "アイテム詳細"ボタンによって表示を切り替える処理
    /// </summary>
    /// <param name="isViewStatus">ステータス(名前と補正値)を表示するかどうか</param>
    public void SwitchStatusDetail(bool isViewStatus)
    {
        // An empty parameter text means the row was never filled with status details, so the
        // toggle is skipped to avoid showing blank labels.
        if (string.IsNullOrEmpty(m_ParamLabel.text))
        {
            //ステータス表示状態ではなかった(初期化状態などで、詳細チェックを受けていない)場合は切り替えせずに
            return;
        }
        m_ParamLabel.enabled = isViewStatus;                //補正値
        m_ExpLabel.enabled = !isViewStatus;                 //経験値
        // The element icon appears only if the row had one at setup and status view is off.
        m_ElementIcon.enabled = m_isElemant & !isViewStatus;//属性アイコン
        m_RankRoot.gameObject.SetActive(!isViewStatus);     //ランクアイコン
    }

    private void RankIconsColorChange(UnityEngine.Color32 color)
    {
        CommonParts.ChangeColor(color);
    }

    /// <summary>
    /// アイテムバーについているテキストを変える
    /// </summary>
    /// <param name="text">表示する文字列</param>
    public void SetText(string text)
    {
        m_NameLabel.text = text;
    }

    /// <summary>
    /// 各Barを空いた時の処理
    /// </summary>
    /// <param name="str"></param>
    public void NotExist(string str)
    {
        // Brightens the row first, then blanks every field, shows the message and turns the
        // collider off so the slot cannot be tapped. The final isEnableSelect = false must come
        // after ChangeNormalBar, which sets it to true.
        ChangeNormalBar();
        m_EMark.enabled = false;

        m_Item.itemNo = 0;
        itemIcon.NonItemState();
        m_ElementIcon.enabled = false;
        m_DisableSelectLabel.enabled = true;
        m_DisableSelectLabel.color = UnityEngine.Color.white;
        m_DisableSelectLabel.text = str;
        m_NameLabel.text = string.Empty;
        m_ParamLabel.text = string.Empty;
        m_CountLabel.text = string.Empty;
        m_ExpLabel.text = string.Empty;
        m_ExpBar.sliderValue = 0;
        CommonParts.Reset();
        m_LockIcon.enabled = false;
        m_collider.enabled = false;
        isEnableSelect = false;
    }

    /// <summary>
    /// 各Barを開けて置いた時の処理
    /// </summary>
    public void NormalBar()
    {
        // Same reset as NotExist, but the message label is hidden and the collider and selection
        // stay on, so the empty slot can still be picked.
        ChangeNormalBar();
        m_EMark.enabled = false;

        m_Item.itemNo = 0;
        itemIcon.NormalState();
        m_ElementIcon.enabled = false;
        m_DisableSelectLabel.enabled = false;
        m_DisableSelectLabel.color = UnityEngine.Color.white;
        m_NameLabel.text = string.Empty;
        m_ParamLabel.text = string.Empty;
        m_CountLabel.text = string.Empty;
        m_ExpLabel.text = string.Empty;
        m_ExpBar.sliderValue = 0;
        CommonParts.Reset();
        m_LockIcon.enabled = false;
        m_collider.enabled = true;
        isEnableSelect = true;
    }

    // 選択された時の処理.
    public void SelectState()
    {
        //指定したフレームの背景を、掴んだ合図として白くする
        m_Back.spriteName = SELECT_SPRITE;
        // The semi-transparent green tint (alpha 80) goes over the white frame sprite as the
        // grabbed cue.
        m_Back.color = SELECT_COLOR;
    }

    // 何も選択されていない時、即ち非選択時の処理.
    public void NonSelectState()
    {
        //指定したフレームの背景を、元の黒色に戻す
        m_Back.spriteName = NON_SELECT_SPRITE;
        // Restores the black frame with an untinted white colour.
        m_Back.color = NON_SELECT_COLOR;
    }
}
