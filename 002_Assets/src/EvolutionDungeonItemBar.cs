/*
 * Shows one repair item as a bar in a scrolling list. Assigning Item looks up the item's master
 * data by its number, then fills in the name, count and icon from it. Select and NonSelect change
 * the background sprite and color using values inherited from ScrollBarBase.
 */
using UnityEngine;

public class EvolutionDungeonItemBar : ScrollBarBase
{
	private const string WAKU_WHITE = "waku";		// 白い枠のスプライト

	private const string WAKU_BLUE = "waku_blue";	// 青い枠のスプライト
	
  private InventoryListResponsePacket.Bag m_Item;	// 補修アイテム情報

	[SerializeField]
	private UISlicedSprite m_BackSprite;	// 背景スプライト

	[SerializeField]
	private UISprite m_IconSprite;			// アイコンスプライト

	[SerializeField]
	private UISprite m_IconWaku;			// アイコン枠スプライト

	[SerializeField]
	private UILabel m_CountLabel;			// 補修アイテム所持数量ラベル

	/// <summary>
	/// 参照するスプライト.
	/// </summary>
	public UISprite Icon
	{
		get
		{
			return m_IconSprite;
		}
		set
		{
			m_IconSprite = value;
		}
	}

	/// <summary>
	/// 参照する枠スプライト.
	/// </summary>
	public UISprite IconWaku
	{
		get
		{
			return m_IconWaku;
		}
		set
		{
			m_IconWaku = value;
		}
	}

	/// <summary>
	/// 補修アイテム情報.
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
			// The looked-up data is written back onto the assigned bag, so anything that later
			// reads Item also gets its itemElement.
			ItemElement itemData = GlobalResources.instance.itemData.find(value.itemNo);
			m_Item.itemElement = itemData;
			m_NameLabel.text = itemData.jpName;
			// A count of 3 is shown as "x3".
			m_CountLabel.text = $"x{value.itemCount}";
			AtlasResources.inst.SetItemSpriteAtlas(m_IconSprite, itemData.iconPath);
			// The icon and its frame are enabled only after the sprite has been set from the
			// atlas.
			m_IconSprite.enabled = true;
			m_IconWaku.enabled = true;
		}
	}

	// Use this for initialization
	private void Start()
	{
		GetPanelRange();
	}

	// Update is called once per frame
	private void Update()
	{
	}

	/// <summary>
	/// バーが選択された時の処理.
	/// </summary>
	public void Select()
	{
		// NonSelect sets the same two properties back, so the two calls toggle the highlight.
		m_BackSprite.spriteName = SELECT_SPRITE;
		m_BackSprite.color = SELECT_COLOR;
	}

	/// <summary>
	/// 選択されていない時の処理.
	/// </summary>
	public void NonSelect()
	{
		m_BackSprite.spriteName = NON_SELECT_SPRITE;
		m_BackSprite.color = NON_SELECT_COLOR;
	}
}
