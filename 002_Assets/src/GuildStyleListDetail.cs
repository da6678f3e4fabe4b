/*
 * Shows a scrollable list of the guild styles that the given status info enables, with a
 * description of the selected style. InitInfo builds one bar per enabled style, picks the
 * requested style, and stores a scroll position. Update applies that position on the next frame.
 * Closing destroys the bars, shows the guild status panel, waits for it to initialize, and then
 * hides this window.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ギルドスタイル詳細一覧表示制御
/// </summary>
public class GuildStyleListDetail : UiPanelControl {

	[SerializeField]
	UILabel m_titleLabel;				// タイトルラベル
	[SerializeField]
	UILabel m_closeButtonLabel;			// 閉じるボタンのラベル
	[SerializeField]
	UIDraggablePanel m_styleBarPanel;	// スタイルバーパネル
	[SerializeField]
	UIGrid m_styleBarGrid;				// スタイルバーグリッド
	[SerializeField]
	UIDraggablePanel m_styleDetailPanel;// スタイル詳細パネル
	[SerializeField]
	UILabel m_styleDetailLabel;			// スタイル詳細ラベル
	[SerializeField]
	UIScrollBar m_styleScrollBar;		// スタイルスクロールバー

	// 定数定義
	readonly string SELECT_METHOD_NAME = "SelectExec";

	/// <summary>
	/// Bars in the order they were created. Selection indexes and the scroll value are worked out
	/// from this order.
	/// </summary>
	List<GuildStyleBar> m_styleBarList;				// スタイルバーリスト
	GameObject m_barPrefab;							// バープレハブ
	/// <summary>
	/// Used to look up each selected style's status for its description.
	/// </summary>
	GuildStyleStatusInfo[] m_styleStatusInfo;		// スタイルステータス情報

	/// <summary>
	/// Set by InitInfo and cleared by Update, so the stored position is applied exactly once.
	/// </summary>
	bool m_scrollUpdate;							// スクロールバー更新？
	/// <summary>
	/// Normalized 0 to 1 position computed in InitInfo.
	/// </summary>
	float m_scrollValue;							// スクロールバー位置

	UIFocusableComponent m_FocusCom;

	/// <summary>
	/// 初期化
	/// </summary>
	protected override void Awake(){

		// 基底クラスの処理を通す
		base.Awake();

		// スタイルバーリスト生成
		m_styleBarList = new List<GuildStyleBar>();

		//------------------------------------------
		// スタイルバープレハブロード
		//------------------------------------------
		m_barPrefab = (GameObject)Resources.Load( "ui/GuildWindow/GuildStyleBar" );

		//-------------------------------
		// ラベル登録
		//-------------------------------
		m_titleLabel.text = StringTable.GetStringTable( (StringTable.TableData)1003 );
		// The window starts hidden, and Awake builds focus while the bar list is still empty.
		m_closeButtonLabel.text = StringTable.GetStringTable( (StringTable.TableData)1004 );

		//-------------------------------
		// ウインドウ全体OFF
		//-------------------------------
		AllWindowOnOff( false );

		// フォーカスセット
		SetFocus();
	}

	/// <summary>
	///更新処理
	/// </summary>
	/// <remarks>
	/// スクロールバーの位置設定のみ動作させます<br/>
	/// 下記がバグったためです<br/>
	/// ・InitInfo内にて、 m_styleScrollBar.scrollValue をセットすると動作しない<br/>
	/// ・sliderやbackgroundに値（1）をセットすると、所定の位置にスクロールバーが表示されるが、つかむことができない
	/// </remarks>
	void Update(){

		// スクロールバー更新？
		if( m_scrollUpdate ){
			// Cleared first so the position is applied only on this frame.
			m_scrollUpdate = false;

			// スクロールバーの位置設定
			m_styleScrollBar.scrollValue = m_scrollValue;
			// Makes the scroll bar redraw at the new value straight away.
			m_styleScrollBar.ForceUpdate();
		}
	}

	/// <summary>
	/// 情報のセット
	/// </summary>
	/// <param name="_style_no">スタイルナンバー</param>
	/// <param name="_styleStatusInfo">スタイルステータス情報</param>
	 public void InitInfo( int? _style_no, GuildStyleStatusInfo[] _styleStatusInfo ){

		// 取得スタイルステータス情報の設定とスキル情報の取得
		m_styleStatusInfo = _styleStatusInfo;

		//---------------------------------------
		// バーの生成
		//---------------------------------------
		int ii = 0;
		// Counts only bars that were actually created, so it matches positions in m_styleBarList.
		// Example: elements A (disabled), B, C with C requested gives index 1.
		int select_bar_index = 0;

		// スタイル情報の分ループ
		foreach( GuildStyleElement element in GlobalResources.instance.guildStyleData.elements ){

			// 取得したステータス情報からボーナス要素を取得
			if( GuildUtil.isEnableGuildStyle( element, m_styleStatusInfo ) &&
				CreateBar( element ) ){

				if( _style_no != null &&
					_style_no == element.style_no ){
					// If the style number is null or matches no bar, the first bar stays selected.
					// That requires at least one bar to exist.
					select_bar_index = ii;
				}
				++ii;
			}
		}

		// スタイルバーグリッドリポジション
		m_styleBarGrid.Reposition();

		// スタイルバー案更新
		SelectExec( m_styleBarList[select_bar_index] );

		// スクロールバーの位置を忘れないように控えておく（ScrollrListの処理を参考にして式を作成）
		if( m_styleScrollBar != null ){
			m_scrollUpdate = true;
			// Maps the index into 0 to 1. For example, index 2 of 5 bars gives 0.5. With a single
			// bar the range is 0 to 0, and InverseLerp returns 0.
			m_scrollValue = Mathf.InverseLerp( 0.0f, m_styleBarList.Count - 1, select_bar_index );
		}

		// Focus is rebuilt now that the bars exist.
		m_FocusCom.SetParts( GetFocusObjList(), true );
	}

	/// <summary>
	/// スタイルバーの作成
	/// </summary>
	/// <param name="_element">ギルドスタイル要素</param>
	/// <returns>true:成功  false:失敗</returns>
	bool CreateBar( GuildStyleElement _element ){

		// Returns false when the prefab did not load or creation failed, so no index is used up.
		if( m_barPrefab != null ){

			// 親子構造でのオブジェクトの生成
			GameObject go = CommonApiBase.CreatePreUI( m_barPrefab, m_styleBarGrid.transform );
			if( go != null ){

				// スタイルバードラッグパネルコントロール設定
				UIDragPanelContents dpc = go.AddComponent<UIDragPanelContents>();
				// Dragging a bar scrolls the bar panel.
				dpc.draggablePanel = m_styleBarPanel;

				// スタイルバー制御取得
				GuildStyleBar bar = go.GetComponent<GuildStyleBar>();

				// スタイルバー情報更新
				bar.InfoUpdate( gameObject,
								SELECT_METHOD_NAME,
								_element,
								default(GuildStyleEnableInfo?),
								default(GuildStyleStatusInfo?) );

				// スタイルバーリストに登録
				m_styleBarList.Add( bar );

				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// スタイルバーの削除
	/// </summary>
	void DeleteBar(){

		if( m_styleBarList != null ){
			for( int ii = 0; ii < m_styleBarList.Count; ++ii ){
				// The bars are destroyed at once rather than at the end of the frame, so the grid
				// holds no stale children.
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

		foreach( GuildStyleBar bar in m_styleBarList ){
			// Only the passed bar is shown as selected.
			bar.SelectExec( _select_bar == bar );
		}

		// スタイル詳細ラベル更新
		if( _select_bar.StyleElement != null ){
			// The description is built from the element together with its matching status info.
			m_styleDetailLabel.text = GuildUtil.CreateGuildStyleDescription( _select_bar.StyleElement,
																			 GuildUtil.GetGuildStyleStatusInfo( m_styleStatusInfo,
																												_select_bar.StyleElement ) );
		}

		// スタイル詳細バーパネルリポジション
		m_styleDetailPanel.ResetPosition();
	}

	/// <summary>
	/// ウインドウ全体表示OFF
	/// </summary>
	/// <param name="_b">有効／無効</param>
	void AllWindowOnOff( bool _b ){
		// Acts on this object and all of its children.
		CommonUtilBase.SetActiveRecursively( gameObject, _b );
	}

	/// <summary>
	/// ウインドウを閉じる処理
	/// </summary>
	/// <returns>コルーチン処理遷移用</returns>
	IEnumerator WindowClose(){

		// スタイルバー削除
		DeleteBar();
		// Hides the children first so the window is not shown while the status panel loads.
		CommonUtilBase.SetChildActiveRecursively( gameObject, false );

		CommonUtilBase.SetActiveRecursively( GuildManager.m_inst.guildMenu.guildStatus.gameObject, true );

		// Waits for the guild status panel to finish initializing before hiding the window
		// entirely.
		yield return GuildManager.m_inst.guildMenu.guildStatus.InitInfo();

		// ウインドウ全体え変え表示OFF
		AllWindowOnOff( false );
	}

	/// <summary>
	/// Childオブジェクトのクリック処理
	/// </summary>
	/// <param name="component">クリック対応したCollider所持のオブジェクト</param>
	public override void OnChildClick(GameObject component) {
		// The click is handled in a coroutine so that closing can yield on the status panel.
		StartCoroutine( OnClickTask(component) );
	}

	/// <summary>
	/// Childクリック処理コルーチン
	/// </summary>
	/// <param name="component">クリック対応したCollider所持のオブジェクト</param>
	/// <returns>コルーチン遷移用</returns>
	IEnumerator OnClickTask(GameObject component)
	{
		// Only the close button is handled; other names fall through.
		switch( component.name ){

		// ×ボタン
		case "CloseButton" :
			yield return WindowClose();
			break;
		}
		yield return null;
	}

	public override void OnBackKey()
	{
		// The back key closes the window the same way as the close button.
		StartCoroutine( WindowClose() );
	}

	/// <summary>
	/// フォーカスのセット
	/// </summary>
	void SetFocus()
	{
		// 作成
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus( GetFocusObjList().ToArray(),UIFocusableComponent.OperationMode.Cursor,base.gameObject );
	}

	#region スキル関係
	/// <summary>
	/// スキルバーのリスト生成
	/// </summary>
	/// <returns></returns>
	List<GameObject> GetFocusObjList()
	{
		// Focus order is the bars, then the detail window, then the close button.
		List<GameObject> result = new List<GameObject>();
		// スタイルバーを登録
		foreach(GuildStyleBar bar in m_styleBarList)
		{
			result.Add( bar.gameObject );
		}

		// 詳細
		result.Add(transform.Find("Disp/StyleDetailWindow").gameObject);

		// 閉じるボダン
		result.Add( m_closeButtonLabel.transform.parent.gameObject);

		return result;
	}
	#endregion
}
