/*
 * Shows an overlay OK window with a title and message, and reports the close to a caller through
 * an Action<bool>. Each Create overload builds the window from a fixed prefab under the object
 * named UI Root (2D), stores the callback, sets the labels and places the window on the z axis.
 * The overloads differ in message pivot, optional opaque background, a custom object name, or a
 * scrolling-label prefab. Clicking the child named Button and pressing the back key both pass true
 * to the callback, if one is set, and then destroy the window.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class OkWindowExec : OverlayUiPanelControl
{
	[SerializeField]
	private UILabel m_TitleLabel;

	[SerializeField]
	private UILabel m_MessageLbel;

	[SerializeField]
	private UISlicedSprite Background;

	[SerializeField]
	private BoxCollider m_Collider;

	protected Action<bool> result;

	public static OkWindowExec Create(Action<bool> res, string title, string message)
	{
		OkWindowExec okWindowExec = CommonApiBase.CreateUi("UI Root (2D)", "ui/PartyWindow/OkWindow").GetComponent<OkWindowExec>();
		okWindowExec.result = res;
		okWindowExec.SetLabel(title, message);
		Vector3 localPosition = okWindowExec.transform.localPosition;
		// Keeps x and y and sets local z to -600.
		okWindowExec.transform.localPosition = new Vector3(localPosition.x, localPosition.y, -600f);
		return okWindowExec;
	}

	public static OkWindowExec Create(Action<bool> res, string title, string message, UIWidget.Pivot pivot)
	{
		OkWindowExec okWindowExec = CommonApiBase.CreateUi("UI Root (2D)", "ui/PartyWindow/OkWindow").GetComponent<OkWindowExec>();
		okWindowExec.result = res;
		okWindowExec.SetLabel(title, message);
		okWindowExec.m_MessageLbel.pivot = pivot;
		Vector3 localPosition = okWindowExec.transform.localPosition;
		okWindowExec.transform.localPosition = new Vector3(localPosition.x, localPosition.y, -600f);
		return okWindowExec;
	}

	public static OkWindowExec Create(Action<bool> res, string title, string message, bool opacity, bool multiOk = false)
	{
		// multiOk is passed straight to CreateUi; the other overloads omit it.
		OkWindowExec okWindowExec = CommonApiBase.CreateUi("UI Root (2D)", "ui/PartyWindow/OkWindow", multiOk).GetComponent<OkWindowExec>();
		okWindowExec.result = res;
		okWindowExec.SetLabel(title, message);
		if (opacity)
		{
			okWindowExec.SetBackgroundAlpha();
		}
		Vector3 localPosition = okWindowExec.transform.localPosition;
		okWindowExec.transform.localPosition = new Vector3(localPosition.x, localPosition.y, -600f);
		return okWindowExec;
	}

	public static OkWindowExec Create(Action<bool> res, string name, string title, string message)
	{
		OkWindowExec okWindowExec = CommonApiBase.CreateUi("UI Root (2D)", "ui/PartyWindow/OkWindow").GetComponent<OkWindowExec>();
		okWindowExec.result = res;
		okWindowExec.name = name;
		okWindowExec.SetLabel(title, message);
		Vector3 localPosition = okWindowExec.transform.localPosition;
		// Unlike the other overloads, this one sets local z to 0 instead of -600.
		okWindowExec.transform.localPosition = new Vector3(localPosition.x, localPosition.y, 0f);
		return okWindowExec;
	}

	public static OkWindowExec CreateLabelScrollMenu(Action<bool> res, string title, string message)
	{
		OkWindowExec okWindowExec = CommonApiBase.CreateUi("UI Root (2D)", "ui/Common/OkWindowLabelScroll").GetComponent<OkWindowExec>();
		okWindowExec.result = res;
		okWindowExec.SetLabel(title, message);
		Vector3 localPosition = okWindowExec.transform.localPosition;
		okWindowExec.transform.localPosition = new Vector3(localPosition.x, localPosition.y, -600f);
		return okWindowExec;
	}

	protected override void Awake()
	{
		base.Awake();
		List<GameObject> list = new List<GameObject>();
		// The focus target is found by the child name Button, the same name OnChildClick matches.
		list.Add(base.transform.Find("Button").gameObject);
		UIFocusableComponent.CreateAndSetFocus(list.ToArray(), UIFocusableComponent.OperationMode.Cursor, base.gameObject);
	}

	public override void OnChildClick(GameObject component)
	{
		if (component.name == "Button")
		{
			if (result != null)
			{
				// The callback receives true on both close paths; nothing here passes false.
				result(true);
			}
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}

	public override void OnBackKey()
	{
		if (result != null)
		{
			result(true);
		}
		UnityEngine.Object.Destroy(base.gameObject);
	}

	public void SetLabel(string title, string message)
	{
		m_TitleLabel.text = title;
		m_MessageLbel.text = message;
		// Every label change also resizes the collider to the current UI root width and height.
		ColliderSet();
	}

	public void SetLabel(string title, string message, UIWidget.Pivot pivot, Vector3 messagePos)
	{
		SetLabel(title, message);
		m_MessageLbel.pivot = pivot;
		m_MessageLbel.transform.localPosition = messagePos;
	}

	public void SetButtonLabelText(string text)
	{
		base.transform.Find("Button").transform.Find("Label").GetComponent<UILabel>().text = text;
	}

	public void SetBackgroundAlpha(float alpha = 1f)
	{
		// Turns the background into a matte at the given alpha. It then clones the background as a
		// child with the windowFrame sprite at depth 1 and the same local scale, so the frame
		// draws over the matte. Each call adds one more clone.
		Background.spriteName = "bg_matte";
		Background.alpha = alpha;
		UISlicedSprite component = NGUITools.AddChild(base.gameObject, Background.gameObject).GetComponent<UISlicedSprite>();
		component.spriteName = "windowFrame";
		component.depth = 1;
		component.transform.localScale = Background.transform.localScale;
	}

	private void ColliderSet()
	{
		m_Collider.size = new Vector3(GameSystemBase.UIRootWidth, GameSystemBase.UIRootHeight);
	}
}
