/*
 * Shows a long list of T bars while keeping only a few bar objects alive. Initialize measures how
 * many cells fit in the background sprite, and every creation path caps the live bars at that
 * count. A BarSpacer child is sized to the full logical count times the cell size, so the grid's
 * scroll range covers every entry, and it is shown only when that count exceeds the cap.
 * Initialize must run before any other call, since the panel info, cell size and spacer all come
 * from it. Each bar gets a UiComponentControl pointing here, so its clicks reach OnChildClick and
 * go on to BarClickFunc.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ScrollBarList<T> : UiPanelControl where T : MonoBehaviour
{
	ScrollBarPanelInfo panel;

	BarSpacer m_BarSpace;

	List<T> m_BarList;
	public List<T> list { get { return m_BarList; } }
	public int listCount { get { return m_BarList.Count; } }
	Action<GameObject> m_BarClickFunc;


	float barSize;
	/// <summary>
	/// One more than the number of cells that fit in the background, and also the cap on how many
	/// entries m_BarList may hold.
	/// </summary>
	int maxViewBarCount;
	
	protected override void Awake()
	{
		base.Awake();
	}

	/// <summary>
	/// Nothing happens until BarClickFunc is set.
	/// </summary>
	public override void OnChildClick (GameObject component)
	{
		if( m_BarClickFunc != null )
		{
			m_BarClickFunc( component );
		}
	}

	public void Initialize( ScrollBarPanelInfo _panel )
	{
		panel = _panel;
		m_BarList = new List<T>();

		CreateBarSpacer();

		float maxSize = 0;

		if( panel.isHorizontal )
		{
			maxSize = panel.BackSprite.transform.localScale.x;
			barSize = panel.BarRoot.cellWidth;
		}
		else
		{
			maxSize = panel.BackSprite.transform.localScale.y;
			barSize = panel.BarRoot.cellHeight;
		}


		// Example: a background 450 units tall with 100-unit cells gives 4.5, which is rounded up
		// to 5 and then raised to 6.
		var diff= maxSize / barSize;
		maxViewBarCount = Mathf.CeilToInt( diff );
		maxViewBarCount++;
	}

	/// <summary>
	/// Rebuilds the list from scratch. Existing bars are destroyed, then only min(maxViewBarCount,
	/// barNum) bars are instantiated and passed to create with their index, while the spacer still
	/// spans all barNum entries. With a cap of 6 and barNum 20, six bars are made and the spacer is
	/// 20 cells long and active.
	/// </summary>
	public void CreateAndSetBar( Action<T, int> create, int barNum, string barResPath )
	{
		
		if( m_BarList == null )
		{
			m_BarList = new List<T>();
		}
		else
		{
			AllBarDestroy();
		}
		var num = Mathf.Min( maxViewBarCount, barNum );

		for( int i = 0; i < num; i++ )
		{
			T bar = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH,barResPath,true).GetComponent( typeof(T) ) as T;

			bar.transform.parent = panel.BarRoot.transform;
			bar.transform.localPosition = Vector3.zero;
			bar.transform.localScale = new Vector3( 1, 1, 1);
			if( create != null )
			{
				create( bar, i );
			}
			bar.gameObject.AddComponent<UiComponentControl>().panelControll = this;
			m_BarList.Add( bar );
		}

		if( panel.isHorizontal )
		{
			m_BarSpace.Width = barNum * barSize;
		}
		else
		{
			m_BarSpace.Height = barNum * barSize;
		}
		m_BarSpace.gameObject.SetActive( barNum > maxViewBarCount ); 
		ScrollReset();
	}

	/// <summary>
	/// Resizes the logical list to barCount without touching the contents of existing bars. It
	/// either creates live bars up to the cap or destroys those at index barCount and above.
	/// barResPath is used only when growing.
	/// </summary>
	public void SetBarSpaceSize( string barResPath, int barCount )
	{
		if( panel.isHorizontal )
		{
			m_BarSpace.Width = barSize * (barCount );
		}
		else
		{
			m_BarSpace.Height = barSize * (barCount );
		}
		m_BarSpace.gameObject.SetActive(  barCount > maxViewBarCount ); 
		if(barCount>m_BarList.Count)
		{
			// Only the shortfall is created: with a cap of 6, 2 live bars and barCount 10, four
			// bars are added.
			var num = Mathf.Min( maxViewBarCount, barCount ) -m_BarList.Count;
			if( num > 0 )
			{
				for( int i = 0; i < num; i++ )
				{
					T bar = CommonApiBase.CreateUi( panel.BarRoot.gameObject, panel.BarRoot.name, barResPath, true ).GetComponent( typeof(T) ) as T;
					bar.transform.parent = panel.BarRoot.transform;
					bar.gameObject.AddComponent<UiComponentControl>().panelControll = this;
					bar.gameObject.transform.SetLocalPosZ( 0 );
					m_BarList.Add( bar );
				}
			}
		}
        else
        {
			// Walking down from the end keeps the remaining indices valid while RemoveAt shrinks
			// the list.
			for( int i = m_BarList.Count - 1; i >= barCount; i-- )
			{
                if ( m_BarList[i] == null )
                {
                    continue;
                }

                m_BarList[i].transform.parent = null;
				UnityEngine.Object.DestroyImmediate( m_BarList[i].gameObject );
                m_BarList[i] = null;
				m_BarList.RemoveAt( i );
			}
		}

		panel.ScrollReset();
	}

	/// <summary>
	/// Adds one logical entry. Once the cap is reached, no object is made and only the spacer
	/// grows, and null is returned, so callers must expect a missing bar.
	/// </summary>
	public T CreateAddBar(string barResPath )
	{
        T bar;
        if (m_BarList.Count >= maxViewBarCount)
        {
            AddBarSpace();
            bar = null;
        }
        else
        {
            bar = CommonApiBase.CreateUi(BarRoot.name, barResPath, true).GetComponent<T>();
            AddBar(bar);
        }
		return bar;
	}
	
	/// <summary>
	/// The spacer grows by one cell before the check, so the scroll range counts the entry even
	/// when the bar is rejected because it is null or the cap is reached.
	/// </summary>
	public void AddBar( T bar )
	{
		AddBarSpace();
		if( m_BarList.Count >= maxViewBarCount || bar == null )
		{
			return;
		}

		bar.transform.parent = panel.BarRoot.transform;
		bar.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		bar.gameObject.transform.SetLocalPosZ( 0 );
		m_BarList.Add( bar );

		m_BarSpace.Height = m_BarList.Count * panel.BarRoot.cellHeight;
	}

	/// <summary>
	/// Removes one logical entry. The spacer shrinks first. If it still spans at least
	/// maxViewBarCount cells, the live objects are kept and only the scroll is held; otherwise
	/// obj's object is destroyed. Example with a cap of 5: a spacer of 7 cells drops to 6, so
	/// nothing is destroyed; one of 5 drops to 4, so the bar is removed.
	/// </summary>
	public void DestroyBar( T obj )
	{
		RemoveBarSpace();
		
		float currentBarCount = 0;
		
		if( panel.isHorizontal )
		{
			currentBarCount = m_BarSpace.Width / barSize;
		}
		else
		{
			currentBarCount = m_BarSpace.Height / barSize;
		}
		
		if( maxViewBarCount <= currentBarCount )
		{
			RepositionHoldScroll();
			return;
		}
		
		
		int index = m_BarList.FindIndex( 0, (it)=>{ return it == obj; } );
		if( index >= 0 )
		{
			UnityEngine.Object.DestroyImmediate( m_BarList[index].gameObject );
			m_BarList.RemoveAt( index );
			
			ScrollReset();
		}
	}

	/// <summary>
	/// Destroys every live bar immediately, empties the list, and hides and zeroes the spacer;
	/// CreateAndSetBar relies on this to start from nothing.
	/// </summary>
	public void AllBarDestroy()
	{
		for( int i = m_BarList.Count - 1; i >= 0; i-- )
		{
			if( m_BarList[i] == null )
			{
				continue;
			}
			m_BarList[i].transform.parent = null;
			UnityEngine.Object.DestroyImmediate( m_BarList[i].gameObject );
			m_BarList[i] = default(T);
		}
		m_BarList.Clear();

		m_BarSpace.gameObject.SetActive( false );
		if( panel.isHorizontal )
		{
			m_BarSpace.Width = 0;
		}
		m_BarSpace.Height = 0;
		m_BarSpace.transform.SetLocalPosZ( 0 );
	}

	/// <returns>The index.</returns>
	/// <param name="findBar">Find bar.</param>
	public int FindIndex( T findBar )
	{
		// Matches by GameObject rather than by component reference, and returns -1 when no bar
		// matches.
		return m_BarList.FindIndex( (it) => { return it.gameObject == findBar.gameObject; } );
	}

	/// <param name="match">Match.</param>
	public T Find( Predicate<T> match )
	{
		return m_BarList.Find( match );
	}
	
	public GameObject GetBarObject( int index )
	{
		if( 0 <= index && index < m_BarList.Count )
		{
			return m_BarList[index].gameObject;
		}
		return null;
	}

	/// <summary>
	/// The spacer is created only on the first call, so repeated Initialize calls reuse it. Each
	/// call hides it, sizes it to one cell and registers it with the grid as its barSpace.
	/// </summary>
	void CreateBarSpacer()
	{
		if( m_BarSpace == null )
		{
			m_BarSpace = CommonApiBase.CreateUi( panel.BarRoot.gameObject, panel.BarRoot.name,  "ui/Common/BarSpacer", true ).GetComponent<BarSpacer>();
			m_BarSpace.name = "BarSpacer";
		}

		m_BarSpace.gameObject.SetActive( false );
		m_BarSpace.Width = panel.BarRoot.cellWidth;
		m_BarSpace.Height = panel.BarRoot.cellHeight;

		m_BarSpace.transform.SetLocalPosZ( 0 );
		panel.BarRoot.barSpace = m_BarSpace.transform;
	}

	/// <summary>
	/// The spacer is shown only when the cells it spans exceed the cap, for example 7 cells against
	/// a cap of 6.
	/// </summary>
	void AddBarSpace()
	{
		if( panel.isHorizontal )
		{
			m_BarSpace.Width += barSize;
			m_BarSpace.gameObject.SetActive( m_BarSpace.Width / barSize > maxViewBarCount  );
		}
		else
		{
			m_BarSpace.Height += barSize;
			m_BarSpace.gameObject.SetActive( m_BarSpace.Height / barSize > maxViewBarCount );
		}
	}

	public void RemoveBarSpace()
	{

		if( panel.isHorizontal )
		{
			if( m_BarSpace.Width > 0 )
			{
				m_BarSpace.Width -= barSize;
			}
			m_BarSpace.gameObject.SetActive( m_BarSpace.Width / barSize > maxViewBarCount  );
		}
		else
		{
			if( m_BarSpace.Height > 0 )
			{
				m_BarSpace.Height -= barSize;
			}
			m_BarSpace.gameObject.SetActive( m_BarSpace.Height / barSize > maxViewBarCount );
		}
	}
	
	public void ScrollReset()
	{
		panel.ScrollReset();
	}

	public void RepositionBottom()
	{
		panel.RepositionBottom();
	}

	public void RepositionHoldScroll()
	{
		panel.RepositionHoldScroll();
	}

	/// <summary>
	/// Sets the scroll value to barCount times the grid's per-bar scroll fraction, then repositions
	/// without resetting.
	/// </summary>
	public void RepositionBarCount( float barCount )
	{
		panel.ScrollBar.scrollValue = barSizeOnScroll * barCount;
		RepositionHoldScroll();
	}

	#region Properties
	public UIDraggablePanel draggablePanel 		{ get { return panel.DragPanel; } }
	public UIGrid BarRoot 						{ get { return panel.BarRoot; } }
	public UIScrollBar ScrollBar 				{ get { return panel.ScrollBar; } }
    public float barSizeOnScroll                { get { return panel.BarRoot.CalculateBarSizeOnScroll(); } }
    public int topIndex                         { get { return panel.BarRoot.topIndex; } }

	public int ViewMax { get { return maxViewBarCount; } }

	public Action<GameObject> BarClickFunc
	{
		get { return m_BarClickFunc; }
		set { m_BarClickFunc = value; }
	}

	#endregion


    #region Focus
    public List<GameObject> GetFocusList()
    {
        return m_BarList.ConvertAll(x => x.gameObject);
    }

    public void SetFocusLink(UIFocusableComponent focus, GameObject left, GameObject right)
    {
        for (int i = 0; i < m_BarList.Count; ++i)
        {
            UIFocusableItemLinkElem linkItem = new UIFocusableItemLinkElem(m_BarList[i].gameObject, null, null, right, left);
            focus.AddItemLinkElem(linkItem);
        }
    }

    /// <summary>
    /// Subscribes a handler for when the cursor reaches the first or last live bar. It scrolls by
    /// one bar, then selects the bar one step inward. Those branches read m_BarList[1] and the
    /// second-to-last bar, so they assume at least two bars. Each call adds another handler.
    /// </summary>
    public void SetFocusMoveAction(UIFocusableComponent focus)
    {
        focus.OnCursorMoveAction += (obj) =>
        {
            if (m_BarList.Count <= 0)
            {
                return;
            }

            var objID = obj.GetInstanceID();
            if (objID == m_BarList[0].gameObject.GetInstanceID())
            {
                if (focus.isDown)
                {
                    ScrollReset();
                }
                // Scrolling back happens only while topIndex is not 0, and the value is clamped so
                // it never drops below 0.
                if (topIndex != 0)
                {
                    ScrollBar.scrollValue -= barSizeOnScroll;
                    
                    if( ScrollBar.scrollValue < 0 )
                    {
                        ScrollBar.scrollValue = 0;
                    }
                    
                    focus.SelectObject(m_BarList[1].gameObject, true);
                }
            }
            else if (objID == m_BarList[m_BarList.Count - 1].gameObject.GetInstanceID()
                    && m_BarList.Count >= maxViewBarCount)
            {
                if (focus.isUp)
                {
                    RepositionBottom();
                }
                // Computes the last top index the list can reach. A 1000-unit spacer with 100-unit
                // cells and a cap of 5 gives 10 - 5 = 5. The scroll advances only while topIndex
                // differs from this, and it is clamped at 1.
                float currentBarCount = 0;
                if (panel.isHorizontal)
                {
                    currentBarCount = m_BarSpace.Width / panel.BarRoot.cellWidth - maxViewBarCount;
                }
                else
                {
                    currentBarCount = m_BarSpace.Height / panel.BarRoot.cellHeight - maxViewBarCount;
                }
                if (topIndex != currentBarCount)
                {
                    ScrollBar.scrollValue += barSizeOnScroll;

                    if (ScrollBar.scrollValue > 1)
                    {
                        ScrollBar.scrollValue = 1;
                    }
                    focus.SelectObject(m_BarList[m_BarList.Count - 2].gameObject, true);
                }
            }
        };
    }
    #endregion
}
