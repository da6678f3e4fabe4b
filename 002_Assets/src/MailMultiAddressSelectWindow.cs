/*
 * Lets the player pick several friends as mail recipients. A left list shows the friend roster one
 * page at a time, and a right list shows the current picks. OK or cancel reports the result
 * through the callback and destroys the window. CreateInFriends builds the window, requests the
 * friend list and fills the roster through SetPlayerInfos when the reply arrives. A ListSelecter
 * holds both the roster and the picks. Every click on either list updates it, then rebuilds both
 * lists and the focus order from it.
 */
using System.Collections.Generic;

using UnityEngine;


/// <summary>
/// メール複数アドレス選択画面
/// </summary>
public class MailMultiAddressSelectWindow : UiPanelControl {

	/// <summary>
	/// Resource path that CommonApiBase.CreateUi instantiates under the UI root to make this
	/// window.
	/// </summary>
	public static readonly string kRecourcePath
		= "ui/MailWindow/MailMultiAddressSelectWindow";

	[SerializeField] UILabel m_left_title_label = null; // 左タイトルラベル
	[SerializeField] UILabel m_cancel_button_label = null; // キャンセルボタンのラベル
	[SerializeField] UILabel m_right_title_label = null; // 右タイトルラベル
	[SerializeField] UILabel m_message_label = null; // メッセージラベル
	[SerializeField] UILabel m_ok_button_label = null; // Okボタンのラベル
	[SerializeField] BarPageControl m_bar_page_control = null; // ページコントロール

	[SerializeField] ScrollBarPanel_lambda m_left_list = null; // フレンドリストボックス
	[SerializeField] ScrollBarPanel_lambda m_right_list = null; // 選択リストボックス

	/// <summary>
	/// Page size. The left list shows at most this many bars, and page numbers become start indices
	/// by multiplying by it, so it must be above zero.
	/// </summary>
	[SerializeField] int m_max_bar_amount = 10; // バー出現数

	/// <summary>
	/// Holds the roster (list_datas) and the picked entries (select_datas); both lists are drawn
	/// only from here.
	/// </summary>
	private ListSelecter<MailMultiAddressSelectBar.BarMetaData> m_list_selecter;

	private UIFocusableComponent m_focus;                     // フォーカスのコンポーネント

	// コールバック
	private System.Action<MailMultiAddressSelectBar.BarMetaData[]> m_call_back = null;

	/// <summary>
	/// Returns before the friend list arrives, so the left list stays empty until the reply. The
	/// callback is set first, so OK or cancel works at any time.
	/// </summary>
	public static MailMultiAddressSelectWindow CreateInFriends(
		System.Action<MailMultiAddressSelectBar.BarMetaData[]> dst)
	{
		var pref		= CommonApiBase.CreateUi(
						  GameConstants.UI_ROOT_PATH,
						  kRecourcePath
		);
		var component	= pref.GetComponent<MailMultiAddressSelectWindow>();
		component.call_back = dst;

		CommonApi.ListingFriend(
				(infos) => {
					// Copies each friend record into bar data at the same index. The loop runs
					// backwards, but the result keeps the order of infos.
					var player_infos = new MailMultiAddressSelectBar.BarMetaData[infos.Length];
					for(var i=player_infos.Length-1;i>=0;--i) {
						player_infos[i] = new MailMultiAddressSelectBar.BarMetaData() {
							id = infos[i].inCharaNo,
							name = infos[i].inCharaName,
							level = infos[i].inLevel,
							job_name = GlobalResources.instance.featuresData.GetShortName(infos[i].inJobNo)
						};
					}

					component.SetPlayerInfos(player_infos);
					// Removes the connection dialog only after the roster has been handed to the
					// window.
					CommonUtilBase.DeleteConnectDialog();
				},
				true
		);

		return component;
	}

	//=================================================================================================================
	// MARK:プロパティ
	//=================================================================================================================
	// 選択後のコールバック
	public System.Action<MailMultiAddressSelectBar.BarMetaData[]> call_back {
		set { m_call_back = value; }
	}

	// 左タイトルラベルテキスト
	public string left_title_label_text {
		set { m_left_title_label.text = value; }
	}

	// 右タイトルラベルテキスト
	public string right_title_label_text {
		set { m_right_title_label.text = value; }
	}

	// メッセージラベルテキスト
	public string message_label_text {
		set { m_message_label.text = value; }
	}

	// 選択可能数
	public int max_select_amount {
		// Only changes the limit kept by the ListSelecter. The message text formatted in Awake
		// keeps the old count unless message_label_text is also set.
		set { m_list_selecter.max_select_amount = value; }
	}

	//=================================================================================================================
	// MARK:MonoBehaviour
	//=================================================================================================================
	protected override void Awake() {
		base.Awake();

		m_list_selecter = new ListSelecter<MailMultiAddressSelectBar.BarMetaData>();
		// Default limit of 10 picks; Awake also inserts this value into the message label below.
		m_list_selecter.max_select_amount = 10;

		// キャンセル、閉じるボタンにコントロールを追加する
		m_cancel_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		// Each button is the parent object of its label. Attaching UiComponentControl there links
		// it to this panel, and OnChildClick tells the buttons apart by object name.
		m_ok_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;

		// ページコントロールにバー生成の処理追加
		m_bar_page_control.UpdateFunc = (page)=> {
			// Page numbers here start at 1, so page 3 with a page size of 10 starts at roster
			// index 20.
			CreateFriendListBar((page-1)*m_max_bar_amount);
		};

		// フレンドリストをクリックしたら選択リストに表示する
		m_left_list.BarClickFunc = (GameObject bar)=> {
			// A roster bar click hands its data to the ListSelecter, then redraws the roster at
			// the current page. NowPageAsIdx serves as the zero-based page, matching page-1 above.
			// The picks list and focus are rebuilt afterwards.
			m_list_selecter.AddSelect((MailMultiAddressSelectBar.BarMetaData)bar.GetComponent<BarBase>().MetaData);
			CreateFriendListBar(m_bar_page_control.NowPageAsIdx*m_max_bar_amount);
			CreateSelectListBar();
			UpdateFocus();
		};

		// 選択リストをクリックしたら選択リストから削除する
		m_right_list.BarClickFunc = (GameObject bar)=> {
			// A picked bar click removes that entry from the ListSelecter. Both lists and the
			// focus order are then rebuilt the same way as for a roster click.
			m_list_selecter.RemoveSelect((MailMultiAddressSelectBar.BarMetaData)bar.GetComponent<BarBase>().MetaData);
			CreateFriendListBar(m_bar_page_control.NowPageAsIdx*m_max_bar_amount);
			CreateSelectListBar();
			UpdateFocus();
		};

		m_left_title_label.text      		= StringTable.GetStringTable(StringTable.TableData.MAIL_MULTI_LEFT_TITLE);
		m_cancel_button_label.text    		= StringTable.GetStringTable(StringTable.TableData.CM_CANCEL);
		m_right_title_label.text   			= StringTable.GetStringTable(StringTable.TableData.MAIL_MULTI_RIGHT_TITLE);
		// The count shown is the limit at Awake time, 10 by default.
		m_message_label.text				= string.Format(StringTable.GetStringTable(StringTable.TableData.MAIL_MULTI_PLAYER_COUNT), m_list_selecter.max_select_amount);
		m_ok_button_label.text				= StringTable.GetStringTable(StringTable.TableData.CM_OK);
	}

	//-----------------------------------------------------------------------------------------------------------------
	/// <summary>
	/// プレイヤー情報のセット
	/// </summary>
	//-----------------------------------------------------------------------------------------------------------------
	public void SetPlayerInfos(MailMultiAddressSelectBar.BarMetaData[] player_infos) {
		// Ceiling division: 23 entries at 10 per page give 2 + 1 = 3 pages, and 20 entries give
		// exactly 2. An empty roster gives 0, which is raised to 1 below so the page control
		// always has a page.
		m_bar_page_control.MaxPage = (player_infos.Length / m_max_bar_amount) + ((player_infos.Length % m_max_bar_amount) == 0 ? 0 : 1);
		if (m_bar_page_control.MaxPage <= 0) {
			m_bar_page_control.MaxPage = 1;
		}
		m_bar_page_control.NowPage = 1;
		// Clears the selecter before storing the new roster, then shows page one from index 0.
		m_list_selecter.ClearAll();
		m_list_selecter.list_datas = player_infos;
		CreateFriendListBar(0);
		UpdateFocus();
	}

	//-----------------------------------------------------------------------------------------------------------------
	/// <summary>
	/// フレンドリストバーの生成
	/// </summary>
	//-----------------------------------------------------------------------------------------------------------------
	private void CreateFriendListBar(int start_index) {
		// Old bars are destroyed first, so a start index at or past the end leaves the list empty.
		m_left_list.AllBarDestroy();

		// Counts the entries remaining from start_index, capped at the page size. With 23 entries,
		// index 20 gives 3 bars and index 0 gives 10.
		int bar_amount = m_list_selecter.list_datas.Length - start_index;
		bar_amount = ((bar_amount > m_max_bar_amount) ? m_max_bar_amount : bar_amount);
		if (bar_amount <= 0)  {
			return;
		}

		m_left_list.CreateAndSetBar<MailMultiAddressSelectBar>(
			(MailMultiAddressSelectBar bar, int bar_index)=> {
				// bar_index counts from 0 within the page, so the roster entry is offset by
				// start_index.
				bar.MetaData = m_list_selecter.list_datas[start_index+bar_index];
		}, (List<MailMultiAddressSelectBar> list)=> {
		}, bar_amount
		, MailMultiAddressSelectBar.kResourcePath);

		m_left_list.ScrollReset();
	}

	//-----------------------------------------------------------------------------------------------------------------
	/// <summary>
	/// 選択リストバーの生成
	/// </summary>
	//-----------------------------------------------------------------------------------------------------------------
	private void CreateSelectListBar() {
		m_right_list.AllBarDestroy();

		// The picks list is not paged; every pick gets a bar.
		int bar_amount = m_list_selecter.select_datas.Length;

		m_right_list.CreateAndSetBar<MailMultiAddressSelectBar>(
			(MailMultiAddressSelectBar bar, int bar_index)=> {
				bar.MetaData = m_list_selecter.select_datas[bar_index];
		}, (List<MailMultiAddressSelectBar> list)=> {
		}, bar_amount
		, MailMultiAddressSelectBar.kResourcePath);

		m_right_list.ScrollReset();
	}

	//-----------------------------------------------------------------------------------------------------------------
	// MARK:選択時のイベントを受け取る
	//-----------------------------------------------------------------------------------------------------------------
	public override void OnChildClick(GameObject component)
	{
		// Buttons are matched by GameObject name, so renaming them in the prefab stops these cases
		// matching.
		switch (component.name)
		{
			// キャンセルボタンが押された場合
			case "CancelButton":
				{
					OnBackKey();
				}
				break;

			// OKボタンが押された場合
			case "OKButton":
				{
					if(m_call_back != null)
					{
						// Passes the picks to the caller. Cancel passes null instead, so null
						// means nothing was confirmed.
						m_call_back(m_list_selecter.select_datas);
					}
					Destroy(gameObject);
				}
				break;
		}
	}
	//-----------------------------------------------------------------------------------------------------------------
	/// <summary>
	/// 端末の戻るボタンが押された際の処理
	/// </summary>
	//-----------------------------------------------------------------------------------------------------------------
	public override void OnBackKey() {
		if (m_call_back != null) {
			// Null separates cancel and the back key from OK, which passes the picks array.
			m_call_back(null);
		}
		Destroy(gameObject);
	}

	//-----------------------------------------------------------------------------------------------------------------
	/// <summary>
	/// フォーカスの更新
	/// </summary>
	//-----------------------------------------------------------------------------------------------------------------
	private void UpdateFocus() {
		// フォーカスを当てる対象
		List<GameObject> focus_targets = new List<GameObject>();
		// Focus order: roster bars, page controls, cancel, picked bars, then OK. It is rebuilt
		// after every list change because the bars are recreated.
		focus_targets.AddRange(m_left_list.BarList.ToArray());
		focus_targets.AddRange(m_bar_page_control.GetFocusObjList().ToArray());
		focus_targets.Add(m_cancel_button_label.transform.parent.gameObject);
		focus_targets.AddRange(m_right_list.BarList.ToArray());
		focus_targets.Add(m_ok_button_label.transform.parent.gameObject);

		// Destroys the previous focus object so only one exists for this window.
		if (m_focus != null) {
			Destroy(m_focus.gameObject);
		}
		m_focus = UIFocusableComponent.CreateAndSetFocus(
			focus_targets.ToArray(),
			UIFocusableComponent.OperationMode.Cursor,
			gameObject
		);
	}
}
