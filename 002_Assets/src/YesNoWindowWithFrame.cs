/*
 * Provides a Yes/No window with an extra framed message, reporting the choice as a bool through a
 * static callback. Create and CreateWihtScroll load two prefab variants that share this class, and
 * each call replaces the static callback. Clicks and the back key invoke the callback and then
 * destroy the window at once. SetModal enlarges the collider and sets the depth, and
 * SetUserRaidInfoLayout moves the message and frame to fixed positions.
 */
using UnityEngine;
using System;

public class YesNoWindowWithFrame : UiPanelControl
{

    [SerializeField]
    private UILabel m_TitleLabel;
    [SerializeField]
    private UILabel m_YesButtonLabel;
    [SerializeField]
    private UILabel m_NoButtonLabel;
    [SerializeField]
    private UILabel m_Msg;
    [SerializeField]
    private UILabel m_MsgUnder;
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

    [SerializeField] private UIDraggablePanel m_frameDragPanel;

    /// <summary>
    /// Static and shared by all instances, so the latest Create decides which callback every open
    /// window calls.
    /// </summary>
    private static Action<Boolean> m_ButtonAction;

    public UILabel TitleLabel
    {
        get { return m_TitleLabel; }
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
    public UILabel FrameMsg
    {
        get { return m_FrameMsg; }
    }
    public BoxCollider Col
    {
        get { return m_Col; }
    }
    public UISprite BackSprite
    {
        get { return m_BackSprite; }
    }
    public UISprite FrameSprite
    {
        get { return m_FrmaeSprite; }
    }

    public UISprite TitleBack
    {
        get { return m_TitleBack; }
    }

    public static YesNoWindowWithFrame Create(Action<Boolean> buttonAction)
    {
        YesNoWindowWithFrame control = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/Common/YesNoWindowWithFrame").GetComponent<YesNoWindowWithFrame>();
        m_ButtonAction = buttonAction;
        return control;
    }

    /// <summary>
    /// Same as Create, but with the scrollable prefab.
    /// </summary>
    public static YesNoWindowWithFrame CreateWihtScroll(Action<Boolean> buttonAction)
    {
        YesNoWindowWithFrame control = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/Common/YesNoWindowWithFrameScroll").GetComponent<YesNoWindowWithFrame>();
        m_ButtonAction = buttonAction;
        return control;
    }

    protected override void Awake()
    {
        base.Awake();
        System.Collections.Generic.List<GameObject> l = new System.Collections.Generic.List<GameObject>();
        l.Add(m_YesButtonLabel.transform.parent.gameObject);
        l.Add(m_NoButtonLabel.transform.parent.gameObject);

        // Only Yes and No take focus.
        UIFocusableComponent.CreateAndSetFocus(l.ToArray(), UIFocusableComponent.OperationMode.Cursor, gameObject);
    }

    public override void OnChildClick(GameObject component)
    {
        switch (component.name)
        {
            case "YesButton":
                m_ButtonAction(true);
                ClickYesButton();
                break;
            case "NoButton":
                m_ButtonAction(false);
                ClickNoButton();
                break;
        }
    }

    public override void OnBackKey()
    {
        // The back key skips a null callback, then closes the window as No.
        if (m_ButtonAction != null) {
            m_ButtonAction (false);
        }

        ClickNoButton();
    }

    public void SetModal()
    {
        // The collider spans 1.5 times the UI root. The z is set in world space as -600 scaled by
        // lossyScale.z.
        m_Col.size = new Vector3(GameSystemBase.UIRootWidth * 1.5f, GameSystemBase.UIRootHeight * 1.5f, 1.0f);
        Vector3 pos = this.gameObject.transform.position;
        pos.z = -600f * this.gameObject.transform.lossyScale.z;
        this.gameObject.transform.position = pos;
    }

    private void ClickYesButton()
    {
        // Destroys the window immediately, after the callback has already run in OnChildClick.
        DestroyImmediate(this.gameObject);
    }

    private void ClickNoButton()
    {
        DestroyImmediate(this.gameObject);
    }

    // ボタンのラベルを設定
    public void SetButtonLabel(string yesButtonStr, string noButtonStr)
    {
        m_YesButtonLabel.text = yesButtonStr;
        m_NoButtonLabel.text = noButtonStr;
    }

    // ウィンドウのメッセージを設定
    public void SetMsgLabel(string title, string msg, string frameMsg, string msg2 = "")
    {
        m_TitleLabel.text = title;
        m_Msg.text = msg;
        m_FrameMsg.text = frameMsg;

        if (m_MsgUnder != null)
        {
            m_MsgUnder.text = msg2;
        }
    }

	public void SetUserRaidInfoLayout()
	{
		// Uses fixed positions: the message moves below, to y -60, and the frame moves to y 55.
		m_Msg.transform.localPosition = new Vector3( 0 , -60 , -1 );
		m_FrmaeSprite.transform.localPosition = new Vector3( 0 , 55 , 0 );
		// The frame text shares the frame's x and y but sits at z -1, against the frame's 0.
		m_FrameMsg.transform.localPosition = new Vector3( 0 , 55 , -1 );
		// A left pivot anchors the frame text at its left edge instead of its centre.
		m_FrameMsg.pivot = UIWidget.Pivot.Left;
	}
}
