/*
 * Ties a draggable clipped panel, a fake grid of bars, a background sprite and a scroll bar
 * together. Awake stores the panel's clip range as the home position and gives the scroll bar to
 * the grid. The reset methods move the grid and panel back to that home. Update polls the scroll
 * value every frame, repositions the grid, and passes any new top index to the callback.
 */
using System;
using UnityEngine;

public class ScrollBarPanelInfo : MonoBehaviour
{
    [SerializeField]
    private UISprite m_BackSprite;

    [SerializeField]
    private UIFakeGrid m_BarRoot;

    [SerializeField]
    private UIDraggablePanel m_DraggablePanel;

    [SerializeField]
    private UIScrollBar m_ScrollBar;

	private UIPanel m_ClippingPanel;
    // パネルの中心座標
    private Vector4 m_PanelCenterPos;

    // クリッピングレンジを使って背景画像の見た目サイズをパネルに反映するか
    [SerializeField]
    private bool m_isUseBGSpriteScaleAsPanelRange;

    // スクロールバーの前の値
    private float m_PrevScrollValue;
    /// <summary>
    /// Top index last reported. It starts at 0, so the callback first fires only when the grid's
    /// topIndex is something other than 0.
    /// </summary>
    private int m_CurrnetTopIndex;
    private Action<int> m_BarScrollFunc;

    #region コンポネントにアクセスするためのプロパティー
    public UISprite BackSprite { get { return m_BackSprite; } }
    public UIFakeGrid BarRoot { get { return m_BarRoot; } }
    public bool isHorizontal { get { return (m_BarRoot.arrangement == UIFakeGrid.Arrangement.Horizontal); } }
    public UIDraggablePanel DragPanel { get { return m_DraggablePanel; } }
    public UIScrollBar ScrollBar { get { return m_ScrollBar; } }
    public bool isUseBGSpriteScaleAsPanelRange { get { return m_isUseBGSpriteScaleAsPanelRange; } }

    public Action<int> BarScrollFunc
    {
        set { m_BarScrollFunc = value; }
    }
    #endregion

    void Awake()
    {
		m_ClippingPanel = m_DraggablePanel.GetComponent<UIPanel>();
		if (m_isUseBGSpriteScaleAsPanelRange)
		{
			// Centres the clip at the origin and sizes it by the sprite's scale, e.g. scale
			// (400,300) gives clipRange (0,0,400,300).
			m_ClippingPanel.clipRange = new Vector4 ( 0,0, m_BackSprite.transform.localScale.x, m_BackSprite.transform.localScale.y);
		}

		// Runs after the optional resize so the saved home range includes it.
		m_PanelCenterPos = m_ClippingPanel.clipRange;
		m_BarRoot.SetScrollBar( m_ScrollBar );
    }

    /// <summary>
    /// BarRootや他のオブジェクトをパネルの中心に戻す
    /// </summary>
    public void ScrollReset()
    {
        // Puts the first cell half a cell below the top edge of the background. For example,
        // cellHeight 100, sprite height 600 and centre y 0 give 250.
        float x = -(m_BarRoot.cellHeight / 2) + m_BackSprite.transform.localScale.y / 2 + m_PanelCenterPos.y;
        m_BarRoot.transform.localPosition = new Vector3(m_PanelCenterPos.x, x, m_BarRoot.transform.localPosition.z);
        m_ScrollBar.scrollValue = 0;
        m_BarRoot.Reposition();

		m_ClippingPanel.clipRange = m_PanelCenterPos;
		Vector3 pos = m_ClippingPanel.transform.localPosition;
		// Restores the panel transform's y as well as its clip range, so both return to the home
		// position.
		pos.y = 0;
		m_ClippingPanel.transform.localPosition = pos;


		// Stops any running spring so it cannot carry the panel away from the reset position.
		m_DraggablePanel.DisableSpring();
    }

    /// <summary>
    /// BarRootや他のオブジェクトをパネルの下に戻す
    /// </summary>
    public void RepositionBottom()
    {
        float x = -(m_BarRoot.cellHeight / 2) + m_BackSprite.transform.localScale.y / 2 + m_PanelCenterPos.y;
        m_BarRoot.transform.localPosition = new Vector3(m_PanelCenterPos.x, x, m_BarRoot.transform.localPosition.z);
        m_ScrollBar.scrollValue = 1;
        m_BarRoot.Reposition();

		m_ClippingPanel.clipRange = m_PanelCenterPos;
		Vector3 pos = m_ClippingPanel.transform.localPosition;
		pos.y = 0;
		m_ClippingPanel.transform.localPosition = pos;

        m_DraggablePanel.DisableSpring();
        // Sets the scroll value again after the panel reset so the bar ends at the bottom.
        m_ScrollBar.scrollValue = 1;
    }

    /// <summary>
    /// 現在のスクロールバー位置にBarRootを移動させるメソッド
    /// </summary>
    public void RepositionHoldScroll()
    {
        m_BarRoot.Reposition();
        m_DraggablePanel.RestrictWithinBounds(false);
    }

    void Update()
    {
        // スクロールバーのデフォルトのイベントを使わないため、以下で手動でバーの更新を指定する
        if (m_PrevScrollValue != m_ScrollBar.scrollValue)
        {
            m_PrevScrollValue = m_ScrollBar.scrollValue;
            m_BarRoot.Reposition();
            // The callback fires only when the top index changes, not on every scroll step.
            if( m_BarRoot.topIndex != m_CurrnetTopIndex )
            {
                m_CurrnetTopIndex = m_BarRoot.topIndex;
                if( m_BarScrollFunc != null )
                {
                    m_BarScrollFunc( m_CurrnetTopIndex );
                }
            }
        }
    }
}
