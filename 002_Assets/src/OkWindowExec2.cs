/*
 * Shows an OK window with a title and two message labels, and reports the close through an
 * Action<bool>. Create builds it from the same prefab path OkWindowExec uses, takes the
 * OkWindowExec2 component, stores the callback and fills the labels. Unlike OkWindowExec, it
 * neither moves the window on z nor resizes a collider.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class OkWindowExec2 : UiPanelControl
{
	[SerializeField]
	private UILabel m_TitleLabel;

	[SerializeField]
	private UILabel m_MessageLbel1;

	[SerializeField]
	private UILabel m_MessageLbel2;

	private Action<bool> result;

	public static OkWindowExec2 Create(Action<bool> res, string title, string message1, string message2)
	{
		OkWindowExec2 okWindowExec = CommonApiBase.CreateUi("UI Root (2D)", "ui/PartyWindow/OkWindow").GetComponent<OkWindowExec2>();
		okWindowExec.result = res;
		okWindowExec.SetLabel(title, message1, message2);
		return okWindowExec;
	}

	protected override void Awake()
	{
		base.Awake();
		List<GameObject> list = new List<GameObject>();
		list.Add(base.transform.Find("Button").gameObject);
		UIFocusableComponent.CreateAndSetFocus(list.ToArray(), UIFocusableComponent.OperationMode.Cursor, base.gameObject);
	}

	public override void OnChildClick(GameObject component)
	{
		if (component.name == "Button")
		{
			if (result != null)
			{
				result(true);
			}
			// The window is destroyed immediately instead of at the end of the frame, after true
			// is passed to the callback; the back key path does the same.
			UnityEngine.Object.DestroyImmediate(base.gameObject);
		}
	}

	public override void OnBackKey()
	{
		if (result != null)
		{
			result(true);
		}
		UnityEngine.Object.DestroyImmediate(base.gameObject);
	}

	public void SetLabel(string title, string message1, string message2)
	{
		m_TitleLabel.text = title;
		m_MessageLbel1.text = message1;
		m_MessageLbel2.text = message2;
	}

	public void SetLabel(string title, string message1, string message2, UIWidget.Pivot pivot1, Vector3 messagePos1, UIWidget.Pivot pivot2, Vector3 messagePos2)
	{
		SetLabel(title, message1, message2);
		m_MessageLbel1.pivot = pivot1;
		m_MessageLbel1.transform.localPosition = messagePos1;
		m_MessageLbel2.pivot = pivot2;
		m_MessageLbel2.transform.localPosition = messagePos2;
	}
}
