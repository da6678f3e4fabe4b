/*
 * Shows a list of metadata objects as instantiated bar objects, one page at a time, and tracks
 * which entries are selected. Setting meta_datas copies the list, clears the selection, recomputes
 * the page count on the optional page control and rebuilds the bars for the current page through
 * RecreateBar. m_is_selected_flags runs parallel to m_meta_datas, so a selection made through
 * OnBarClick outlives page changes and is restored when RecreateBar rebuilds the bars or UpdateBar
 * rebinds them. Page changes arrive through the handler registered in Start. OnBarDestroy removes
 * one entry and shifts the remaining bars so the page stays filled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// scrollviewで利用するリスト及び、ページを扱いを管理するクラス
/// 
/// メタデータをset指定でListに詰めていき、ページ毎のBar数に分割して、Barを作り上げる。
/// それと同時に半完了や、Barクリックの処理を実装する。
/// </summary>
public class BarListManager : MonoBehaviour
{
    [SerializeField]
    private float m_width_interval;
    [SerializeField]
    private float m_height_interval;
    [SerializeField]
    private BarBase m_bar_prefab;
    [SerializeField]
    private BarPageControl m_bar_page_control;
    /// <summary>
    /// Bars per page; zero or less means every entry gets a bar and the page count is set to one.
    /// </summary>
    [SerializeField]
    private int m_max_bar_count;
    [SerializeField]
    private UIScrollBar m_scroll_bar;

    /// <summary>
    /// 1 means single selection, where each click replaces the selection; any other value lets bars
    /// be toggled up to this many, a negative value sets no cap, and 0 lets nothing be newly
    /// selected.
    /// </summary>
    [SerializeField]
    private int m_max_select_count = 1;

    /// <summary>
    /// One flag per entry of m_meta_datas, indexed by meta-data position rather than bar position;
    /// replaced whenever meta_datas is set.
    /// </summary>
    private bool[] m_is_selected_flags;

    // 一個だけ変数を用意したいため
    private IBarCommand m_bar_command;
    private Action m_list_change_event;
    // 中身はMetaDataのリスト
    private List<object> m_meta_datas = new List<object>();
    private Grid m_grid = new Grid();
    private List<BarBase> m_bar_list = new List<BarBase>();
    private UIFocusableComponent m_forcus_component;

    public int max_bar_count
    {
        get
        {
            return m_max_bar_count;
        }
    }

    protected bool[] is_selected_flags
    {
        get
        {
            return m_is_selected_flags;
        }
    }

    public List<BarBase> bar_list
    {
        set
        {
            m_bar_list = value;
        }
        get
        {
            return m_bar_list;
        }
    }

    public void SetForcusComponent(UIFocusableComponent forcus)
    {
        m_forcus_component = forcus;
    }

    /// <summary>
    /// The getter hands out a copy, so changing the returned array does not touch the stored list.
    /// </summary>
    public virtual object[] meta_datas
    {
        protected get
        {
            return m_meta_datas.ToArray();
        }
        set
        {
            m_meta_datas.Clear();
            m_meta_datas.AddRange(value);

            // A fresh array, so every earlier selection is dropped when the list is replaced.
            m_is_selected_flags = new bool[value.Length];

            //ページコントロ-ラーの有無で処理を分ける
            if (m_bar_page_control != null)
            {
                // バーが全くない場合があるが、その場合に1ページ増えるのを防がなければいかけない
                if (m_meta_datas.Count > 0 && m_max_bar_count > 0)
                {
                    // Ceiling division: 25 entries at 10 per page give 2 + 1 = 3 pages, while 20
                    // entries give exactly 2.
                    m_bar_page_control.MaxPage = m_meta_datas.Count / m_max_bar_count + ((m_meta_datas.Count % m_max_bar_count == 0) ? 0 : 1);
                }
                else
                {
                    m_bar_page_control.MaxPage = 1;
                }
                
                //RecreateBarころあいで、1ページ目に持っていくため、nowpageが及ばなそうなのも退避しておきます。
                bool check_now_p = false;
                // When the new list is shorter than the page being shown, jump to the last page,
                // e.g. from page 4 to page 2 when only 2 pages remain.
                if (m_bar_page_control.NowPage > m_bar_page_control.MaxPage)
                {
                    check_now_p = true;
                    m_bar_page_control.NowPage = m_bar_page_control.MaxPage;
                }

                //m_page_inputを参照して最初に生成するページを作る
                RecreateBar(m_bar_page_control.NowPageAsIdx * m_max_bar_count);

                // Only after such a clamp are the scrollbars refreshed and the focus or scroll
                // moved to the last bar.
                if (check_now_p)
                {
                    // NowPage == MaxPageのときに、リストシーンからダンジョン等へ行った際、
                    // 再度リストシーンへ戻ったときに、スクロールバーがなくなっていることを修正。
                    var drag_panel = NGUITools.FindInParents<UIDraggablePanel>(this.gameObject);
                    if (drag_panel != null)
                        drag_panel.UpdateScrollbars(true);

                    SelectBottomBar();
                }
            }
            else
            {
                //指定したページより前の配列をはじいて、m_max_bar_count分をつくる
                RecreateBar(0);
            }
        }
    }

    //Barをセットする。
    public BarBase bar_prefab
    {
        set
        {
            m_bar_prefab = value;
        }
    }

    //Barがクリックしたさいの処理を入れる。
    public IBarCommand bar_command
    {
        set
        {
            m_bar_command = value;
        }
        get
        {
            return m_bar_command;
        }
    }

    public Action list_chagne_event
    {
        protected get
        {
            return m_list_change_event;
        }
        set
        {
            m_list_change_event = value;
        }
    }

    /// <summary>
    /// Replaces any earlier command with one that calls dst on each click.
    /// </summary>
    public void SetBarClickAction(Action<BarBase> dst)
    {
        var action = new ActionBarCommand();
        action.action = dst;
        m_bar_command = action;
    }

    /// <summary>
    /// Goes through OnBarClick, so the first bar's selection change and the command both apply
    /// before focus moves to it.
    /// </summary>
    public void FirstBarClick()
    {
        if(m_bar_list.Count <= 0)
            return;

        //クリック
        OnBarClick(m_bar_list[0]);

        // 使っていないところは、m_forcus_componentに設定されていない
        if (m_forcus_component == null)
            return;

        m_forcus_component.SelectObject(m_bar_list[0].gameObject, true);
    }

    /// <summary>
    /// With no focus component, scrollValue 1 moves the scroll bar to its far end instead, so
    /// m_scroll_bar must then be set.
    /// </summary>
    public void SelectBottomBar()
    {
        if(m_bar_list.Count <= 0)
            return;

        if (m_forcus_component != null)
        {
            m_forcus_component.SelectObject(m_bar_list[m_bar_list.Count - 1].gameObject, true);
        }
        else
        {
            m_scroll_bar.scrollValue = 1;
        }
    }

    /// <summary>
    /// Counts selected entries across the whole list, not just the current page.
    /// </summary>
    public int selected_count
    {
        get
        {
            int count = 0;
            foreach (bool flag in m_is_selected_flags)
            {
                if (flag)
                {
                    count++;
                }
            }

            return count;
        }
    }

    /// <summary>
    /// Maps a meta-data index to the bar showing it on the current page; with 10 per page on page
    /// index 2, start is 20 and end 29, so index 23 clicks bar 3. Indexes outside the current page
    /// are ignored.
    /// </summary>
    public void BarClick(int meta_data_index)
    {
        int start = 0;
        int end = m_meta_datas.Count;
        // Without a positive per-page count, start stays 0 and end stays at Count, so only the bar
        // count check below bounds the index.
        if (1 <= m_max_bar_count)
        {
            if (m_bar_page_control != null)
            {
                start = m_bar_page_control.NowPageAsIdx * m_max_bar_count;
            }
            end = start + m_max_bar_count - 1;
        }
        if (start > meta_data_index || end < meta_data_index)
        {
            // 一時的にこちらには処理を行わないように
            return;
        }

        int bar_index = meta_data_index - start;

        if (m_bar_list.Count <= bar_index)
        {
            return;
        }
        
        OnBarClick(m_bar_list[bar_index]);
    }

    public void ScrollReset()
    {
        if (m_scroll_bar != null)
        {
            m_scroll_bar.scrollValue = 0;
        }
    }

    public void OnBarClick(BarBase bar)
    {
        if (bar == null)
        {
            return;
        }

        // クリックされたバーのBar上のindexを取得する。
        int click_index = m_bar_list.FindIndex(
            delegate(BarBase list_bar)
            {
                return list_bar == bar;
            }
        );

        // click_index is the bar's position, or -1 if the bar is not in the list; adding the page
        // offset turns it into a meta-data index that matches m_is_selected_flags.
        if (0 <= click_index && m_bar_page_control != null)
        {
            click_index += m_bar_page_control.NowPageAsIdx * m_max_bar_count;
        }

        // Single selection: only the clicked bar and its flag become true, and every other flag is
        // cleared, including those of entries on other pages.
        if (m_max_select_count == 1)
        {
            // m_bar_listを参照して、Falseを入れる
            foreach (var list_bar in m_bar_list)
            {
                list_bar.IsSelected = (list_bar == bar);
            }

            for(int i = m_is_selected_flags.Length - 1; i >= 0; --i)
            {
                m_is_selected_flags[i] = (click_index == i);
            }
        }
        else
        {
            // IsSelectedにfalse上限に達している場合は、何も行わない
            // IsSelectedを変更したいバーのIsSelectedがfalse、
            //　現在のIsSelectedの数が上限に達していたら何もしない
            if (!bar.IsSelected && 0 <= m_max_select_count && m_max_select_count <= selected_count)
            {
                // A bar that is not selected cannot be turned on once selected_count has reached
                // the cap; deselecting always goes through.
                return;
            }

            // falseをセットするときは常に、trueの上限以下だから、セットできる
            // trueな場合は、最大数以下でないといけない
            // よってNotはOKだが、逆はNG
            bar.IsSelected = !bar.IsSelected;

            // IsSelectedを変更するから、その値をマネージしておく
            if (click_index < m_is_selected_flags.Length)
            {
                m_is_selected_flags[click_index] = bar.IsSelected;
            }
        }

        // 何かしらの処理をExecute
        if (m_bar_command != null)
        {
            // The command runs after the selection has been updated, so it sees the bar's new
            // IsSelected.
            m_bar_command.Execute(bar);
        }
    }

    /// <summary>
    /// Removes the entry shown by bar and keeps the page full: each later bar takes its successor's
    /// metadata, and the last bar takes the entry that follows the page in m_meta_datas, or is
    /// destroyed when none follows. Example: bars show entries 10–19 of 25 and bar 2 goes; bars 2–8
    /// take entries 13–19, bar 9 takes entry 20, then entry 12 is removed. Entries are matched by
    /// reference equality.
    /// </summary>
    public void OnBarDestroy(BarBase bar)
    {
        int bar_list_index = m_bar_list.FindIndex(
            delegate(BarBase list_bar)
            {
                return list_bar == bar;
            }
         );

        int meta_list_index = m_meta_datas.FindIndex(
            delegate(object meta_data)
            {
                return meta_data == bar.MetaData;
            }
         );

        int bar_list_last_index = m_bar_list.Count - 1;

        object last_bar_meta_data = m_bar_list[bar_list_last_index].MetaData;
        int meta_list_last_index = m_meta_datas.FindIndex(
            delegate(object meta_data)
            {
                return meta_data == last_bar_meta_data;
            }
         );

        // metadataにもkeyにもないものを削除することはしない

        //bar_listのmetadataを変更
        for (int i = bar_list_index; i < bar_list_last_index; i++)
        {
            // 消えるBarにmeta_dataの最後をいれる。
            m_bar_list[i].MetaData = m_bar_list[i + 1].MetaData;
        }

        if (0 <= bar_list_last_index)
        {
            if (meta_list_last_index + 1 < m_meta_datas.Count)
            {
                // 最後のBarをmeta_dataの続きのもので、再構築
                m_bar_list[bar_list_last_index].MetaData
                    = m_meta_datas[meta_list_last_index + 1];
            }
            else
            {
                // bar_listの末尾を削除
                UnityEngine.GameObject.Destroy(m_bar_list[bar_list_last_index].gameObject);
                m_bar_list.RemoveAt(bar_list_last_index);
            }
        }

        // The flag at the same index goes too, so the flags stay aligned with the entries.
        if (0 <= meta_list_index)
        {
            // 削除したもの削除
            m_meta_datas.RemoveAt(meta_list_index);
            m_is_selected_flags = m_is_selected_flags.Where((flag, i) => i != meta_list_index).ToArray();
        }
    }

    public GameObject[] GetFocusObjects()
    {
        return  m_bar_list.ConvertAll(item => item.gameObject).ToArray();
    }

    /// <summary>
    /// Rebinds the existing bars to the current page's entries and flags without creating or
    /// destroying any, stopping at whichever runs out first, bars or entries.
    /// </summary>
    public void UpdateBar()
    {
        //表示ページに応じて、Barのメタデータを変更
        //Barを生成していない場所へのメタデータを削除

        // m_max_bar_count : _page_control.NowPageAsIdx
        int action_num = m_max_bar_count;
        if (action_num <= 0)
        {
            action_num = m_meta_datas.Count;
        }

        int page = 0;
        if (m_bar_page_control != null)
        {
            page = m_bar_page_control.NowPageAsIdx;
        }

        int start = page * m_max_bar_count;

        for (int i = 0; i < action_num; ++i)
        {
            int index = start + i;
            if (index >= m_meta_datas.Count)
            {
                break;
            }
            // ここでメタデータリストから優先的にだしていくけれど、
            // バーの数でまわしている
            if (i >= m_bar_list.Count)
            {
                break;
            }
            m_bar_list[i].MetaData = m_meta_datas[index];
            m_bar_list[i].IsSelected = m_is_selected_flags[index];
        }
    }

    public BarBase GetFirstBar()
    {
        return (1 <= m_bar_list.Count ? m_bar_list[0] : null);
    }

    /// <summary>
    /// UpdateBar afterwards so the visible bars drop their highlight.
    /// </summary>
    public void ResetSelectedFlags()
    {
        for (int i = m_is_selected_flags.Length - 1; i >= 0; --i)
        {
            m_is_selected_flags[i] = false;
        }

        UpdateBar();
    }

    /// <summary>
    /// Copies the serialized spacing into the grid that RecreateBar later asks to lay the bars out.
    /// </summary>
    protected virtual void Awake()
    {
        m_grid.transform = transform;
        m_grid.width_interval = m_width_interval;
        m_grid.height_iinterval = m_height_interval;
    }

    private void Start()
    {
        if (m_bar_page_control != null)
        {
            // delegateで、NowPageが変更されたときの処理で、
            // スクロールバーの動きを決める。
            m_bar_page_control.UpdateFunc += (int page) =>
            {
                // Page changes are ignored when there is no positive per-page count.
                if (0 < m_max_bar_count)
                {
                    // page-1: switchの比較がしょうと箸が違うが、BarListManager側で整形してる
                    int start = (page - 1) * m_max_bar_count;
                    // page counts from 1 here, so page 3 rebuilds from entry 2 × m_max_bar_count;
                    // the scroll then returns to the top and the list change listener is called.
                    RecreateBar(start);
                    if (m_scroll_bar != null)
                    {
                        m_scroll_bar.scrollValue = 0;
                    }

                    if (m_list_change_event != null)
                    {
                        m_list_change_event();
                    }
                }
            };
        }
    }

    /// <summary>
    /// Destroys every current bar and builds up to m_max_bar_count new ones from start_index, or
    /// all remaining entries when that count is zero or less. Each new bar is parented here, scaled
    /// to 1 and given its entry and saved selection. DestroyImmediate removes the old bars at once
    /// rather than at the end of the frame, before the grid repositions its children.
    /// </summary>
    protected virtual void RecreateBar(int start_index)
    {
        //生存しているBarをそぎ落とす。
        foreach (BarBase bar in m_bar_list)
        {
            UnityEngine.GameObject.DestroyImmediate(bar.gameObject);
        }

        m_bar_list.Clear();

        int action_num = m_max_bar_count;
        if (action_num <= 0)
        {
            action_num = m_meta_datas.Count;
        }

        //meta_dataの数だけループ
        for (int i = 0; i < action_num; ++i)
        {
            int index = start_index + i;
            // 配置されているものの下に、配置"済み"のものがあってはいけない
            if (index >= m_meta_datas.Count)
            {
                break;
            }

            //生成が成功したらスクロールに引っ付けて、Barのリストに登録
            BarBase created_bar = UnityEngine.GameObject.Instantiate(m_bar_prefab);
            created_bar.transform.parent = transform;
            created_bar.parentScroll = gameObject;
            created_bar.transform.localScale = new Vector3(1, 1, 1);

            // Prefabに予め、クリックすればScroll上でBarが選ばれて、青くなるようにしておくことで
            // メタデータを後からいれているのと、下記の処理はエラーが出る。

            created_bar.MetaData = m_meta_datas[index];
            // The flag is read by meta-data index, so a selection made earlier on this page comes
            // back when the page is shown again.
            created_bar.IsSelected = m_is_selected_flags[index];

            m_bar_list.Add(created_bar);
        }

        //このクラスが持つ
        m_grid.ResetPosition();
    }
}
