/*
 * Shows an item description in a clipped panel that can be dragged and scrolled. Awake saves the
 * panel's starting clip range, and ScrollReset returns the panel, the scroll bar and the drag
 * motion to that start. Some text setters call ScrollReset after changing the text and some do
 * not.
 */
using System.Collections.Generic;
using UnityEngine;

//ドラッグ対応のスクロールバーをさらにdragpanel化
public class ItemDescPanel : MonoBehaviour
{
    [SerializeField]
    private UILabel m_DescLabel;
    [SerializeField]
    private UIScrollBar m_ScrollBar;
    [SerializeField]
    private UIPanel m_Panel;
    [SerializeField]
    private UIDraggablePanel m_DragPanel;
    private Vector4 m_PanelCenterPos;

    //ドラッグ当たり判定
    public GameObject ColObj
    {
        get
        {
            // Looks up the DragCol child on every access.
            return transform.Find("DragCol").gameObject;
        }
    }

    protected virtual void Awake()
    {
        // Saves the starting clip range, which ScrollReset restores.
        m_PanelCenterPos = m_Panel.clipRange;
    }

    //アイテム説明文
    public UILabel Desc
    {
        get { return this.m_DescLabel; }
        set
        {
            this.m_DescLabel = value;
            ScrollReset();
        }
    }

    public string DescText
    {
        get { return this.m_DescLabel.text; }
        set
        {
            // Unlike SetDescText and SetTextNonScroll, this setter also scrolls back to the top.
            this.m_DescLabel.text = value;
            ScrollReset();
        }
    }

    public void SetDescText(string value)
    {
        this.m_DescLabel.text = value;
    }

    public void SetTextNonScroll(string desc)
    {
        m_DescLabel.text = desc;
    }

    // スクロールバーリセット。
    public void ScrollReset()
    {
        if (m_ScrollBar != null)
        {
            m_ScrollBar.scrollValue = 0;
        }

        if (m_Panel != null)
        {
            m_Panel.clipRange = m_PanelCenterPos;

            // Only x and y are zeroed, and z is kept; m_DragPanel is used only when m_Panel is
            // set, so it must be assigned whenever the panel is.
            var wk = m_Panel.transform.localPosition;
            wk.x = 0;
            wk.y = 0;
            m_Panel.transform.localPosition = wk;

            // Stops any spring motion still running, so the panel stays at the reset position.
            m_DragPanel.DisableSpring();
        }
    }

    public List<GameObject> GetFocusObjList()
    {
        var focus_obj_list = new List<GameObject>();
        focus_obj_list.Add(transform.Find("DragCol").gameObject);
        return focus_obj_list;
    }
}
