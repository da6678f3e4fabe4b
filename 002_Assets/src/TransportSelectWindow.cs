/*
 * A scrollable selection window with a cancel button. It exposes its labels and bar panel, and it
 * forwards child clicks and the back key to events. SetFocus builds cursor focus from the current
 * bars plus the cancel button.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UGUI;

public class TransportSelectWindow : UiPanelControl
{

	[SerializeField]
	UILabel _titleLabel;

	[SerializeField]
	UILabel _cancelButtonLabel;
	[SerializeField]
	UILabel _lefetButtonLabel;
	[SerializeField]
	UILabel _rightButtonLabel;
	[SerializeField]
	ScrollBarPanel_lambda _barPanel;
	UIFocusableComponent focusCom;

	

	public UILabel titleLabel
	{
		get { return _titleLabel; }
	}

	public UILabel cancelButtonLabel
	{
		get { return _cancelButtonLabel; }
	}

	public UILabel lfetButtonLabel
	{
		get { return _lefetButtonLabel; }
	}

	public UILabel rightButtonLabel
	{
		get { return _rightButtonLabel; }
	}

	public ScrollBarPanel_lambda barPanel
	{
		get { return _barPanel; }
	}

	public event Action<GameObject>	onButtonClick;
	public event Action				onBackKey;

	// Create object.
	public static TransportSelectWindow Create()
	{
		GameObject dialog = CommonApiBase.CreateUi("UI Root (2D)", "ui/SiegeWindow/SiegeTransportWindow");

		TransportSelectWindow component = dialog.GetComponent<TransportSelectWindow>();

		return component;
	}

	protected override void Awake()
	{
		base.Awake();
	}

	public override void OnChildClick(GameObject component)
	{
		// With no subscriber, the click is ignored.
		if (onButtonClick == null) return;
		onButtonClick(component);
	}

	public override void OnBackKey()
	{
		if (onBackKey == null) return;
		onBackKey();
	}
	
	public void SetFocus()
	{
		List<GameObject> objectList = new List<GameObject>();
		
		objectList.AddRange(this.barPanel.BarList);
		// The cancel button is taken as the parent object of its label.
		objectList.Add(this.cancelButtonLabel.transform.parent.gameObject);

		// The list is a snapshot, so SetFocus must run again after bars change.
		this.focusCom = UIFocusableComponent.Create(objectList, UIFocusableComponent.OperationMode.Cursor, this.gameObject, true, null, false);
	}
}
