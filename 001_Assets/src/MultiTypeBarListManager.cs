using System;
using UnityEngine;

/// <summary>
/// バーごとにプレハブとクリック時のコマンドが違うリストを管理するクラス
///
/// BarInfo の配列をセットすると、その順にバーを作って並べる。
/// バーがクリックされたらそのバーを選択状態にし、そのバーの BarInfo のコマンドを実行する。
/// </summary>
public class MultiTypeBarListManager : MonoBehaviour
{
    /// <summary>
    /// 1本のバーの情報
    /// </summary>
    public class BarInfo
    {
        /// <summary>バーのプレハブ（BarBase を持つ GameObject）</summary>
        public UnityEngine.Object bar_prefab;
        /// <summary>バーに渡すメタデータ</summary>
        public object meta_data;
        /// <summary>クリック時に実行するコマンド</summary>
        public IBarCommand command;
    }

    [SerializeField]
    private float m_width_interval;
    [SerializeField]
    private float m_height_interval;

    private BarInfo[] m_bar_infos = new BarInfo[] { };
    private BarBase[] m_bar_list = new BarBase[] { };
    private Action m_list_change_event;
    private Grid m_grid = new Grid();

    public BarInfo[] bar_infos
    {
        get
        {
            return m_bar_infos;
        }
        set
        {
            m_bar_infos = value ?? new BarInfo[] { };
            RecreateBar();

            if (m_list_change_event != null)
            {
                m_list_change_event();
            }
        }
    }

    public BarBase[] bar_list
    {
        get
        {
            return m_bar_list;
        }
    }

    public Action list_chagne_event
    {
        set
        {
            m_list_change_event = value;
        }
    }

    public void FirstBarClick()
    {
        if (m_bar_list.Length <= 0)
        {
            return;
        }

        OnBarClick(m_bar_list[0]);
    }

    public void OnBarClick(BarBase bar)
    {
        int click_index = Array.IndexOf(m_bar_list, bar);
        if (click_index < 0)
        {
            return;
        }

        foreach (var list_bar in m_bar_list)
        {
            list_bar.IsSelected = (list_bar == bar);
        }

        IBarCommand command = m_bar_infos[click_index].command;
        if (command != null)
        {
            command.Execute(bar);
        }
    }

    public GameObject[] GetFocusObjects()
    {
        return Array.ConvertAll(m_bar_list, item => item.gameObject);
    }

    protected virtual void Awake()
    {
        m_grid.transform = transform;
        m_grid.width_interval = m_width_interval;
        m_grid.height_iinterval = m_height_interval;
    }

    private void RecreateBar()
    {
        foreach (BarBase bar in m_bar_list)
        {
            if (bar != null)
            {
                UnityEngine.Object.DestroyImmediate(bar.gameObject);
            }
        }

        m_bar_list = new BarBase[m_bar_infos.Length];
        for (int i = 0; i < m_bar_infos.Length; ++i)
        {
            GameObject bar_object = (GameObject)UnityEngine.Object.Instantiate(m_bar_infos[i].bar_prefab);
            BarBase created_bar = bar_object.GetComponent<BarBase>();
            created_bar.transform.parent = transform;
            created_bar.parentScroll = gameObject;
            created_bar.transform.localScale = new Vector3(1, 1, 1);
            created_bar.MetaData = m_bar_infos[i].meta_data;
            created_bar.IsSelected = false;

            m_bar_list[i] = created_bar;
        }

        m_grid.ResetPosition();
    }
}
