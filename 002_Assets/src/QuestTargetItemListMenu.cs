/*
 * Builds and runs the popup list of every bag instance of one quest target item. Awake loads the
 * bar prefab, creates the bar list and sets the title and info text, and InitInfo depends on all
 * of these. InitInfo destroys any earlier bars, creates one QuestTargetItemListBar for each
 * BagUniqueInfo of the given select bar, and highlights the bar that matches that select bar's
 * chosen ID. Every bar sends its clicks back to SelectExec on this object. SelectExec closes the
 * select menu and opens either a detail window or a count window, depending on the quest type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class QuestTargetItemListMenu : UiPanelControl
{
	[SerializeField]
	private UILabel m_titleLabel;

	[SerializeField]
	private UILabel m_infoLabel;

	[SerializeField]
	private UIDraggablePanel m_targetItemListBarPanel;

	[SerializeField]
	private UIGrid m_targetItemListBarGrid;

	private QuestElement m_questElement;

	private QuestAcceptInfo? m_acceptQuestInfo;

	private List<QuestTargetItemListBar> m_targetItemListBarList;

	private GameObject m_barPrefab;

	/// <summary>
	/// This is the message each bar sends on click. It must match the private SelectExec method
	/// below, because SendMessage finds the receiver by name.
	/// </summary>
	private readonly string SELECT_METHOD_NAME = "SelectExec";

	protected override void Awake()
	{
		base.Awake();
		m_targetItemListBarList = new List<QuestTargetItemListBar>();
		m_barPrefab = (GameObject)Resources.Load("ui/QuestWindow/QuestTargetItemListBar");
		m_titleLabel.text = StringTable.GetStringTable(StringTable.TableData.QUEST_3021_TITLE);
		m_infoLabel.text = StringTable.GetStringTable(StringTable.TableData.QUEST_3022_INFO);
	}

	public void InitInfo(QuestTargetItemSelectBar _selectBar, QuestElement _questElement, QuestAcceptInfo? _acceptQuestInfo)
	{
		m_questElement = _questElement;
		m_acceptQuestInfo = _acceptQuestInfo;
		// Clearing the old bars first stops repeated InitInfo calls from piling up bars left over
		// from an earlier item.
		DeleteBar();
		foreach (QuestUtilInfo.FinishItemMultiSlotInfo.BagUniqueInfo bagUniqueInfo in _selectBar.FinishItemMultiSlotInfo.BagUniqueInfoList)
		{
			CreateBar(_selectBar.FinishItemMultiSlotInfo.ItemElement, bagUniqueInfo, m_questElement, m_acceptQuestInfo);
		}
		// Highlighting runs only after every bar exists, so the one bar whose unique ID equals
		// SelectUniqueID is drawn as selected and the others as unselected.
		foreach (QuestTargetItemListBar targetItemListBar in m_targetItemListBarList)
		{
			targetItemListBar.ChangeColor(_selectBar.SelectUniqueID);
		}
		// The scroll position goes back to the start, and the grid lays out the children that were
		// just created.
		m_targetItemListBarPanel.ResetPosition();
		m_targetItemListBarGrid.Reposition();
	}

	private void CreateBar(ItemElement _itemElement, QuestUtilInfo.FinishItemMultiSlotInfo.BagUniqueInfo _uniqueInfo, QuestElement _questElement, QuestAcceptInfo? _acceptQuestInfo)
	{
		// If the prefab failed to load, no bar is made and the list stays empty.
		if (!(m_barPrefab != null))
		{
			return;
		}
		GameObject gameObject = CommonApiBase.CreatePreUI(m_barPrefab, m_targetItemListBarGrid.transform);
		if (gameObject != null)
		{
			// This component is added at runtime so that a drag starting on a bar is handed to the
			// list's shared draggable panel.
			UIDragPanelContents uIDragPanelContents = gameObject.AddComponent<UIDragPanelContents>();
			uIDragPanelContents.draggablePanel = m_targetItemListBarPanel;
			QuestTargetItemListBar component = gameObject.GetComponent<QuestTargetItemListBar>();
			// The receiver passed here is this panel's own GameObject, so a click on the bar
			// reaches SelectExec on this object.
			component.InfoUpdate(base.gameObject, SELECT_METHOD_NAME, _itemElement, _uniqueInfo, _questElement, _acceptQuestInfo);
			m_targetItemListBarList.Add(component);
		}
	}

	private void DeleteBar()
	{
		if (m_targetItemListBarList != null)
		{
			for (int i = 0; i < m_targetItemListBarList.Count; i++)
			{
				// DestroyImmediate removes each bar at once. A deferred Destroy would leave old
				// children in place until the frame ends, and the grid's Reposition in InitInfo
				// would still see them.
				UnityEngine.Object.DestroyImmediate(m_targetItemListBarList[i].gameObject);
			}
			m_targetItemListBarList.Clear();
		}
	}

	public void WindowOFF()
	{
		CommonUtilBase.SetChildActiveRecursively(base.gameObject, false);
	}

	public void WindowON()
	{
		CommonUtilBase.SetChildActiveRecursively(base.gameObject, true);
	}

	private void SelectExec(QuestTargetItemListBar _bar)
	{
		// The select menu is hidden before either window opens, whatever the quest type.
		QuestTargetItemSelectMenu.instance.WindowOFF();
		// Both windows get the clicked bar's item and instance. Only the world or event-collection
		// count window also needs the quest and accept info kept from InitInfo.
		if (!_bar.isWorldQuest && !_bar.isEventColQuest)
		{
			GameObject gameObject = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/QuestWindow/QuestTargetItemDetailWindow");
			QuestTargetItemDetailMenu component = gameObject.GetComponent<QuestTargetItemDetailMenu>();
			component.InfoUpdate(_bar.ItemElement, _bar.BagUniqueInfo);
			return;
		}
		GameObject gameObject2 = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/QuestWindow/QuestWorldItemCountWindow");
		QuestWorldItemCountMenu component2 = gameObject2.GetComponent<QuestWorldItemCountMenu>();
		component2.InfoUpdate(_bar.ItemElement, _bar.BagUniqueInfo, m_questElement, m_acceptQuestInfo);
	}

	public List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		List<QuestTargetItemListBar> list2 = new List<QuestTargetItemListBar>();
		list2.AddRange(m_targetItemListBarList);
		// Bars are sorted by the names given in InfoUpdate, so non-garage bars come first and each
		// group is in ascending ID order. The sort runs on a copy, so the stored list keeps its
		// creation order.
		list2.Sort((QuestTargetItemListBar left, QuestTargetItemListBar right) => string.Compare(left.name, right.name));
		foreach (QuestTargetItemListBar item in list2)
		{
			list.Add(item.gameObject);
		}
		return list;
	}
}
