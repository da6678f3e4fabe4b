/*
 * Shows one quest target slot and the item chosen for it. InfoUpdate stores the slot index, the
 * item's multi-slot info, the target and the quest. It then either greys out and locks the bar
 * when there is nothing to choose, or leaves it clickable. A SelectUniqueID of 0 shows the
 * no-selection text; any other ID shows the name, effect and element icon of the matching
 * BagUniqueInfo. Callers set SelectUniqueID or SelectCount and then call SelectUpdate, which runs
 * InfoUpdate again with the stored arguments to redraw the bar.
 */
using UI;
using UnityEngine;

public class QuestTargetItemSelectBar : MonoBehaviour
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

	/// <summary>
	/// NoSelect applies this grey tint to every visual part. Alpha is full, so the parts look
	/// dimmed but stay visible.
	/// </summary>
	private readonly Color32 OFF_COLOR = new Color32(121, 121, 121, byte.MaxValue);

	private int m_idx;

	private QuestUtilInfo.FinishItemMultiSlotInfo m_finishItemInfo;

	private QuestTargetInfo m_targetItem;

	private QuestElement m_questElement;

	protected ItemBarCommonParts CommonParts;

	/// <summary>
	/// NoSelect sets this flag and nothing here clears it, so a locked bar ignores every later
	/// SelectExec highlight, even after SelectUpdate.
	/// </summary>
	private bool m_noChange;

	private long m_selectUniqueID;

	public long SelectUniqueID
	{
		get
		{
			return m_selectUniqueID;
		}
		set
		{
			m_selectUniqueID = value;
		}
	}

	private int m_selectCount;

	public int SelectCount
	{
		get
		{
			return m_selectCount;
		}
		set
		{
			m_selectCount = value;
		}
	}

	private bool m_isGarage;

	public bool isGarage
	{
		get
		{
			return m_isGarage;
		}
		set
		{
			m_isGarage = value;
		}
	}

	public int TargetIndex => m_idx;

	public QuestUtilInfo.FinishItemMultiSlotInfo FinishItemMultiSlotInfo => m_finishItemInfo;

	private void Awake()
	{
		CommonParts.GetRankIcon(m_rankRoot, m_slashLabel);
	}

	public void InfoUpdate(GameObject _eventObj, string _eventName, int _idx, QuestUtilInfo.FinishItemMultiSlotInfo _finishItemInfo, QuestTargetInfo _targetItem, QuestElement _questElement)
	{
		m_eventObj = _eventObj;
		m_eventName = _eventName;
		m_idx = _idx;
		m_finishItemInfo = _finishItemInfo;
		m_targetItem = _targetItem;
		m_questElement = _questElement;
		// An ordinary quest with exactly one candidate selects that candidate and locks the bar,
		// since there is no choice to make. A world or event-collection quest with no candidates
		// is locked with nothing selected. Every other case stays clickable.
		if (!m_questElement.isWorldQuest && !m_questElement.isEventColQuest && m_finishItemInfo.BagUniqueInfoList.Count == 1)
		{
			SelectUniqueID = m_finishItemInfo.BagUniqueInfoList[0].UniqueID;
			NoSelect();
		}
		else if ((m_questElement.isWorldQuest || m_questElement.isEventColQuest) && m_finishItemInfo.BagUniqueInfoList.Count == 0)
		{
			NoSelect();
		}
		// Zero means nothing is chosen: the name sits at y 0 and shows the no-selection text. A
		// chosen item moves the name up to y 27, above the effect line.
		if (m_selectUniqueID == 0L)
		{
			m_itemNameLabel.transform.localPosition = new Vector3(-110f, 0f, -1f);
			m_itemNameLabel.text = StringTable.GetStringTable(StringTable.TableData.QUEST_3020_NO_SELECT);
			m_elementIcon.enabled = false;
		}
		else
		{
			m_itemNameLabel.transform.localPosition = new Vector3(-120f, 27f, -1f);
			m_itemNameLabel.text = string.Empty;
			m_itemEffectLabel.text = string.Empty;
			// The labels are blanked first, so if no BagUniqueInfo has the selected ID the bar
			// shows an empty name and effect.
			foreach (QuestUtilInfo.FinishItemMultiSlotInfo.BagUniqueInfo bagUniqueInfo in m_finishItemInfo.BagUniqueInfoList)
			{
				if (bagUniqueInfo.UniqueID == m_selectUniqueID)
				{
					m_itemNameLabel.text = QuestUtil.ConvertTargetItemName(m_finishItemInfo.ItemElement, bagUniqueInfo);
					if (!m_questElement.isWorldQuest && !m_questElement.isEventColQuest)
					{
						m_itemEffectLabel.text = QuestUtil.ConvertTargetItemEffect(m_finishItemInfo.ItemElement, bagUniqueInfo, m_targetItem);
					}
					else
					{
						// World and event-collection quests build the effect text from SelectCount
						// instead of the target info.
						m_itemEffectLabel.text = QuestUtil.ConvertWorldTargetItemEffect(bagUniqueInfo, m_selectCount);
					}
					m_elementIcon.enabled = ((bagUniqueInfo.ElementIconPath != string.Empty) ? true : false);
					m_elementIcon.spriteName = bagUniqueInfo.ElementIconPath;
					CommonParts.SetInfoEx(bagUniqueInfo);
				}
			}
		}
		// The icon and frame come from the multi-slot info rather than the chosen instance, so
		// they appear even when nothing is selected.
		AtlasResources.inst.SetItemSpriteAtlas(m_itemSprite, _finishItemInfo.IconPath);
		if (_finishItemInfo.isAvatar)
		{
			m_frameSprite.spriteName = "waku_blue";
		}
		else
		{
			m_frameSprite.spriteName = "waku";
		}
	}

	public void SelectUpdate()
	{
		// The auto-select and lock rules run again on each redraw, with the current SelectUniqueID
		// and SelectCount.
		InfoUpdate(m_eventObj, m_eventName, m_idx, m_finishItemInfo, m_targetItem, m_questElement);
	}

	public void SelectExec(bool _select)
	{
		// A locked bar keeps its black NoSelect frame instead of taking the selected or unselected
		// colour.
		if (!m_noChange)
		{
			QuestUtil.ChangeBarSpriteColor(_select, m_backSprite);
		}
	}

	private void NoSelect()
	{
		m_noChange = true;
		// Turning off the collider stops the bar from receiving OnClick, so a locked bar never
		// sends its message.
		base.gameObject.GetComponent<Collider>().enabled = false;
		m_backSprite.spriteName = "windowFrameBlack";
		m_itemNameLabel.color = OFF_COLOR;
		m_itemEffectLabel.color = OFF_COLOR;
		m_backSprite.color = OFF_COLOR;
		m_itemSprite.color = OFF_COLOR;
		m_frameSprite.color = OFF_COLOR;
	}

	private void OnClick()
	{
		if (m_eventObj != null)
		{
			m_eventObj.SendMessage(m_eventName, this, SendMessageOptions.DontRequireReceiver);
		}
	}
}
