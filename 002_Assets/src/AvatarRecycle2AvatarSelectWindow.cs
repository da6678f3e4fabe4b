/*
 * Wraps the avatar selection list panel: setters for its labels, a list box filled from bar
 * metadata, click callbacks keyed by name, and a cursor focus order. InitListBox hooks the list's
 * change event so an empty list gets a placeholder bar, whose object is kept in m_not_exit_bar.
 * GetTopBarData compares against that object so the placeholder is never reported as data.
 * Callbacks must be registered through AddButtonClickCallBack before the matching child is
 * clicked, because OnChildClick dispatches by the clicked object's name.
 */
using System.Collections.Generic;
using UnityEngine;

public class AvatarRecycle2AvatarSelectWindow : UiPanelControl
{
    [SerializeField] private ScrollBarPagePanel m_list_box;
    [SerializeField] private UILabel m_title_label;
    [SerializeField] private UILabel m_category_label;
    [SerializeField] private UILabel m_select_button_label;
    [SerializeField] private UILabel m_back_button_label;

    [SerializeField] private GameObject m_filter_button;
    [SerializeField] private GameObject m_left_button;
    [SerializeField] private GameObject m_right_button;

    /// <summary>
    /// Keyed by child GameObject name; the first callback registered for a name is kept and later
    /// ones for the same name are ignored.
    /// </summary>
    private CompactDictionary<string, System.Action> m_button_click_call_back;
    /// <summary>
    /// Placeholder bar created when the list is empty; null until then, and cleared again once
    /// GetTopBarData finds a different first bar.
    /// </summary>
    private GameObject m_not_exit_bar;

    #region Property
    public string title_label_text
    {
        set
        {
            m_title_label.text = value;
        }
    }

    public string category_button_label_text
    {
        set
        {
            m_category_label.text = value;
        }
    }

    public string select_button_label_text
    {
        set
        {
            m_select_button_label.text = value;
        }
    }

    public string back_button_label_text
    {
        set
        {
            m_back_button_label.text = value;
        }
    }

    public bool select_button_active_flag
    {
        // Reports whether the select button, found as the parent of its label, currently has its
        // BoxCollider enabled.
        get
        {
            return m_select_button_label.transform.parent.gameObject.GetComponent<BoxCollider>().enabled;
        }

        set
        {
            Vector3 position = m_select_button_label.transform.parent.localPosition;

            // An enabled button sits at z = -2 and a disabled one at z = 4, so setting false both
            // moves the button back and stops its collider from taking clicks.
            float depth = -2.0f;
            if (value == false)
            {
                depth = 4.0f;
            }
            m_select_button_label.transform.parent.localPosition = new Vector3(position.x, position.y, depth);
            m_select_button_label.transform.parent.gameObject.GetComponent<BoxCollider>().enabled = value;
        }
    }
    #endregion

    protected override void Awake()
    {
        base.Awake();
        m_button_click_call_back = new CompactDictionary<string, System.Action>();
        m_list_box.GetScrollBarPanel().InvertSelctionFlag = false;
    }

    public void InitListBox(ScrollBarPagePanel.FilterInfo[] filters, AvatarRecycle2AvatarBar.BarMetaData[] meta_datas, System.Action list_change_event)
    {
        m_list_box.Init<AvatarRecycle2AvatarBar.BarMetaData>(filters, meta_datas);
        // Each call adds another handler with +=, and handlers from earlier calls stay attached.
        m_list_box.listChangeEvent += () =>
        {
            // No bars under the root means the filtered list is empty, so one placeholder bar is
            // created from the prefab path and its object is saved so GetTopBarData can tell it
            // apart from data bars.
            if (m_list_box.GetScrollBarPanel().BarRoot.transform.childCount == 0)
            {
                m_list_box.GetScrollBarPanel().CreateAndSetBar<AvatarRecycle2NotExitBar>(null, new System.Action<List<AvatarRecycle2NotExitBar>>((list) =>
                {
                    m_not_exit_bar = list[0].gameObject;
                }), 1, "ui/AvatarRecycle2/AvatarRecycle2NotExitBar", this);
            }
            // The caller's event runs on every change, whether or not a placeholder was requested.
            list_change_event();
        };
    }

    public void AddButtonClickCallBack(string button_name, System.Action call_back)
    {
        if (m_button_click_call_back.ContainsKey(button_name)) { return; }
        m_button_click_call_back.Add(button_name, call_back);
    }

    public override void OnChildClick(GameObject component)
    {
        // Clicks on children whose name has no registered callback do nothing.
        if (m_button_click_call_back.ContainsKey(component.name))
        {
            m_button_click_call_back[component.name]();
        }
    }

    /// <summary>
    /// List order is the cursor order: filter button, every bar, page left and right, the select
    /// button only while its collider is enabled, then back.
    /// </summary>
    public GameObject[] GetForcusObjectList()
    {
        List<GameObject> forcus_objects = new List<GameObject>();
        forcus_objects.Add(m_filter_button.gameObject);
        forcus_objects.AddRange(m_list_box.GetScrollBarPanel().GetAllBarArray());
        forcus_objects.Add(m_left_button);
        forcus_objects.Add(m_right_button);
        if (select_button_active_flag)
        {
            forcus_objects.Add(m_select_button_label.transform.parent.gameObject);
        }
        forcus_objects.Add(m_back_button_label.transform.parent.gameObject);
        return forcus_objects.ToArray();
    }

    public AvatarRecycle2AvatarBar.BarMetaData GetSelectBarData()
    {
        return m_list_box.GetSelectedBarData<AvatarRecycle2AvatarBar.BarMetaData>();
    }

    public void AddBar(AvatarRecycle2AvatarBar.BarMetaData meta_data)
    {
        // Wraps the one entry with a null first argument and appends it to the list's data.
        UiListlItemParam[] params_array = { new UiListlItemParam ( null, meta_data ) };
        m_list_box.AddDataSet(params_array);
    }

    public void DestroyBar(AvatarRecycle2AvatarBar.BarMetaData meta_data)
    {
        // Removal rebuilds the list: all data is read, the list is cleared, and every entry except
        // those equal to meta_data is re-added in its original order. For example, entries A, B, C
        // with B removed give A, C.
        AvatarRecycle2AvatarBar.BarMetaData[] meta_data_list = m_list_box.GetAllData<AvatarRecycle2AvatarBar.BarMetaData>();
        m_list_box.ResetAll();
        List<UiListlItemParam> list = new List<UiListlItemParam>();
        for (int i = 0; i < meta_data_list.Length; ++i)
        {
            // Compared with ==, so if the same entry appears more than once, every copy is
            // dropped.
            if (meta_data_list[i] == meta_data) { continue; }
            list.Add(new UiListlItemParam ( null, meta_data_list[i] ));
        }
        m_list_box.AddDataSet(list.ToArray());
    }

    public AvatarRecycle2AvatarBar.BarMetaData GetTopBarData()
    {
        GameObject[] bar_array = m_list_box.GetScrollBarPanel().GetAllBarArray();
        // No bars, or a placeholder in first place, means there is no real top entry.
        if (bar_array == null) { return null; }
        if (bar_array.Length == 0) { return null; }
        if (bar_array[0] == m_not_exit_bar) { return null; }
        // A real bar is first, so the placeholder reference is dropped.
        m_not_exit_bar = null;

        // Data is read separately from the bars, and index 0 of the data array is returned as the
        // top entry.
        AvatarRecycle2AvatarBar.BarMetaData[] data_array = m_list_box.GetScrollBarPanel().GetAllBarDataArray<AvatarRecycle2AvatarBar.BarMetaData>();
        if (data_array == null) { return null; }
        if (data_array.Length == 0) { return null; }
        return data_array[0];
    }
}
