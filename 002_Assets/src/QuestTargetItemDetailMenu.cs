/*
 * Shows a detail popup for one candidate quest target item. Awake fills the fixed labels from the
 * string table and registers cursor focus targets. InfoUpdate stores the item element and bag
 * unique info, then fills the name, effect, detail, icons and rank from them. The select button
 * sends the stored unique ID to the QuestTargetItemSelectMenu singleton before closing, so
 * InfoUpdate must run first. The back button and back key only close. Closing refreshes that menu
 * and then destroys this panel.
 */
using Network;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class QuestTargetItemDetailMenu : UiPanelControl
{
	[SerializeField]
	private UILabel m_titleLabel;

	[SerializeField]
	private UILabel m_infoLabel;

	[SerializeField]
	private UILabel m_selectLabel;

	[SerializeField]
	private UILabel m_backLabel;

	[SerializeField]
	private UILabel m_itemNameLabel;

	[SerializeField]
	private UILabel m_itemEffectLabel;

	[SerializeField]
	private UISprite m_itemSprite;

	[SerializeField]
	private UISprite m_frameSprite;

	[SerializeField]
	private UILabel m_itemDetailLabel;

	[SerializeField]
	private UISprite m_elementIcon;

	[SerializeField]
	private UIGrid m_rankRoot;

	[SerializeField]
	private UILabel m_slashLabel;

	private ItemElement m_itemElement;

	private QuestUtilInfo.FinishItemMultiSlotInfo.BagUniqueInfo m_uniqueInfo;

	protected ItemBarCommonParts CommonParts;

	protected override void Awake()
	{
		base.Awake();
		m_titleLabel.text = StringTable.GetStringTable(StringTable.TableData.QUEST_3000_TITLE);
		m_infoLabel.text = StringTable.GetStringTable(StringTable.TableData.QUEST_3001_INFO);
		m_selectLabel.text = StringTable.GetStringTable(StringTable.TableData.QUEST_3002_SELECT);
		m_backLabel.text = StringTable.GetStringTable(StringTable.TableData.QUEST_3003_BACK);
		SetFocus();
	}

	public void InfoUpdate(ItemElement _itemElement, QuestUtilInfo.FinishItemMultiSlotInfo.BagUniqueInfo _uniqueInfo)
	{
		m_itemElement = _itemElement;
		m_uniqueInfo = _uniqueInfo;
		CommonParts.GetRankIcon(m_rankRoot, m_slashLabel);
		m_itemNameLabel.text = QuestUtil.ConvertTargetItemName(m_itemElement, m_uniqueInfo);
		m_itemEffectLabel.text = QuestUtil.ConvertTargetItemListEffect(m_itemElement, m_uniqueInfo);
		m_itemDetailLabel.text = QuestUtil.ConvertTargetItemDetail(m_uniqueInfo);
		// The frame appears only for avatar weapons and armor.
		m_frameSprite.enabled = ((m_itemElement.isAvatarWeapon || m_itemElement.isAvatarArmor) ? true : false);
		AtlasResources.inst.SetItemSpriteAtlas(m_itemSprite, m_itemElement.iconPath);
		// The element icon is hidden when no path is given, but the atlas is still set below.
		m_elementIcon.enabled = ((m_uniqueInfo.ElementIconPath != string.Empty) ? true : false);
		AtlasResources.inst.SetItemSpriteAtlas(m_elementIcon, m_uniqueInfo.ElementIconPath);
		CommonParts.SetInfoEx(m_uniqueInfo);
	}

	private void WindowClose()
	{
		// The select menu is refreshed before this panel is destroyed, so on select it already
		// holds the new unique ID.
		QuestTargetItemSelectMenu.instance.SelectUpdate();
		UnityEngine.Object.Destroy(base.gameObject);
	}

	public override void OnChildClick(GameObject component)
	{
		StartCoroutine(OnClickTask(component));
	}

	/// <summary>
	/// The coroutine never yields a value, so the chosen action completes within StartCoroutine.
	/// Any other button name does nothing.
	/// </summary>
	private IEnumerator OnClickTask(GameObject component)
	{
		switch (component.name)
		{
		case "SelectButton":
			QuestTargetItemSelectMenu.instance.SelectUniqueID(m_uniqueInfo.UniqueID);
			WindowClose();
			break;
		case "BackButton":
			WindowClose();
			break;
		}
		yield break;
	}

	public override void OnBackKey()
	{
		WindowClose();
	}

	private void SetFocus()
	{
		List<GameObject> objList = new List<GameObject>();
		// Find must locate this child path, or reading gameObject throws.
		objList.Add(base.transform.Find("Disp/ItemDetailFrame").gameObject);
		// Each label's parent is used as its focusable button.
		objList.Add(m_selectLabel.transform.parent.gameObject);
		objList.Add(m_backLabel.transform.parent.gameObject);
		UIFocusableComponent.CreateAndSetFocus(objList.ToArray(), UIFocusableComponent.OperationMode.Cursor, base.gameObject);
	}
}
