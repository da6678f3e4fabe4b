/*
 * Shows a read-only list of the players picked for a bulk mail, one bar per entry in the array
 * passed to Create. Any click inside the panel acts like the back key: it runs the callback and
 * destroys the window. The confirmation window uses that callback to show itself again.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// メール一括送信に於いての選択済みユーザーを表示する
/// </summary>
public class MailTransmissionListWindow : UiPanelControl {

	[SerializeField] UILabel m_title_label; // 画面タイトルラベル
	[SerializeField] UILabel m_message_label; // メッセージラベル
	[SerializeField] UILabel m_back_button_label; // 戻るボタンのラベル
	[SerializeField] ScrollBarPanel_lambda m_scroll_bar_panel; // スクロール

	private UIFocusableComponent m_focus;                     // フォーカスのコンポーネント
	/// <summary>
	/// Runs before the window is destroyed, on any click or the back key.
	/// </summary>
	private System.Action m_call_back; // 戻るボタンコールバック

	// ウィンドウ作成
	public static MailTransmissionListWindow Create(
		System.Action dst, MailMultiAddressSelectBar.BarMetaData[] player_infos)
	{
		var pref		= CommonApiBase.CreateUi(
						  GameConstants.UI_ROOT_PATH,
						  "ui/MailWindow/MailTransmissionListWindow"
		);
		var component	= pref.GetComponent<MailTransmissionListWindow>();
		component.call_back = dst;
		// Bars are built right away from the given array; an empty array leaves only the back
		// button focusable.
		component.CreateBar(player_infos);

		return component;
	}

	//=================================================================================================================
	// MARK:プロパティ
	//=================================================================================================================
	// コールバック
	public System.Action call_back {
		set { m_call_back = value; }
	}

	//=================================================================================================================
	// MARK:MonoBehaviour
	//=================================================================================================================
	protected override void Awake()
	{
		base.Awake();

		m_title_label.text = StringTable.GetStringTable(StringTable.TableData.MAIL_MULTI_RIGHT_TITLE);
		m_message_label.text = StringTable.GetStringTable(StringTable.TableData.MAIL_MULTI_LIST_CHECK);
		m_back_button_label.text = StringTable.GetStringTable(StringTable.TableData.__TEMP2__CM_SEND);
	}

	//-----------------------------------------------------------------------------------------------------------------
	/// <summary>
	/// バー作成
	/// </summary>
	/// <param name="player_infos">選択プレイヤー情報</param>
	//-----------------------------------------------------------------------------------------------------------------
	public void CreateBar(MailMultiAddressSelectBar.BarMetaData[] player_infos)
	{
		// Existing bars are cleared first, so a second CreateBar call replaces the list rather
		// than adding to it.
		m_scroll_bar_panel.AllBarDestroy();
		m_scroll_bar_panel.CreateAndSetBar<MailMultiAddressSelectBar>(
			(MailMultiAddressSelectBar bar, int index)=> {
				// Bar index i shows player_infos[i], so the list keeps the array's order.
				bar.MetaData = player_infos[index];
		}, (List<MailMultiAddressSelectBar> list)=> {
		}, player_infos.Length, MailMultiAddressSelectBar.kResourcePath);

		m_scroll_bar_panel.ScrollReset();

		// フォーカスの設定
		UpdateFocus();
	}

	//-----------------------------------------------------------------------------------------------------------------
	// MARK:選択時のイベントを受け取る
	//-----------------------------------------------------------------------------------------------------------------
	public override void OnChildClick(GameObject component)
	{
		// Ignores which child was clicked; every click closes the list the same way as the back
		// key.
		OnBackKey();
	}

	//-----------------------------------------------------------------------------------------------------------------
	// MARK:戻るボタンが押された際の処理
	//-----------------------------------------------------------------------------------------------------------------
	public override void OnBackKey()
	{
		if (m_call_back != null)
		{
			m_call_back();
		}
		Destroy(gameObject);
	}

	//-----------------------------------------------------------------------------------------------------------------
	// MARK:フォーカスの更新
	//-----------------------------------------------------------------------------------------------------------------
	private void UpdateFocus()
	{
		List<GameObject> focus_list = new List<GameObject>();
		// Focus order: player bars top to bottom, then the back button. It is rebuilt on each
		// CreateBar because the bars are recreated.
		focus_list.AddRange(m_scroll_bar_panel.BarList.ToArray());
		focus_list.Add(m_back_button_label.transform.parent.gameObject);

		// Destroys the previous focus object so only one exists for this window.
		if(m_focus != null) {
			Destroy(m_focus.gameObject);
		}
		m_focus = UIFocusableComponent.CreateAndSetFocus(
			focus_list.ToArray(),
			UIFocusableComponent.OperationMode.Cursor,
			gameObject
		);
	}
}
