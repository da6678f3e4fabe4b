/*
 * Pages a data set into a ScrollBarPanel, with an optional drop-down of filters. InitDetail loads
 * the filter options into the PullDownListButton and stores every item in m_AllStoredDataList.
 * Update rebuilds m_FilterdDataListCache whenever the selected filter's predicate changes or the
 * cache is null. It then renumbers pages and resets the page control to page 1. Update also
 * rebuilds the visible bars whenever the control's current page differs from the last page drawn,
 * and raises listChangeEvent after each rebuild.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ScrollBarPagePanel : MonoBehaviour {
	public struct FilterInfo{
		public string labelText;
		public Predicate<object> condition;
		public FilterInfo( string labelText, Predicate<object> condition ) {
			this.labelText = labelText;
			this.condition = condition;
		}
	}
	protected struct StoredData {
		public int page;
		public string option_label;
		public object metaData;
		public StoredData( int page, string option_label, object metaData ) {
			this.page = page;
			this.option_label = option_label;
			this.metaData = metaData;
		}
	}
	[SerializeField]
	private ScrollBarPanel m_ScrollBarPanel = null;
	[SerializeField]
	private PullDownListButton m_FilterMenuOption = null;
	[SerializeField]
	private BarPageControl m_PageControl = null;
	[SerializeField]
	private int m_PageSize = 10;
	/// <summary>
	/// -1 never matches a real page, so the next Update redraws the bars.
	/// </summary>
	private int lastSelectedPage = -1;
	protected List<StoredData> m_AllStoredDataList = new List<StoredData>();
	/// <summary>
	/// Null marks the cache as stale; AddDataSet and ResetAll set it to null to force refiltering.
	/// </summary>
	protected List<StoredData> m_FilterdDataListCache = null;
	/// <summary>
	/// Only the condition delegate is compared, so two filters with different labels but the same
	/// predicate count as unchanged.
	/// </summary>
	private FilterInfo lastFilter;

	public event System.Action listChangeEvent;

	public T GetSelectedBarData<T>(){
		return m_ScrollBarPanel.GetSelectedBarData<T>();
	}

	public T[] GetSelectedBarDataArray<T>(){
		return m_ScrollBarPanel.GetSelectedBarDataArray<T>();
	}

	public int GetDataCount(){
		return m_AllStoredDataList.Count;
	}

	public ScrollBarPanel GetScrollBarPanel(){
		return m_ScrollBarPanel;
	}

	public T[] GetAllData<T>(){
		var ret = new T[m_AllStoredDataList.Count];
		for( int i=0; i < m_AllStoredDataList.Count; i++ )
		{
			ret[i] = (T)m_AllStoredDataList[i].metaData;
		}
		return ret;
	}

	public void ResetAll(){
		m_ScrollBarPanel.AllBarDestroy();
		// The null cache below makes the next Update refilter, and that step resets this value to
		// -1 anyway.
		lastSelectedPage = 0;
		m_AllStoredDataList.Clear();
		m_FilterdDataListCache = null;

		if( null != listChangeEvent ){
			listChangeEvent();
		}
	}

	public void Init<T>( FilterInfo[] filterS, T[] metaDataS ){
		var dataS = new UiListlItemParam[metaDataS.Length];
		for( int i = 0; i < metaDataS.Length; i++ )
		{
			dataS[i] = new UiListlItemParam( null, metaDataS[i] );
		}
		InitDetail( filterS, dataS );
	}

	public void InitDetail(FilterInfo[] filterS, UiListlItemParam[] dataS){
		var filter_list = new UiListlItemParam[filterS.Length];
		for( int i = 0; i < filter_list.Length; i++ )
		{
			filter_list[i] = new UiListlItemParam( filterS[i].labelText, filterS[i] );
		}
		if( m_FilterMenuOption != null ){
			m_FilterMenuOption.Init( filter_list, null );
		}

		m_AllStoredDataList = new List<StoredData>(dataS.Length);
		AddDataSet( dataS );
	}

	public void AddDataSet( UiListlItemParam[] dataS ){
		for( int i = 0; i < dataS.Length; i++ )
		{
			// Pages come from the index within dataS only. With m_PageSize 10, items 0 to 9 get
			// page 1 and item 10 gets page 2. Update recomputes pages for whatever list it
			// displays.
			m_AllStoredDataList.Add( new StoredData(i / m_PageSize + 1, dataS[i].labelText, dataS[i].metaData ) ); 
		}
		m_FilterdDataListCache = null;
	}

	private void Update(){
		var sel_filter = (m_FilterMenuOption == null)
			? new FilterInfo()
			: m_FilterMenuOption.GetSelectedBarData<FilterInfo>();
		// A default FilterInfo has a null condition, which means no filter.
		if( lastFilter.condition != sel_filter.condition || m_FilterdDataListCache == null )
		{
			// Apply filter
			lastFilter = sel_filter;

			// With no condition, the cache is the same list instance as m_AllStoredDataList, so
			// the renumbering below also rewrites pages in the full list.
			m_FilterdDataListCache =
				( sel_filter.condition == null )
				? m_AllStoredDataList
				: m_AllStoredDataList.FindAll(
					( StoredData data )=> {
						return sel_filter.condition( data.metaData );
					}
				);
			// Recompute page number of cache data
			for( int i=0; i < m_FilterdDataListCache.Count; i++ )
			{
				var update = m_FilterdDataListCache[i];
				update.page = i / m_PageSize + 1;
				m_FilterdDataListCache[i] = update;
			}

			// Apply page number
			m_PageControl.MaxPage =
				1 +
				Math.Max( 0, ( m_FilterdDataListCache.Count - 1 ) / m_PageSize );
			m_PageControl.NowPage = 1;
			lastSelectedPage = -1;
		}
		if( lastSelectedPage != m_PageControl.NowPage ){
			lastSelectedPage = m_PageControl.NowPage;

			m_ScrollBarPanel.AllBarDestroy();
			foreach( var data in m_FilterdDataListCache )
			{
				// Only the current page's entries become bars; every earlier bar was destroyed
				// first.
				if( data.page == m_PageControl.NowPage )
				{
					m_ScrollBarPanel.AddDefBar( data.option_label, data.metaData );
				}
			}
		    
			if( null != listChangeEvent ){
				listChangeEvent();
			}
		}
	}
}
