/*
 * Provides a Yes/No window with a checkbox; its callback receives the chosen button and the
 * checkbox state at the moment of the click. Create loads the prefab and stores the callback in a
 * static field shared by all instances. Awake registers Yes, No and the checkbox for cursor focus.
 * SetMsgLabel fills the texts, then moves the check sprite, its back sprite and its collider to
 * the left of the check label, using an estimate of the label's width.
 */
using UnityEngine;
using System;

public class YesNoWindowWithCheckBox : UiPanelControl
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
    private BoxCollider m_Col;
    [SerializeField]
    private UISprite m_BackSprite;
    [SerializeField]
    private UISprite m_TitleBack;
    [SerializeField]
    private UICheckbox m_CheckBox;
    [SerializeField]
    private UILabel m_CheckLabel;
    [SerializeField]
    private UISprite m_CheckBackSprite;
    [SerializeField]
    private BoxCollider m_CheckCol;
    /// <summary>
    /// The first argument is true for Yes; the second is the checkbox's isChecked. Because the
    /// field is static, the latest Create sets it for every instance.
    /// </summary>
    private static Action<Boolean, Boolean> m_ButtonAction;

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
    public BoxCollider Col
    {
        get { return m_Col; }
    }
    public UISprite BackSprite
    {
        get { return m_BackSprite; }
    }
    public UISprite TitleBack
    {
        get { return m_TitleBack; }
    }

    public static YesNoWindowWithCheckBox Create(Action<Boolean, Boolean> buttonAction)
    {
        YesNoWindowWithCheckBox control = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/Common/YesNoWindowWithCheckBox").GetComponent<YesNoWindowWithCheckBox>();
        m_ButtonAction = buttonAction;
        return control;
    }

    protected override void Awake()
    {
        base.Awake();
        System.Collections.Generic.List<GameObject> l = new System.Collections.Generic.List<GameObject>();
        l.Add(m_YesButtonLabel.transform.parent.gameObject);
        l.Add(m_NoButtonLabel.transform.parent.gameObject);
        l.Add(m_CheckBox.gameObject);

        UIFocusableComponent.CreateAndSetFocus(l.ToArray(), UIFocusableComponent.OperationMode.Cursor, gameObject);
    }

    public override void OnChildClick(GameObject component)
    {
        switch (component.name)
        {
            case "YesButton":
                // isChecked is read at click time, before the window is destroyed.
                m_ButtonAction(true, m_CheckBox.isChecked);
                ClickYesButton();
                break;
            case "NoButton":
                m_ButtonAction(false, m_CheckBox.isChecked);
                ClickNoButton();
                break;
        }
    }

    public override void OnBackKey()
    {
        // The back key counts as No but still passes the current checkbox state.
        m_ButtonAction(false, m_CheckBox.isChecked);
        ClickNoButton();
    }

    public void SetModal()
    {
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
    public void SetMsgLabel(string title, string msg, string checkmsg)
    {
        m_TitleLabel.text = title;
        m_Msg.text = msg;
        m_CheckLabel.text = checkmsg;

        // Estimates the text width as character count times the label's x scale. For example, 10
        // characters at scale 20 give 200.
        float line = (m_CheckLabel.text.Length * m_CheckLabel.transform.localScale.x);

        // When the estimate exceeds lineWidth, the text is treated as exactly lineWidth wide.
        if (m_CheckLabel.lineWidth < line)
        {
            Vector3 spos = m_CheckBox.checkSprite.transform.localPosition;
            // The box sits half the width plus one and a half x-scale units left of centre. For
            // example, lineWidth 150 with scale 20 gives -(75 + 20 + 10) = -105.
            spos.x = -((m_CheckLabel.lineWidth / 2) +
                 m_CheckLabel.transform.localScale.x + m_CheckLabel.transform.localScale.x / 2);

            m_CheckBox.checkSprite.transform.localPosition = spos;
            m_CheckBackSprite.transform.localPosition = spos;
            m_CheckBox.gameObject.GetComponent<Collider>().bounds.center.Set(spos.x, spos.y, spos.z);
            // The collider follows the new x, at y 0 and z -1, so clicks land on the moved box.
            m_CheckCol.center = new Vector3(spos.x, 0, -1.0f);
        }
        else
        {
            Vector3 spos = m_CheckBox.checkSprite.transform.localPosition;
            // With the estimate of 200 from above and a lineWidth of 300, this gives -(100 + 20 +
            // 10) = -130.
            spos.x = -((line / 2) +
                 m_CheckLabel.transform.localScale.x + m_CheckLabel.transform.localScale.x / 2);
            m_CheckBox.checkSprite.transform.localPosition = spos;
            m_CheckBackSprite.transform.localPosition = spos;
            m_CheckCol.center = new Vector3(spos.x, 0, -1.0f);
        }
    }
}
