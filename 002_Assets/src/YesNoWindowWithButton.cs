/*
 * Provides a window with a third button beside Yes and No, and reports the pressed button as an
 * SByte: 2 for the extra button, 1 for Yes, 0 for No or the back key. Create and CreateWithButton2
 * load two prefab variants that share this class, store the callback in a static field and
 * register the object with AddDeleteUIObject. Every path invokes the callback first and then
 * destroys the window immediately.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class YesNoWindowWithButton : UiPanelControl
{

	[SerializeField]
	private UILabel m_TitleLabel;
	[SerializeField]
	private UILabel m_ButtonLabel;
	[SerializeField]
	private UILabel m_YesButtonLabel;
	[SerializeField]
	private UILabel m_NoButtonLabel;
	[SerializeField]
	private UILabel m_Msg;
    [SerializeField]
    private BoxCollider m_Col;
    
	/// <summary>
	/// Static, so it is shared by every instance: each Create replaces the callback for any window
	/// still open.
	/// </summary>
	private static Action<SByte> m_ButtonAction;

	public UILabel TitleLabel
	{
		get { return m_TitleLabel; }
	}
	public UILabel ButtonLael
	{
		get { return m_ButtonLabel; }
	}
	public UILabel YesButtonLael
	{
		get { return m_YesButtonLabel; }
	}
	public UILabel NoButtonLael
	{
		get { return m_NoButtonLabel; }
	}
	public UILabel Msg
	{
		get { return m_Msg; }
	}
    public BoxCollider Col
    {
		get { return m_Col; }
    }

	public static YesNoWindowWithButton Create(Action<SByte> buttonAction)
	{
		YesNoWindowWithButton ret = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/Common/YesNoWindowWithButton", false).GetComponent<YesNoWindowWithButton>();
		m_ButtonAction = buttonAction;
		CommonApiBase.AddDeleteUIObject(ret.gameObject);
		return ret;
	}

	public static YesNoWindowWithButton CreateWithButton2(Action<SByte> buttonAction)
	{
		YesNoWindowWithButton ret = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/Common/YesNoWindowWithButton2", false).GetComponent<YesNoWindowWithButton>();
		m_ButtonAction = buttonAction;
		CommonApiBase.AddDeleteUIObject(ret.gameObject);
		return ret;
	}

	protected override void Awake()
	{
		base.Awake();
		List<GameObject> list = new List<GameObject>();
		list.Add(m_ButtonLabel.transform.parent.gameObject);
		list.Add(m_YesButtonLabel.transform.parent.gameObject);
		list.Add(m_NoButtonLabel.transform.parent.gameObject);
        // The cursor order is the extra button, then Yes, then No.
        UIFocusableComponent.CreateAndSetFocus(list.ToArray(), UIFocusableComponent.OperationMode.Cursor, this.gameObject);
    }

	public override void OnChildClick(GameObject component)
	{
		switch (component.name)
		{
			case "Button":
				// Called before DestroyImmediate, while the window still exists.
				m_ButtonAction(0x02);
				ClickButton();
				break;
			case "YesButton":
				m_ButtonAction(0x01);
				ClickYesButton();
				break;
			case "NoButton":
				m_ButtonAction(0x00);
				ClickNoButton();
				break;
		}
	}

	public override void OnBackKey()
	{
		// The back key reports 0, the same as No.
		m_ButtonAction(0x00);
		ClickNoButton();
	}

    public void SetModal()
    {
        // The collider spans 1.5 times the UI root in both directions. The z is set in world space
        // as -600 scaled by lossyScale.z.
        m_Col.size = new Vector3(GameSystemBase.UIRootWidth * 1.5f, GameSystemBase.UIRootHeight * 1.5f, 1.0f);
        Vector3 pos = this.gameObject.transform.position;
        pos.z = -600f * this.gameObject.transform.lossyScale.z;
        this.gameObject.transform.position = pos;
    }

	private void ClickButton()
	{
		// DestroyImmediate removes the object at once, so nothing on this window may be used after
		// the callback. All three Click methods do the same.
		DestroyImmediate(this.gameObject);
	}

	private void ClickYesButton()
	{
		DestroyImmediate(this.gameObject);
	}

	private void ClickNoButton()
	{
		DestroyImmediate(this.gameObject);
	}

	// ボタンのラベルを設定
	public void SetButtonLabel(string buttonStr, string yesButtonStr, string noButtonStr)
	{
		m_ButtonLabel.text = buttonStr;
		m_YesButtonLabel.text = yesButtonStr;
		m_NoButtonLabel.text = noButtonStr;
	}

	// ウィンドウのメッセージを設定
	public void SetMsgLabel(string title, string msg)
	{
		m_TitleLabel.text = title;
		m_Msg.text = msg;
	}
}
