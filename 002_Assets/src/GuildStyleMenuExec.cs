/*
 * Guild style menu that fetches the guild's info and style lists, builds one bar per enabled
 * style, and drives a separate detail window through GuildStyleDetailExec.instance. Awake stores a
 * static instance, loads the bar prefab and builds focus. Start then runs InitInfo, which hides
 * both windows and destroys the old bars. It clears the details, requests data, rebuilds the bars
 * and selects the first one. WindowOFF hides the menu and blocks the back key until the next
 * InitInfo. Closing shows the NPC menu and destroys both this window and the detail window.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ギルドスタイルメニュー処理
/// </summary>
public class GuildStyleMenuExec : UiPanelControl {

	//-------------------------------
	// オブジェクト変数
	//-------------------------------
	[SerializeField]
	UILabel m_titleLabel;			// タイトルラベル
	/// <summary>
	/// Its parent object is the close button used in the focus list.
	/// </summary>
	[SerializeField]
	UILabel m_closeBtnLabel;		// 閉じるボタンラベル
	[SerializeField]
	UIDraggablePanel m_styleBarPanel;// スタイルのスクロールパネル
	[SerializeField]
	UIGrid m_styleBarGrid;			// スタイルバーのグリッド
	[SerializeField]
	UILabel m_pointLabel;			// ポイント情報ラベル

	// 定数定義
	readonly string SELECT_METHOD_NAME = "SelectExec";

	// プライベート変数
	GuildInfo m_guildInfo;									// ギルド基本情報
	/// <summary>
	/// Per-style enable entries from the server. It is null until the style list request fills it.
	/// </summary>
	GuildStyleEnableInfo[] m_styleEnableInfo;				// ギルドスタイル有効情報
	GuildStyleStatusInfo[] m_styleStatusInfo;				// ギルドスタイルステータス情報
	/// <summary>
	/// The bars are rebuilt on every InitInfo call.
	/// </summary>
	List<GuildStyleBar> m_styleBarList;						// スタイルバーリスト
	GameObject m_barPrefab;									// バープレハブ
	/// <summary>
	/// Each new Awake overwrites this, so it points to the most recent menu.
	/// </summary>
	static GuildStyleMenuExec s_instance = null;			// このスクリプトのインスタンス（詳細ウインドウでつかいます）
	/// <summary>
	/// Set by WindowOFF so the back key does nothing while the menu is hidden. InitInfo clears it.
	/// </summary>
	bool m_backEventSkip;									// バックイベントスルー
	UIFocusableComponent m_FocusCom;						//フォーカス用コンポーネント

	/// <summary>
	///使用スキルの総数を返す
	/// </summary>
	public int StyleUseCnt{
		// Returns zero before the style list has been loaded.
		get { return m_styleEnableInfo == null ? 0 : m_styleEnableInfo.Length; }
	}
	/// <summary>
	/// ギルドのレベルを返す
	/// </summary>
	public int GuildLevel{
		get{ return m_guildInfo.lv; }
	}

	/// <summary>
	/// インスタンスの取得
	/// </summary>
	public static GuildStyleMenuExec instance
	{
		get{ return s_instance; }
	}

	/// <summary>
	/// 初期化
	/// </summary>
	protected override void Awake(){
		// 基底クラスの処理
		base.Awake();

		// インスタンスセット
		s_instance = this;

		//-----------------------------------------
		// 各検索パラメータリストを生成
		//-----------------------------------------
		m_styleBarList = new List<GuildStyleBar>();

		//------------------------------------------
		// スタイルバープレハブロード
		//------------------------------------------
		m_barPrefab = (GameObject)Resources.Load( "ui/GuildWindow/GuildStyleBar" );

		//-------------------------------
		// ラベル登録
		//-------------------------------
		m_titleLabel.text = StringTable.GetStringTable( (StringTable.TableData)984 );
		m_closeBtnLabel.text = StringTable.GetStringTable( (StringTable.TableData)985 );

		// フォーカスセット
		SetFocus();
	}

	void Start()
	{
		// The first run passes true, so the one-second wait is skipped.
		StartCoroutine( InitInfo(true) );
	}

	/// <summary>
	/// 情報のセット
	/// </summary>
	public IEnumerator InitInfo(bool _wait_skip){

		//---------------------------------
		// ウインドウ全体をOFFる
		//---------------------------------
		CommonUtilBase.SetChildActiveRecursively( gameObject, false );
		// GuildStyleDetailExec.instance must already exist, since both windows are hidden together
		// here.
		CommonUtilBase.SetChildActiveRecursively( GuildStyleDetailExec.instance.gameObject, false );

		//---------------------------------
		// 通信アイコン
		//---------------------------------
		CommonUtilBase.CreateConnectDialog();

		//-----------------------------------
		// スキルが表記されているバーを破棄
		//-----------------------------------
		DeleteBar();

		//------------------------
		// 詳細情報を削除
		//------------------------
		GuildStyleDetailExec.instance.ResetInfo();

		// バックイベントを受け付ける状態にする
		m_backEventSkip = false;

		// Callers that pass false wait one second before the requests are sent.
		if(!_wait_skip)
		{
			yield return new WaitForSeconds(1.0f);
		}

		//-------------------------------
		// ギルド情報要求
		//-------------------------------
		yield return CommonApi.GetGuildInfoStart( (_info, _menbers) => {

			// 取得したデータの登録
			m_guildInfo = _info;
		}, 0, false);

		//-------------------------------
		// ギルドスタイル情報の取得
		//-------------------------------
		yield return CommonApi.GuildStyleListStart( (_obj) => {

			// 取得したデータの登録
			m_styleEnableInfo = _obj.infoS;
			// Both arrays come from the same response and are used below to filter and fill the
			// bars.
			m_styleStatusInfo = _obj.status_infoS;
		});

		//-----------------------------------------
		// 通信アイコンの削除
		//-----------------------------------------
		CommonUtilBase.DeleteConnectDialog();

		//---------------------------------
		// ウインドウ全体をONる
		//---------------------------------
		CommonUtilBase.SetChildActiveRecursively( gameObject, true );
		// Both windows are shown again only after all data has arrived.
		CommonUtilBase.SetChildActiveRecursively( GuildStyleDetailExec.instance.gameObject, true );

		//-------------------------------
		// ギルドスキル情報の分生成
		//-------------------------------
		foreach( GuildStyleElement element in GlobalResources.instance.guildStyleData.elements ){
			// スタイルがTRUEなら登録
			if(GuildUtil.isEnableGuildStyle( element, m_styleStatusInfo )){
				// The enable info is null when no entry matches. The status info comes from
				// GuildUtil's lookup.
				CreateBar( element, GetGuildStyleEnableInfo( element.style_no ), GuildUtil.GetGuildStyleStatusInfo( m_styleStatusInfo, element ) );
			}
		}

		//----------------------------------------
		// グリッドリポジション
		//----------------------------------------
		m_styleBarGrid.Reposition();

		//----------------------------------------
		// ポイントラベル値セット
		//----------------------------------------
		m_pointLabel.text = m_guildInfo.deliveryPoint.ToString();

		//-------------------------------
		// スキルバーの番選択表現
		//-------------------------------
		SelectExec( m_styleBarList[0] );

		// Rebuilds focus to include the new bars and the detail window's parts.
		m_FocusCom.SetParts( GetFocusObjList(), true );
	}

	/// <summary>スタイルメニューウィンドウを隠す</summary>
	public void WindowOFF(){
		// Only the children are hidden, so the object stays alive and can be shown again by
		// InitInfo.
		m_backEventSkip = true;
		CommonUtilBase.SetChildActiveRecursively( gameObject, false );
	}

	#region スキル関係

	/// <summary>
	/// スタイル有効情報の取得
	/// </summary>
	/// <param name="_style_no">スタイルナンバー</param>
	/// <returns>引数に対応したスタイル装備情報</returns>
	GuildStyleEnableInfo? GetGuildStyleEnableInfo( int _style_no ){

		// Stays null when the list is not loaded or no entry matches.
		GuildStyleEnableInfo? ret_info = null;

		if( m_styleEnableInfo != null ){
			foreach( GuildStyleEnableInfo info in m_styleEnableInfo ){
				if( info.style_no == _style_no ){
					// The loop does not break, so if style numbers repeat, the last match wins.
					ret_info = info;
				}
			}
		}
		return ret_info;
	}

	/// <summary>
	/// スタイルバーの作成
	/// </summary>
	/// <param name="_element">スキルバー要素</param>
	/// <param name="_enableInfo">スキル装備情報</param>
	/// <param name="_statusInfo">スタイルステータス情報</param>
	void CreateBar( GuildStyleElement _element, GuildStyleEnableInfo? _enableInfo, GuildStyleStatusInfo? _statusInfo ){

		// If the prefab failed to load or creation failed, the bar is skipped silently.
		if( m_barPrefab != null ){

			// 親子構造でのオブジェクトの生成
			GameObject go = CommonApiBase.CreatePreUI( m_barPrefab, m_styleBarGrid.transform );
			if( go != null ){

				// スタイルバードラッグパネルコントロール設定
				UIDragPanelContents dpc = go.AddComponent<UIDragPanelContents>();
				// Dragging a bar scrolls the style panel.
				dpc.draggablePanel = m_styleBarPanel;

				// スタイルバー制御取得
				GuildStyleBar bar = go.GetComponent<GuildStyleBar>();

				// スタイルバー情報更新
				bar.InfoUpdate( gameObject, SELECT_METHOD_NAME, _element, _enableInfo, _statusInfo );

				// スタイルバーリストに登録
				m_styleBarList.Add( bar);
			}
		}
	}

	/// <summary>
	/// スタイルバーの削除
	/// </summary>
	void DeleteBar(){

		if( m_styleBarList != null ){
			for( int ii = 0; ii < m_styleBarList.Count; ++ii ){
				// Destroyed at once so the grid is empty before new bars are created.
				DestroyImmediate( m_styleBarList[ii].gameObject );
			}
			m_styleBarList.Clear();
		}
	}

	/// <summary>
	/// スタイルバーの選択表現
	/// </summary>
	/// <param name="_select_bar">選択スタイルバー</param>
	void SelectExec( GuildStyleBar _select_bar ){

		// Only the passed bar is shown as selected. The detail window then shows that bar.
		foreach( GuildStyleBar bar in m_styleBarList ){
			bar.SelectExec( _select_bar == bar );
		}

		// スタイル詳細情報更新
		GuildStyleDetailExec.instance.InfoUpdate( _select_bar );
	}
	#endregion


	#region Child関係
	/// <summary>
	/// ウインドウを閉じる
	/// </summary>
	void WindowClose(){
		// NPCメニューを表示
		GuildManager.m_inst.guildNpcMenu.WindowDisp();

		// 自身と詳細ウインドウを破棄
		Destroy( gameObject );
		// The detail window is a separate object and has to be destroyed here as well.
		Destroy( GuildStyleDetailExec.instance.gameObject );
	}

	/// <summary>
	/// Childオブジェクトのクリック処理
	/// </summary>
	/// <param name="component">クリック対応したCollider所持のオブジェクト</param>
	public override void OnChildClick( GameObject component) {
		StartCoroutine( OnClickTask( component ) );
	}

	/// <summary>
	/// Childクリック処理コルーチン
	/// </summary>
	/// <param name="component">クリック対応したCollider所持のオブジェクト</param>
	/// <returns>コルーチン遷移用</returns>
	IEnumerator OnClickTask( GameObject component ){

		// Only the close button is handled.
		switch( component.name ){

		// ×ボタン
		case "CloseButton" :
			WindowClose();
			break;
		}
		yield return null;
	}

	public override void OnBackKey()
	{
		// Ignored while the menu is hidden by WindowOFF.
		if(m_backEventSkip)
		{
			// スキップ
			return;
		}
		WindowClose();
	}

	#endregion

	/// <summary>
	/// フォーカスのセット
	/// </summary>
	void SetFocus()
	{
		// Built in Awake, when there are no bars yet. InitInfo adds them later through SetParts.
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus( GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, base.gameObject );

		// 決定を押したときの動作
		m_FocusCom.onSubmitKeyAction = (GameObject obj) => {
			// A submit with nothing focused is ignored.
			if(obj == null)
			{
				return;
			}

			switch(obj.name)
			{
				// 「↑」
			case "ArrowUpButton" :
				// The arrow buttons belong to the detail window, so the submit is passed on to it
				// when it exists.
				if( GuildStyleDetailExec.instance != null )
				{
					GuildStyleDetailExec.instance.ClickUp();
				}
				break;
				// 「↓」
			case "ArrowDownButton" :
				if( GuildStyleDetailExec.instance != null )
				{
					GuildStyleDetailExec.instance.ClickDown();
				}
				break;
			}
		};
	}

	/// <summary>
	/// スタイルバーのリスト生成
	/// </summary>
	/// <returns></returns>
	List<GameObject> GetFocusObjList()
	{
		List<GameObject> result = new List<GameObject>();
		// スタイルダーを登録
		foreach(GuildStyleBar bar in m_styleBarList)
		{
			result.Add( bar.gameObject );
		}

		// 閉じるボダン
		result.Add( m_closeBtnLabel.transform.parent.gameObject);

		// スタイルの詳細ウィンドウ
		if(GuildStyleDetailExec.instance != null)
		{
			// The detail window's focus objects come after the bars and the close button.
			result.AddRange( GuildStyleDetailExec.instance.GetFocusObjList() );
		}

		return result;
	}

}
