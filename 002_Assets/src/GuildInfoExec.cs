/*
 * Drives the guild information panel. Awake fills the fixed captions, hides the help-book button
 * when no enabled help entry exists, and registers the focus targets. Start works out whether the
 * local player is leader or sub-leader and writes those flags into the shared guild menu, then
 * loads guild details and the first bulletin-board post through BulletinBoardInfoUpdate. Button
 * clicks go through OnClickTask, which either opens the on-screen keyboard for the guild notice or
 * hides this panel and opens a sub-window whose callback re-shows it and reloads the data. Update
 * polls the keyboard every frame and sends the edited notice once editing finishes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GuildInfoExec : UiPanelControl
{
	[SerializeField] UILabel GuildNameLabel;
	[SerializeField] UILabel GuildMemberLabel;
	[SerializeField] UILabel GuildSkillLabel;
	[SerializeField] UILabel GuildStatusLabel;
	[SerializeField] UILabel NotificationsButtonLabel;
	[SerializeField] UILabel guildRoomButtonLabel;
	[SerializeField] UILabel CloseLabel;
	[SerializeField] UILabel InspectionTitleLabel;
	[SerializeField] UILabel InspectionIndexLabel;
	[SerializeField] UILabel EstablishmentTitleLabel;
	[SerializeField] UILabel EstablishmentDateLabel;
	[SerializeField] UILabel NoticeTitleLabel;
	[SerializeField] UILabel NoticeCuttingLabel;
	[SerializeField] UILabel BulletinBoardTitleLabel;
	[SerializeField] UIDraggablePanel DraggablePanel;
	[SerializeField] UILabel NoticeComment;
	[SerializeField] GameObject NoticeButton;
	[SerializeField] UILabel BoardNameLabel;
	[SerializeField] UILabel BoardCommentLabel;
	[SerializeField] GameObject BulletinBoardWindow;
	/// <summary>
	/// Upper length of a sent notice: StringLengthCheck cuts keyboard input to this many
	/// characters, so with 150 a 200-character entry is sent as its first 150 characters.
	/// </summary>
	[SerializeField] int MaxNoticeTextCount = 150;
	[SerializeField] GameObject m_helpBookButton;
	HelpBookElement helpBookElement;

	GuildMenuExec guildMenu;

	//1行の文字数制限
	readonly int MAX_WORD_COUNT = 18;

	//行数制限
	readonly int MAX_LINAGE_COUNT = 6;

	/// <summary>
	/// Non-null only while a notice keyboard opened from NoticeButton is being tracked; Update
	/// clears it on send, cancel or logout.
	/// </summary>
	TouchScreenKeyboard NoticeKeyboard;
	/// <summary>
	/// Set true when the notice keyboard opens and cleared on cancel or when noticeSend starts, so
	/// a finished edit is sent at most once.
	/// </summary>
	bool NoticeSendFlag;

	/// <summary>
	/// パネルスクリプト生成
	/// </summary>
	public static GuildInfoExec Create() {
		GuildInfoExec guildInfoWindow = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH,"ui/GuildWindow/GuildInfoWindow")
																 .GetComponent<GuildInfoExec>();
		return guildInfoWindow;
	}

	/// <summary>
	/// Awake
	/// </summary>
	override protected void Awake () {
		base.Awake();
		guildMenu = GuildManager.m_inst.guildMenu;
		// Links the bulletin-board object to this panel through an added UiComponentControl;
		// OnClickTask has a case for an object named BulletinBoardWindow.
		BulletinBoardWindow.AddComponent<UiComponentControl>().panelControll = this;
		//文言セット
		SetTexts();

		// The help-book entry is used only when an invite entry exists for this window and is
		// enabled; otherwise helpBookElement stays null and the help button is hidden below.
		var helpBookContentInviteElement = GlobalResources.instance.contentInviteData.Find(UiWindowNameEnum.GuildInfoExec);
		if (helpBookContentInviteElement != null) {
			if (helpBookContentInviteElement.Value.isEnable) {
				helpBookElement = GlobalResources.instance.helpBookData.find(helpBookContentInviteElement.Value.help_book_id);
			}
		}
		if (helpBookElement == null) {
			m_helpBookButton.SetActive(false);
		}
		SetFocus();
	}

	/// <summary>
	/// 文言セット
	/// </summary>
	void SetTexts() {
		GuildMemberLabel.text = StringTable.GetStringTable(StringTable.TableData.GUILD_73);
		GuildSkillLabel.text = StringTable.GetStringTable(StringTable.TableData.GUILD_74);
		CloseLabel.text = StringTable.GetStringTable(StringTable.TableData.GUILD_76);
		GuildStatusLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_42);
		NotificationsButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.GUILD_120);
		guildRoomButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.GUILD_200);
		InspectionTitleLabel.text =
			StringTable.GetStringTable(StringTable.TableData.GUILD_95);
		EstablishmentTitleLabel.text =
			StringTable.GetStringTable(StringTable.TableData.GUILD_96);
		NoticeTitleLabel.text =
			StringTable.GetStringTable(StringTable.TableData.GUILD_79);
		BulletinBoardTitleLabel.text =
			StringTable.GetStringTable(StringTable.TableData.GUILD_82);
	}

	/// <summary>
	/// Start
	/// </summary>
	/// <returns></returns>
	IEnumerator Start()
	{
		//自分の役職の調べる
		var player_no = PlayerController.inst.fieldPlayer.playerNo;
		// Start relies on guildMenu already holding the guild info and member list. The player is
		// leader when the guild's leader_no equals their player number.
		guildMenu.m_masterFlag = guildMenu.m_guildInfo.leader_no == player_no;
		var myinfo = System.Array.Find(guildMenu.m_member_infos, info => player_no == info.charactor_no);
		// Sub-leader status comes from the player's own member entry having sub_leader_flg equal
		// to 1.
		guildMenu.m_subMasterFlag = myinfo.sub_leader_flg == 1;

		//副ギルマスの数をカウント
		var sub_leader_infos = System.Array.FindAll(guildMenu.m_member_infos, info => info.sub_leader_flg == 1);
		// Stores how many members have sub_leader_flg 1, on the shared guild menu object.
		guildMenu.m_subMasterCount = sub_leader_infos.Length;

		//Push通知配信停止ボタンの処理
		if (!guildMenu.m_masterFlag && !guildMenu.m_subMasterFlag
			|| !GameSystemBase.IsEnablePushNotifications) {
			// Because && binds tighter than ||, the notifications button is removed when the
			// player is neither leader nor sub-leader, or when push notifications are off. The
			// label's parent object, the whole button, is destroyed.
			Destroy(NotificationsButtonLabel.transform.parent.gameObject);
		}

		//連絡板情報更新
		yield return BulletinBoardInfoUpdate();
	}

	/// <summary>
	/// Update
	/// </summary>
	void Update () 
	{
		//ソフトウェアキーボードを表示している場合
		if(NoticeKeyboard != null)
		{
			//編集を完了した場合
			if (NoticeKeyboard.done && !NoticeKeyboard.wasCanceled && NoticeSendFlag)
			{
				//お知らせを送る
				NoticeSend(StringLengthCheck(NoticeKeyboard.text,MaxNoticeTextCount));
				// Clearing the keyboard reference stops the next frame from sending the same text
				// again.
				NoticeKeyboard = null;
			}
			//ネットが切断された場合
			else if(NetManager.inst.isLogin == false)
			{
				//キーボードを閉じる
				NoticeKeyboard.active = false;
				// After logout the keyboard is closed and forgotten without sending.
				NoticeKeyboard = null;
			}

			//編集がキャンセルされた場合
			if(NoticeKeyboard != null && NoticeKeyboard.wasCanceled)
			{
				// A cancelled edit clears the send flag so a later done state cannot send it.
				NoticeSendFlag = false;
				NoticeKeyboard = null;
			}
		}
	}

	/// <summary>
	/// 連絡板情報処理
	/// </summary>
	/// <returns></returns>
	public IEnumerator BulletinBoardInfoUpdate()
	{
		// Clearing the board labels first keeps an old post from staying visible when the new list
		// comes back empty.
		LabelReset();
		//ギルマスではなく副ギルマスではない場合
		if(!guildMenu.m_masterFlag && !guildMenu.m_subMasterFlag)
		{
			// Only the leader and sub-leaders keep the notice edit button.
			CommonUtil.SetActiveRecursively(NoticeButton,false);
		}

		//通信インジケータ生成
		CommonUtil.CreateConnectDialog ();

		// Reloads guild info from the server; only the GuildInfo is kept, and the member array
		// passed to the callback is ignored.
		yield return CommonApi.GetGuildInfoStart((GuildInfo in_info, GuildMemberInfo[] in_memberInfo) => {
			guildMenu.m_guildInfo = in_info;
		}, 0, false);

		//ギルド情報取得
		var info = guildMenu.m_guildInfo;

		//各項目更新
		GuildNameLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.GUILD_94),info.name,info.lv);
		InspectionIndexLabel.text = CommonUtil.GetTextOfMoneyAmount(info.guild_inspection);
		// create_date is a Unix timestamp, shown as year.month.day separated by dots.
		EstablishmentDateLabel.text = CommonUtil.UnixTimeStampToDateTime(info.create_date).ToString("yyyy.MM.dd");
		// The guild message has symbols stripped and then goes through the NG-word filter before
		// display.
		NoticeComment.text = GlobalResources.instance.wordNGChatData.changeString(NGUITools.StripSymbols(info.message, "*"));
		// Resets the scroll view so the new notice text is laid out from its start.
		DraggablePanel.ResetPosition();

		//掲示板情報更新
		yield return BulletinBoardUpdate();

		//通信インジケータ非表示
		CommonUtil.DeleteConnectDialog ();
	}

	/// <summary>
	/// 掲示板情報更新
	/// </summary>
	/// <returns>The board update.</returns>
	IEnumerator BulletinBoardUpdate()
	{
		//通信インジケータ生成
		CommonUtil.CreateConnectDialog ();

		//掲示板情報
		GuildMessageElement[] eles = new GuildMessageElement[0];
		// 一覧情報
		int limit_start = 0;
		// Only one row from offset 0 is requested; the first returned element fills the board
		// preview.
		int row_count = 1;
		yield return CommonApi.GuildMessageListStart((GuildMessageElement[] obj, bool isNext) => {
			eles = obj;
		}, limit_start, row_count);

		//各項目更新
		if(eles.Length > 0)
		{
			BoardNameLabel.text = GuildUtil.GetGuildMessageNameString(eles[0]);
			// The comment preview is limited to 18 characters per line and 18 × 6 = 108 characters
			// in total.
			BoardCommentLabel.text = GuildUtil.GetGuildMessageCommentString(eles[0],MAX_WORD_COUNT,MAX_WORD_COUNT*MAX_LINAGE_COUNT);
		}

		//通信インジケータ非表示
		CommonUtil.DeleteConnectDialog ();
	}

	/// <summary>
	/// 全項目リセット
	/// </summary>
	void LabelReset()
	{
		BoardNameLabel.text = string.Empty;
		BoardCommentLabel.text = string.Empty;
	}

	/// <summary>
	/// Holds the notice text after filtering, as sent to the server and shown in NoticeComment.
	/// </summary>
	string m_text = string.Empty;
	Coroutine NoticeSend(string in_text) {
		return StartCoroutine(noticeSend( in_text ));
	}
	IEnumerator noticeSend(string in_text) {
		//二重に送らない
		NoticeSendFlag = false;
		//特殊文字列削除
		in_text = NGUITools.StripSymbols(in_text, "*");
		// Order of cleaning: symbols stripped, then the NG-word filter, then invalid characters
		// removed.
		m_text = in_text;
		//不正文字列（\r等)は削除する
		m_text = CommonUtil.ReplaceInvalidChars (GlobalResources.instance.wordNGChatData.changeString (m_text));
		// The result passed to the callback is not read; the label is updated with the filtered
		// text once the request coroutine finishes.
		yield return CommonApi.SetGuildMessageStart( ( ServerApiResult obj ) =>{
		},m_text );

		NoticeComment.text = m_text;
		DraggablePanel.ResetPosition();
	}

	/// <summary>
	/// ウィンドウのOn/Offを入れ替える。
	/// </summary>
	/// <param name="enable">If set to <c>true</c> enable.</param>
	void WindowOnOff( bool enable ) {
		// Toggles each direct child recursively while this panel's own object stays active.
		for( int i = 0; i < transform.childCount; ++i ) {
			var child = transform.GetChild( i ).gameObject;
			CommonUtil.SetActiveRecursively( child, enable );
		}
	}

	/// <summary>
	/// おしらせの文字列を調整
	/// </summary>
	/// <param name="in_text"></param>
	/// <returns></returns>
	string StringLengthCheck(string in_text,int textMax)
	{
		// Length counts UTF-16 chars; with textMax 150, a 160-char string goes through
		// Remove(150), which keeps indices 0–149.
		string str = in_text;
		//決められた文字数をオーバーしているなら調整
		if(str.Length > textMax)
		{
			//決められた文字数を残し以降を削る
			str = str.Remove(textMax);
		}
		return str;
	}

	/// <summary>
	/// デバック用コメント設定
	/// </summary>
	/// <param name="text">セットしたいコメント</param>
	/// <returns></returns>
	IEnumerator DebugInputTask ( System.Action<string> text  )
	{
		// Passes the text from the debug input call to the supplied callback.
		yield return CommonApi.DebugInputTask( (string in_text) => {
			text( in_text );
		} );
	}

	/// <summary>
	/// クリックされたボタンの挙動
	/// </summary>
	/// <param name="component"></param>
	public override void OnChildClick (GameObject component)
	{
		// Runs as a coroutine because the StatusButton case waits for the status window to
		// initialize.
		StartCoroutine (OnClickTask (component));
	}

	IEnumerator OnClickTask (GameObject component)
	{
		//クリックされたボタンの名前で挙動を変える
		switch( component.name )
		{
			//おしらせ
			case "NoticeButton":
			{
				// The keyboard opens prefilled with guildMenu.guildInfo.m_text and with the
				// GUILD_00062 string as placeholder. Setting the flag lets Update send the text
				// when editing is done.
				NoticeKeyboard = TouchScreenKeyboard.Open(guildMenu.guildInfo.m_text, TouchScreenKeyboardType.Default, false, false,false,false,StringTable.GetStringTable(StringTable.TableData.GUILD_00062));
				NoticeSendFlag = true;
			}
			break;

			//ギルドスキル
			case "SkillButton":
			{
				// Sub-windows follow one pattern: hide this panel, open the window, then in its
				// callback re-show the panel and reload guild and board data.
				CommonUtil.SetActiveRecursively(gameObject,false);
				GuildSkillMenu.Create(res=>{
					CommonUtil.SetActiveRecursively(gameObject,true);
					StartCoroutine(BulletinBoardInfoUpdate ());
				});
			}
			break;

			//アライアンスメンバー
			case "MemberButton":
			{
				CommonUtil.SetActiveRecursively(gameObject,false);
				GuildMemberInfoExec.Create(res=>{
					// A Close result from the member window tears down the whole guild menu
					// instead of returning here.
					if(res == GuildManager.Result.Close)
					{
						guildMenu.AllDelete();
					}
					else
					{
						//表示の再表示
						CommonUtil.SetActiveRecursively(gameObject,true);
						StartCoroutine(BulletinBoardInfoUpdate ());
					}
				});
			}
			break;

			//掲示板
			case "BulletinBoardWindow":
			{
				CommonUtil.SetActiveRecursively(gameObject,false);
				GuildBulletinBoardWindow.Create( res => {
					CommonUtil.SetActiveRecursively(gameObject,true);
					StartCoroutine(BulletinBoardInfoUpdate ());
				});
			}
			break;

			//アライアンスTOPに戻る
			case "CloseButton":
			{
				CloseTask();
			}
			break;
			//アライアンスステータス
			case "StatusButton":
			{
				// The status panel is activated and initialized before this one is hidden.
				CommonUtil.SetActiveRecursively(guildMenu.guildStatus.gameObject, true);
				yield return guildMenu.guildStatus.InitInfo ();
				CommonUtil.SetActiveRecursively(gameObject, false);
			}
			break;
			case "NotificationsButton":
			{
				var controller = GuildPushNotifications.WindowController.Create();
				// Back returns to this panel; any other result closes the whole guild menu. The
				// callback is set before CreateMainWindow.
				controller.callback = result => 
				{
					//Windowの状態に応じて返し先を変える。
					if(result == GameConstants.WindowResult.Back) {
						gameObject.SetActive(true);
					}
					else {
						guildMenu.AllDelete();
					}
				};
				controller.CreateMainWindow();
				gameObject.SetActive(false);
			}
			break;
			case "GuildRoomButton":
			{
				OnGuildRoomButton();
			}
			break;
			case "HelpBookButton":
			{
				OnClickHelpBook();
			}
			break;
		}
	}

	// ギルドルームボタン押下
	void OnGuildRoomButton() {
		// Without a guild manager instance the button does nothing.
		if( !GuildManager.m_inst ) {
			return;
		}

		CommonUtil.SetActiveRecursively(gameObject, false);

		// A true result closes the guild menu; false restores this panel and reloads its data.
		GuildManager.m_inst.GuildRoomExec( ( bool res ) => {
			if( res ) {
				CloseTask();
			} else {
				CommonUtil.SetActiveRecursively(gameObject, true);
				StartCoroutine(BulletinBoardInfoUpdate ());
			}
		}, guildMenu.m_guildInfo.name );
	}

	/// <summary>
	/// ヘルプボタンが押されたときの処理
	/// </summary>
	void OnClickHelpBook () {
		// Guard for the case where Awake found no help entry.
		if (helpBookElement == null) {
			return;
		}

		gameObject.SetActive(false);
		HelpContentExec.Create(res => {
			gameObject.SetActive(true);
		}, helpBookElement);
	}

	//画面遷移終了
	void CloseTask()
	{
		// Closing tears down the entire guild menu through AllDelete, not only this panel; the
		// back key uses the same path.
		guildMenu.AllDelete();
	}

	public override void OnBackKey ()
	{
		CloseTask();
	}

	private UIFocusableComponent m_FocusCom = null;
	/// <summary>
	/// 選択状態を設定.
	/// </summary>
	private void SetFocus()
	{
		// The focus component keeps cursor navigation over the objects from GetFocusObjList.
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(this.GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, this.gameObject);
	}

	/// <summary>
	/// 選択可能オブジェクトリスト取得.
	/// </summary>
	private List<GameObject> GetFocusObjList()
	{
		// Cursor focus targets are the parent button objects of the labels, plus the
		// bulletin-board object.
		List<GameObject> list = new List<GameObject>();
		list.Add(GuildStatusLabel.transform.parent.gameObject);
		list.Add(GuildMemberLabel.transform.parent.gameObject);
		list.Add(GuildSkillLabel.transform.parent.gameObject);
		list.Add(NotificationsButtonLabel.transform.parent.gameObject);
		list.Add(guildRoomButtonLabel.transform.parent.gameObject);
		list.Add(CloseLabel.transform.parent.gameObject);
		list.Add(NoticeCuttingLabel.transform.parent.gameObject);
		list.Add(BulletinBoardWindow);
		return list;
	}
}
