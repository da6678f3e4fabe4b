/*
 * Shows a framed message window with a title, body text, framed text and one OK button, and runs a
 * caller-supplied action when it closes. Create builds the window from its prefab path and returns
 * its component. Callers then fill the labels with SetMsg, may call SetModal, and assign
 * ClickAction. Clicking the child named OKButton and pressing the back key both go through
 * ClickOK, which runs ClickAction and then destroys the window.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class OKWindowWithFrame : UiPanelControl
{
	[SerializeField]
	private UILabel m_TitleLabel;

	[SerializeField]
	private UILabel m_OKButtonLabel;

	[SerializeField]
	private UILabel m_Msg;

	[SerializeField]
	private UILabel m_FrameMsg;

	[SerializeField]
	private BoxCollider m_Col;

	[SerializeField]
	private UISprite m_BackSprite;

	[SerializeField]
	private UISprite m_FrmaeSprite;

	[SerializeField]
	private UISprite m_TitleBack;

	private static Action hap;

	public Action ClickAction
	{
		get;
		set;
	}

	public UILabel TitleLabel
	{
		get
		{
			return m_TitleLabel;
		}
	}

	public UILabel OKButtonLael
	{
		get
		{
			return m_OKButtonLabel;
		}
	}

	public UILabel Msg
	{
		get
		{
			return m_Msg;
		}
	}

	public UILabel FrameMsg
	{
		get
		{
			return m_FrameMsg;
		}
	}

	public BoxCollider Col
	{
		get
		{
			return m_Col;
		}
	}

	public UISprite BackSprite
	{
		get
		{
			return m_BackSprite;
		}
	}

	public UISprite FrameSprite
	{
		get
		{
			return m_FrmaeSprite;
		}
	}

	public UISprite TitleBack
	{
		get
		{
			return m_TitleBack;
		}
	}

	public static OKWindowWithFrame Create(bool multipleOk = false)
	{
		return CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/Common/OKWindowWithFrame", multipleOk).GetComponent<OKWindowWithFrame>();
	}

	protected override void Awake()
	{
		base.Awake();
		// Starts with an empty delegate so ClickOK can invoke ClickAction without a null check
		// when no caller assigns one.
		ClickAction = delegate
		{
		};
		List<GameObject> list = new List<GameObject>();
		// The OK button is the parent object of its label, and it is the only cursor focus target.
		list.Add(m_OKButtonLabel.transform.parent.gameObject);
		UIFocusableComponent.CreateAndSetFocus(list.ToArray(), UIFocusableComponent.OperationMode.Cursor, base.gameObject);
	}

	public override void OnChildClick(GameObject component)
	{
		switch (component.name)
		{
		case "OKButton":
			ClickOK();
			break;
		}
	}

	public override void OnBackKey()
	{
		ClickOK();
	}

	public void SetModal()
	{
		// The collider is 1.5 times the UI root in width and height, and the window is moved to z
		// = -600 times its world z scale.
		m_Col.size = new Vector3(GameSystemBase.UIRootWidth * 1.5f, GameSystemBase.UIRootHeight * 1.5f, 1f);
		Vector3 position = base.gameObject.transform.position;
		position.z = -600f * base.gameObject.transform.lossyScale.z;
		base.gameObject.transform.position = position;
	}

	private void ClickOK()
	{
		ClickAction();
		UnityEngine.Object.Destroy(base.gameObject);
	}

	public void SetMsg(string title, string msg, string frameMsg)
	{
		m_TitleLabel.text = title;
		m_Msg.text = msg;
		m_FrameMsg.text = frameMsg;
	}
}
