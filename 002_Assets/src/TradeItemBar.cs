/*
 * Shows one item slot in a trade list. SetBag stores the bag and count and shows the name, amount
 * and icon, or a "nothing" state for a null bag. For weapons and most armor it then fetches unique
 * details in a coroutine and overwrites the labels and element icon when they arrive. A click is
 * forwarded with SendMessage to the receiver and method set by SetEventReceiver, with Index as the
 * argument.
 */
using System;
using UnityEngine;

public class TradeItemBar : MonoBehaviour
{
    [SerializeField]
    UILabel m_ItemNameLabel;

    [SerializeField]
    UILabel m_ItemNumLabel;

    [SerializeField]
    UILabel m_ItemEffectLabel;

    [SerializeField]
    UISprite m_ElementIcon;

    [SerializeField]
    UIGrid m_RankRoot;

    [SerializeField]
    UILabel m_SlashLabel;

    [SerializeField]
    GameObject m_ItemIconRoot;

    private GameObject m_EventReceiver;
    private string m_CallMethodName;
    private InventoryListResponsePacket.Bag? m_Bag;
    private ItemElement m_Element;
    private int m_SelectItemCount;
    protected ItemBarCommonParts CommonParts;
    private int m_Index;
    private bool m_IsPremium;

    private ItemIcon itemIcon;

    public InventoryListResponsePacket.Bag? Bag { get { return m_Bag; } }

    public int SelectItemCount { get { return m_SelectItemCount; } }

    /// <summary>
    /// Sent as the argument of the click message; the owner sets it to the bar's position so the
    /// receiver can find this bar again.
    /// </summary>
    public int Index { get { return m_Index; } set { m_Index = value; } }

    public bool IsPremium
    {
        get
		{
			return m_IsPremium;
		}

		set
		{
			m_IsPremium = value;
		}
    }
	
    /// <summary>
    /// クリック時に通知するレシーバをセットします。
    /// </summary>
    /// <param name="in_receiver">通知先</param>
    /// <param name="in_methodName"> 通知先のメソッド名</param>
    public void SetEventReceiver(GameObject in_receiver, string in_methodName)
    {
        m_EventReceiver = in_receiver;
        m_CallMethodName = in_methodName;
    }
	
    /// <summary>
    /// ラベル表示を変更します。
    /// </summary>
    /// <param name="in_name">名前</param>
    /// <param name="in_effect">効果</param>
    public void SetLabel(string in_name, string in_effect)
    {
        m_ItemNameLabel.text = in_name;
        m_ItemEffectLabel.text = in_effect;
    }

    void Awake()
    {
        CommonParts.GetRankIcon(m_RankRoot, m_SlashLabel);
        m_ElementIcon.enabled = false;
        itemIcon = ItemIcon.Create(m_ItemIconRoot.transform);
    }

    /// <summary>
    /// 非活性状態を作成します。
    /// </summary>
    public void ButtonOffMode(Color32 off_color)
    {
        m_ItemNameLabel.color = off_color;
        itemIcon.SetColor(off_color);
        // Disabling the collider stops clicks, so OnClick no longer fires for this bar.
        if (gameObject.GetComponent<Collider>() != null)
        {
            gameObject.GetComponent<Collider>().enabled = false;
        }
    }

    /// <summary>
    /// オフ表示にします。
    /// </summary>
    public void SetOffMode()
    {
        SetLabel(StringTable.GetStringTable(StringTable.TableData.TRADE_SELECT_NOTHING), string.Empty);
        itemIcon.SetNonItemIcon();
        CommonParts.Reset();
        m_ElementIcon.enabled = false;
        // Clears the premium flag so that an emptied bar is never marked premium.
        m_IsPremium = false;
        if (m_ItemNumLabel != null)
        {
            m_ItemNumLabel.enabled = false;
        }
    }

    /// <summary>
    /// アイテム情報を与え、表示を行います。
    /// </summary>
    /// <param name="in_Bag">カバン</param>
    public void SetBag(InventoryListResponsePacket.Bag? in_Bag, int in_itemNum)
    {
        m_Bag = in_Bag;
        // Bag and count are stored before the null check, so a null bag leaves Bag null and
        // SelectItemCount at whatever was passed (TradeEstablishedWindow passes 0).
        m_SelectItemCount = in_itemNum;
        m_ElementIcon.enabled = false;

        if (m_Bag == null)
        {
            SetOffMode();
            return;
        }

        m_Element = GlobalResources.instance.itemData.find(in_Bag.Value.itemNo);

        SetLabel(m_Element.jpName, string.Empty);

        if (m_ItemNumLabel != null)
        {
            m_ItemNumLabel.enabled = true;
            m_ItemNumLabel.text = m_SelectItemCount.ToString();
        }

        itemIcon.SetItemInfo(m_Element);

        // An item counts as premium only when its isTrade value is exactly 1.
        m_IsPremium = m_Element.isTrade == 1;

        CommonParts.SetInfoEx(in_Bag.Value);

        // Only weapons, and armor whose itemsubKind is not 4, get the server lookup; other items
        // keep the generic name with no effect text.
        if (m_Element.itemKind == (byte)ItemElementBase.NewItemKind.WEAPON)
        {
            /// 武器
            Action<CommonUtilBase.WeaponUniqueInfos> action = (weapon) =>
            {
                SetWeaponInfo(weapon);
            };
            // The lookup runs as this bar's coroutine; when it returns, SetWeaponInfo replaces the
            // name, adds the effect text and sets the element icon.
            StartCoroutine(CommonUtil.GetWeaponUniqueInfoInAuction(m_Bag.Value, 0, action));
        }
        else if (m_Element.itemKind == (byte)ItemElementBase.NewItemKind.ARMOR && m_Element.itemsubKind != 4)
        {
            /// 防具
            Action<CommonUtilBase.ClothUniqueInfos> action = (cloth) =>
            {
                SetArmorInfo(cloth);
            };
            StartCoroutine(CommonUtil.GetClothUniqueInfoInAuction(m_Bag.Value, 0, action));
        }

    }

    public void SetWeaponInfo(CommonUtilBase.WeaponUniqueInfos weapon)
    {
        SetLabel(weapon.name, weapon.param);

        // The element icon is shown only when the path is non-empty, so a weapon with no element
        // path hides it.
        if (weapon.ElementIconPath != string.Empty)
        {
            m_ElementIcon.enabled = true;
            m_ElementIcon.spriteName = weapon.ElementIconPath;
        }
        else
        {
            m_ElementIcon.enabled = false;
        }

        CommonParts.SetInfoEx(weapon);
    }

    public void SetArmorInfo(CommonUtilBase.ClothUniqueInfos cloth)
    {
        SetLabel(cloth.name, cloth.param);

        if (cloth.ElementIconPath != string.Empty)
        {
            // As for weapons, the icon is enabled only for a non-empty element path.
            m_ElementIcon.enabled = true;
            m_ElementIcon.spriteName = cloth.ElementIconPath;
        }
        else
        {
            m_ElementIcon.enabled = false;
        }

        CommonParts.SetInfoEx(cloth);
    }

    /// <summary>
    /// ボタンが押された時の処理です。
    /// </summary>
    void OnClick()
    {
        // The receiver's method is looked up by name and gets m_Index as its single argument; with
        // no receiver set, the click is ignored.
        if (m_EventReceiver != null && m_CallMethodName != string.Empty)
        {
            m_EventReceiver.SendMessage(m_CallMethodName, m_Index);
        }
    }
}
