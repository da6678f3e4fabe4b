/*
 * Shows one bag instance of a quest target item as a row in a list. InfoUpdate stores the item,
 * the instance info and the quest's world and event-collection flags, fills in the name, effect,
 * icon, frame and element icon, and renames the GameObject so the rows can be sorted. ChangeColor
 * highlights the row whose unique ID matches the current selection. A click passes this bar to the
 * registered receiver by message name.
 */
using UnityEngine;

public class QuestTargetItemListBar : MonoBehaviour
{
	[SerializeField]
	private UILabel m_itemNameLabel;

	[SerializeField]
	private UILabel m_itemEffectLabel;

	[SerializeField]
	private UISlicedSprite m_backSprite;

	[SerializeField]
	private UISprite m_itemSprite;

	[SerializeField]
	private UISprite m_frameSprite;

	[SerializeField]
	private UISprite m_elementIcon;

	[SerializeField]
	private UIGrid m_rankRoot;

	[SerializeField]
	private UILabel m_slashLabel;

	private GameObject m_eventObj;

	private string m_eventName = string.Empty;

	private ItemElement m_itemElement;

	private QuestUtilInfo.FinishItemMultiSlotInfo.BagUniqueInfo m_uniqueInfo;

	private bool m_worldQuest;

	private bool m_eventColQuest;

	protected ItemBarCommonParts CommonParts;

	public ItemElement ItemElement => m_itemElement;

	public QuestUtilInfo.FinishItemMultiSlotInfo.BagUniqueInfo BagUniqueInfo => m_uniqueInfo;

	public bool isWorldQuest => m_worldQuest;

	public bool isEventColQuest => m_eventColQuest;

	private void Awake()
	{
		CommonParts.GetRankIcon(m_rankRoot, m_slashLabel);
	}

	public void InfoUpdate(GameObject _eventObj, string _eventName, ItemElement _itemElement, QuestUtilInfo.FinishItemMultiSlotInfo.BagUniqueInfo _uniqueInfo, QuestElement _questElement, QuestAcceptInfo? _acceptQuestInfo)
	{
		m_eventObj = _eventObj;
		m_eventName = _eventName;
		m_itemElement = _itemElement;
		m_uniqueInfo = _uniqueInfo;
		m_worldQuest = _questElement.isWorldQuest;
		m_eventColQuest = _questElement.isEventColQuest;
		m_itemNameLabel.text = QuestUtil.ConvertTargetItemName(m_itemElement, m_uniqueInfo);
		// Ordinary quests use the plain list effect text. World and event-collection quests also
		// need the quest and its accept info, which is why InfoUpdate takes both.
		if (!m_worldQuest && !m_eventColQuest)
		{
			m_itemEffectLabel.text = QuestUtil.ConvertTargetItemListEffect(m_itemElement, m_uniqueInfo);
		}
		else
		{
			m_itemEffectLabel.text = QuestUtil.ConvertWorldTargetItemListEffect(m_itemElement, m_uniqueInfo, _questElement, _acceptQuestInfo);
		}
		// Avatar weapons and armor get the blue frame sprite, and every other item gets the plain
		// frame.
		if (m_itemElement.isAvatarWeapon || m_itemElement.isAvatarArmor)
		{
			m_frameSprite.spriteName = "waku_blue";
		}
		else
		{
			m_frameSprite.spriteName = "waku";
		}
		AtlasResources.inst.SetItemSpriteAtlas(m_itemSprite, m_itemElement.iconPath);
		// An empty element icon path hides the icon instead of drawing a blank sprite.
		m_elementIcon.enabled = ((m_uniqueInfo.ElementIconPath != string.Empty) ? true : false);
		m_elementIcon.spriteName = m_uniqueInfo.ElementIconPath;
		CommonParts.SetInfoEx(m_uniqueInfo);
		// The name is "00:", or "01:" for garage items, followed by the ID padded to ten digits.
		// For example, ID 4521 outside the garage gives "00:0000004521", so sorting by name puts
		// non-garage rows first and orders each group by ascending ID.
		base.gameObject.name = (m_uniqueInfo.isGarage ? "01:" : "00:") + m_uniqueInfo.UniqueID.ToString("D10");
	}

	public void ChangeColor(long _selectUniqueID)
	{
		QuestUtil.ChangeBarSpriteColor(m_uniqueInfo.UniqueID == _selectUniqueID, m_backSprite);
	}

	private void OnClick()
	{
		// With no receiver the click is ignored, and DontRequireReceiver keeps a missing method
		// from logging an error.
		if (m_eventObj != null)
		{
			m_eventObj.SendMessage(m_eventName, this, SendMessageOptions.DontRequireReceiver);
		}
	}
}
