/*
 * Displays one inventory item as a selectable list row and forwards clicks to a receiver chosen by
 * the caller. InfoUpdate sets the row's item, receiver and method name. OnClick then sends that
 * method this bar via SendMessage. BackColorCheck highlights the row whose unique number matches
 * the given one. A row with no item shows a placeholder and ignores clicks.
 */
using UnityEngine;

public class ElementGranrItemBar : MonoBehaviour
{
	[SerializeField]
	private UILabel ItemNameLabel;

	[SerializeField]
	private UILabel ItemEffectLabel;

	[SerializeField]
	private UISprite ItemTexture;

	[SerializeField]
	private UISprite FrameTexture;

	[SerializeField]
	private UISlicedSprite Background;

	[SerializeField]
	private UIGrid m_RankRoot; // 星アイコン
		
	[SerializeField]
	private UISprite ElementIcon; // 属性アイコン

	[SerializeField]
	private UILabel m_SlashLabel; // /

	/// <summary>
	/// Null marks an empty row.
	/// </summary>
	private InventoryListResponsePacket.Bag? item;

	private GameObject eventReceiver;

	private string callWhenSelected;

	private UIPanel m_panel;

	private Transform parent;

	protected ItemBarCommonParts CommonParts;

	private readonly string NON_SELECT_SPRITE = "windowFrameBlack";
	private readonly string SELECT_SPRITE = "windowFrameWhite";
	private readonly Color32 NON_SELECT_COLOR = new Color32(255, 255, 255, 255);
	private readonly Color32 SELECT_COLOR = new Color32(84, 255, 0, 80);
	private readonly int WINDOW_HALF_SIZE = 200;

	/// <summary>
	/// Reads Value directly, so calling this on an empty row throws InvalidOperationException.
	/// </summary>
	public InventoryListResponsePacket.Bag GetItem()
	{
		return item.Value;
	}

	private void Awake()
	{
		CommonParts.GetRankIcon(m_RankRoot, m_SlashLabel);
	}

	private void Start()
	{
		parent = transform.parent;
		m_panel = parent.parent.GetComponent<UIPanel>();
	}

	public void InfoUpdate(GameObject in_eventReceiver, string callName, InventoryListResponsePacket.Bag? in_item, ItemElement ele, string eff, string base_name, ElementType type)
	{
		item = in_item;
		eventReceiver = in_eventReceiver;
		callWhenSelected = callName;

		// Empty row: shows the no-item text with generic sprites and hides the effect text and
		// element icon.
		if(!item.HasValue)
		{
			ItemNameLabel.text = StringTable.GetStringTable(StringTable.TableData.NON_ITEM);
			ItemEffectLabel.enabled = false;
			ItemTexture.atlas = AtlasResources.inst.item_atlas1;
			FrameTexture.atlas = AtlasResources.inst.item_atlas1;
			ItemTexture.spriteName = "skill";
			FrameTexture.spriteName = "waku";
			ElementIcon.enabled = false;
			return;
		}

		var itemKind = (ItemElement.NewItemKind)ele.itemKind;
		AtlasResources.inst.SetItemSpriteAtlas(ItemTexture, ele.iconPath);
		FrameTexture.atlas = ItemTexture.atlas;
		// Weapons and armor get the blue frame; every other kind gets the plain one.
		if(itemKind == ItemElement.NewItemKind.WEAPON || itemKind == ItemElement.NewItemKind.ARMOR)
		{
			FrameTexture.spriteName = "waku_blue";
		}
		else
		{
			FrameTexture.spriteName = "waku";
		}

		var unlockCharaName = CommonUtil.GetUnlockEquipLvItemCharaNameFromCharaNo(item.Value.released_character_no);
		// The name is wrapped in color tags when the item has an unlock character name or counts
		// as enhanced. The white tag after the name resets the color.
		if(unlockCharaName != string.Empty || CommonUtil.GetItemTypeEnhanced(item.Value))
		{
			ItemNameLabel.text = "[" + StringTable.GetEnhanceItemColor() + "]" + base_name + "[" + StringTable.WHITE_COLOR + "]";
		}
		else
		{
			ItemNameLabel.text = base_name;
		}
		ItemEffectLabel.text = eff;
		CommonParts.SetInfoEx(in_item.Value);

		var elem = CommonUtil.GetElementIconName(type);
		if(elem != string.Empty)
		{
			ElementIcon.spriteName = elem;
		}
		else
		{
			ElementIcon.enabled = false;
		}
	}

	public void BackColorCheck(long uniqueNo)
	{
		if(!item.HasValue)
		{
			return;
		}

		// Sprite and color are only written when the sprite differs, so repeated calls with the
		// same unique number change nothing.
		if(item.Value.itemUniqueNo == uniqueNo)
		{
			if(Background.spriteName != SELECT_SPRITE)
			{
				Background.spriteName = SELECT_SPRITE;
				Background.color = SELECT_COLOR;
			}
		}
		else
		{
			if(Background.spriteName != NON_SELECT_SPRITE)
			{
				Background.spriteName = NON_SELECT_SPRITE;
				Background.color = NON_SELECT_COLOR;
			}
		}
	}

	private void OnClick()
	{
		if(!item.HasValue)
		{
			return;
		}
		// DontRequireReceiver keeps a missing method from raising an error.
		eventReceiver.SendMessage(callWhenSelected, this, SendMessageOptions.DontRequireReceiver);
	}
}
