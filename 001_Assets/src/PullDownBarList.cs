/*
 * Adds filter selection to a bar list. The full data set is kept in m_all_datas, and the bars
 * shown are the items that match the filter condition picked from the pull-down. PullDownInit
 * registers the labels and a selection callback that filters the data and passes the result to the
 * base list. Assigning meta_datas stores the full data and then asks the pull-down to refresh.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// プルダウン機能実装、既存のBarListManagerに機能を追加したものを呼び出し。
/// </summary>
public class PullDownBarList : BarListManager {
    [SerializeField]
    private PullDownListButton m_pull_down;

    private object[] m_all_datas;

    protected object[] all_datas { get { return m_all_datas; } set { m_all_datas = value; } }

    public override object[] meta_datas
    {
        set
        {
            m_all_datas = value;

            // ここでもmeta_datasを入れますが、pull_downからも入るため、
            // UIInitからも入ります。

            if (m_pull_down != null)
            {
                // The base list is filled by the selection callback from PullDownInit, not here;
                // without a pull-down, the unfiltered array goes straight to the base list.
                m_pull_down.ExecuteCallBack();
            }
            else
            {
                base.meta_datas = value;
            }
        }

    }

    /// <summary>
    /// プルダウンリストにどのバーを表示するか更新する
    /// </summary>
    public void ExecuteCallBack()
    {
        if (m_pull_down != null && all_datas != null)
        {
            m_pull_down.ExecuteCallBack();
        }
    }

    public void PullDownInit(ScrollBarPagePanel.FilterInfo[] filters)
    {
        var labelTexts = new List<string>();

        // Labels keep the order of the filters array.
        foreach(ScrollBarPagePanel.FilterInfo filter in filters)
        {
            labelTexts.Add(filter.labelText);
        }
        m_pull_down.Init(
            labelTexts,
            (string selection) =>
            {
                Predicate<System.Object> condition = null;
                // With duplicate labels the first match wins; a selection with no match, or a
                // filter without a condition, leaves the shown list as it was and fires no event.
                int index = Array.FindIndex(filters,
                    (ScrollBarPagePanel.FilterInfo filter) =>
                    {
                        return filter.labelText == selection;
                    }
                );

                if (0 <= index)
                {
                    condition = filters[index].condition;
                }

                if (condition != null) 
                {
                    // m_all_datas must already hold data at this point, because Array.FindAll
                    // throws on a null array.
                    var meta_data = Array.FindAll(m_all_datas, (System.Object item) => { return condition(item); });
                    base.meta_datas = meta_data;
                    if (list_chagne_event != null)
                    {
                        list_chagne_event();
                    }
                }
            }
        );
    }
}
