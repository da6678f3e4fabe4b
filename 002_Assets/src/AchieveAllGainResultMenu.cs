/*
 * Shows a result popup with a title, a message, scrollable text and one OK button. Create loads
 * the panel from a UI prefab, fills its labels and stores a callback. Awake sets the OK label and
 * puts cursor focus on the OK button. Pressing OK and the back key both go through ClickOKButton,
 * which runs the callback and then destroys the popup.
 */
using UnityEngine;
using System;

public class AchieveAllGainResultMenu : UiPanelControl {
    [SerializeField]
    UILabel m_TitleLabel;
    [SerializeField]
    UILabel m_MsgLabel;
    [SerializeField]
    ItemDescPanel m_ScrollLabelPanel;
    [SerializeField]
    UILabel m_OKButtonLabel;

    public string TitleText { get { return m_TitleLabel.text; } set { m_TitleLabel.text = value; } }
    public string MsgText { get { return m_MsgLabel.text; } set { m_MsgLabel.text = value; } }
    public string ItemDescPanelText { get { return m_ScrollLabelPanel.DescText; } set { m_ScrollLabelPanel.DescText = value; } }
    public string OKLabelText { get { return m_OKButtonLabel.text; } set { m_OKButtonLabel.text = value; } }
    public Action DestroyAction { get; set; }

    /// <summary>
    /// Sets the scroll text through the panel field directly, which has the same effect as
    /// assigning ItemDescPanelText. dst is called later without a null check, so callers must pass
    /// a non-null action.
    /// </summary>
    public static AchieveAllGainResultMenu Create(Action dst, string title, string scrollLabel, string msg) {

         GameObject obj = CommonApi.CreateUi(GameConstants.UI_ROOT_PATH, "ui/Achievement/AchieveAllGainResultMenu");
         AchieveAllGainResultMenu ret = obj.GetComponent<AchieveAllGainResultMenu>();
 
         ret.TitleText = title;
         ret.m_ScrollLabelPanel.DescText = scrollLabel;
         ret.MsgText = msg;
         ret.DestroyAction = dst;
 
         return ret;
     }

    protected override void Awake() {
        base.Awake();

        // OKボタン文言設定.
        m_OKButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_11);

        SetFocus();
    }

    public override void OnChildClick(GameObject component) {
        switch (component.name) {
            case "OKButton":
                ClickOKButton();
                break;
        }
    }

    public override void OnBackKey() {
        ClickOKButton();
    }

    /// <summary>
    /// The callback runs before the popup is destroyed, so it can still read this panel's labels.
    /// </summary>
    private void ClickOKButton() {
        DestroyAction();
        Destroy(this.gameObject);
    }

    /// <summary>
    /// The label's parent object is the button itself, so that parent is the only focusable target.
    /// </summary>
    private void SetFocus() {
        UIFocusableComponent.CreateAndSetFocus(new GameObject[] { m_OKButtonLabel.transform.parent.gameObject }, UIFocusableComponent.OperationMode.Cursor, this.gameObject);
    }
}
