/*
 * Fills one row of the pet food list from an inventory bag entry and switches how the row looks.
 * SetItemInfo looks up the item and the pet-specific food data, then writes the name, exp and
 * count, plus a status text for weapons and armor. SetWeaponInfo or SetArmorInfo then refine the
 * name, status, slots and element icon from a detail packet. The isElement flag and the
 * labelStatus and labelDesc texts left by these calls decide what EnableStatusInfo shows.
 * DisableSelect and EnableSelect switch between a darkened row with a reason and the normal
 * colors.
 */
using UnityEngine;

public class PetFoodBar : MonoBehaviour
{
	public const string ICON_FRAME_NAME = "waku";
	[SerializeField]
	private UILabel		labelName;
	[SerializeField]
	private UILabel		labelExp;
	[SerializeField]
	private UILabel		labelDesc;
	[SerializeField]
	private UILabel		labelStatus;
	[SerializeField]
	private UILabel		labelItemCount;
	[SerializeField]
	private UIGrid		rankRoot;
	[SerializeField]
	private UISprite	spriteKeyIcon;
	[SerializeField]
	private UISprite	spriteBackGround;
	[SerializeField]
	private UILabel		spriteEquipMark;		// 装備可能フラグ
	[SerializeField]
	private UISprite	spriteElementIcon;		// エレメント武器のアイコン
	[SerializeField]
	private Transform	iconRoot;

	/// <summary>
	/// Set by SetWeaponInfo and SetArmorInfo; EnableStatusInfo shows the element icon only while
	/// this is true.
	/// </summary>
	private bool						isElement;			// エレメント武器かどうか
	private ItemBarCommonParts			commonParts;
	private InventoryListResponsePacket.Bag m_ItemInfo;
	private ItemIcon					itemIcon;
	
	#region プレハブのパス
	public static readonly string resPath = "ui/PetWindow/PetFoodBar";
	#endregion
	
	/// <summary>
	/// Creates the item icon under iconRoot once, so that itemIcon exists before any Set call uses
	/// it.
	/// </summary>
	void Awake()
	{
		commonParts.GetRankIcon(this.rankRoot);
		this.itemIcon = ItemIcon.Create(this.iconRoot);
	}

	
	/// <summary>
	/// アイテム情報を取得します
	/// </summary>
	public InventoryListResponsePacket.Bag ItemInfo
	{
		get { return this.m_ItemInfo; }
	}

	/// <summary>
	/// ペットえさ情報をセットを行います
	/// </summary>
	/// <param name="item">装備アイテム情報</param>
	public void SetItemInfo(InventoryListResponsePacket.Bag item, int petId)
	{
		m_ItemInfo = item;
		ItemElement itemElement = GlobalResources.instance.itemData.find(item.itemNo);
		this.itemIcon.SetItemInfo( itemElement );

		// Hidden on every call, so a reused row keeps no icons from an earlier item; SetWeaponInfo
		// and SetArmorInfo may turn the element icon back on.
		spriteElementIcon.enabled		= false;
		spriteKeyIcon.enabled			= false;
		labelStatus.enabled				= false;
		
		commonParts.SetInfoEx( item );
		labelName.text = "[FFFFFF]";

		// Only weapon and armor kinds append status text below; other kinds leave it empty, which
		// makes EnableStatusInfo show the exp label.
		labelStatus.text = string.Empty;

		PetFoodItemElement petFood = GlobalResources.instance.petFoodItemData.Find(item.itemNo, petId);
		
		// Uses 0 when the pet has no food entry for this item; for example, 12345 shows as
		// "12,345Exp" in cultures that group digits with a comma.
		labelExp.text = string.Format("{0:#,0}Exp", petFood != null ? petFood.exp : 0);

		
		// アイテム
		if(itemElement.itemKind == (byte)ItemElementBase.NewItemKind.WEAPON)
		{
			rankRoot.gameObject.SetActive( true );
			labelName.text = itemElement.jpName;
			if(labelStatus != null)
			{
				labelStatus.text += CommonUtil.GetWeaponParamText(null,itemElement,null);
			}
		}
		// 防具
		else if(itemElement.itemKind == (byte)ItemElementBase.NewItemKind.ARMOR)
		{
			rankRoot.gameObject.SetActive( true );
			if(itemElement.fixing_owner_flg)
			{
				labelName.text = "[00FF00]" + itemElement.jpName;
			}else
			{
				// The name turns green when a character name is found for released_character_no or
				// the bag counts as enhanced; otherwise it gets no colour tag.
				labelName.text = ((CommonUtil.GetUnlockEquipLvItemCharaNameFromCharaNo(m_ItemInfo.released_character_no) != string.Empty) || CommonUtil.GetItemTypeEnhanced(m_ItemInfo)? "[00FF00]" : string.Empty) + itemElement.jpName;
			}
			if(labelStatus != null)
			{
				labelStatus.text += CommonUtil.GetClothParamText(null,itemElement);
			}
		}
		// ペットのエサは同じ
		else if(itemElement.itemKind == (byte)ItemElementBase.NewItemKind.AVATAR_WEAPON || itemElement.itemKind == (byte)ItemElementBase.NewItemKind.AVATAR_ARMOR)
		{
			rankRoot.gameObject.SetActive( false );
			labelName.text = itemElement.jpName;
		}else
		{
			rankRoot.gameObject.SetActive( false );
			labelName.text = itemElement.jpName;
		}


		if( labelItemCount != null )
		{
			labelItemCount.text = item.itemCount.ToString();
		}
	}
	/// <summary>
	/// 武器情報をセットを行います
	/// </summary>
	/// <param name="item">装備アイテム情報</param>
	public void SetWeaponInfo(InventoryListResponsePacket.Bag item,ItemInfoWeaponResponsePacket packet)
	{
		ItemElement itemElement = GlobalResources.instance.itemData.find(item.itemNo);
		this.itemIcon.SetItemInfo( itemElement );
		// Appends to the name already on the label, which SetItemInfo writes; for example, "Sword"
		// with inUpgradeCount 3 becomes "Sword Lv3".
		if(packet.inUpgradeCount != 0)
		{
			labelName.text += " Lv" + packet.inUpgradeCount;
		}
		if(labelStatus != null)
		{
			labelStatus.text = CommonUtil.GetWeaponParamText(packet,null,null);
		}

		if (CommonUtil.GetItemTypeEnhanced(item))
		{
			// Wraps the whole name, including the Lv suffix, in green and closes it with white,
			// e.g. "[00FF00]Sword Lv3[FFFFFF]".
			labelName.text = "[00FF00]" + labelName.text + "[FFFFFF]";
		}

		// スロット
		commonParts.SetSlotIcon(packet,item.monster_type, itemElement != null && itemElement.slot_cap == 0? 0 : packet.slot_cap);
		
		// エレメントアイコン
		ElementType	elementType = CommonUtil.GetElemntType( packet.element_no );
		
		// A fixed icon path from the item master wins; the packet's element_no is used only when
		// that path is null or empty. An empty result hides the icon and clears isElement.
		string fixElementIconPath = itemElement.GetFixElementIconPath();
		string elementIconName = string.IsNullOrEmpty(fixElementIconPath) ? CommonUtil.GetElementIconName(packet.element_no) : fixElementIconPath;
		if( elementIconName != string.Empty )
		{
			spriteElementIcon.enabled = isElement = true;
			spriteElementIcon.spriteName = elementIconName;
		}
		else
		{
			spriteElementIcon.enabled = isElement = false;
		}
	}
	/// <summary>
	/// 防具情報をセットを行います
	/// </summary>
	/// <param name="item">装備アイテム情報</param>
	public void SetArmorInfo(InventoryListResponsePacket.Bag item,ItemInfoClothingResponsePacket packet)
	{
		// Unlike SetWeaponInfo, this call reapplies the common parts and turns the rank row on
		// itself.
		commonParts.SetInfoEx( item );
		ItemElement itemElement = GlobalResources.instance.itemData.find(item.itemNo);
		this.itemIcon.SetItemInfo( itemElement );
		rankRoot.gameObject.SetActive( true );
		if(packet.inUpgradeCount != 0)
		{
			labelName.text += " Lv" + packet.inUpgradeCount;
		}
		if(labelStatus != null)
		{
			labelStatus.text =CommonUtil.GetClothParamText(packet, null);
		}
		if (CommonUtil.GetItemTypeEnhanced(item))
		{
			labelName.text = "[00FF00]" + labelName.text + "[FFFFFF]";
		}

		// The slot count is forced to 0 when the master item has slot_cap 0; otherwise it comes
		// from the packet.
		commonParts.SetSlotIcon(packet, item.monster_type, itemElement != null && itemElement.slot_cap == 0? 0 : packet.slot_cap);
		
		
		// エレメントアイコン
		ElementType	elementType = CommonUtil.GetElemntType( packet.element_no );
		
		string fixElementIconPath = itemElement.GetFixElementIconPath();
		string elementIconName = string.IsNullOrEmpty(fixElementIconPath) ? CommonUtil.GetElementIconName(packet.element_no) : fixElementIconPath;
		if( elementIconName != string.Empty )
		{
			spriteElementIcon.enabled = isElement = true;
			spriteElementIcon.spriteName = elementIconName;
		}
		else
		{
			spriteElementIcon.enabled = isElement = false;
		}
	}
	/// <summary>
	/// アイテムがマスタ中に存在しない場合
	/// </summary>
	public void SetNotExist(string str)
	{
		// Hides every other part of the row, leaving only the white message; the non-empty
		// labelDesc text also makes EnableStatusInfo return early from then on.
		this.labelDesc.enabled			= false;
		this.itemIcon.SetIconEnable( false );
		spriteElementIcon.enabled		= false;
		spriteKeyIcon.enabled			= false;
		labelStatus.enabled				= false;
		labelItemCount.enabled			= false;
		labelExp.enabled				= false;
		labelName.enabled				= false;
		rankRoot.gameObject.SetActive(false);
		
		this.labelDesc.enabled			= true;
		this.labelDesc.text				= str;
		this.labelDesc.color			= Color.white;
	}
	
	/// <summary>
	/// 選択不可にします
	/// </summary>
	public void DisableSelect(string reason)
	{
		// The reason stays in labelDesc, so EnableStatusInfo leaves this row unchanged.
		ChangeDarkBar();
		this.labelDesc.enabled			= true;
		this.labelDesc.text				= reason;
		this.labelDesc.color			= Color.cyan;
	}
	/// <summary>
	/// 選択可に戻します
	/// </summary>
	public void EnableSelect()
	{
		ChangeNormal();
		// This only disables labelDesc and keeps its text; EnableStatusInfo checks the text, not
		// whether the label is enabled.
		this.labelDesc.enabled			= false;
	}

	public void EnableStatusInfo(bool isView)
	{
		if (!string.IsNullOrEmpty(this.labelDesc.text))
		{
			return;
		}
		
		// Rows without status text (neither weapon nor armor) always show exp, whatever isView is.
		if (string.IsNullOrEmpty(this.labelStatus.text))
		{
			this.labelStatus.enabled		= false;
			this.labelExp.enabled			= true;
			this.spriteElementIcon.enabled	= false;
			this.rankRoot.gameObject.SetActive(false);
		}
		else
		{
			// isView true shows the status and hides exp, the element icon and the rank row; false
			// does the reverse, with the icon shown only if isElement is set.
			this.labelStatus.enabled		= isView;
			this.labelExp.enabled			= !isView;
			this.spriteElementIcon.enabled	= this.isElement && !isView;
			this.rankRoot.gameObject.SetActive(!isView);
		}
	}
	
	/// <summary>
	/// バーの件数を暗くします
	/// </summary>
	private void ChangeDarkBar()
	{
		spriteBackGround.color					= Color.black;
		labelName.color							= Color.gray;
		// spriteEquipMark is a UILabel, so its colour is set through GetComponent, to dark red.
		spriteEquipMark.GetComponent<UILabel>().color	= new Color32(128,0,0,255);
		itemIcon.SetColor( Color.gray );
		labelItemCount.color					= Color.gray;
		labelExp.color							= Color.gray;
		spriteElementIcon.color					= Color.gray;
		commonParts.ChangeColor(Color.gray);
	}
	/// <summary>
	/// 通常の色に戻します
	/// </summary>
	public virtual void ChangeNormal()
	{
		// Also resets labelStatus and spriteKeyIcon, which ChangeDarkBar does not change; optional
		// parts are skipped when they are not assigned.
		labelName.color							= Color.white;
		if( labelStatus != null )
		{
			labelStatus.color					= Color.white;
		}
		if( spriteKeyIcon != null )
		{
			spriteKeyIcon.color					= Color.white;
		}
		commonParts.ChangeColor(Color.white);
		labelExp.color							= Color.white;
		itemIcon.SetColor( Color.white );
		spriteElementIcon.color					= Color.white;
		
		if( labelItemCount != null )
		{
			labelItemCount.color					= Color.white;
		}
	}
}
