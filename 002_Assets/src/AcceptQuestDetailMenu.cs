/*
 * Shows the detail pane for the quest bar picked in the accepted-quest list. SetQuestInfo fills
 * the title and detail text and picks one of two layouts: the shorter report layout when the quest
 * can be reported now, the taller normal layout otherwise. Clicks go through OnChildClick and are
 * gated by isControlPermit, which the owning list window turns off while a server call is pending.
 * Cancel and the back key destroy the parent object and show the main UI again. Report invokes the
 * callback the owner assigns.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class AcceptQuestDetailMenu : UiPanelControl {
	[SerializeField]
	private UILabel m_titleLabel;
	[SerializeField]
	private UILabel m_cancelLabel;
	[SerializeField]
	private UILabel m_questDetailLabel;
	[SerializeField]
	private GameObject m_questDetailFrame;
	[SerializeField]
	private GameObject m_acceptOrderObjectParent;
	[SerializeField]
	private UIDraggablePanel questAcceptDraggablePanel;
	[SerializeField]
	private GameObject questAcceptScrollBarBG;
	[SerializeField]
	private GameObject questAcceptScrollBarFG;

	// 報告
	[SerializeField]
	private GameObject reportDescObj;
	[SerializeField]
	private UILabel reportDescLabel;
	[SerializeField]
	private UILabel m_reportLabel;
	[SerializeField]
	private GameObject m_reportButtonObj;
	private Action _reportButtonClickAction;

	/// <summary>
	/// Write-only. The list window assigns ReportButtonAction only after its Init finishes, and
	/// swaps in an empty action while its confirmation dialog is open.
	/// </summary>
	public Action reportButtonClickAction {
		set { _reportButtonClickAction = value; }
	}

	protected override void Awake() {
		base.Awake();
		AddRedirectComponentToChild(m_acceptOrderObjectParent);
		// These labels are filled once here from the string table and do not change per quest.
		m_cancelLabel.text = StringTable.GetStringTable( StringTable.TableData.SYSTEM_CANCEL );

		reportDescLabel.text = StringTable.GetStringTable( StringTable.TableData.ST_QUEST_REPORT_TARGET_INFO );
		m_reportLabel.text = StringTable.GetStringTable( StringTable.TableData.ST_QUEST_REPORT );
	}

	private UIFocusableComponent m_FocusCom;

	/**
	 * クエスト情報の設定 
	 */ 
	public void SetQuestInfo(
		QuestBar _select_bar, 
		ref InventoryListResponsePacket.Bag[] _bag, 
		ref EquipListResponsePacket _equip,
		bool isReportOK) {
		
		m_titleLabel.text = _select_bar.QuestElement.quest_name;
		// The bag and equipment are passed straight to the detail formatter; this method never
		// reassigns them.
		m_questDetailLabel.text = QuestUtil.ConvertQuestDetailString(
			_select_bar.QuestElement,
			_select_bar.OrderCategory,
			_select_bar.QuestAcceptInfo,
			_bag,
			_equip,
			null,
		    _select_bar.campaignElement
		);

		// The caller computes isReportOK as: the accept NPC check returned an entry and quest
		// progress is at least 100.
		if (isReportOK) {
			ChangeReportDetailView ();
		} else {
			ChangeNormalDetailView ();
		}
		// The report button and its description are visible only in the report layout, which is 50
		// units shorter to make room for them.
		m_reportButtonObj.SetActive (isReportOK);
		reportDescObj.SetActive (isReportOK);
	}

	/**
	 * ウィンドウを閉じる
	 */
	public void WindowClose() {
		// Cleared first, so a click or back key that arrives before the deferred Destroy takes
		// effect cannot start a second close.
		isControlPermit = false;
		UIManager.MainUIVisible = true;
		// Destroys the parent object, not only this component's own object.
		Destroy (this.transform.parent.gameObject);
	}
	

	/// <summary>
	/// Public so the list window can toggle it around its progress request; PushProgressButton also
	/// checks it.
	/// </summary>
	public bool isControlPermit = true;
	public override void OnChildClick(GameObject component) {
		if (isControlPermit) {
			StartCoroutine (OnClickTask (component));
		}
	}
	
	/// <summary>
	/// Dispatches on the clicked object's name; any other name does nothing.
	/// </summary>
	IEnumerator OnClickTask(GameObject component) {
		switch (component.name) {
		case "CancelButton":
			WindowClose ();
			break;
		case "ReportButton":
			// Null-checked because the callback is unset until the list window finishes
			// initialising.
			if (_reportButtonClickAction != null) {
				_reportButtonClickAction();
			}
			break;
		}
		
		yield return null;
	}

	public override void OnBackKey()
	{
		if (isControlPermit)
		{
			WindowClose();
		}
	}

	private void SetFocus()
	{
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, gameObject);
	}

	/// <summary>
	/// Returns the detail frame, the report button and the cancel button (the cancel label's
	/// parent) in that order; the list window appends them after its own focus targets.
	/// </summary>
	public List<GameObject> GetFocusObjList()
	{
		List<GameObject> objList = new List<GameObject>();
		objList.Add(m_questDetailFrame);
		objList.Add (m_reportButtonObj);
		objList.Add (m_cancelLabel.transform.parent.gameObject);
		return objList;
	}

	/// <summary>
	/// 報告できた状態のビュー
	/// </summary>
	private void ChangeReportDetailView() {
		// Report layout: frame at y 40 with height 390. The clip width of 457 is 10 less than the
		// frame's scale of 467, and the scroll bars match the 390 height.
		m_questDetailFrame.transform.localPosition = new Vector3(-10.0f, 40.0f, 0.0f);
		m_questDetailFrame.transform.localScale = new Vector3(467f, 390.0f, 1f);
		
		UIPanel panelObject = questAcceptDraggablePanel.GetComponent<UIPanel>();
		panelObject.clipRange = new Vector4( 0f, 0f, 457f, 390f );
		questAcceptDraggablePanel.transform.localPosition = new Vector3(-10.0f, 40.0f, 0.0f);
		
		questAcceptScrollBarBG.transform.localScale = new Vector3( 20f, 390.0f, 1f );
		questAcceptScrollBarFG.transform.localScale = new Vector3( 20f, 390.0f, 1f );
	}

	/// <summary>
	/// 報告できない時のビュー
	/// </summary>
	private void ChangeNormalDetailView() {
		// Normal layout: the same widths as the report layout, moved down to y 15 and 440 tall,
		// using the space the hidden report button would take.
		m_questDetailFrame.transform.localPosition = new Vector3 (-10.0f, 15.0f, 0.0f);
		m_questDetailFrame.transform.localScale = new Vector3 (467f, 440.0f, 1f);
		
		UIPanel panelObject = questAcceptDraggablePanel.GetComponent<UIPanel> ();
		panelObject.clipRange = new Vector4 (0f, 0f, 457f, 440f);
		questAcceptDraggablePanel.transform.localPosition = new Vector3 (-10.0f, 15.0f, 0.0f);
		
		questAcceptScrollBarBG.transform.localScale = new Vector3 (20f, 440.0f, 1f);
		questAcceptScrollBarFG.transform.localScale = new Vector3 (20f, 440.0f, 1f);
	}
}
