/*
 * Shows one item as a selectable bar. SetItem looks the item number up in the global item data,
 * keeps an ItemInfo built from it for GetItemInfo, and fills the name label and icon sprite.
 * ChangeSelected switches the background between a tinted white frame and a plain black one.
 */
using Avabel;
using UnityEngine;

public class SlotItemBar : MonoBehaviour
{
    [SerializeField]
    private UILabel m_itemNameLabel;

    [SerializeField]
    private UILabel m_itemEffectLabel;

    [SerializeField]
    private UISprite m_itemTextureSprite;
		
	[SerializeField]
	private UISprite m_backGroundSprite;

    private SlotItemSelectExec m_slotItemSelectExec;

    private int m_barIndex;

    private ItemInfo m_itemInfo;

	readonly Color32 SELECT_COLOR = new Color32 (0x54, 0xff, 0x00, 0x80);

    public void SetSlotSelectExec(SlotItemSelectExec slotItemSelectExec, int barIndex)
    {
        this.m_slotItemSelectExec = slotItemSelectExec;
        this.m_barIndex = barIndex;
    }

    /// <summary>
    /// アイテムノー指定でバーの描画の切り替えを行います
    /// </summary>
    public bool SetItem(int itemNo)
    {
        ItemElement itemEle = GlobalResources.instance.itemData.find(itemNo);
        // An unknown item number returns false before anything changes, so the bar keeps its
        // previous item and display.
        if (itemEle == null)
        {
            return false;
        }
        
        m_itemInfo = new ItemInfo(0, itemNo, 0);
        m_itemInfo.m_itemNo = itemNo;
        m_itemInfo.m_itemName = itemEle.jpName;
        m_itemInfo.m_itemKind = itemEle.itemKind;
        m_itemInfo.m_itemTexture = itemEle.iconPath;

        m_itemNameLabel.text = itemEle.jpName;
        m_itemEffectLabel.text = string.Empty;

        AtlasResources.inst.SetItemSpriteAtlas(m_itemTextureSprite, itemEle.iconPath);

		// Only the sprite name is reset here, not the colour, so a bar that was selected keeps its
		// tint until ChangeSelected(false) is called.
		m_backGroundSprite.spriteName = "windowFrameBlack";

        return true;
    }

    public int GetBarIndex()
    {
        return this.m_barIndex;
    }

    public ItemInfo GetItemInfo()
    {
        return m_itemInfo;
    }

	public void ChangeSelected(bool isSelect)
	{
		if(isSelect)
		{
			m_backGroundSprite.spriteName = "windowFrameWhite";
			m_backGroundSprite.color = SELECT_COLOR;
		}
		else
		{
			m_backGroundSprite.spriteName = "windowFrameBlack";
			// White restores the sprite's own colours after the selection tint.
			m_backGroundSprite.color = Color.white;
		}
	}

}
