/*
 * Provides a Yes/No window that also shows one item in an item bar, reporting the choice as a
 * bool. Create loads the prefab, stores the callback in a static field shared by every instance
 * and registers the object with AddDeleteUIObject. Clicks and the back key invoke the callback and
 * then destroy the window immediately. SetItemInfoForCollectBook fills the bar but leaves its
 * parameter and count labels blank.
 */
using UnityEngine;
using System;

public class YesNoWindowWithItemBar : UiPanelControl
{
	[SerializeField]
	private DispItemBarBase m_ItemBar;
    [SerializeField]
    private UILabel m_TitleLabel;
    [SerializeField]
    private UILabel m_YesButtonLabel;
    [SerializeField]
    private UILabel m_NoButtonLabel;
    [SerializeField]
    private UILabel m_Msg;
	[SerializeField]
	private UILabel m_FrameMsg;
    [SerializeField]
    private BoxCollider m_Col;
    /// <summary>
    /// Static, so each Create call replaces it for all instances.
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

	public static YesNoWindowWithItemBar Create(Action<Boolean> buttonAction)
	{
        YesNoWindowWithItemBar ret = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/Common/YesNoWindowWithItemBar").GetComponent<YesNoWindowWithItemBar>();
		m_ButtonAction = buttonAction;
		CommonApiBase.AddDeleteUIObject(ret.gameObject);
		return ret;
	}

    protected override void Awake()
    {
        base.Awake();
        System.Collections.Generic.List<GameObject> l = new System.Collections.Generic.List<GameObject>();
        l.Add(m_YesButtonLabel.transform.parent.gameObject);
        l.Add(m_NoButtonLabel.transform.parent.gameObject);

        UIFocusableComponent.CreateAndSetFocus(l.ToArray(), UIFocusableComponent.OperationMode.Cursor, gameObject);
    }

    public override void OnChildClick(GameObject component)
    {
        switch (component.name)
        {
            case "YesButton":
                // The callback runs first, then DestroyImmediate removes the window.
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
        // The back key reports false, the same as No.
        m_ButtonAction(false);
        ClickNoButton();
    }

    public void SetModal()
    {
        // The collider spans 1.5 times the UI root, and the z is set in world space as -600 scaled
        // by lossyScale.z.
        m_Col.size = new Vector3(GameSystemBase.UIRootWidth * 1.5f, GameSystemBase.UIRootHeight * 1.5f, 1.0f);
        Vector3 pos = this.gameObject.transform.position;
        pos.z = -600f * this.gameObject.transform.lossyScale.z;
        this.gameObject.transform.position = pos;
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
    public void SetButtonLabel(string yesButtonStr, string noButtonStr)
    {
        m_YesButtonLabel.text = yesButtonStr;
        m_NoButtonLabel.text = noButtonStr;
    }

    // ウィンドウのメッセージを設定
    public void SetMsgLabel(string title, string msg, string frameMsg)
    {
        m_TitleLabel.text = title;
        m_Msg.text = msg;
		m_FrameMsg.text = frameMsg;
    }

	// アイテム設定
	public void SetItemInfoForCollectBook(InventoryListResponsePacket.Bag item)
	{
        // The two labels are cleared after SetItemInfo, so they end up empty whatever it wrote
        // into them.
        m_ItemBar.SetItemInfo(item);
		m_ItemBar.ParamLabel.text = string.Empty;
        m_ItemBar.ItemCountLabel.text = string.Empty;
	}
}
