/*
 * Takes a snapshot of a panel's world position and clip range when Start runs. Each time the bar
 * page control fires its update callback, both values are put back, which undoes any scrolling
 * done since.
 */
using UnityEngine;

public class BarPageControlPanelRestter : MonoBehaviour
{
    /// <summary>
    /// リサイズするパネルのバーページコントロール
    /// </summary>
    [SerializeField]
    BarPageControl m_bar_page_control;

    /// <summary>
    /// リサイズするパネル
    /// </summary>
    [SerializeField]
    UIPanel m_panel;

    /// <summary>
    /// パネルの位置
    /// </summary>
    Vector3 m_panel_position;

    /// <summary>
    /// クリッピング範囲
    /// </summary>
    Vector4 m_clipping_range;

    /// <summary>
    /// クリッピングサイズ
    /// </summary>
    Vector2 m_clipping_size;

    /// <summary>
    /// The snapshot is taken only once, so every later page update returns the panel to the values
    /// it had at Start.
    /// </summary>
    void Start()
    {
        m_panel_position = new Vector3(m_panel.gameObject.transform.position.x, m_panel.gameObject.transform.position.y, m_panel.gameObject.transform.position.z);

        // The handler subscribed below ignores its page argument, so every page restores the same
        // snapshot.
        m_clipping_range = new Vector4(m_panel.clipRange.x, m_panel.clipRange.y, m_panel.clipRange.z, m_panel.clipRange.w);

        //コンテンツリスト再生成
        m_bar_page_control.UpdateFunc += (page) =>
        {
            //位置の再設定
            m_panel.gameObject.transform.position = new Vector3(m_panel_position.x, m_panel_position.y, m_panel_position.z);

            //クリッピング範囲再設定
            m_panel.clipRange = new Vector4(m_clipping_range.x, m_clipping_range.y, m_clipping_range.z, m_clipping_range.w);
        };
    }
}
