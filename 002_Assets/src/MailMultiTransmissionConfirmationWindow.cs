/*
 * Confirms a bulk mail send. It shows the recipients, subject and message, and the send button
 * passes subject and message to an IMailMultiTransmissionManager. Friend mode fills a manager with
 * the chosen player ids and lets the address bar open a list of those players. Guild mode uses a
 * guild manager and shows an all-members label. The send result appears in an OK window, and a
 * failed send is saved as failed mail. A successful resend deletes the saved copy, keyed by
 * is_failed and mail_no. The caller's callback gets true after a send attempt and false on cancel.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

/// <summary>
/// メール複数一括送信確認画面
/// </summary>
public class MailMultiTransmissionConfirmationWindow : UiPanelControl {

	public static readonly string kResourcePath
		= "ui/MailWindow/MailMultiTransmissionConfirmationWindow";

	[SerializeField] UILabel m_title_label; // 画面タイトルラベル
	[SerializeField] UILabel m_address_label; // アドレスラベル
	[SerializeField] UILabel m_address_input_label; // アドレス入力ラベル
	[SerializeField] UILabel m_subject_label; // 件名ラベル
	[SerializeField] UILabel m_subject_input_label; // 件名入力ラベル
	[SerializeField] UILabel m_message_input_label; // メッセージ入力ラベル
	[SerializeField] UILabel m_message_label; // メッセージラベル
	[SerializeField] UILabel m_transmission_button_label; // 送信ボタンのラベル
	[SerializeField] UILabel m_cancel_button_label; // キャンセルボタンのラベル

	private UIFocusableComponent m_focus; // フォーカスのコンポーネント
	private System.Action<bool> m_call_back; // 戻るボタンコールバック
	private System.Action m_address_click; // アドレス選択時のコールバック
	/// <summary>
	/// Set by both factories. The send button calls it without a null check, so a window built any
	/// other way needs mail_manager set before sending.
	/// </summary>
	private IMailMultiTransmissionManager m_mail_manager; // 一括送信マネージャー
	/// <summary>
	/// Defaults to false, and neither factory sets it. A caller resending saved failed mail sets it
	/// together with mail_no.
	/// </summary>
	private bool m_is_failed; // 送信失敗の履歴か
	/// <summary>
	/// Number of the saved failed mail to delete after a successful resend; used only when
	/// m_is_failed is true.
	/// </summary>
	private int m_mail_no; // メール番号

	public static MailMultiTransmissionConfirmationWindow CreateInFriendsMode(
		System.Action<bool> dst, string subject, string message, MailMultiAddressSelectBar.BarMetaData[] player_infos)
	{
		// Each picked player's id becomes an address; the names are collected separately only for
		// the label.
		var mail_manager = new MailMultiTransmissionManager();
		foreach(var info in player_infos) {
			mail_manager.AddAddress(info.id);
		}
		var player_names = new string[player_infos.Length];
		for(var i=0; i<player_names.Length; ++i) {
			player_names[i] = player_infos[i].name;
		}

		var pref		= CommonApiBase.CreateUi(
						  GameConstants.UI_ROOT_PATH,
						  kResourcePath
		);
		var component	= pref.GetComponent<MailMultiTransmissionConfirmationWindow>();
		component.mail_manager = mail_manager;
		component.SetMultiAddressName(player_names);
		component.subject_input_label_text = subject;
		component.message_input_label_text = message;
		component.call_back = dst;
		// Opening the recipient list hides this window, and the list's back callback makes it
		// active again.
		component.address_click = () => {
			MailTransmissionListWindow.Create(()=> {
				component.gameObject.SetActive(true);
			}, player_infos);
			component.gameObject.SetActive(false);
		};
		// GroupInfo is stored alongside the subject and message when a failed send is saved.
		component.GroupInfo = MailGroup.SelfSend;

		return component;
	}
	public static MailMultiTransmissionConfirmationWindow CreateInGuildMode(
		System.Action<bool> dst, string subject, string message)
	{
		// Adds no addresses here. Unlike friend mode, no address_click is set, so an AddressBar
		// click does nothing.
		var mail_manager = new MailGuildTransmissionManager();

		var pref		= CommonApiBase.CreateUi(
						  GameConstants.UI_ROOT_PATH,
						  kResourcePath
		);
		var component	= pref.GetComponent<MailMultiTransmissionConfirmationWindow>();
		component.mail_manager = mail_manager;
		component.address_input_label_text = StringTable.GetStringTable(StringTable.TableData.MAIL_ALL_MEMBERS);
		component.subject_input_label_text = subject;
		component.message_input_label_text = message;
		component.call_back = dst;
		component.GroupInfo = MailGroup.SelfSendGuild;
		return component;
	}

	//=================================================================================================================
	// MARK:プロパティ
	//=================================================================================================================
	// メールグループ
	public MailGroup GroupInfo {get; set;}

	// コールバック
	public System.Action<bool> call_back {
		set { m_call_back = value; }
	}

	// アドレス入力ラベルテキスト
	public string address_input_label_text {
		set { m_address_input_label.text = value; }
	}

	// 件名入力ラベルテキスト
	public string subject_input_label_text {
		set { m_subject_input_label.text = value; }
	}

	// メッセージ入力ラベルテキスト
	public string message_input_label_text {
		set { m_message_input_label.text = value; }
	}

	// アドレス選択時のコールバック
	public System.Action address_click {
		set { m_address_click = value; }
	}

	// 一括送信マネージャー
	public IMailMultiTransmissionManager mail_manager {
		set { m_mail_manager = value; }
	}

	public void SetMultiAddressName(string[] player_names)
	{
		// CommonApi builds the recipient text from the names, given the label it has to fit in.
		m_address_input_label.text = CommonApi.GetMultiAddressNameOmission(player_names, m_address_input_label);
	}

	// 送信失敗の履歴か
	public bool is_failed {
		set { m_is_failed = value; }
	}

	// メール番号
	public int mail_no {
		set { m_mail_no = value; }
	}

	//=================================================================================================================
	// MARK:MonoBehaviour
	//=================================================================================================================
	protected override void Awake()
	{
		// Labels and focus are set up here, before the factories fill in the recipient, subject
		// and message text.
		base.Awake();

		// 各ラベルの設定
		m_title_label.text = StringTable.GetStringTable(StringTable.TableData.MAIL_MULTI_CONFIRMATION_TITLE);
		m_address_label.text = StringTable.GetStringTable(StringTable.TableData.MAIL_QUEST_TO);
		m_subject_label.text = StringTable.GetStringTable(StringTable.TableData.MAIL_QUEST_SUBJECT);
		m_message_label.text = StringTable.GetStringTable(StringTable.TableData.MAIL_QUEST_MESSAGE);
		m_transmission_button_label.text = StringTable.GetStringTable(StringTable.TableData.MAIL_QUEST_SEND);
		m_cancel_button_label.text = StringTable.GetStringTable(StringTable.TableData.CM_CANCEL);

		// フォーカスの設定
		UpdateFocus();
	}

	//-----------------------------------------------------------------------------------------------------------------
	// MARK:選択時のイベントを受け取る
	//-----------------------------------------------------------------------------------------------------------------
	public override void OnChildClick(GameObject component)
	{
		switch (component.name)
		{
			// アドレスボタンが押された場合
			case "AddressBar":
				{
					if(m_address_click != null)
					{
						m_address_click();
					}
				}
				break;

			// 送信ボタンがクリックされたときのイベント
			case "TransmissionButton":
				{
					// The result callback starts with the failure texts and replaces them only
					// when result is GAMEAPIRESULT_OK.
					m_mail_manager.Transmission((result)=>
					{
						var res_title	= StringTable.GetStringTable(StringTable.TableData.MAIL_FAILED_TITLE);
						var res_message	= StringTable.GetStringTable(StringTable.TableData.MAIL_FAILED_INFO);

						// 送信成功した場合
						if(result == ServerApiResult.GAMEAPIRESULT_OK)
						{
							res_title	= StringTable.GetStringTable(StringTable.TableData.MAIL_SUCCESS_TITLE);
							res_message	= StringTable.GetStringTable(StringTable.TableData.MAIL_SUCCESS_INFO);

							// 送信成功した場合、失敗履歴を削除する
							if(m_is_failed)
							{
								// A successful resend of saved failed mail removes that saved
								// entry by its number.
								MailMenuWindow.DeleteConserveMail(MailMenuWindow.ConserveType.Failed, m_mail_no);
							}
						}
						// 失敗した場合
						else
						{
							// Any result other than OK saves the subject and message, as currently
							// shown in the labels, together with GroupInfo as failed mail.
							MailMenuWindow.SetConserveMail(MailMenuWindow.ConserveType.Failed, m_subject_input_label.text, m_message_input_label.text, GroupInfo, false);
						}

						// 送信完了通知ウィンドウの作成
						OkWindowExec.Create((res)=>
						{
							// 戻る側に送信結果を渡して破棄
							if(m_call_back != null)
							{
								// True means a send was attempted and its result shown, whether or
								// not it succeeded; only cancel and back report false.
								m_call_back(true);
							}
							Destroy(gameObject);
						}, res_title, res_message);
					}, m_subject_input_label.text, m_message_input_label.text);

					// 自分自身を非表示にして、送っているように見せかける
					gameObject.SetActive(false);
				}
				break;

			// キャンセルボタンが押された場合
			case "CancelButton":
				{
					OnBackKey();
				}
				break;
		}
	}

	//-----------------------------------------------------------------------------------------------------------------
	// MARK:戻るボタンが押された際の処理
	//-----------------------------------------------------------------------------------------------------------------
	public override void OnBackKey()
	{
		if (m_call_back != null)
		{
			// False tells the caller that nothing was sent.
			m_call_back(false);
		}
		Destroy(gameObject);
	}

	//-----------------------------------------------------------------------------------------------------------------
	// MARK:フォーカスの更新
	//-----------------------------------------------------------------------------------------------------------------
	private void UpdateFocus()
	{
		List<GameObject> focus_list = new List<GameObject>();
		// Focus covers only cancel and send; the address bar is not in the list.
		focus_list.Add(m_cancel_button_label.transform.parent.gameObject);
		focus_list.Add(m_transmission_button_label.transform.parent.gameObject);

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
