/*
 * Holds every bar as a child of a grid inside a clipped NGUI panel, with no cap on how many bars
 * exist. Awake stores the panel's clip range as the home position, and ScrollReset returns the
 * grid, scroll bar and panel to it after bulk changes. RemoveBarStartAnimation removes a bar and
 * records the positions of the bars that must close the gap. Update then slides those bars over
 * animationTime seconds, and OnChildClick ignores clicks during the slide.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScrollBarPanel_lambda : UiPanelControl
{
    [SerializeField]
    private UISprite m_BackSprite;

    [SerializeField]
    private UIGrid m_BarRoot;

    [SerializeField]
    private UIPanel m_Panel;

    [SerializeField]
    private UIDraggablePanel m_DragPanel;

    [SerializeField]
    private UIScrollBar m_ScrollBar;

	[SerializeField]
	private int scrollThreshold = 1;

    // パネルの中心座標
    private Vector4 m_PanelCenterPos;

    // バーのリスト
	private List<GameObject> m_BarList;

	private float animationTime = 0.25f;

    // バークリック時に呼ばれる関数ポインタ
    private System.Action<GameObject> m_BarClickFunc;

	// クリッピングレンジを使って背景画像の見た目サイズをパネルに反映するか
	[SerializeField]
	private bool m_isUseBGSpriteScaleAsPanelRange;

	// バー生成数
	[SerializeField]
	private int m_TestBarNum;

	private bool _isAnimation;

	public UIDraggablePanel draggablePanel      { get { return m_DragPanel; } }
    public UIGrid BarRoot                       { get { return m_BarRoot; } }
    public UIScrollBar ScrollBar                { get { return m_ScrollBar; } }
    public System.Action<GameObject> BarClickFunc
    {
        get { return m_BarClickFunc; }
        set { m_BarClickFunc = value; }
    }

    public List<GameObject> BarList             { get { return m_BarList; } }

    protected override void Awake()
    {
        base.Awake();

        // 使っても使わなくても空にしておく必要あり、他のロジックでbarListが空かどうかを判定しているため
        if (m_BarList == null)
        {
            m_BarList = new List<GameObject>();
        }

		if (m_isUseBGSpriteScaleAsPanelRange)
		{
			// An NGUI clip range is center x, center y, width and height, so this centers the clip
			// and sizes it to the background sprite's scale.
			m_Panel.clipRange = new Vector4 ( 0,0, m_BackSprite.transform.localScale.x, m_BackSprite.transform.localScale.y);
		}

        m_PanelCenterPos = m_Panel.clipRange;
    }

    /// <summary>
    /// タッチイベントがあったときの子供の処理
    /// </summary>
    /// <param name="component">Component.</param>
    public override void OnChildClick(GameObject component)
    {
        if( m_BarClickFunc != null && !_isAnimation )
        {
            m_BarClickFunc(component);
        }
    }

    /// <summary>
    /// Barを追加する
    /// </summary>
    /// <param name="bar">Bar.</param>
    public void AddBar(GameObject bar)
    {
        bar.transform.parent = m_BarRoot.transform;
        bar.AddComponent<UiComponentControl>().panelControll = this;

		if (m_BarList == null) 
		{
			m_BarList = new List<GameObject>();
		}

        m_BarList.Add(bar);
    }

    /// <summary>
    /// Barを削除する
    /// </summary>
    public void DestroyBar(GameObject obj)
    {       
        GameObject removeObj = null;
       foreach( GameObject bar in m_BarList )
        {
            if (obj == bar)
            {
                removeObj = bar;
            }
        }

        m_BarList.Remove(removeObj);
        removeObj.transform.parent = null;
        GameObject.Destroy(removeObj);

    }

    /// <summary>
    /// Barを全て削除する
    /// </summary>
    public void AllBarDestroy()
    {
        // Destroyed bars compare equal to null in Unity and are skipped. The list is cleared after
        // the loop because foreach cannot remove while iterating.
        foreach (GameObject bar in m_BarList)
        {
            if( bar == null )
            {
                continue;
            }
            bar.transform.parent = null;
            GameObject.Destroy(bar);
        }

        m_BarList.Clear();
    }

    /// <summary>
    /// BarRootや他のオブジェクトをパネルの中心に戻す
    /// </summary>
    public void ScrollReset()
    {
        // Places the grid half a cell below the top of the background. With cell height 100,
        // background height 400 and center y 0, the grid sits at y 150.
        float x = -(m_BarRoot.cellHeight / 2) + m_BackSprite.transform.localScale.y / 2 + m_PanelCenterPos.y;
        m_BarRoot.transform.localPosition = new Vector3(m_PanelCenterPos.x, x, m_BarRoot.transform.localPosition.z);
        if( m_ScrollBar != null )
        {
            m_ScrollBar.scrollValue = 0;
        }
            
        m_BarRoot.Reposition();

        // Restoring the clip range and zeroing the panel's y undo any scroll offset; DisableSpring
        // then stops a pending spring from moving the panel again.
        m_Panel.clipRange = m_PanelCenterPos;

        Vector3 pos = m_Panel.transform.localPosition;
		pos.y = 0;
        m_Panel.transform.localPosition = pos;

        m_DragPanel.DisableSpring();

    }

    /// <summary>
    /// BAR生成用の関数、PanelコンポーネントのListにBarを保持させる
    /// </summary>
    /// <param name="barNum">Bar number.</param>
    /// <param name="resPath">Bar res path.</param>
    public void CreateAndSetBar<T>(System.Action<T, int> create, System.Action<List<T> > ret,int barNum, string resPath ) where T : MonoBehaviour
    {
        // 戻り値は任意
        List<T> ret_list = new List<T>();

        // Every requested bar is appended to whatever BarList already holds, and ret receives only
        // the bars made by this call.
        for (int i = 0; i < barNum; i++)
        {
			var g =  CommonApiBase.CreateUi (GameConstants.UI_ROOT_PATH,resPath,true);
			T bar = g.GetComponent(typeof(T)) as T;

            bar.transform.parent = m_BarRoot.transform;
            bar.transform.localPosition = Vector3.zero;
            bar.transform.localScale = new Vector3(1, 1, 1);
			if( create != null )
			{
            	create(bar, i);
			}
            bar.gameObject.AddComponent<UiComponentControl>().panelControll = this;
            // リストを作成して返す
			if( m_BarList == null )
			{
				m_BarList = new	List<GameObject>();
			}
            m_BarList.Add(bar.gameObject);

            ret_list.Add(bar);
        }

		if( ret != null )
		{
        	ret(ret_list);
		}
         

        ScrollReset();
    }

	public bool isAnimation { get { return _isAnimation; } }
	private delegate bool loopJudge( int check, int end );


	public void RemoveBarStartAnimation( GameObject removeTarget )
	{
        int removeIdx = BarList.FindIndex( (check) => { return removeTarget == check; } );
		if( removeIdx < 0)
		{
			return;
		}

		// At or below scrollThreshold bars, there is no slide: the bar is removed at once and the
		// view is reset.
		if( BarList.Count <= scrollThreshold )
		{
            BarList.Remove(removeTarget);
		    removeTarget.transform.parent = null;
		    GameObject.Destroy(removeTarget);
		    ScrollReset();
            return;
		}

        moveBarIdx = 1;
        // moveBarIdx of +1 slides the following bars back into the gap, and -1 slides the
        // preceding ones forward. Example with scrollThreshold 3 and five bars: removing index 3
        // or 4 uses -1, and index 0 to 2 uses +1.
        if( BarList.Count - scrollThreshold < removeIdx || removeIdx + 1 >= BarList.Count )
        {
			moveBarIdx= -1;

        }

        // This offset is measured before removal, from the neighbour in the chosen direction to
        // the removed bar.
        moveSize = BarList[removeIdx].transform.localPosition - BarList[removeIdx + moveBarIdx].transform.localPosition;
		// The removal below shortens the list, so with +1 the next bar now sits at removeIdx. With
		// -1, the walk starts at removeIdx - 1 and runs down to 0.
		animationBarIdx = moveBarIdx < 0 ? removeIdx - 1 : removeIdx;
		animationTimer = 0f;
		_isAnimation = true;

		if( animationStartPosList == null )
		{
			animationStartPosList = new List<Vector3 >();
		}
        animationStartPosList.Clear();
        BarList.Remove(removeTarget);
        removeTarget.transform.parent = null;
        GameObject.Destroy(removeTarget);

		loopJudge conditionLoop = Check2;
		var end = BarList.Count;

		if (moveBarIdx < 0) 
		{
			conditionLoop = check1;
			end = 0;
		}

		// Start positions are stored in the same order that Update walks the list, so BarList must
		// not change while the animation runs.
		for( var i = animationBarIdx; conditionLoop (i, end); i = i + moveBarIdx )
        {
          
            animationStartPosList.Add(BarList[i].transform.localPosition);

        }

    }

	/// <summary>
	/// check1 ends a downward walk below end (0), and Check2 ends an upward walk at end (the list
	/// length).
	/// </summary>
	private bool check1( int check, int end )
	{
		return check >= end;
	}

	private bool Check2( int check, int end )
	{
		return check < end;
	}
    private int moveBarIdx;
	private void Update()
	{
		if(!_isAnimation)
		{
			return;
		}

		animationTimer += Time.deltaTime;
        // アニメーション終了
		if ( animationTimer >= animationTime)
		{
			animationTimer = 0f;
			var oriPosIndex = 0;
			loopJudge conditionLoop = Check2;
			var end = BarList.Count;

			if (moveBarIdx < 0) 
			{
				conditionLoop = check1;
				end = 0;
			}
			for( var i = animationBarIdx; conditionLoop (i, end); i = i + moveBarIdx )
			{
                BarList[i].transform.localPosition = animationStartPosList[oriPosIndex] + moveSize;
                oriPosIndex++;
            }

            _isAnimation = false;
            return;
        }
        // 以下アニメーション補間
		float ratio = animationTimer / animationTime;
		var oriPosIndex2 = 0;
		loopJudge conditionLoop2 = Check2;
		var end2 = BarList.Count;

		if (moveBarIdx < 0) 
		{
			conditionLoop2 = check1;
			end2 = 0;
		}

		for( var i = animationBarIdx; conditionLoop2 (i, end2); i = i + moveBarIdx )
		{
            BarList[i].transform.localPosition = animationStartPosList[oriPosIndex2] + moveSize * ratio;
			oriPosIndex2++;
		}
	}
	/// <summary>
	/// These fields hold the offset, first index, start positions and elapsed time of the slide;
	/// they are set in RemoveBarStartAnimation and read by Update.
	/// </summary>
	private Vector3 moveSize;
	private int animationBarIdx;
	private List<Vector3> animationStartPosList;
	private float animationTimer;

}
