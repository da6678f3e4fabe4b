/*
 * Drives one row of an item list: a bag entry, a weapon record or an armor record fills its
 * labels, item and frame sprites and element icon, and the rank and extra info are handed to
 * CommonParts. SetBag is the entry point for inventory items and switches to the empty-slot
 * display when the entry has no valid numbers. SetWeaponInfo and SetArmorInfo set only the text,
 * the element icon and the common info. Awake hides the element icon and register mark before any
 * setter runs, and Start caches the parent transform and the grandparent's UIPanel. ChangeColor
 * swaps the background sprite and tint to show selection.
 */
using UnityEngine;

/// <summary>
/// 所持アイテムバー.
/// </summary>
public class AttachItemBar : MonoBehaviour
{
	/// <summary>
	/// アイテム情報.
	/// </summary>
	InventoryListResponsePacket.Bag m_Bag;
	/// <summary>
	/// Returns whatever SetBag stored last, including an entry that sent the bar into empty-slot
	/// mode.
	/// </summary>
	public InventoryListResponsePacket.Bag Bag { get { return m_Bag; } }

	/// <summary>
	/// アイテム要素.
	/// </summary>
	ItemElement m_Element;
	/// <summary>
	/// SetBag fills this from the item data table; the empty-slot path leaves the previous value in
	/// place.
	/// </summary>
	public ItemElement Element{ get { return m_Element; } set { m_Element = value; } }

	[SerializeField]
	UILabel m_ItemNameLabel;

	[SerializeField]
	UILabel m_ItemNumLabel;

	[SerializeField]
	UILabel m_ItemEffectLabel;

	[SerializeField]
	UISprite m_ItemTexture;

	[SerializeField]
	UISprite m_FrameTexture;

	[SerializeField]
	UILabel m_EquipMark;

	[SerializeField]
	UISprite m_ElementIcon;

	[SerializeField]
	UISlicedSprite m_Background;

	[SerializeField]
	UIGrid m_RankRoot;

	[SerializeField]
	UILabel m_SlashLabel;

	[SerializeField]
	UILabel m_RegisterMark;

	UIPanel m_ParentPanel;
	Transform m_ParentTr;

	bool m_IsOffMode = false;			//空き枠モードならtrue
	public bool IsOffMode{ get { return m_IsOffMode; } }

	readonly string NON_SELECT_SPRITE = "windowFrameBlack";
	readonly string SELECT_SPRITE = "windowFrameWhite";
	readonly string FILL_SLOT_ICON = "Jewel_yellow";
	readonly string EMPTY_SLOT_ICON = "Jewel_space";
	readonly Color32 NON_SELECT_COLOR = new Color32(255, 255, 255, 255);
	/// <summary>
	/// The selected tint is green with alpha 80 of 255, so it is mostly transparent; the unselected
	/// color is opaque white, which leaves the sprite untinted.
	/// </summary>
	readonly Color32 SELECT_COLOR = new Color32(84, 255, 0, 80);

	protected ItemBarCommonParts CommonParts;

	void Awake()
	{
		// Gives CommonParts the rank grid and slash label once, ahead of the SetInfoEx and Reset
		// calls the setters make.
		CommonParts.GetRankIcon(m_RankRoot, m_SlashLabel);

		m_ElementIcon.enabled = false;

		// The register mark, count label and equip mark are optional in the prefab, so every use
		// of them checks for null.
		if (m_RegisterMark != null)
		{
			m_RegisterMark.enabled = false;
		}
	}

	// Use this for initialization
	void Start()
	{
		m_ParentTr = this.transform.parent;
		// Expects a parent whose own parent carries a UIPanel; the cached panel is null if the
		// grandparent has none.
		m_ParentPanel = m_ParentTr.parent.GetComponent<UIPanel>();
	}

	/// <summary>
	/// ラベルの表示設定.
	/// </summary>
	public void SetLabel(string in_name, string in_effect)
	{
		m_ItemNameLabel.text = in_name;
		m_ItemEffectLabel.text = in_effect;
	}

	/// <summary>
	/// 空きスロットモード.
	/// </summary>
	public void SetOffMode()
	{
		m_ItemTexture.spriteName = "skill";
		SetLabel(StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_CODE_2561), string.Empty);
		m_FrameTexture.enabled = false;
		m_ElementIcon.enabled = false;
		// Clears the effect text, hides the frame and element icon and resets the common parts, so
		// nothing from an earlier item stays visible.
		CommonParts.Reset();

		if (m_ItemNumLabel != null) m_ItemNumLabel.enabled = false;
		if (m_EquipMark != null) m_EquipMark.enabled = false;
	}

	/// <summary>
	/// 所持品の設定.
	/// </summary>
	public void SetBag(InventoryListResponsePacket.Bag in_Bag)
	{
		m_Bag = in_Bag;

		// Either number at zero or below marks an empty slot, e.g. itemUniqueNo 5 with itemNo 0
		// still goes to empty-slot mode; m_Bag is stored first, so Bag still returns the empty
		// entry.
		if (m_Bag.itemUniqueNo <= 0 || m_Bag.itemNo <= 0)
		{
			SetOffMode();
			return;
		}

		m_Element = GlobalResources.instance.itemData.find(in_Bag.itemNo);

		if (m_ItemNumLabel != null)
		{
			m_ItemNumLabel.enabled = true;
			m_ItemNumLabel.text = m_Bag.itemCount.ToString();
		}

		AtlasResources.inst.SetItemSpriteAtlas(m_ItemTexture, m_Element.iconPath);
		m_FrameTexture.enabled = true;
		// The frame draws from the same atlas as the item icon, so this must follow
		// SetItemSpriteAtlas.
		m_FrameTexture.atlas = m_ItemTexture.atlas;
		m_ElementIcon.enabled = false;

		// Evolution and soul-chip items get the blue frame; every other kind gets the plain one.
		if (m_Element.itemKind == (uint)ItemElementBase.NewItemKind.EVOLUTION || m_Element.itemKind == (uint)ItemElementBase.NewItemKind.SOUL_CHIP)
		{
			m_FrameTexture.spriteName = "waku_blue";
		}
		else
		{
			m_FrameTexture.spriteName = "waku";
		}

		CommonParts.SetInfoEx(in_Bag);
	}

	/// <summary>
	/// 武器情報設定.
	/// </summary>
	public void SetWeaponInfo(CommonUtilBase.WeaponUniqueInfos weapon)
	{
		SetLabel(weapon.name, weapon.param);

		// An empty path hides the icon so that an earlier record's element icon does not linger.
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

	/// <summary>
	/// 防具情報の設定.
	/// </summary>
	public void SetArmorInfo(CommonUtilBase.ClothUniqueInfos cloth)
	{
		SetLabel(cloth.name, cloth.param);

		if (cloth.ElementIconPath != string.Empty)
		{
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
	/// 装備マークの表示.
	/// </summary>
	public void SetEquipMark(bool in_enable, string in_mark, Color in_color, Color in_effectColor)
	{
		if (m_EquipMark == null) return;

		m_EquipMark.enabled = in_enable;

		// When disabling, the text and colors from the previous call are kept and come back if the
		// mark is enabled again.
		if (!in_enable) return;

		m_EquipMark.text = in_mark;
		m_EquipMark.color = in_color;
		m_EquipMark.effectColor = in_effectColor;
	}

	/// <summary>
	/// 配置マークの表示.
	/// </summary>
	public void SetRegisterMark(bool in_enable,bool in_right, Color in_color, Color in_effectColor)
	{
		if (m_RegisterMark == null) return;

		m_RegisterMark.enabled = in_enable;

		if (!in_enable) return;

		// in_right chooses between two table strings for the mark text.
		if (in_right)
		{
			m_RegisterMark.text = StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_CODE_300);
		}
		else
		{
			m_RegisterMark.text = StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_CODE_301);
		}

		m_RegisterMark.color = in_color;
		m_RegisterMark.effectColor = in_effectColor;
	}


	/// <summary>
	/// 色設定
	/// </summary>
	public void ChangeColor(bool isSelect)
	{
		if (isSelect)
		{
			m_Background.spriteName = SELECT_SPRITE;
			m_Background.color = SELECT_COLOR;
		}
		else
		{
			m_Background.spriteName = NON_SELECT_SPRITE;
			m_Background.color = NON_SELECT_COLOR;
		}
	}
}
