/*
 * Implements a drop-down selector on NGUI. Init clones a hidden template button into the grid once
 * per item and records each clone with its text and metadata in m_PullDownInfoList. It then
 * selects the first item and forces the closed state. Each click routed to OnChildClick toggles
 * the list open or closed by flipping the item colliders, the scale tween, a large cancel collider
 * and a focus component. When the clicked object is one of the items, OnChildClick also updates
 * m_NowSelectIdx and the label and invokes the change callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// プルダウンリストのボタンコンポーネント
/// </summary>
public class PullDownListButton : UiPanelControl
{
	/// <summary>
	/// Enabled only while the list is open; Awake sizes it to 2.5 times the UI root width and
	/// height.
	/// </summary>
	[SerializeField]
	private BoxCollider m_CancelCol = null;
	[SerializeField]
	private UILabel m_ButtonLabel = null;
	[SerializeField]
	private TweenScale m_TwScale = null;
	/// <summary>
	/// Template that BtnCreate clones. Awake and every Update keep it inactive, so only the clones
	/// are ever shown.
	/// </summary>
	[SerializeField]
	private GameObject m_OrgListButton = null;
	[SerializeField]
	private UIGrid m_Grid = null;

	private const string PULL_DOWN_OBJ_NAME = "pullDownObj";

	[SerializeField]
	private int m_TestDummyNum = 0;

	[SerializeField]
	private bool m_NotAdjustTwScalePos = false;
	[SerializeField]
	private bool m_NotAdjustGridPos = false;
	/// <summary>
	/// When false, clicking the item that is already selected changes nothing and does not fire the
	/// callback.
	/// </summary>
	[SerializeField]
	private bool m_IsPermitSameSelect = false;

	/// <summary> プルダウンメニューのデータ </summary>
	public struct ItemInfo
	{
		public string text;
		public GameObject gameObject;
		public object metaData;
		public ItemInfo( GameObject gameObject, string text, object metaData ) {
			this.gameObject = gameObject;
			this.text = text;
			this.metaData = metaData;
		}
	};
	/// <summary> プルダウンメニューの値リスト </summary>
	private List<ItemInfo> m_PullDownInfoList = new List<ItemInfo>();

	public GameObject ButtonObj {
		get { return m_ButtonLabel.transform.parent.gameObject; }
	}
	public UILabel ButtonLabel {
		get { return m_ButtonLabel; }
	}
	public UIGrid Grid {
		get { return m_Grid; }
	}
	public bool PermitSameSelect{
		set{ m_IsPermitSameSelect = value; }
	}

	/// <summary>
	/// 選択したアイテムのメタデータを取得
	/// </summary>
	public T GetSelectedBarData<T>()
	{
		// Returns default(T) only for a negative index. The cast throws if the stored metadata is
		// not a T.
		return m_NowSelectIdx >= 0 ? (T)m_PullDownInfoList[m_NowSelectIdx].metaData : default(T);
	}
	
	/// <summary>選択したプルダウンボタンのインデックスを取得</summary>
	public int now_select_idx
	{
		get { return m_NowSelectIdx; }
	}
	
	/// <summary>呼ばれた時に選択するコールバック</summary>
	private System.Action<string> m_CallBack;

	/// <summary>現在選択しているアイテムのインデックスを指定</summary>
	private int m_NowSelectIdx;

	/// <summary>
	/// Cursor-mode focus group whose parts are the item buttons. It is active only while the list
	/// is open.
	/// </summary>
	private UIFocusableComponent m_FocusCom;
	
	protected override void Awake()
	{
		base.Awake();
		// クローンもとは無効にしておく.
		m_OrgListButton.SetActive( false );
		m_CancelCol.size = new Vector3( GameSystemBase.UIRootWidth * 2.5f, GameSystemBase.UIRootHeight * 2.5f, 1.0f );
		m_CancelCol.enabled = false;
		m_TwScale.enabled = false;

		// Created with no parts; Init supplies the item buttons through SetParts.
		this.m_FocusCom = UIFocusableComponent.CreateAndSetFocus(new GameObject[0], UIFocusableComponent.OperationMode.Cursor, this.gameObject);
		this.m_FocusCom.gameObject.SetActive(false);
	}

	/// <summary>
	/// 更新処理
	/// </summary>
	private void Update()
	{
		m_OrgListButton.SetActive( false );
	}

	/// <summary>
	/// ボタンの位置を計算する
	/// </summary>
	private void CalcButtonPos()
	{
		// スケール用ボタンの位置を調整
		if( !m_NotAdjustTwScalePos ) {
			GameObject bgObj = m_ButtonLabel.transform.parent.transform.Find( "Background" ).gameObject;
			// Places the tween's pivot half a background y scale below the button's y. For
			// example, a button at y 40 with a background y scale of 30 gives 25.
			float y = m_ButtonLabel.transform.parent.transform.localPosition.y - bgObj.transform.localScale.y / 2.0f;
			m_TwScale.transform.SetLocalPosY(y);
		}

		// リスト位置の位置を調整
		if( !m_NotAdjustGridPos ) {
			// Offsets the grid down by half of the template background's y scale. For example, a
			// scale of 30 gives a grid y of -15.
			float y = -(m_OrgListButton.transform.Find( "Background" )).transform.localScale.y / 2.0f;
			m_Grid.transform.SetLocalPosY(y);
		}
		// Row spacing matches the template's collider height, so the rows line up with their
		// clickable areas.
		m_Grid.cellHeight = m_OrgListButton.GetComponent<BoxCollider>().size.y;
	}

	/// <summary>
	/// クリエイト
	/// </summary>
	public static PullDownListButton Create()
	{
		return CommonApiBase.CreateUi( GameConstants.UI_ROOT_PATH, "ui/Common/PullDownListButton", true ).GetComponent<PullDownListButton>();
	}

    /// <summary>
	/// 設定
	/// </summary>
	/// <param name="changeCallBack">変更コールバック</param>
	public void Init( List<string> pullDownStrList, System.Action<string> changeCallBack )
	{
		// Each string becomes both the item label and the lookup text, with null metadata.
		var list = new UiListlItemParam[pullDownStrList.Count];
		for( int i = 0; i < pullDownStrList.Count; ++i ) {
			list[i] = new UiListlItemParam( pullDownStrList[ i ], null );
		}
		Init( list, changeCallBack );
	}

	/// <summary>
	/// 設定
	/// </summary>
	/// <param name="changeCallBack">変更コールバック</param>
	public void Init( UiListlItemParam[] infoList, System.Action<string> changeCallBack = null )
	{
		// 保存しておく
		m_CallBack = changeCallBack;
		
		// 破棄
		DestroyPullDownObj();

		var bar_list = new List<GameObject>();
		
		// infoList must hold at least one element, because element 0 is read directly and is also
		// the initial selection.
		bar_list.Add( BtnCreate( infoList[0].labelText, infoList[0].metaData ) );
		
		for( int i = 1; i < infoList.Length; ++i ) {
			bar_list.Add( BtnCreate( infoList[i].labelText, infoList[i].metaData ) );
		}
		
		// Reposition runs after every clone has been parented, so the grid lays them out in one
		// pass.
		m_Grid.Reposition();
		
		// リストの最初の要素を表示
		SelectBar( infoList[0].labelText );
		
		// 背景オブジェクトの幅を計算
		CalcButtonPos();

		// 初期状態に戻す
		Reset();

		// Passes the fresh clones to the focus group, replacing any parts it had from an earlier
		// Init.
		m_FocusCom.SetParts( bar_list, true );
	}

	public bool disableDefaultLR{
		set{
			if( null != m_FocusCom ) {
				m_FocusCom.disableDefaultLRMove = value;
			}
		}
	}
	
	/// <summary>
	/// リストボタン生成
	/// </summary>
	/// <param name="str">表示テキスト</param>
	/// <returns>生成したオブジェクト</returns>
	private GameObject BtnCreate( string str, object metaData ){
		GameObject listButton = GameObject.Instantiate( m_OrgListButton );
		listButton.SetActive( true );
		listButton.transform.parent = m_Grid.transform;
		listButton.transform.localScale = Vector3.one;
		listButton.transform.SetLocalPosZ( 0.0f );
		// The prefix is the list count before the add. For example, the first clone is named
		// "0_pullDownObj" and the second "1_pullDownObj".
		listButton.name = m_PullDownInfoList.Count + "_" + PULL_DOWN_OBJ_NAME;
		// Links the clone to this panel so its clicks come back through OnChildClick.
		listButton.AddComponent<UiComponentControl>().panelControll = this;
		// Item colliders start off and are only toggled on when the list opens.
		listButton.GetComponent<Collider>().enabled = false;
		listButton.transform.Find( "Label" ).GetComponent<UILabel>().text = str;

		m_PullDownInfoList.Add( new ItemInfo( listButton, str, metaData ) );

		return listButton;
	}

	/// <summary>
	/// コンポーネントコントロールから呼ばれる
	/// </summary>
	/// <param name="component">クリックされたコンポーネント</param>
	public override void OnChildClick(GameObject component)
	{
		// クリックしたコンポーネントが何番目の要素か調べる
		int clicked_bar = m_PullDownInfoList.FindIndex( obj => obj.gameObject == component );
		// A negative index means the clicked object is not an item, so only the open/close toggle
		// below runs.
		if( clicked_bar >= 0 ) {
			// コールバックがあったら結果を渡して呼ぶ
			if( m_IsPermitSameSelect || ( !m_IsPermitSameSelect && m_NowSelectIdx != clicked_bar ) ) {
				m_NowSelectIdx = clicked_bar;
				m_ButtonLabel.text = m_PullDownInfoList[m_NowSelectIdx].text;
				if( null != m_CallBack ) {
					m_CallBack( m_PullDownInfoList[m_NowSelectIdx].text );
				}
			}
		}
		
		// 全部の当たり判定をOff/Onする
		foreach( ItemInfo item in m_PullDownInfoList ) {
			// Each collider is flipped rather than set. This relies on all items sharing one
			// state, which BtnCreate and Reset establish by turning every collider off.
			item.gameObject.GetComponent<Collider>().enabled = !item.gameObject.GetComponent<Collider>().enabled;
		}
		
		// TweenScaleのトグル
		m_TwScale.Toggle();
		
		// キャンセルボタン当たり判定をOn/Off
		m_CancelCol.enabled = !m_CancelCol.enabled;
		// Cursor focus is requested only on opening; closing just deactivates the focus object.
		if(m_CancelCol.enabled)
		{
			this.m_FocusCom.gameObject.SetActive(true);
			UIFocusManager.RequestFocus(this.m_FocusCom);
		}
		else
		{
			this.m_FocusCom.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// コールバック実行
	/// </summary>
	public void ExecuteCallBack()
	{
		if( null != m_CallBack ) {
			// Re-sends the current selection's text without changing anything.
			m_CallBack( m_PullDownInfoList[m_NowSelectIdx].text );
		}
	}

	private void OnEnable()
	{
		// Re-enabling the object always shows the list closed.
		Reset();
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public void Reset()
	{
		// TweenScaleを戻す
		m_TwScale.Play( false );

		// リスト当たり判定をOffにする
		foreach( ItemInfo item in m_PullDownInfoList ) {
			item.gameObject.GetComponent<Collider>().enabled = false;
		}
		
		// キャンセル判定オフ
		m_CancelCol.enabled = false;
		
		this.m_FocusCom.gameObject.SetActive(false);
	}

	/// <summary>
	/// プルダウンメニューに追加した要素を破棄
	/// </summary>
	private void DestroyPullDownObj()
	{
		foreach( ItemInfo item in m_PullDownInfoList ) {
			item.gameObject.transform.parent = null;
			// DestroyImmediate removes the clones at once, so the following BtnCreate calls and
			// Grid.Reposition see only the new items.
			DestroyImmediate( item.gameObject );
		}
		m_PullDownInfoList.Clear();
	}
	
	/// <summary>
	/// プルダウンメニューの値を選択
	/// </summary>
	/// <param name="selectObjName">値のオブジェクトの名前</param>
	public void SelectBar( string selectObjName )
	{
		// Takes the first item whose text matches exactly, so duplicate texts resolve to the
		// earliest one. No match leaves the current selection unchanged.
		int idx = m_PullDownInfoList.FindIndex( obj => obj.text == selectObjName );
		if( idx < 0 ) {
			return ;
		}
		m_NowSelectIdx = idx;

		m_ButtonLabel.text = m_PullDownInfoList[ idx ].text;
	}

	/// <summary>
	/// フォーカス可能なオブジェクトリストを取得する.
	/// </summary>
	/// <returns></returns>
	public System.Collections.Generic.List<GameObject> GetFocusObjList()
	{
		var objList = new System.Collections.Generic.List<GameObject>();
		// Only the main button is offered for focus; the items are handled by m_FocusCom.
		objList.Add( m_ButtonLabel.transform.parent.gameObject );

		return objList;
	}

	/// <summary>
	/// 選択中のプルダウンメニューの内容テキストを取得
	/// </summary>
	public string GetSelection()
	{
		// Requires a non-negative index, which holds once Init has selected its first item.
		return m_PullDownInfoList[m_NowSelectIdx].text;
	}
}
