/*
 * Fills one row of a stall's purchase list from an AuctionDisplayInfo plus the global item data:
 * name, stock count, effect text, price, key, ticket and element icons. SetItemInfo sets the basic
 * fields and clears anything left by an earlier item. SetWeaponUniqueInfo and
 * SetClothingUniqueInfo read m_Item, so they must run after SetItemInfo. They then overwrite the
 * name, effect, element icon and slots with details built from a server packet. SetNonName turns
 * the row into an empty placeholder, ChangeNormalbar shows the hidden labels again, and
 * Select/NonSelect only switch the background sprite and colour.
 */
using UnityEngine;

public class StStallBuyItemBar : ItemBarBase
{
	[SerializeField] private BoxCollider m_Col;				//コライダー
	[SerializeField] private UILabel m_NameInput;			//名前入力ラベル
	[SerializeField] private UILabel m_CountInput;			//在庫入力ラベル
	[SerializeField] private UILabel m_EffectInputLabel;	//効果入力ラベル
	[SerializeField] private UILabel m_PriceLabelObj;		//値段入力ラベル
	
	private AuctionDisplayInfo m_Item;			// アイテム情報
	[SerializeField] private UISprite m_IconImage;
	[SerializeField] private UISprite m_TicketIcon;			// キルリングチケット
	private int m_Price;						// 値段
	
	/// <summary>
	/// Set by SetNonName and cleared by ChangeNormalbar; it does not change when SetItemInfo runs.
	/// </summary>
	private bool m_isItemNone;
	
	//生成処理
	protected override void Awake()
	{
		base.Awake();
		
		m_Price = 0;
		// Stays hidden until SetItemInfo copies the item's premium buyer flag.
		m_TicketIcon.enabled = false;
	}
	
	public int BarID
	{
		get; set;
	}
	
	public bool IsItemNone
	{
		get { return m_isItemNone; }
	}
	
	/// <summary>アイテムの値段</summary>
	public int Price
	{
		get
		{
			return m_Price;
		}
		
		set
		{
			m_Price = value;
			// The label always ends with "G" after the formatted amount.
			m_PriceLabelObj.text = CommonUtil.GetTextOfMoneyAmount(m_Price, true) + "G";
		}
	}
	
	public string PriceLabelText
	{
		set
		{
			// Changes only the label text; the Price getter still returns the last value assigned
			// through Price.
			m_PriceLabelObj.text = value;
		}
	}
	
	/// <summary>アイテムデータ</summary>
	public AuctionDisplayInfo Item
	{
		get
		{
			return m_Item;
		}
		set
		{
			// Assigning Item runs the full setup, not just the field store.
			SetItemInfo(value);
		}
	}
	
	//セットアップ
	public void SetItemInfo(AuctionDisplayInfo in_Item)
	{
		// Cleared first so items of other kinds, or items that have a UID, show empty text instead
		// of the previous item's text.
		m_EffectInputLabel.text = string.Empty;
		m_CountInput.text = string.Empty;
		m_NameInput.text = string.Empty;
		
		m_ElementIcon.enabled = false;
		
		m_Item = in_Item;
		ItemElement itemElement = GlobalResources.instance.itemData.find(m_Item.item_no);
		
		m_KeySprite.enabled = false;
		CommonParts.Reset();
		m_NameInput.text = itemElement.jpName;

		// Only weapons and non-accessory armour get effect text here; every other kind keeps the
		// empty effect label.
		switch((ItemElementBase.NewItemKind)itemElement.itemKind)
		{
			case ItemElementBase.NewItemKind.WEAPON:
			SetWeaponInfo();
			break;
			
			case ItemElementBase.NewItemKind.ARMOR:
			if(itemElement.itemsubKind != (int)ItemElementBase.NewItemSubKind.ACCESSORY)
			{
				SetClothingInfo();
			}
			break;
		}
		
		itemIcon.SetItemInfo(itemElement);

		m_CountInput.text = m_Item.current_item_count+"";
		
		//パスワード有のアイテムの場合、鍵を表示させる
		if (m_Item.has_password)
		{
			m_KeySprite.enabled = true;
		} else {
			m_KeySprite.enabled = false;
		}
		
		// キルリングチケットフラグ
		m_TicketIcon.enabled = in_Item.premium_buyer_flg;

	}
	
	public AuctionDisplayInfo GetItem()
	{
		return m_Item;
	}
	
	private void SetWeaponInfo()
	{
		string param = string.Empty;
		
		// Only items with UID 0 get text from master data; other items stay empty until
		// SetWeaponUniqueInfo supplies packet data.
		if(m_Item.item_uid == 0)	// UID無しアイテム (補充的なやつ)
		{

			ItemElement itElem = null;
			WeaponTypeElement wpE = null;
			itElem =GlobalResources.instance.itemData.find(m_Item.item_no);
			param += CommonUtil.GetWeaponParamText(null,itElem,wpE);
		}
		
		m_EffectInputLabel.GetComponent<UILabel>().text = param;
	}
	
	private void SetClothingInfo()
	{
		string param = string.Empty;
		
		if(m_Item.item_uid == 0)	// UID無しアイテム (補充的なやつ)
		{
			ItemElement itElem = null;
			itElem =GlobalResources.instance.itemData.find(m_Item.item_no);
			param += CommonUtil.GetClothParamText(null,itElem);
		}
		
		m_EffectInputLabel.text = param;
	}
	
	public void SetWeaponUniqueInfo(ItemInfoWeaponResponsePacket packet)
	{
		// Wraps the shown item as an inventory bag entry, so the shared weapon helper can read its
		// number, UID and uneven type.
		InventoryListResponsePacket.Bag bag;
		bag = new InventoryListResponsePacket.Bag();
		bag.itemNo = m_Item.item_no;
		bag.itemUniqueNo = m_Item.item_uid;
		bag.uneven_reduce = m_Item.uneven_type;
		ItemElement itemElement = GlobalResources.instance.itemData.find(m_Item.item_no);
		CommonParts.SetInfo(itemElement, false);
		itemIcon.SetItemInfo(itemElement);
		CommonUtil.GetWeaponUniqueInfo(bag,packet,
		                               (CommonUtilBase.WeaponUniqueInfos arg1) =>
		{
			m_NameInput.text = arg1.name;
			m_EffectInputLabel.text = arg1.param;
			// The element icon is shown only when the helper returns a non-empty sprite name.
			if(arg1.ElementIconPath != string.Empty)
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
	}
	
	public void SetClothingUniqueInfo(ItemInfoClothingResponsePacket packet)
	{
		InventoryListResponsePacket.Bag bag;
		bag = new InventoryListResponsePacket.Bag();
		bag.itemNo = m_Item.item_no;
		bag.itemUniqueNo = m_Item.item_uid;
		bag.uneven_reduce = m_Item.uneven_type;
		ItemElement ele = GlobalResources.instance.itemData.find(m_Item.item_no);
		CommonParts.SetInfo(ele, false);
		itemIcon.SetItemInfo(ele);
		CommonUtil.GetClothUniqueInfo(bag,packet,(CommonUtilBase.ClothUniqueInfos arg1)=>{
			m_NameInput.text = arg1.name;
			
			// Jewels keep their name but show no effect text.
			if(ele.itemsubKind == (int)ItemElementBase.NewItemSubKind.JEWEL)
			{
				m_EffectInputLabel.text = string.Empty;
			}
			else
			{
				m_EffectInputLabel.text = arg1.param;
			}
			
			if(arg1.ElementIconPath != string.Empty)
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
	}
	
	public void SetNonName()
	{
		itemIcon.SetNonItemIcon();
		m_KeySprite.enabled = false;
		// The price, effect and count labels are hidden, not cleared, so ChangeNormalbar can show
		// their old text again.
		m_PriceLabelObj.enabled = false;
		m_EffectInputLabel.enabled = false;
		m_CountInput.enabled = false;
		m_NameInput.text = StreetStallManager.inst.m_TextDict[132];
		m_isItemNone = true;
		
		CommonParts.Reset();
		// キルリングチケット非表示
		m_TicketIcon.enabled = false;
		
		// 属性アイコン非表示
		if(m_ElementIcon != null)
		{
			m_ElementIcon.enabled = false;
		}
		
		// Drops any highlight so the empty row never looks selected.
		NonSelect();
	}
	
	public void ChangeNormalbar()
	{
		// Undoes the hiding done by SetNonName for the icon and the three labels; the name, key
		// and ticket icons are left until the next SetItemInfo.
		itemIcon.NormalState();
		m_PriceLabelObj.enabled = true;
		m_EffectInputLabel.enabled = true;
		m_CountInput.enabled = true;
		m_isItemNone = false;
	}
	
	public void Select()
	{
		// The highlight changes only the background; no selection state is stored.
		m_BackSprite.spriteName = SELECT_SPRITE;
		m_BackSprite.color = SELECT_COLOR;
	}
	
	public void NonSelect()
	{
		m_BackSprite.spriteName = NON_SELECT_SPRITE;
		m_BackSprite.color = NON_SELECT_COLOR;
	}
}
