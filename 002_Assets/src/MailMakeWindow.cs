/*
 * Drives a mail composition window: one of two static Create overloads builds it and fills the
 * subject, body and, for replies, a fixed recipient. Awake localizes the labels and reads the
 * attachment weight cap, and the Start coroutine decides whether attaching is allowed and computes
 * an attachment count limit from course info. Button clicks go through OnChildClick into one
 * coroutine dispatcher keyed on the clicked object's name, guarded by m_isClickUpdate until a
 * dialog callback or OnEnable clears it. Address and item pickers hide this window and re-enable
 * it from their callbacks, writing the chosen recipient or attachment back into fields. Sending
 * checks the recipient and weight, asks for confirmation and posts the mail; on failure it stores
 * the text as a failed saved mail, then reports Close to the caller and destroys the window.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Text;
using System.Globalization;

/// <summary>
/// メールの作成を行うウインドウ.
/// </summary>
public class MailMakeWindow : UiPanelControl
{
	/// <summary>
	/// アタッチ上限のデフォルト値.
	/// </summary>
	private int m_MailAttachMaxCount = 10;

	/// <summary>
	/// メールアイテム送付容量上限.
	/// </summary>
	private int m_AttachWeightMax = 900;

	/// <summary>
	/// 初期値にはいるコメント.
	/// </summary>
	private string m_QuoteText = string.Empty;

	/// <summary>
	/// タイトルのラベル.
	/// </summary>
	[SerializeField]
	private UILabel m_TitleLabel = null;

	/// <summary>
	/// 送信ボタンのラベル.
	/// </summary>
	[SerializeField]
	private UILabel m_TransmissionButtonLabel = null;

	/// <summary>
	/// メール文リセットボタンのラベル.
	/// </summary>
	[SerializeField]
	private UILabel m_MessageResetButtonLabel = null;

	/// <summary>
	/// 保存ボタンのラベル.
	/// </summary>
	[SerializeField]
	private UILabel m_ConserveButtonLabel = null;

	/// <summary>
	/// 閉じるボタンのラベル.
	/// </summary>
	[SerializeField]
	private UILabel m_CloseButtonLabel = null;

	/// <summary>
	/// アドレスのテキストラベル.
	/// </summary>
	[SerializeField]
	private UILabel m_AddressTextLabel = null;

	/// <summary>
	/// 件名のテキストラベル.
	/// </summary>
	[SerializeField]
	private UILabel m_SubjectTextLabel = null;

	/// <summary>
	/// アドレスの入力ラベル.
	/// </summary>
	[SerializeField]
	private UILabel m_AddressLabel = null;

	/// <summary>
	/// アドレスの入力ボタンのオブジェクト.
	/// </summary>
	[SerializeField]
	private GameObject m_AddressObj = null;

	/// <summary>
	/// アドレスの背景.
	/// </summary>
	[SerializeField]
	private UISprite m_AddressBack = null;

	/// <summary>
	/// アイテムの添付テキスト.
	/// </summary>
	[SerializeField]
	private UILabel m_AttachTextLabel = null;

	/// <summary>
	/// 添付するアイテム選択オブジェクト.
	/// </summary>
	[SerializeField]
	private GameObject m_AttachItemObj = null;

	/// <summary>
	/// 選択した添付アイテム名.
	/// </summary>
	[SerializeField]
	private UILabel m_AttachItemNameLabel = null;

	/// <summary>
	/// 選択した添付アイテムの画像.
	/// </summary>
	[SerializeField]
	private UISprite m_AttachItemTexture = null;

	/// <summary>
	/// 選択した添付アイテムのフレーム画像.
	/// </summary>
	[SerializeField]
	private UISprite m_AttachFrameTexture = null;

	/// <summary>
	/// ☆の親.
	/// </summary>
	[SerializeField]
	private UIGrid m_RankRoot = null;

	/// <summary>
	/// Slash.
	/// </summary>
	[SerializeField]
	private UILabel m_SlashLabel = null;

	/// <summary>
	/// 件名のインプットフィールド.
	/// </summary>
	[SerializeField]
	private InputCheck m_SubjectInput = null;

	/// <summary>
	/// 本文のインプットフィールド.
	/// </summary>
	[SerializeField]
	private InputCheck m_MessageInput = null;

	/// <summary>
	/// アイテム説明パネル.
	/// </summary>
	[SerializeField]
	private ItemDescPanel m_DescPanel = null;

	/// <summary>
	/// 差出先のplayerNo.
	/// </summary>
	private int m_SendPlayerNo = 0;

	/// <summary>
	/// 添付するアイテム.
	/// </summary>
	private InventoryListResponsePacket.Bag? m_AttachSelectItem = null;

	/// <summary>
	/// 添付するアイテム数.
	/// </summary>
	private int m_AttachItemCount = 0;

	/// <summary>
	/// 外部処理送る前に行うメニューへの処理結果.
	/// </summary>
	private Action<MailMenuWindow.Result> m_Result = null;

	/// <summary>
	/// 保存やデータで読み込んだメール情報.
	/// </summary>
	private MailInfo? m_MailInfo = null;

	/// <summary>
	/// 添付アイテム判定不可フラグ.
	/// </summary>
	private bool m_IsNotAttach = false;

	/// <summary>
	/// コース情報取得済フラグ.
	/// </summary>
	private bool m_IsGetCourseInfo = false;

	/// <summary>
	/// アイテムバーパーツ.
	/// </summary>
	protected ItemBarCommonParts CommonParts;

	/// <summary>
	/// Sprite name put on the address background when a reply fixes the recipient, together with
	/// disabling the address button's collider.
	/// </summary>
	private readonly string NON_SELECT_SPRITE = "windowFrame";

	/// <summary>
	/// ボタン処理中フラグ.
	/// </summary>
	private bool m_isClickUpdate;

	//フォーカス移動のサポートで追加.
	private UIFocusableComponent m_FocusCom;

	/// <summary>
	/// 一般メール投函時の生成.
	/// </summary>
	/// <returns>生成したメール作成ウインドウのコンポーネントを返す.</returns>
	/// <param name="res">Res.</param>
	/// <param name="quote_text">Quote text.</param>
	/// <param name="subject">Subject.</param>
	public static MailMakeWindow Create(Action<MailMenuWindow.Result> res, string quote_text, string subject)
	{
		// Builds the window from the prefab path and fills the quote text and subject; m_MailInfo
		// becomes null, so no recipient is preset and the user must pick one before sending.
		MailMakeWindow ret_win = CommonApiBase.CreateUi("UI Root (2D)", "ui/MailWindow/MailMakeWindow").GetComponent<MailMakeWindow>();
		ret_win.SetInfo(res, quote_text, subject);

		return ret_win;
	}

	/// <summary>
	/// 特殊メール投函時の生成.
	/// </summary>
	/// <returns> 生成したメール作成ウインドウのコンポーネントを返す.</returns>
	/// <param name="res">Res.</param>
	/// <param name="reply_mail"> 返信対象メールのデータ.</param>
	public static MailMakeWindow Create(Action<MailMenuWindow.Result> res, MailInfo? reply_mail)
	{
		// Reply variant: the passed mail decides whether the recipient is locked (ordinary mail)
		// or left open (PROPERTY_MODIFICATION); a null mail leaves every input as Awake set it.
		MailMakeWindow ret_win = CommonApiBase.CreateUi("UI Root (2D)", "ui/MailWindow/MailMakeWindow").GetComponent<MailMakeWindow>();
		ret_win.SetInfo(res, reply_mail);

		return ret_win;
	}

	/// <summary>
	/// Awake this instance.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.S_2538);

		//下の３つはリソースを作った順番の都合で.
		m_TransmissionButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.S_2539);
		m_MessageResetButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.S_2540);
		m_ConserveButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.S_2541);

		m_CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.S_2542);
		m_AddressTextLabel.text = StringTable.GetStringTable(StringTable.TableData.S_2543);
		m_SubjectTextLabel.text = StringTable.GetStringTable(StringTable.TableData.S_2544);

		m_AttachTextLabel.text = StringTable.GetStringTable(StringTable.TableData.S_2614);

		m_AddressLabel.text = StringTable.GetStringTable(StringTable.TableData.S_2545);
		m_SubjectInput.m_placeholderText = StringTable.GetStringTable(StringTable.TableData.S_2546);
		m_MessageInput.m_placeholderText = StringTable.GetStringTable(StringTable.TableData.S_2547);

		//アイテム送付容量取得.
		ConstElement ele = GlobalResources.instance.constData.Find(GameConstants.MAIL_ATTACH_WEIGHT_MAX);
		// The weight cap is the first value of the MAIL_ATTACH_WEIGHT_MAX constant, or 900 when
		// that entry is missing; int.Parse throws if the value is not an integer.
		if (ele != null)
		{
			m_AttachWeightMax = int.Parse(ele.value[0]);
		}
		else
		{
			m_AttachWeightMax = 900;
		}

		//アイテムの送付を行わない言語設定の場合はGUIも非表示にする.
		if (GameConstants.CheckMailTradeBlockLang(StringTable.languageType) == true)
		{
			// In languages where mail trading is blocked, both the attach caption and the attach
			// button are hidden, so the item picker cannot be opened.
			m_AttachTextLabel.gameObject.SetActive(false);
			m_AttachItemObj.SetActive(false);
		}

		//アイテムのランクアイコンの生成もここで先にやる.
		CommonParts.GetRankIcon(m_RankRoot, m_SlashLabel);

		//フォーカス処理の追加.
		SetFocus();
	}

	/// <summary>
	/// Start this instance.
	/// </summary>
	private IEnumerator Start()
	{
		//ここでStringTable経由での「未設定」設定を行わないように編集.
		m_SubjectInput.defaultText = string.Empty;
		m_MessageInput.defaultText = string.Empty;

		//レベル10未満はアイテムの添付を不可にする.
		if (PlayerController.inst.playerStatus.level < 10)
		{
			// Players below level 10 get m_IsNotAttach, which AttachItemUpdate turns into a red
			// notice and a disabled attach collider; it must be set before the AttachItemUpdate
			// call just below.
			m_IsNotAttach = true;
		}
		// With no item selected yet, this shows either the blocked notice or the empty-attachment
		// caption.
		AttachItemUpdate();

		//通信演出.
		CommonUtilBase.CreateConnectDialog();

		// Base attachment count limit, from MAIL_ATTACH_MAX or 10 if absent; the course bonuses
		// below are added on top of it.
		ConstElement ele = GlobalResources.instance.constData.Find(GameConstants.MAIL_ATTACH_MAX);
		if (ele != null)
		{
			m_MailAttachMaxCount = int.Parse(ele.value[0]);
		}
		else
		{
			m_MailAttachMaxCount = 10;
		}

		//プレイヤー権限情報取得.
		if (m_IsGetCourseInfo == false)
		{
			// Course info is requested at most once per window; the flag stops later runs of this
			// block from repeating the request, and the callback's result is ignored.
			yield return GameSystem.inst.StartCoroutine(MyPageCourseInfo.UpdateCourseInfo((bool obj) => { }, GameSystem.inst));
			m_IsGetCourseInfo = true;
		}

		//権限情報取得.
		int enable_course = 0;
		// The enabled course type arrives through the callback into enable_course, which stays 0
		// if the callback never assigns it.
		yield return MyPageCourseInfo.GetEnableCourseType_1Day((int ret) => { enable_course = ret; }
			, AccountInfo.inst.user_course_types);

		//追加アタッチ枠数量による処理.
		if (MyPageCourseInfo.IsCourseType_Normal300_(enable_course) == true
			|| MyPageCourseInfo.IsCourseType_Normal350_(enable_course) == true)
		{
			// Each course check is a separate if, so bonuses stack: with a base of 10, a
			// 300-course bonus of 5 and an ALL bonus of 3, the limit becomes 18 when both checks
			// pass. A missing constant adds nothing.
			ConstElement c_ele = GlobalResources.instance.constData.Find(GameConstants.MAIL_APPEND_ADD_NUM_COURSE_300);
			if (c_ele != null)
			{
				m_MailAttachMaxCount += int.Parse(c_ele.value[0]);
			}
		}

		if (MyPageCourseInfo.IsCourseType_Normal500_(enable_course) == true)
		{
			ConstElement c_ele = GlobalResources.instance.constData.Find(GameConstants.MAIL_APPEND_ADD_NUM_COURSE_500);
			if (c_ele != null)
			{
				m_MailAttachMaxCount += int.Parse(c_ele.value[0]);
			}
		}

		if (MyPageCourseInfo.IsCourseType_Normal700_(enable_course) == true)
		{
			ConstElement c_ele = GlobalResources.instance.constData.Find(GameConstants.MAIL_APPEND_ADD_NUM_COURSE_700);
			if (c_ele != null)
			{
				m_MailAttachMaxCount += int.Parse(c_ele.value[0]);
			}
		}

		if (MyPageCourseInfo.IsCouseType_All_(enable_course) == true)
		{
			ConstElement c_ele = GlobalResources.instance.constData.Find(GameConstants.MAIL_APPEND_ADD_NUM_COURSE_ALL);
			if (c_ele != null)
			{
				m_MailAttachMaxCount += int.Parse(c_ele.value[0]);
			}
		}

		//通信演出解除.
		CommonUtilBase.DeleteConnectDialog();
	}

	/// <summary>
	/// メール返信時のテキスト整形.
	/// </summary>
	/// <returns>文字列.</returns>
	/// <param name="in_text">入力文字列.</param>
	public static string ReplyTextSetting(string in_text)
	{
		// Without this guard an empty input would come back as a newline followed by a lone '>'.
		if (in_text.Length <= 0 || in_text == string.Empty)
		{
			return string.Empty;
		}

		//一行目に>を付けて、改行の前も>を付ける.
		string row_text = ">" + in_text;
		// Prefixes the first line and every line after a newline with '>', then puts a newline in
		// front so the quote begins on the second line: "hi\nok" becomes "\n>hi\n>ok".
		string new_text = "\n" + row_text.Replace("\n", "\n>");

		return new_text;
	}

	/// <summary>
	/// 自由メール送信時の情報セット.
	/// </summary>
	/// <param name="res">Res.</param>
	/// <param name="quote_text">Quote text.</param>
	/// <param name="subject">Subject.</param>
	private void SetInfo(Action<MailMenuWindow.Result> res, string quote_text, string subject)
	{
		// Free mail: m_MailInfo is cleared, so a successful send takes the quest-progress branch
		// rather than deleting a failed saved mail.
		m_QuoteText = quote_text;
		m_Result = res;
		m_MailInfo = null;

		//初期値設定.
		m_MessageInput.text = m_QuoteText;
		m_SubjectInput.text = subject;
	}

	/// <summary>
	/// 受信メール返信の情報セット.
	/// </summary>
	/// <param name="res">Res.</param>
	/// <param name="reply_mail">Reply mail.</param>
	private void SetInfo(Action<MailMenuWindow.Result> res, MailInfo? reply_mail)
	{
		m_Result = res;
		m_MailInfo = reply_mail;

		//通常メール(変性メール以外).
		if (m_MailInfo != null && m_MailInfo.Value.group != MailGroup.PROPERTY_MODIFICATION)
		{
			// Reply to an ordinary mail: the recipient comes from the original sender and is
			// locked by disabling the address collider, the subject is kept as-is, and the body is
			// quoted with ReplyTextSetting.
			m_QuoteText = m_MailInfo.Value.messsage;
			m_SendPlayerNo = m_MailInfo.Value.player_no;
			m_AddressLabel.text = m_MailInfo.Value.player_name;
			m_AddressObj.GetComponent<Collider>().enabled = false;
			m_AddressBack.spriteName = NON_SELECT_SPRITE;
			m_SubjectInput.text = m_MailInfo.Value.title;
			m_MessageInput.text = ReplyTextSetting(m_QuoteText);
		}
		else if (m_MailInfo != null)
		{
			//変性メール引用情報は入力情報側で再設定する.
			m_QuoteText = m_MailInfo.Value.messsage;
			// PROPERTY_MODIFICATION mail: the body is copied without quoting and m_SendPlayerNo
			// stays 0, so sending first requires choosing a recipient.
			m_SubjectInput.text = m_MailInfo.Value.title;
			m_MessageInput.text = m_QuoteText;
		}
	}

	/// <summary>
	/// 送信ボタンの処理.
	/// </summary>
	/// <returns>通信完了待ちコルーチン.</returns>
	private IEnumerator TransmissionExec()
	{
		//宛先設定してない場合.
		if (m_SendPlayerNo == 0 || m_AddressLabel.text == string.Empty)
		{
			// Missing recipient, meaning player number 0 or an empty address label: shows an
			// error, clears the click lock in the dialog callback, and stops without sending.
			OkWindowExec.Create(
				(bool res) => {
					m_isClickUpdate = false;
				},
				StringTable.GetStringTable(StringTable.TableData.S_2551),
				StringTable.GetStringTable(StringTable.TableData.S_2556));

			yield break;
		}

		//選択したアイテムの容量が送付容量上限を超える場合はブロックして送信させない.
		if (m_AttachSelectItem != null)
		{
			ItemElement ele = GlobalResources.instance.itemData.find(m_AttachSelectItem.Value.itemNo);
			// Total weight is the per-item weight times the count: weight 100 with count 10 gives
			// 1000, which exceeds the default cap of 900 and blocks sending. The cap is put into
			// the message through string.Format.
			if (ele.weight * m_AttachItemCount > m_AttachWeightMax)
			{
				OkWindowExec.Create(
					(bool res) => {
						m_isClickUpdate = false;
					},
					StringTable.GetStringTable(StringTable.TableData.S_2551),
					string.Format(StringTable.GetStringTable(StringTable.TableData.S_2568), m_AttachWeightMax));

				yield break;
			}
		}

		// Only a Yes answer starts TransmissionTask; either answer releases the click lock first,
		// so the buttons respond again.
		YesNoExec.Create(
			(bool res) =>
			{
				m_isClickUpdate = false;
				if (res == true)
				{
					StartCoroutine(TransmissionTask());
				}
			},
			StringTable.GetStringTable(StringTable.TableData.S_2539),
			StringTable.GetStringTable(StringTable.TableData.S_2548)
		);
	}

	/// <summary>
	/// 保存ボタンの処理.
	/// </summary>
	/// <returns>通信完了待ちコルーチン.</returns>
	private IEnumerator ConserveExec()
	{
		YesNoExec.Create(
			(bool res) =>
			{
				m_isClickUpdate = false;
				if (res == true)
				{
					// Stores the current subject and body under the Conserve type with group
					// PROPERTY_MODIFICATION, the group that SetInfo loads without locking the
					// recipient.
					bool isConserve = MailMenuWindow.SetConserveMail(
					MailMenuWindow.ConserveType.Conserve,
					m_SubjectInput.text,
					m_MessageInput.text,
					MailGroup.PROPERTY_MODIFICATION,
					true
					);

					//保存結果による切り分け.
					if (isConserve == true)
					{
						OkWindowExec.Create(
							(bool o_res) =>
							{
								gameObject.SetActive(true);
							},
							StringTable.GetStringTable(StringTable.TableData.S_2554),
							StringTable.GetStringTable(StringTable.TableData.S_2555)
						);
					}
					else
					{
						OkWindowExec.Create(
							(bool o_res) =>
							{
								gameObject.SetActive(true);
							},
							StringTable.GetStringTable(StringTable.TableData.S_2558),
							StringTable.GetStringTable(StringTable.TableData.S_2559)
						);
					}

					// The window is hidden right after the result dialog is created; that dialog's
					// callback re-activates it, and OnEnable then clears the click lock again.
					gameObject.SetActive(false);
				}
			},
			StringTable.GetStringTable(StringTable.TableData.S_2541),
			StringTable.GetStringTable(StringTable.TableData.S_2553)
		);
		yield break;
	}

	/// <summary>
	/// メール文リセットボタンの処理.
	/// </summary>
	/// <returns>通信完了待ちコルーチン.</returns>
	private IEnumerator MessageResetExec()
	{
		YesNoExec.Create(
			(bool res) =>
			{
				m_isClickUpdate = false;
				// Yes clears only the body; the subject, recipient and attachment stay as they
				// are.
				if (res == true)
				{
					//デフォルトで表示していた値をクリア対象とする.
					m_MessageInput.text = string.Empty;
				}
			},
			StringTable.GetStringTable(StringTable.TableData.S_2540),
			StringTable.GetStringTable(StringTable.TableData.S_2562)
		);

		yield break;
	}

	/// <summary>
	/// アドレス選択ボタンの処理.
	/// </summary>
	/// <returns>通信完了待ちコルーチン.</returns>
	private IEnumerator AddressSelectExec()
	{
		//宛先リスト画面生成.
		MailAddressSelectWindow.Create(
			(bool res, FriendInfo? info) =>
			{
				m_isClickUpdate = false;
				//宛先相手のplayerNoと名前を取得し、ラベルに値を設定する.
				gameObject.SetActive(true);
				// The recipient changes only on an OK result that carries a FriendInfo; cancelling
				// keeps the previous number and label. Re-activating the window above also runs
				// OnEnable, which clears the click lock too.
				if (res && info != null)
				{
					m_SendPlayerNo = info.Value.inCharaNo;
					m_AddressLabel.text = info.Value.inCharaName;
				}
			},
			m_SendPlayerNo
		);

		//ウインドウを隠す.
		gameObject.SetActive(false);

		yield break;
	}

	/// <summary>
	/// 添付ボタン選択時の生成.
	/// 得る情報はアイテム選択ウインドウに直接送信させて、
	/// 結果でこちらで受け取ってセットする.
	/// </summary>
	private void CreateItemAttachWindow()
	{
		// The current selection is passed to the picker. This window is re-enabled whatever the
		// result, and only OK replaces the item and count and refreshes the display.
		AttachItemSelectBagWindow.Create(
			(GameConstants.WindowResult res, InventoryListResponsePacket.Bag? selectItem, int count) =>
			{
				gameObject.SetActive(true);
				if (res == GameConstants.WindowResult.OK)
				{
					//設定データの更新.
					m_AttachSelectItem = selectItem;
					m_AttachItemCount = count;

					//添付アイテム表示の更新.
					AttachItemUpdate();
				}
			},
			m_AttachSelectItem
		);
	}

	/// <summary>
	/// 添付するアイテム選択ボタンの処理.
	/// </summary>
	/// <returns>通信完了待ちコルーチン.</returns>
	private IEnumerator AttachItemSelectExec()
	{
		//添付するアイテム選択生成.
		CreateItemAttachWindow();

		//ウインドウを隠す.
		gameObject.SetActive(false);

		yield break;
	}

	/// <summary>
	/// メール送信ウインドウの処理ラッパー.
	/// </summary>
	/// <returns>通信完了待ちコルーチン.</returns>
	private IEnumerator TransmissionTask()
	{
		//通信演出.
		CommonUtilBase.CreateConnectDialog();

		//件名が未設定の場合.
		string subject = m_SubjectInput.text;
		if (subject == string.Empty)
		{
			// A blank subject is replaced by a localized default only for the post; the saved-mail
			// calls below store the raw input.
			subject = StringTable.GetStringTable(StringTable.TableData.S_2557);	//メール
		}

		//メール送信処理.
		ServerApiResult s_res = ServerApiResult.Error;
		long uid = 0;
		int num = 0;
		if (m_AttachSelectItem != null)
		{
			uid = m_AttachSelectItem.Value.itemUniqueNo;
			num = m_AttachItemCount;
		}
		// s_res starts as Error and is only overwritten by this callback, so if the callback does
		// not assign it the send is handled as a generic failure.
		yield return CommonApi.MailPostStart(
			(ServerApiResult dst) =>
			{
				s_res = dst;
			},
			MailGroup.Friend,
			m_SendPlayerNo,
			subject,
			m_MessageInput.text,
			uid,	//アイテムのユニークNo指定で送付,指定なしなら0を指定する.
			num		//↑の添付アイテムの添付数指定.
		);

		//添付アイテムを送信した場合はショートカットを更新する.
		if (s_res == ServerApiResult.GAMEAPIRESULT_OK)
		{
			// After a successful send with an item, that item's shortcut is refreshed only if it
			// is registered as one; this runs while the connect dialog is still shown.
			if (uid > 0)
			{
				if(ShortCutManager.m_inst.myCharaShortcut.IsShortCut(uid) == true)
				{
					yield return ShortCutManager.m_inst.ItemShortCutUpdate(uid);
				}
			}
		}

		//通信演出解除.
		CommonUtilBase.DeleteConnectDialog();

		//送信成功.
		if (s_res == ServerApiResult.GAMEAPIRESULT_OK)
		{
			//失敗した変性メールから送信したメールの場合はメール一覧から削除する処理を行う.
			if (m_MailInfo != null
				&& m_MailInfo.Value.group == MailGroup.PROPERTY_MODIFICATION
				&& m_MailInfo.Value.is_failed == true)
			{
				//失敗した変性メールの削除処理.
				MailMenuWindow.DeleteConserveMail(MailMenuWindow.ConserveType.Failed, (int)m_MailInfo.Value.mail_no);
			}
			else
			{
				//メール送信によるミッション進行.
				CommonUtilBase.StartCoroutine(
					SceneManager.questProgressManager.UpdateTargetInfo(null, null)
					);
			}

			// On success, a resent failed PROPERTY_MODIFICATION mail is deleted from the failed
			// list by its mail_no, and every other successful send advances quest progress
			// instead. The dialog callback reports Close and destroys the window, which stays
			// hidden meanwhile because of the SetActive(false) at the end.
			OkWindowExec.Create(
				(bool res) => {
					//そのまま送信してメールトップに戻る.
					m_Result(MailMenuWindow.Result.Close);

					Destroy(gameObject);
				},
				StringTable.GetStringTable(StringTable.TableData.S_2549),
				StringTable.GetStringTable(StringTable.TableData.S_2550));
		}
		//送信メール数の上限.
		else if (s_res == ServerApiResult.SendMailMailNumberLimit)
		{
			// When the send-count limit is hit, the text is kept as a failed saved mail with the
			// last argument true; the other error branch below passes false. Both then report
			// Close and destroy the window from the dialog callback.
			MailMenuWindow.SetConserveMail(MailMenuWindow.ConserveType.Failed, m_SubjectInput.text, m_MessageInput.text, MailGroup.PROPERTY_MODIFICATION, true);

			OkWindowExec.Create(
				(bool res) => {
					//メールトップに戻る.
					m_Result(MailMenuWindow.Result.Close);

					Destroy(gameObject);
				},
				StringTable.GetStringTable(StringTable.TableData.S_2551),
				StringTable.GetStringTable(StringTable.TableData.S_2566));
		}
		else
		{
			MailMenuWindow.SetConserveMail(MailMenuWindow.ConserveType.Failed, m_SubjectInput.text, m_MessageInput.text, MailGroup.PROPERTY_MODIFICATION, false);

			OkWindowExec.Create(
				(bool res) => {
					//メールトップに戻る.
					m_Result(MailMenuWindow.Result.Close);

					Destroy(gameObject);
				},
				StringTable.GetStringTable(StringTable.TableData.S_2551),
				StringTable.GetStringTable(StringTable.TableData.S_2552));
		}

		//ウインドウを隠す.
		gameObject.SetActive(false);
	}

	/// <summary>
	/// 閉じるボタンの処理.
	/// </summary>
	/// <returns>通信完了待ちコルーチン.</returns>
	private IEnumerator Close()
	{
		// Reports Back rather than the Close used after sending; OnBackKey reports the same value.
		m_Result(MailMenuWindow.Result.Back);

		Destroy(gameObject);

		yield break;
	}

	/// <summary>
	/// 添付アイテム表示のアップデート.
	/// </summary>
	private void AttachItemUpdate()
	{
		if(m_AttachSelectItem != null)
		{
			// If the item lookup finds nothing, the display is left as it was.
			ItemElement select_element = GlobalResources.instance.itemData.find(m_AttachSelectItem.Value.itemNo);
			if (select_element != null)
			{
				// The caption is the name, "x" and the count with no spaces: an item named Herb
				// with count 3 shows "Herbx3".
				m_AttachItemNameLabel.text = select_element.jpName + "x" + m_AttachItemCount;

				AtlasResources.inst.SetItemSpriteAtlas(
					m_AttachItemTexture,
					select_element.iconPath);
				// The frame reuses the icon's atlas, so this line must come after
				// SetItemSpriteAtlas.
				m_AttachFrameTexture.atlas = m_AttachItemTexture.atlas;

				//アイテム種別が6か7の場合は枠を表示する.
				if (select_element.itemKind == (byte)ItemElementBase.NewItemKind.AVATAR_WEAPON || select_element.itemKind == (byte)ItemElementBase.NewItemKind.AVATAR_ARMOR)
				{
					// The frame is shown only for the AVATAR_WEAPON and AVATAR_ARMOR kinds and
					// hidden for every other kind.
					m_AttachFrameTexture.enabled = true;
				}
				else
				{
					m_AttachFrameTexture.enabled = false;
				}

				//アイテム選択からのセットは情報付きで.
				CommonParts.SetInfoEx(m_AttachSelectItem.Value);
			}
		}
		else
		{
			//レベル１０未満ならアイテムの添付選択不可にして添付もない状態.
			if(m_IsNotAttach == true)
			{
				//できない際はラベル下げて赤くする.
				Vector3 backup_pos = m_AttachItemNameLabel.transform.localPosition;
				// The label moves to y = -15 with x and z kept, turns red, and the attach collider
				// is disabled so the picker cannot open.
				m_AttachItemNameLabel.transform.localPosition =
					new Vector3(backup_pos.x, -15f, backup_pos.z);
				m_AttachItemNameLabel.text = StringTable.GetStringTable(StringTable.TableData.S_2567);
				m_AttachItemNameLabel.color = Color.red;

				//アタッチ画像は不備で差し替え.
				m_AttachItemTexture.atlas = AtlasResources.inst.item_atlas1;
				m_AttachItemTexture.spriteName = "skill";
				m_AttachFrameTexture.enabled = false;

				//アイテム情報が出ないようにしとく.
				CommonParts.Reset();

				//さらに選択不可能処理.
				m_AttachItemObj.GetComponent<Collider>().enabled = false;
			}
			else
			{
				//添付データが無い場合.
				m_AttachItemNameLabel.text = StringTable.GetStringTable(StringTable.TableData.S_2560);
				// No attachment: a placeholder icon and caption, the frame hidden, and the item
				// details cleared through CommonParts.Reset.
				m_AttachItemTexture.atlas = AtlasResources.inst.item_atlas1;
				m_AttachItemTexture.spriteName = "skill";
				m_AttachFrameTexture.enabled = false;

				//アイテム情報が出ないようにしとく.
				CommonParts.Reset();
			}
		}
	}
    
    /// <summary>
    /// 特定文字置換による見栄え保護.
    /// </summary>
    /// <returns>削除情報を反映した文字列.</returns>
    /// <param name="text">Text.</param>
    public static string ReplaceInvalidChars(string text)
    {
        // Empty text is returned unchanged.
        if(text.Length <= 0)
        {
            return text;
        }

        string replaceText = "?";
        StringBuilder Builder = new StringBuilder();
        
        // Walks text elements rather than single chars, so a character stored as a surrogate pair
        // is replaced as one unit: "A", a character outside the Basic Multilingual Plane, then "B"
        // becomes "A?B", not "A??B". Elements that begin with a non-surrogate char pass through
        // unchanged.
        TextElementEnumerator temp = StringInfo.GetTextElementEnumerator(text);

        while (temp.MoveNext())
        {
            string s = (string) temp.Current;
        
            if (Char.IsSurrogate(s[0]))
            {
                Builder.Append(replaceText);
                continue;
            }
        
            Builder.Append(s);
        }
        
        return Builder.ToString();
    }

	/// <summary>
	/// ボタン群を押した際の処理.
	/// </summary>
	/// <param name="component">対象コンポーネントのオブジェクト.</param>
	public override void OnChildClick(GameObject component)
	{
		// Clicks are ignored while another action is in progress. Every handler path, including
		// unknown names through the default case, must clear m_isClickUpdate, or the buttons stay
		// locked until OnEnable runs.
		if (m_isClickUpdate == true)
		{
			return;
		}
		m_isClickUpdate = true;

		StartCoroutine(OnChildTask(component));
	}

	private IEnumerator OnChildTask(GameObject component)
	{
		// Dispatch depends on the GameObject names in the prefab; renaming a button object sends
		// its clicks to the default case.
		switch (component.name)
		{
			//アドレスの入力ボタン.
			case "AddressInput":
				yield return AddressSelectExec();
				break;

			//添付するアイテムの表示部分クリック.
			case "AttachItem":
				yield return AttachItemSelectExec();
				break;

			//送信ボタン.
			case "TransmissionButton":
				yield return TransmissionExec();
				break;

			//メール文リセットボタン.
			case "MessageResetButton":
				yield return MessageResetExec();
				break;

			//保存ボタン.
			case "ConserveButton":
				yield return ConserveExec();
				break;

			//閉じるボタン.
			case "CloseButton":
				yield return Close();
				break;

			default:
				m_isClickUpdate = false;
				break;
		}
	}


	/// <summary>
	/// OnEnableHandler.
	/// </summary>
	void OnEnable()
	{
		// The pickers and save dialog hide this window and show it again, so re-enabling it clears
		// the click lock even if no dialog callback did.
		m_isClickUpdate = false;
	}


	/// <summary>
	/// 入力決定時の各処理追加.
	/// </summary>
	/// <param name="component">対象コンポーネントのオブジェクト.</param>
	public override void OnChildSubmit(GameObject component)
	{
		switch (component.name)
		{
			//本文入力欄の入力決定時の更新処理.
			case "MessageInput":
				// On submit, the body goes through the NG-word filter and then this class's
				// surrogate replacement; the subject below uses CommonUtilBase.ReplaceInvalidChars
				// instead.
				m_MessageInput.text = ReplaceInvalidChars(GlobalResources.instance.wordNGChatData.changeString(m_MessageInput.text));
				break;

			//メール送信ウインドウの入力フィールド決定時の更新処理として追加.
			case "SubjectInput":
				m_SubjectInput.text = CommonUtilBase.ReplaceInvalidChars(GlobalResources.instance.wordNGChatData.changeString(m_SubjectInput.text));
				break;
		}
	}

	/// <summary>
	/// OnBackKeyHandler.
	/// </summary>
	public override void OnBackKey()
	{
		//オーバーレイUIが存在する場合は処理しない.
		if (OverlayUiPanelControl.isExist == true)
		{
			// The back key is ignored while an overlay UI exists; otherwise it acts like the close
			// button, but without checking the click lock.
			return;
		}

		m_Result(MailMenuWindow.Result.Back);
		UnityEngine.Object.Destroy(this.gameObject);
	}

	/// <summary>
	/// フォーカスの設定.
	/// </summary>
	private void SetFocus()
	{
		//コンポーネントの生成とオブジェクトの取得.
		m_FocusCom = UIFocusableComponent
						.CreateAndSetFocus(GetFocusObjList().ToArray(),
										   UIFocusableComponent.OperationMode.Cursor, gameObject);

		//メール作成ウインドウ固有のオブジェクト制御.
		m_FocusCom.onSubmitKeyAction = (GameObject obj) => {
			// Submit on the object named DragCol selects the body input and sends it OnClick, with
			// no error if nothing receives it.
			if (obj.name == "DragCol")
			{
				m_MessageInput.selected = true;
				m_MessageInput.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
			}
		};
		// Cancel moves focus to the close button, which is the parent object of its label, without
		// pressing it.
		m_FocusCom.onCancelKeyAction = () => { m_FocusCom.SelectObject(m_CloseButtonLabel.transform.parent.gameObject, false); };
	}

	/// <summary>
	/// フォーカスするオブジェクトのリストを取得する.
	/// </summary>
	/// <returns>オブジェクトのリスト.</returns>
	private List<GameObject> GetFocusObjList()
	{
		// The list order is the order given to the focus component: address, subject, attach, the
		// description panel's objects, then the four buttons. Each button is the parent object of
		// its label. This runs from Awake, so every referenced field must already be assigned in
		// the prefab.
		List<GameObject> list = new List<GameObject>();

		//アドレスのオブジェクト.
		list.Add(m_AddressObj);

		//件名のオブジェクト.
		list.Add(m_SubjectInput.gameObject);

		//添付オブジェクト系.
		list.Add(m_AttachItemObj);
		list.AddRange(m_DescPanel.GetFocusObjList());

		//各種ボタン.
		list.Add(m_TransmissionButtonLabel.transform.parent.gameObject);
		list.Add(m_MessageResetButtonLabel.transform.parent.gameObject);
		list.Add(m_ConserveButtonLabel.transform.parent.gameObject);
		list.Add(m_CloseButtonLabel.transform.parent.gameObject);

		return list;
	}

}
