using UnityEngine;

public class ElementGranrUseItemBar : MonoBehaviour
{
	[SerializeField]
	private UILabel m_ItemNameLabel; // アイテムの名前

	[SerializeField]
	private UILabel m_ItemNumLabel; // アイテムの持っているアイテムのカウント
	
	[SerializeField]
	private UISprite m_ItemTexture; // アイテムのアイコン

	[SerializeField]
	private UISprite m_FrameTexture; // 枠(スキルアイコンの)

	[SerializeField]
	private UISlicedSprite m_Background; // 選択状態

	[SerializeField]
	private UILabel m_ItemNumTextLabel; // 「所持」という表示
		
	[SerializeField]
	private Transform itemIconRoot;

	/// <summary>
	/// Null means the item is not held; SetInfo then shows a count of 0 and greys the row out.
	/// </summary>
	private InventoryListResponsePacket.Bag? m_Bag;
	private ItemElement m_Element;
	
	private ItemIcon itemIcon;

	/// <summary>
	/// Grey tint applied to the name, count, "所持" label and icon when no bag is given.
	/// </summary>
	private readonly Color32 OFF_BUTTON_COLOR = new Color32(121, 121, 121, 255);

	public InventoryListResponsePacket.Bag? Bag
	{
		get { return m_Bag; }
	}

	public ItemElement Element
	{
		get { return m_Element; }
	}

	private void Awake()
	{
		// The icon is built here, so SetInfo must run after Awake or itemIcon is still null.
		itemIcon = ItemIcon.Create(itemIconRoot);
	}

	public void SetInfo(InventoryListResponsePacket.Bag? in_Bag, ItemElement in_Ele)
	{
		m_Bag = in_Bag;
		m_Element = in_Ele;
		m_ItemNameLabel.text = in_Ele.jpName;
		
		itemIcon.SetItemInfo(in_Ele);
		
		// Only the held branch reads itemCount, so Value is never read on an empty bag.
		if(in_Bag.HasValue)
		{
			m_ItemNumLabel.text = m_Bag.Value.itemCount.ToString();
		}
		else
		{
			m_ItemNumLabel.text = "0";
			m_ItemNameLabel.color = OFF_BUTTON_COLOR;
			m_ItemNumLabel.color = OFF_BUTTON_COLOR;
			
			itemIcon.SetColor(OFF_BUTTON_COLOR);

			m_ItemNumTextLabel.color = OFF_BUTTON_COLOR;
		}
	}

	/// <summary>
	/// Selection changes only the background sprite and its tint; the labels and icon keep their
	/// colours.
	/// </summary>
	public void ChangeColor(bool isSelect)
	{
		if(isSelect)
		{
			m_Background.spriteName = "windowFrameWhite";
			// Green at alpha 80 of 255, so the frame shows as a translucent highlight.
			m_Background.color = new Color32(84, 255, 0, 80);
		}
		else
		{
			m_Background.spriteName = "windowFrameBlack";
			m_Background.color = new Color32(255, 255, 255, 255);
		}
	}
}
