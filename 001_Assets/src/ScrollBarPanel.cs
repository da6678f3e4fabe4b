/*
 * Keeps a scrolling list of bar objects under an NGUI grid inside a clipped panel. Bars come from
 * three places: AddDefBar adds default-prefab BarBase instances with metadata, AddBar adds any
 * object, and CreateAndSetBar creates bars in bulk from a resource path. Each bar is recorded in
 * m_BarInfoList, which the selection queries search for BarBase entries flagged IsSelected.
 * ScrollReset realigns the grid and panel using the clip range captured in Awake. MoveSelectBar
 * sets the scroll value for a given bar, and OnBarClick applies single- or multi-select rules
 * before calling BarClickAction.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pairs a display label with arbitrary metadata. A null label makes AddDefBar leave the prefab's
/// label text as it is.
/// </summary>
public struct UiListlItemParam {
	public string labelText;
	public object metaData;
	public UiListlItemParam( string labelText, object metaData ) {
		this.labelText = labelText;
		this.metaData = metaData;
	}
}

/// <summary>
/// スクロールバークラス
/// </summary>
public class ScrollBarPanel : MonoBehaviour
{
	/// <summary>
	/// barComOption is null for bars added through AddBar(GameObject) or CreateAndSetBar, and the
	/// selection queries skip such entries.
	/// </summary>
	protected struct BarInfo {
		public GameObject gameObject;
		public BarBase barComOption;
		public BarInfo( GameObject gameObject, BarBase barComOption ) {
			this.gameObject = gameObject;
			this.barComOption = barComOption;
		}
	};
	/// <summary> スクロール化する背景 </summary>
	[SerializeField]
	private UISprite m_BackSprite = null;
	/// <summary> スクロールバーを追加するオブジェクト </summary>
	[SerializeField]
	private UIGrid m_BarRoot = null;
	/// <summary> スクロールパネル </summary>
	[SerializeField]
	private UIPanel m_Panel = null;
	/// <summary> ドラッグパネル </summary>
	[SerializeField]
	private UIDraggablePanel m_DragPanel = null;
	/// <summary> スクロールバー </summary>
	[SerializeField]
	private UIScrollBar m_ScrollBar = null;

	[SerializeField]
	private BarBase m_defaultBarPrefab = null;
	
	/// <summary> パネルの中心座標 </summary>
	private Vector4 m_PanelCenterPos;

	/// <summary> スクロールバーリスト </summary>
	protected List<BarInfo> m_BarInfoList;
	
	/// <summary> 背景の大きさとBar一個分の大きさの比率 </summary>
	private float barRaito;
	
	/// <summary> Bar選択時、複数選択を行うかどうか. </summary>
	public bool enableMultiSelect = false;
	
	
	/// <summary>
	/// 選択したスクロールバーのBarBaseを取得する
	/// </summary>
	/// <returns>The selected bar.</returns>
	public BarBase GetSelectedBar()
	{
		// When nothing is selected, Find returns a default BarInfo, so the result is null.
		return m_BarInfoList.Find( info => ( null != info.barComOption && info.barComOption.IsSelected ) ).barComOption;
	}
	/// <summary>
	/// 選択したスクロールバーのメタデータを取得
	/// </summary>
	public T GetSelectedBarData<T>()
	{
		var bar_info = m_BarInfoList.Find( info => ( null != info.barComOption && info.barComOption.IsSelected ) );
		// Picks the first selected bar in list order, or default(T) when none is selected.
		return (null != bar_info.barComOption) ? (T)bar_info.barComOption.MetaData : default(T);
	}
	/// <summary>
	/// 選択したスクロールバーのメタデータを取得
	/// </summary>
	public T[] GetSelectedBarDataArray<T>()
	{
		var selected = m_BarInfoList.FindAll( info => ( null != info.barComOption && info.barComOption.IsSelected ) );
		var ret = new T[selected.Count];
		for( int i = 0; i < ret.Length; ++i )
		{
			ret[i] = (T)selected[i].barComOption.MetaData;
		} 
		return ret;
	}
	/// <summary>
	/// 全てのスクロールバーのメタデータを取得
	/// </summary>
	public T[] GetAllBarDataArray<T>()
	{
		var ret = new T[m_BarInfoList.Count];
		for( int i=0; i < ret.Length; i++ )
		{
			// Every entry needs a BarBase here, as bars from AddDefBar have.
			ret[i] = (T)m_BarInfoList[i].barComOption.MetaData;
		}
		return ret;
	}
	/// <summary>
	/// 全てのスクロールバーのGameObjectを取得
	/// </summary>
	public GameObject[] GetAllBarArray(){
		var bar_array = new GameObject[m_BarInfoList.Count];
		for( int i=0; i < m_BarInfoList.Count; i++ )
		{
			bar_array[i] = m_BarInfoList[i].gameObject;
		}
		return bar_array;
	}
	/// <summary>
	/// 条件に合致するBarを取得
	/// </summary>
	/// <returns></returns>
	public BarBase FindBar( Predicate<BarBase> cond ){
		// Returns null when no BarBase satisfies the condition.
		return m_BarInfoList.Find( info => ( null != info.barComOption && cond( info.barComOption ) ) ).barComOption;
	}
	
	
	public UIGrid BarRoot{
		get{
			return this.m_BarRoot;
		}
	}
	public UIScrollBar ScrollBar{
		get{ return m_ScrollBar; }
	}
	
	/// <summary>
	/// barの大きさをパネルのどのくらい相対的に占めるか
	/// </summary>
	public float BarRaito{
		get{ return barRaito; }
	}

	public System.Action<BarBase> BarClickAction { get; set; }

    /// <summary> 選択時の動作反転フラグ. </summary>
    private bool m_InvertSelectionFlag = true;

	/// <summary>
	/// 選択時の動作反転フラグを操作するためのプロパティ.
	/// </summary>
	public bool InvertSelctionFlag {
		get{ return this.m_InvertSelectionFlag; }
		set{ this.m_InvertSelectionFlag = value; }
	}
	
	/// <summary>
	/// 初期設定
	/// </summary>
	private void Awake()
	{
		// Awake captures the clip range once. In it, x and y are the panel center and w is the
		// visible height that ScrollReset and MoveSelectBar use.
		m_BarInfoList = new List<BarInfo>();
		
		// パネルの中心位置を取得する
		m_PanelCenterPos = m_Panel.clipRange;
		
		// A no-op default lets OnBarClick call the action without a null check.
		BarClickAction = ( bar ) => {};

		// Barの大きさを計算する
		if( m_BarRoot.arrangement == UIGrid.Arrangement.Horizontal ) {
			// For example, a background y scale of 400 with a cell height of 80 gives a ratio of
			// 5, meaning five bars fill the background.
			barRaito = m_BackSprite.transform.localScale.x / m_BarRoot.cellWidth;
		} else {
			barRaito = m_BackSprite.transform.localScale.y / m_BarRoot.cellHeight;
		}
	}
	
	/// <summary>
	/// スクロールバー追加
	/// </summary>
	/// <param name="bar">追加するBar</param>
	public void AddBar( GameObject bar, UiPanelControl ctrlPanel = null )
	{
		AddBar( bar, null, ctrlPanel );
	}
	
	public BarBase AddDefBar(string item_text, object data){
		// Instantiating the BarBase component clones its whole GameObject and returns the copy's
		// component.
		var new_bar = GameObject.Instantiate( m_defaultBarPrefab );
		new_bar.MetaData = data;

		AddBar( new_bar.gameObject, new_bar, null );

		// ドラッグパネルが指定されているならアタッチして設定する
		UIDragPanelContents dragpanel_script = new_bar.GetComponent<UIDragPanelContents>();
		// A drag component is added only when a drag panel is configured and the prefab lacks one.
		if( m_DragPanel != null && dragpanel_script == null )
		{
			dragpanel_script = new_bar.gameObject.AddComponent<UIDragPanelContents>();
		}
		if( dragpanel_script != null )
		{
			dragpanel_script.draggablePanel = m_DragPanel;
		}

		var label = ( item_text == null ) ? null : new_bar.gameObject.GetComponentInChildren<UILabel>();
		if( label != null ){
			label.text = item_text;
		}
		new_bar.transform.localPosition = new Vector3( 0,0,-1 );
		new_bar.transform.localScale    = new Vector3( 1,1,1 );
		new_bar.SetSize( m_BarRoot.cellWidth, m_BarRoot.cellHeight );

		// Only the first bar triggers a full reset. Later bars just reposition the grid, so the
		// current scroll position is kept.
		ScrollReset( m_BarInfoList.Count > 1 ? true : false );
		return new_bar;
	}
	
	protected void AddBar( GameObject bar, BarBase barComOpt, UiPanelControl ctrlPanel ){
		bar.transform.parent = this.m_BarRoot.transform;
		
		UIPanel panel = bar.GetComponent<UIPanel>();
		if( panel != null )
		{
			// Destroy is deferred to the end of the frame, so the UIPanel component is still
			// present until then.
			UnityEngine.Object.Destroy( panel );
		}
		
		// UIパネルコントロールが指定されているなら、UIコンポーネントにセットする
		if( ctrlPanel != null )
		{
			var comctrl = bar.AddComponent<UiComponentControl>();
			comctrl.panelControll = ctrlPanel;
		}
		
		// The list can still be null if this runs before Awake.
		if( m_BarInfoList == null )
		{
			m_BarInfoList = new List<BarInfo>();
		}
		m_BarInfoList.Add( new BarInfo( bar, barComOpt ) );
		if( barComOpt != null )
		{
			barComOpt.parentScroll = gameObject;
		}
	}
	
	/// <summary>指定したスクロールバーを削除する</summary>
	public void DestroyBar(GameObject obj)
	{
		BarInfo finded = m_BarInfoList.Find( info => ( info.gameObject == obj ) );
		// An unknown object yields a default BarInfo with a null gameObject, so it is ignored.
		if( finded.gameObject != null )
		{
			m_BarInfoList.Remove( finded );
			// Detaching first takes the bar out of the grid immediately, even though Destroy only
			// runs at the end of the frame.
			finded.gameObject.transform.parent = null;
			GameObject.Destroy( finded.gameObject );
		}
	}
	
	/// <summary>全てのスクロールバーを破棄する</summary>
	public void AllBarDestroy()
	{
		foreach( BarInfo bar in m_BarInfoList ) {
			// Skips bars whose objects have already been destroyed elsewhere.
			if( bar.gameObject == null ) {
				continue;
			}
			bar.gameObject.transform.parent = null;
			GameObject.Destroy( bar.gameObject );
		}
		m_BarInfoList.Clear();
	}

	/// <summary>
	/// スクロールバーの位置をリセットする
	/// </summary>
	/// <param name="repositionOnly">位置をリセットせず　UIGrid.Rerepositionだけ実行する場合はtrue</param>
	public void ScrollReset( bool repositionOnly = false )
	{
		if( repositionOnly )
		{
			m_BarRoot.Reposition();
			return;
		}

		// Puts the first cell half a cell below the background's top edge. For example, cell 80,
		// background 400 and center y 0 give -40 + 200 = 160.
		float y_part = -(m_BarRoot.cellHeight/2.0f) +   m_BackSprite.transform.localScale.y/2.0f + m_PanelCenterPos.y;
		m_BarRoot.transform.localPosition = new Vector3(m_PanelCenterPos.x, 
														y_part,
														m_BarRoot.transform.localPosition.z );

		// スクロールバーを初期位置にする
		m_ScrollBar.scrollValue = 0;

		// 変更したバーの高さ情報をUIGridにセットする
		m_BarRoot.Reposition();

		// パネルの範囲の中心をセットする
		m_Panel.clipRange = m_PanelCenterPos;

		// パネルの位置をセットする
		Vector3 panel_pos = m_Panel.transform.localPosition;
		// Scrolling moves the panel, so its y is returned to 0 alongside the restored clip range.
		panel_pos.y = 0.0f;
		m_Panel.transform.localPosition = panel_pos;

		// Stops any running spring so it cannot drag the list away from the reset position.
		m_DragPanel.DisableSpring();
	}
	
	/// <summary>
	/// スクロールバーを作成する
	/// </summary>
	/// <param name="panel">スクロールバーにアタッチするパネル</param>
	/// <param name="barNum">スクロールバーの数</param>
	/// <param name="resPath">スクロールバーのResourcesからのパス</param>
	public void CreateAndSetBar<T>(Action<T,int> create,Action<List<T>> ret, int barNum,string resPath , UiPanelControl panel) where T : MonoBehaviour
	{

		List<T> barList = new List<T>();

		for(int i = 0 ; i < barNum ; i ++)
		{
			//バーを作成する
			T bar = (T)CommonApiBase.CreateUi( GameConstants.UI_ROOT_PATH, resPath, true ).GetComponent(typeof(T));

			bar.transform.parent        = m_BarRoot.transform;
			bar.transform.localPosition = Vector3.zero;
			bar.transform.localScale    = new Vector3( 1, 1, 1 );

			// The callback receives each bar and its index after parenting but before the bar is
			// registered.
			if(create != null) create(bar,i);

			//UIパネルにセットする
			if(panel != null)
			{
				var comctrl = bar.gameObject.AddComponent<UiComponentControl>();
				comctrl.panelControll = panel;
			}

			if( m_BarInfoList == null )
			{
				m_BarInfoList = new List<BarInfo>();
			}
			// Registered without a BarBase, so these bars are never reported as selected.
			m_BarInfoList.Add( new BarInfo( bar.gameObject, null ) );

			barList.Add(bar);
		}

		if(ret != null) ret(barList);

		ScrollReset();
	}

	/// <summary>
	/// スクロールバーを特定のbarの位置に移動する
	/// </summary>
	/// <param name="obj">移動先のbar</param>
	public void MoveSelectBar(GameObject obj)
	{
		// 選択したスクロールバーがなんばんめか調べる
		int count = 0;
		// Counts active bars only; these define the total scrollable height.
		foreach( BarInfo bar in m_BarInfoList ) {
			if( bar.gameObject.activeSelf ){
				count ++;
			}
		}

		int barNumber = 1;
		bool bFounded = false;
		// barNumber is the 1-based position of the bar, counting inactive bars as well.
		foreach( BarInfo bar in m_BarInfoList ) {
			if( bar.gameObject == obj ) {
				bFounded = true;
				break;
			}
			barNumber ++;
		}
		if( !bFounded ) {
			return ;
		}

		// barの数がパネルの大きさを超えていないならスクロールバーを動かす必要はない
		if( m_BarRoot.cellHeight * barNumber <= m_PanelCenterPos.w )
		{
			m_ScrollBar.scrollValue = 0;
			return;
		}
		// barの先頭に持ってくるので
		float barHeight = (m_BarRoot.cellHeight * count) - m_PanelCenterPos.w;
		// For example, 10 active bars give 800 - 400 = 400 of range. Bar 7 then gives (560 - 400)
		// / 400 = 0.4, and bar 10 gives 1.0.
		m_ScrollBar.scrollValue = (m_BarRoot.cellHeight * barNumber - m_PanelCenterPos.w) / barHeight;
	}
	
	/// <summary>
	/// バークリック
	/// </summary>
	protected virtual void OnBarClick( BarBase sel_bar )
	{
		// 全てのbarを非選択状態に
		if( enableMultiSelect ) {
			// In invert mode a click toggles the bar; otherwise it can only select and never
			// deselect.
			if( m_InvertSelectionFlag ) {
				sel_bar.IsSelected = !sel_bar.IsSelected;
			}
			else {
				if( !sel_bar.IsSelected ) {
					sel_bar.IsSelected = true;
				}
			}
		}
		else {
			// In single-select mode, every BarBase except the clicked one is deselected.
			foreach( BarInfo bar in m_BarInfoList ) {
				if( bar.barComOption == null ) {
					continue;
				}

				if( bar.barComOption == sel_bar ) {
					if( m_InvertSelectionFlag ) {
						bar.barComOption.IsSelected = !bar.barComOption.IsSelected;
					}
					else {
						if( !bar.barComOption.IsSelected ) {
							bar.barComOption.IsSelected = true;
						}
					}
				}
				else {
					bar.barComOption.IsSelected = false;
				}
			}
		}
		
		// Runs after the selection flags are updated, so the handler sees the new state.
		BarClickAction( sel_bar );
	}
}
