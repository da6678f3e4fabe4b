/*
 * Handles reconnecting after a dropped field connection, logging out to the title scene, the death
 * dialog that offers a return home or a revival item, field and channel changes, and
 * request/response exchanges over the socket. A disconnect seen by isNeedStartReloginInField leads
 * to StartReloginWithConfirmation, whose alert either restarts login through ReloginStart or logs
 * out through LogoutStart when relogins come too close together. The exchange helpers attach a
 * local callback to packetRecieveEvent, send one request, wait frame by frame until a reply, a tap
 * or the time budget ends, and pass unrelated responses to save_Receive. save_Receive fills the
 * "next" half of a two-list buffer that SwitchPacketBuffer swaps. State shared across these
 * methods includes reloginLastTimes, reloginState, returnHomeDialog and the async process queue.
 */
using ICSharpCode.SharpZipLib.Zip;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public partial class NetManager : MonoBehaviour
{
	/// <summary>
	/// Wraps b_login_task_working; only code in this class can change it.
	/// </summary>
	public bool isLoginWorking
	{
		get
		{
			return this.b_login_task_working;
		}
		private set
		{
			this.b_login_task_working = value;
		}
	}

	/// <summary>
	/// Observe is the only state in which isNeedStartReloginInField can return true;
	/// StartReloginWithConfirmation moves it to WaitInput while the alert is shown, then to
	/// Relogining once it is confirmed.
	/// </summary>
	private ReloginState reloginState { get; set; }

	/// <summary>
	/// Recent relogin times in Time.time seconds, oldest at index 0 and a value of 0 meaning an
	/// empty slot; ReloginStart shifts it and LogoutInternal zeroes it.
	/// </summary>
	private float[] reloginLastTimes { get { return _reloginLastTimes; } }

	/// <summary>
	/// For example, tryCount 3 waits 15 seconds and tryCount 13 would give 65, which is clamped to
	/// 60; zero or negative counts give 0 or less.
	/// </summary>
	private float CalcLoginTimeOutWait(int tryCount)
	{
		// 試行回数×5秒待ち、最大60秒待ち。
		return Mathf.Min(tryCount * 5f, 60f);
	}

	/// <summary>
	/// The value is read from the constant table only once and then cached; 5 seconds is used when
	/// the constant is absent. LogoutInternal sets the cache back to null, so the next session
	/// reads the table again.
	/// </summary>
	private float GetInvincibleTime()
	{
		if (!invincibleTime.HasValue) {
			invincibleTime = GlobalResources.instance.constData.GetValueTry<float>(GameConstants.CHANGE_FIELD_INVINCIBLE_TIME);
			if (!invincibleTime.HasValue) {
				invincibleTime = 5.0f;
			}
		}
		return invincibleTime.Value;
	}



	//再接続出来るフィールド
	private bool isNeedStartReloginInField
	{
		get
		{
			// Without an active login there is nothing to restore.
			if (!isLogin) {
				return false;
			}
			
			//機内モード中は再接続しない
			if (PluginUtil.IsAirplaneModeOn()) {
				return false;
			}
			
			//再接続可能チェック
			else if (reloginState != ReloginState.Observe) {
				//既に再接続済み
				return false;
			}
			
			// 切断チェック
			if (socketWapper != null && !socketWapper.Connected) {
				// Only an existing socket wrapper that reports itself disconnected triggers a
				// relogin; a null socket counts as not disconnected.
				return true;
			}
			
			return false;
		}
	}

	/// <summary>
	/// フィールドでの再ログイン処理(確認入れ)を開始
	/// </summary>
	public Coroutine ReloginStart()
	{
		return ReloginStart(true, false);
	}
	
	private Coroutine ReloginStart(bool in_isLogin)
	{
		return ReloginStart(in_isLogin, false);
	}

	/// <summary>
	/// フィールドでの再ログイン処理を開始
	/// </summary>
	public Coroutine ReloginStart(bool in_isLogin, bool isAvaUpdate)
	{
		// 再ログイン時間を記憶して、古い時間を削除。デフォルトで0になっているので、3つとも記憶できる状態であると古い時間が0になります。
		Array.Copy(reloginLastTimes, 1, reloginLastTimes, 0, reloginLastTimes.Length - 1);
		// Array.Copy moves every entry one slot toward index 0, which drops the oldest, and the
		// current time goes into the last slot; with three slots, [0, 0, t1] becomes [0, t1, t2].
		reloginLastTimes[reloginLastTimes.Length - 1] = Time.time;

		// CloseSocketの前にisTitleLogin=falseにしていましたが、CloseSocketは渡すisLoginによって挙動が変わるので、前後関係が逆でした。
		CloseSocket();
		isTitleLogin = false;

		// CloseSocketでは切れた瞬間にfalseになる変数は残してしまう仕様のようなので、ここでクリアしていたインスタンスルームの権限があるユーザー1名のみキャラクター番号が引き継がれるように修正。
		if (GameSystem.inst.dungeonController) {
			instRoomAuthorityPlayerNo = GameSystem.inst.dungeonController.AuthorityPlayer;
		} else {
			instRoomAuthorityPlayerNo = 0;
		}

		// Logs in again on the same channelNo with field 0. The Coroutine is returned so that
		// callers can yield on it.
		return StartCoroutine(StartLoginInternal(null, in_isLogin, channelNo, 0, isAvaUpdate, true));
	}

	/// <summary>
	/// フィールドでの再ログイン処理（確認入れ)
	/// </summary>
	private void StartReloginWithConfirmation()
	{
		// Clears the blocked-play flag set by logout and stops auto guide and voice chat. The
		// state changes to WaitInput so the disconnect check stops firing while the alert waits
		// for the player.
		SceneManager.invalidGamePlay = false;
		PlayerController.inst.autoGuideController.StopNode();
		VoiceChatManager.Kill();

		this.reloginState = ReloginState.WaitInput;

		CommonApiBase.AllDeleteUIObject();

		//ロード画面があったら消す(ログイン画面のやつ)
		DestroyLoadingWindowNow();

		CommonApiBase.AlertBoxStart(() => { 

			// Runs when the player confirms the alert.
			this.reloginState = ReloginState.Relogining;

			//前回の再ログインから30秒以内に再度切断された場合はログアウト
			if ((this.reloginLastTimes[0] > 0) && (Time.time - this.reloginLastTimes[0] < 30f))
			{
				// Index 0 holds the oldest remembered relogin. With reloginLastTimes[0] = 100 and
				// Time.time = 120, the gap is 20 < 30, so the player is logged out; at Time.time =
				// 140 a relogin is attempted instead. A 0 in that slot never triggers a logout.
				LogoutStart();
			}
			else
			{
				//オフラインフィールドの場合はアイコンやらチャットやらの情報 要らないから、処理早めるためにフラグ引いておく
				FieldElement fieldOffline = GlobalResources.instance.fieldData.find(channelFieldNo);
				if (fieldOffline != null && fieldOffline.field_rule == FieldVsRule.OffLine)
				{
					// Offline fields pass in_isLogin = false and no avatar update. Every other
					// field passes (true, true).
					ReloginStart(false);
				}
				else{
					ReloginStart(true, true);
				}
			}
		}, StringTable.SystemUI8);
	}

	/// <summary>
	/// ログアウト処理開始
	/// </summary>
	public Coroutine LogoutStart()
	{
		// Stops voice chat and auto guide before the logout coroutine starts, so both are gone
		// even before its first yield.
		VoiceChatManager.Kill();

		PlayerController.inst.autoGuideController.StopNode();

		return StartCoroutine(LogoutInternal());
	}

	/// <summary>
	/// ログアウト処理内部
	/// </summary>
	private IEnumerator LogoutInternal()
	{
		// Blocks gameplay for the whole logout; StartReloginWithConfirmation clears the flag
		// again.
		SceneManager.invalidGamePlay = true;
		// ダイアログを削除
		if (returnHomeDialog != null) {
			DestroyImmediate(returnHomeDialog.gameObject, true);
			returnHomeDialog = null;
		}
		FadeOutTask();
		SoundManager.inst.BgmFadeOut(fadeTime);

		// Login and field state is cleared before any waiting, so code that runs during the later
		// yields already sees a logged-out player.
		m_seatNo = 0;
		isLogined = false;
		channelFieldNo = 0;
		LastEnteredFieldNo = 0;

		//フレンド更新系（GuildChangeMasterなど）のRequestがまだ全部送れてない可能性を考慮して少し待つ
		if (FriendManager.m_inst != null && FriendManager.m_inst.GuildChangeMasterForceNoAnswer())
		{
			yield return new WaitForSeconds(0.35f);
		}

		// ソケットを閉じて、ログアウトを送信
		try {
			// The field-out request is sent before the socket is closed, because SendPacket does
			// nothing once socketWapper is gone. The finally block clears socketWapper even when
			// sending or closing throws.
			if (socketWapper != null) {
				MobfieldOutRequest request = new MobfieldOutRequest();
				SendPacket(request);
				CloseSocket();
			}
		} catch (Exception e) {
		} finally {
			socketWapper = null;
		}
		
		last_connect_port = 0;

		//フェードが終わるまで待つ
		yield return new WaitWhile(() => UGUI.FadeView.instance.isFadeOut);

		//全てのUIを消すように修正
		if (PvStartTimer.inst) {
			PvStartTimer.inst.Destroy();
		}
		if (ConnectingDialogBase.Inst) {
			ConnectingDialogBase.Inst.Destroy();
		}
		if (UGUI.PagedMessageWindow.IsCreated()) {
			UGUI.PagedMessageWindow.DestroyWindow();
		}
		if (TutorialPagedMessageWindow.IsCreate()) {
			TutorialPagedMessageWindow.WindowDestroy();
		}
		if (GuideArrow.inst) {
			GuideArrow.inst.DestroyObject();
		}
		UGUI.DamageView.Instance.DestroyAll();
		UGUI.ExpView.Instance.DestroyAll();

		UIManager.MainUIVisible = false;
		if (FriendManager.m_inst) {
			FriendManager.m_inst.ApplyListReset();
		}	
		if (AchievementManager.m_inst) {
			AchievementManager.m_inst.Reset();
		}	
		GameSystem.inst.loginBonusReceive.ClearLoginBonusInfo();
		MenuIconExec.DeleteIcon(MenuIconDatas.IconKind.All);
		RewardBoxIcon.IconDelete();
		MailNotifyWindow.InitNotifyFlag();

		// Makes GetInvincibleTime read the constant again after the next login.
		invincibleTime = null;
		// Drops queued async processes; a process that is already running finishes, and the runner
		// then finds the queue empty.
		ClearAsycnOrderProcess();

		//ログアウト時に残ったフラグを解除
		CommonApi.isGetInventryItemListByPageStart = false;
		CommonApi.isListupGarageStartByPage = false;
		
		//ガイドラインのキャッシュをクリア	
		GameSystem.inst.guideLineManager.ClearCache();
		SceneManager.fieldObjectManager.ClearQuestCache();

		//クエストマネージャー含むシーンの情報をクリア
		GameSystem.inst.questManager.Reset();
		SceneManager.Reset();
		GameSystem.inst.chatDatas.LogClear();
		GameSystem.inst.chatDatas.RemarkTypeClear();
		
		GameSystem.inst.stampUserData.ClearUnlockIdList();	

		WvWLog.Delete();
		
		//ショートカットの位置もタイトルに戻ったら0にリセット
		ShortCutManager.m_inst.ShortCutIndex = 0;		
		ShortCutManager.m_inst.ResetShortcutButton();
		ShortCutManager.m_inst.Mode = global::ShortcutMode.Normal;
		ShortCutManager.m_inst.loginCharaNo = 0;

		//アバター表示クリア。キャラクター切り替え時の不具合に対して暫定対応
		PlayerController.inst.fixedAvatarType = FieldPlayerController.FixedAvatarType.None;
		PlayerController.inst.tempAvatarDisplay = null;

		// The loading window shows progress 0 of 1 while CheckAvabelSettingTask runs, then full
		// progress; both counters are reset to 0 after the window is removed.
		CreateLoadingWindow(false);
		progress_current = 0;
		progress_max = 1;

		yield return CommonUtil.CheckAvabelSettingTask();


		progress_current = progress_max;
		DestroyLoadingWindow();
		progress_max = 0;
		progress_current = 0;

		// シーンの読み込み
		var sceneLoadAsync = Application.LoadLevelAsync("SceneTitle");
		// Waits for the title scene to finish loading before the camera position and the camera
		// enabled flag are set for it.
		yield return sceneLoadAsync;

		// カメラ位置 
		SetCharacterPosition(new Vector3(0, 0, 32), true);
		
		PlayerCamera.inst.enabled = false;
		// Zeroing the times means the next session's 30-second relogin check starts with no
		// history.
		Array.Clear(reloginLastTimes, 0, reloginLastTimes.Length);
	}

	/// <summary>
	/// Returnするかのダイアログ
	/// </summary>
	public ReturnHomePointDialog returnHomeDialog
	{
		get { return _returnHomeDialog; }
		protected set { _returnHomeDialog = value; }
	}

	/// <summary>
	/// 死亡ダイアログ表示
	/// </summary>
	private Coroutine ShowReturnHomeOrRevivalDialog(Action<ReturnType?> dest, InventoryListResponsePacket.Bag[] revivalItems, InventoryListResponsePacket.Bag? defaultSelectBag)
	{
		return StartCoroutine(ShowReturnHomeOrRevivalDialogInternal(dest, revivalItems, defaultSelectBag));
	}

	private IEnumerator ShowReturnHomeOrRevivalDialogInternal(Action<ReturnType?> dest, InventoryListResponsePacket.Bag[] revivalItems, InventoryListResponsePacket.Bag? defaultSelectBag)
	{
		// A null callback is replaced with a no-op, so the final dest(type) call is always made.
		if (dest == null) dest = (res) => {};

		if (returnHomeDialog) {
			DestroyImmediate(returnHomeDialog.gameObject, true);
			returnHomeDialog = null;
		}


		//UI削除
		UIManager.inst.AllUIDelete();

		ReturnType? type = null;
		// With no revival items or no default bag, the plain return-home dialog is shown;
		// otherwise the revival item dialog opens with the default bag preselected.
		switch( revivalItems.Length <= 0 || !defaultSelectBag.HasValue ) {
		case true:
			returnHomeDialog = ReturnHomePointDialog.CreateDialog((res) => { type = res; });
			break;
		case false:
			returnHomeDialog = RevivalItemUseDialog.Create((res) => { type = res; }, revivalItems, defaultSelectBag.Value);
			break;
		}

		// Also stops waiting if the dialog object is destroyed from elsewhere (Unity's null
		// check). In that case type stays null and dest receives null.
		yield return new WaitUntil(() => type != null  || !returnHomeDialog);
		
		if (returnHomeDialog) {
			DestroyImmediate(returnHomeDialog);
		}
		dest(type);
	}
	
	/// <summary>
	/// ホームインしておく
	/// </summary>
	private Coroutine LoadHomeFieldNo(Action result)
	{
		return StartCoroutine(LoadHomeFieldNoInternal(result));
	}
	
	private IEnumerator LoadHomeFieldNoInternal(Action result)
	{
		// The first value from the home info call is stored as homeFieldNo.
		yield return CommonApi.GetHomeInfoStart((res1, res2) => 
		                                        {
			homeFieldNo = res1;
		});
		
		// A positive home field is used as it is. Otherwise a change of home to the lobby field is
		// requested but not awaited, and homeFieldNo is set to the lobby locally before result
		// runs.
		if (homeFieldNo > 0) {
			result();
			yield break;
		}

		CommonApi.ChangeHomeStart((obj) => { }, FieldSpecialInfo.SystemFieldLoby.fieldId, 1);
		homeFieldNo = FieldSpecialInfo.SystemFieldLoby.fieldId;
		result();
	}

	private bool CheckPvPField(int fieldNo)
	{
		// Finds the element for inst.channelFieldNo and hands it to the element overload.
		return CheckPvPField(GlobalResources.instance.fieldData.find(inst.channelFieldNo));
	}

	private bool CheckPvPField(FieldElement fieldElement)
	{
		// A missing field element counts as not PvP. Any active defense, tower attack, technical
		// battle room, battle royale, guild battle or event menu instance makes the result true
		// whatever the field rules are. Otherwise, for example, a Peace field gives false.
		if (fieldElement == null) {
			return false;
		}

		if (DefenseController.instance != null) {
			return true;
		}

		if (TowerAttackController.m_inst != null) {
			return true;
		}

		if (TechBattleRoomController.instance != null) {
			return true;
		}

		if (GameSystem.inst.battleRoyaleEventController != null) {
			return true;
		}

		if (GameSystem.inst.asfGuildBattleEventController != null) {
			return true;
		}

		if (NicoEventMenuManager.m_instance != null) {
			return true;
		}

		if (fieldElement.field_type == FieldType.BattleRoyale) {
			return true;
		}

		return fieldElement.field_rule != FieldVsRule.Peace
			&& fieldElement.field_type != FieldType.Technical;
	}

	/// <summary>
	/// Return or 復活 の選択準備
	/// </summary>
	/// <returns>The return home point dialog.</returns>
	private Coroutine StartReturnHomePointDialog()
	{
		return StartCoroutine(StartReturnHomePointDialogInternal());
	}

	/// <summary>
	/// Return or 復活 の選択
	/// </summary>
	/// <returns>The return home point dialog internal.</returns>
	private IEnumerator StartReturnHomePointDialogInternal()
	{
		// The old dialog is removed first. The method then waits until login and shop/mypage
		// loading have finished, and gives up if the login was lost during the wait.
		if (returnHomeDialog != null) {
			DestroyImmediate(returnHomeDialog.gameObject, true);
			returnHomeDialog = null;
		}

		if (isLoginProgress) {
			yield return new WaitUntil(() => !isLoginProgress);
		}

		if (isAcShopReading || isMypageReading) {
			yield return new WaitUntil(() => !isAcShopReading && !isMypageReading);
		}

		if (!isLogin) {
			yield break;
		}

		List<InventoryListResponsePacket.Bag> revivalItems = new List<InventoryListResponsePacket.Bag>();
		InventoryListResponsePacket.Bag? defaultSelectBag = null;
		FieldElement fieldEle = GlobalResources.instance.fieldData.find(inst.channelFieldNo);
		// The inventory is only requested on non-PvP fields that allow revival; everywhere else
		// revivalItems stays empty, which leads to the plain return-home dialog.
		if (CheckPvPField(inst.channelFieldNo) == false && fieldEle.is_revive == true) {
			yield return ExchangePacket<InventoryListResponsePacket>((res) => {
				if (res == null) {
					return;
				}
				ItemElement revivalElement = null;
				foreach (InventoryListResponsePacket.Bag element in res.inBag) {
					ItemElement itemElement = GlobalResources.instance.itemData.find(element.itemNo);
					if (itemElement == null) {
						continue;
					}
					// The lowest-level matching item becomes the default: for levels 3, 1, 2 the
					// level-1 bag is chosen, and on a tie the first one seen is kept.
					if (itemElement.itemsubKind != 24) {
						continue;
					}
					revivalItems.Add(element);
					if (revivalElement == null || revivalElement.itemLv > itemElement.itemLv) {
						revivalElement = itemElement;
						defaultSelectBag = element;
					}
				}
			}, new InventoryListRequestPacket());
		}

		ReturnType? type = null;
		yield return ShowReturnHomeOrRevivalDialog((res)=> {type = res;}, revivalItems.ToArray(), defaultSelectBag);

		// A null result, such as from a dialog destroyed elsewhere, matches no case and does
		// nothing.
		switch (type) {
		case ReturnType.Return:
			PlayerController.inst.autoGuideController.StopNode();

			//ホームへ戻る
			yield return CommonApi.DoDeadReturnStart((respons) => {}, true);
			break;
			
		case ReturnType.Revive:
			//拠点で復活
			yield return CommonApi.DoDeadReturnStart((respons) => {}, false);
			break;
			
		case ReturnType.Retry:
			// Waits one frame, then starts a fresh copy of this coroutine without waiting for it,
			// so the current run ends right away.
			yield return null;
			StartCoroutine( StartReturnHomePointDialogInternal()); //リトライ 再起
			break;
		}

		yield break;
	}


	/// <summary>
	/// キューに溜まった非同期処理の実行を開始
	/// </summary>
	private void CheckStartAsyncProcess()
	{
		// The flag keeps at most one StartOrderProcess runner alive at a time; an empty queue
		// starts nothing.
		if (asyncProcessOrderQueue.Count <= 0 || isDuringAsyncProcessing) {
			return;
		}
		isDuringAsyncProcessing = true;
		StartCoroutine(StartOrderProcess());
	}

	private IEnumerator StartOrderProcess()
	{
		// Each queued coroutine runs to completion before the next one is taken, in FIFO order.
		// Items that are queued while the loop is running are picked up in the same run.
		while (asyncProcessOrderQueue.Count > 0) {
			IEnumerator process = asyncProcessOrderQueue.Dequeue();
			yield return StartCoroutine(process);
		}
		
		isDuringAsyncProcessing = false;
	}

	private void ClearAsycnOrderProcess()
	{
		asyncProcessOrderQueue.Clear();
		isDuringAsyncProcessing = false;
	}


	public IEnumerator ChannelChange(int in_ChannelNo)
	{
		// ダイアログを削除
		if (returnHomeDialog != null) {
			DestroyImmediate(returnHomeDialog.gameObject, true);
			returnHomeDialog = null;
		}

		// The channel change is a full re-login: the socket is closed and StartLogin connects to
		// the new channel.
		CloseSocket();
		yield return StartLogin(null, true, in_ChannelNo, 0);
	}

	/// <summary>
	/// フィールド移動開始
	/// </summary>
	public void StartChangeField(MobfieldChangeResponsePacket response)
	{
		// ダイアログを削除
		if (returnHomeDialog != null) {
			DestroyImmediate(returnHomeDialog.gameObject, true);
			returnHomeDialog = null;
		}

		CloseSocket();
		// As in ReloginStart, CloseSocket runs before isTitleLogin is cleared. The login target is
		// the response's map and character room on the current channel.
		isTitleLogin = false;
		UISoundManager.PlaySound(UISoundManager.SoundType.Transport);
		StartCoroutine(StartLoginInternal(null, false, channelNo, response.mapNo, false, response.charactor_room_no));
	}
		
	//クエストで特別に敗北するフィールドから移動した時に
	//クエストが進むならクエストを破棄
	private IEnumerator DiscardSpecialDefeat(int nextFieldNo)
	{
		// Collects at most one quest. The scan stops at the first accepted quest of kind 4 whose
		// special defeat field differs from nextFieldNo, and that quest is kept only when its
		// progress is below 100.
		List<QuestAcceptInfo> infoS = new List<QuestAcceptInfo>();
		//受注中の特別に敗北するフィールドにいたクエストを破棄
		yield return CommonApi.QuestAcceptListStart((_obj) => {
			for (int i = 0; i < _obj.infoS.Length; i++) {
				QuestElement ele = GlobalResources.instance.questData.find(_obj.infoS[i].quest_id);
				if (ele != null && ele.quest_kind == 4 && ele.special_defeat_field_no != nextFieldNo) {
					int progress = QuestUtil.GetQuestProgress(ele, _obj.infoS[i]);
					//100％なら何もしないようにする
					if (progress < 100) {
						infoS.Add(_obj.infoS[i]);
					}
					break;
				}
			}			
		});

		//クエストが無いなら何もしない
		if (infoS.Count <= 0) {
			yield break;
		}
		
		//いるなら全部消す
		for (int i = 0; i < infoS.Count; i++) {
			// If the callback never sets result, it stays OK, and only the local suspend below is
			// applied.
			ServerApiResult result = ServerApiResult.GAMEAPIRESULT_OK;
			int id = infoS[i].quest_id;
			yield return CommonApi.QuestStopStart((_res) => {
				result = (ServerApiResult)_res; //結果値を取得しておく
			}, id);
			//念のため手動で外しておく（イベントで処理する場合は連続使用の場合将来的に問題が起きそうで怖いから）
			SceneManager.questProgressManager.SuspendQuest(id);

			//Clearされていないにもかかわらず破棄したクエストはB側にも反映する必要がある
			if (result == ServerApiResult.DiscardClear) {
				// Only a DiscardClear result also removes the quest from the accepted list and the
				// new-accept markers.
				SceneManager.questProgressManager.RemoveAcceptQuest(id);
				QuestUtil.DeleteNewAcceptQuest(id);
			}
		}
		
		//キャッシュ情報（途中で何かガイド線特例があるかも）があるかもしれないからクリア
		GameSystem.inst.guideLineManager.ClearCache();
	}

	/// <summary>
	/// パケット送信。パケットまたはソケットが無い場合は送信せずfalseを返す
	/// （通信中表示は出さないので suppressIndicator は常に満たされる）
	/// </summary>
	public bool SendPacket(RequestPacket requestPaket, bool flush = true, bool suppressIndicator = false)
	{
		// Returns false for a null packet or a missing socket; flush is passed on to the socket
		// wrapper.
		if (requestPaket == null) {
			return false;
		}
		if (socketWapper == null) {
			return false;
		}
		socketWapper.sendPacket(requestPaket, flush);
		return true;
	}
		

	/// <summary>
	/// サーバーへリクエストを発行し、レスポンスパケットをコールバックで受け取る
	/// </summary>
	/// <param name="dst">Dst.</param>
	/// <param name="requestPaket">Request paket.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public Coroutine ExchangePacket<T>(Action<T> dst, RequestPacket requestPaket) where T : ResponsePacket
	{
		// The overloads differ only in passing a timeout and a retry count. The WithOwner variant
		// runs on the given MonoBehaviour, so disabling or destroying that owner stops the
		// exchange.
		return StartCoroutine(ExchangePacketInternal<T>(dst, requestPaket));
	}
	public Coroutine ExchangePacket<T>(Action<T> dst, RequestPacket requestPaket, float timeOut) where T : ResponsePacket
	{
		return StartCoroutine(ExchangePacketInternal<T>(dst, requestPaket, timeOut));
	}
	public Coroutine ExchangePacket<T>(Action<T> dst, RequestPacket requestPaket, float timeOut, int retryCount) where T : ResponsePacket
	{
		return StartCoroutine(ExchangePacketInternal<T>(dst, requestPaket, timeOut, retryCount));
	}
	public Coroutine ExchangePacketWithOwner<T>(Action<T> dst, RequestPacket requestPaket, MonoBehaviour monoBehaviour) where T : ResponsePacket
	{
		return monoBehaviour.StartCoroutine(ExchangePacketInternal<T>(dst, requestPaket));
	}

	/// <summary>
	/// ダイアログ表示つきでリクエスト・レスポンスを行う共通化関数
	/// ２回のネットワーク通信で行うので、２番目の通信で当該のパケットが送信された時に不味い措置を行う必要がある場合は、こちらを使わない事
	/// 通信が完了または待機時間が終了するまでダイアログ表示
	/// タップした場合はcancelがコールされ通信を中断
	/// </summary>
	/// <param name="dst">通信完了後のコールバック</param>
	/// <param name="cancel">ダイアログ「中止」時のコールバック</param>
	/// <param name="requestPacket">リクエストパケット</param>
	public Coroutine ExchangePacketWithDialog<T>(Action<T> dst, Action cancel, RequestPacket requestPacket) where T : ResponsePacket
	{
		return StartCoroutine(ExchangePacketWithDialogInternal<T>(dst, cancel, requestPacket));
	}

	/// <summary>
	/// ダイアログ表示つきでリクエスト・レスポンスを行う共通化関数
	/// ２回のネットワーク通信で行うので、２番目の通信で当該のパケットが送信された時に不味い措置を行う必要がある場合は、こちらを使わない事
	/// トリガーを使用するので通信対象のパケットの処理が完了するまで処理方法まで扱わずに処理が終わるので、防御系アイコンの再判定等に利用する事
	/// 通信が完了または待機時間が終了するまでダイアログ表示
	/// タップした場合はcancelがコールされ通信を中断
	/// </summary>
	/// <param name="destSuccess">通信完了後のコールバック</param>
	/// <param name="destCancel">ダイアログ「中止」時のコールバック</param>
	/// <param name="requestPaket">リクエストパケット</param>
	/// <param name="timeOut">通信テイムアウト時間</param>
	/// <param name="waitAddTime">通信開始後に追加で待つ時間</param>
	private IEnumerator ExchangePacketWithDialogInternal<T>(Action<T> destSuccess, Action destCancel, RequestPacket requestPaket, float? timeOut = null, float? waitAddTime = null) where T : ResponsePacket
	{
		// Time budget in seconds; it falls back to NetConstant.DefaultTimeOutSecond when no
		// timeout is given.
		float wFrame = 0;
		if (timeOut == null) {
			wFrame = NetConstant.DefaultTimeOutSecond;
		} else {
			wFrame = timeOut.Value;
		}
		
		ConnectingDialogBase connectingDlg = ConnectingDialogBase.Create();
		float wait = 0;
		T ret = null;
		bool isCancel = false;
		do {
			// 指定のキューが投げられているかを監視
			// タイムアウトが発生した場合にはnullを返すので注意
			packetRecieveEvent += recieveCallBack;
			
			//目的のパケットが来ているか、1フレーム目の場合はリクエスト送る（一回しか送らないので二回目以降の場合は破棄している）
			//引数を渡された（requestPaketからList構築）かつ、パケットリストの最初の変わる1回目以降、 定期チェック
			//引数が存在してかつ、最初の１フレームで実行、それ以外の場合は送信しない
			if ((requestPaket != null)) {
				// The receive callback was attached just above, before this send, so a reply that
				// arrives immediately is not missed. The do/while(false) body runs once, so the
				// request goes out once.
				SendPacket(requestPaket);
			}
			
			//リザルトパケットがセットされるのを待つ
			while (ret == null && isCancel == false) {
				// A mouse-button release anywhere while the dialog exists cancels the wait.
				// Otherwise each frame subtracts deltaTime from the budget: a 5-second budget at
				// 60 fps lasts about 300 frames.
				if (Input.GetMouseButtonUp(0) && connectingDlg) {
					isCancel = true;
					continue;
				}
				
				if (wFrame > 0) {
					yield return null;
					wFrame -= Time.deltaTime;
					continue;
				}
				break;
			}
			
			// This extra wait and the fixed 0.2 seconds below run after success, cancel and
			// timeout alike, and responses keep reaching the callback during them.
			if (waitAddTime != null) {
				wait = waitAddTime.Value;
			} else {
				wait = NetConstant.PacketResponseAddWaitSecond;
			}
			while (wait > 0) {
				yield return null;
				wait -= Time.deltaTime;
			}
			
			//200ms Waitする： これをしないと（あと Preferを赤丸数字にこっそりひかれない機能は）
			//  FieldInternalの処理がサーバーから返ってきたものを処理しているからこれを入れないと、すぐ処理判定されちゃうので204の情報が返ってこない
			//Waitから増やした他の目的もあるかもしれないから、0.2に変更
			yield return new WaitForSeconds(0.2f);
			
			// 監視を削除
			packetRecieveEvent -= recieveCallBack;
			
			// After a timeout without a tap, neither destSuccess nor destCancel is called.
			if (ret != null)
				destSuccess(ret);
			
		} while (false);
		
		//待機ダイアログを削除
		if (connectingDlg != null) {
			// The waiting dialog is removed before the cancel callback runs.
			Destroy(connectingDlg.gameObject);
		}
		
		//キャンセル時の処理
		if (destCancel != null && isCancel) {
			destCancel();
		}
		
		// レシーバー
		void recieveCallBack(PacketType packetType, ResponsePacket response)
		{
			//258は受信するとこまめなPacketが送信してしまい良くないので一切触らない
			if (response is FriendAskRespons) {
				// These responses are ignored completely and are not saved to the buffer.
				return;
			}

			//Type細かくない一般Packetが飛ばされてくる場合は、当セット除く操作中断 ＆ 最後のMismatch判定直前に待機Loopから抜ける
			GameSystem.inst.DirectPreferManager.PauseZoomOut(); //一時中断フラグを立てる
			
			// Only an exact type match counts; subclasses do not. The first match is kept, later
			// ones are logged and dropped, and every other type goes to save_Receive for later
			// processing.
			if(typeof(T) == (response.GetType())) {
				if (ret == null) {
					ret = (T)response;
				} else{
					Debug.LogError("ExchangePacketInternal上書き " + typeof(T));
				}
			}
			else {
				save_Receive(response);
			}
		}
	}

	/// <summary>
	/// パケット送信、待機中に指定したパケットが来たら呼び出し（引数の型も同じもので判定）
	/// 呼び出しは何回開始しても良いはず、特定パケットが来たらdestが呼ばれる。
	/// ダイアログを表示したい場合は、目安として呼び出しから0.7秒以内にダイアログを出さないと、装備耐久力ダイアログのインスタタップのような防止は不可能
	/// </summary>
	/// <param name="dst">Dest.</param>
	/// <param name="requestPaket">Request paket.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public Coroutine ExchangePacketWithTrap<T>(Action<T> dst, RequestPacket requestPaket, Predicate<T> match) where T : ResponsePacket
	{
		// Waits for a response of type T that also passes match, without showing a waiting dialog.
		return StartCoroutine(ExchangePacketWithTrapInternal<T>(dst, requestPaket, match));
	}

	/// <summary>
	/// パケット送信、トリガーの無いパケットでダイアログを開始した場合、トリガーを引いた場合、タップされた場合の３通りの処理。前２こはDestShi型呼ばれる。
	/// 呼び出しは何回開始しても良いはず、特定パケットが来たらdestが呼ばれる。
	/// ダイアログを表示したい場合は、目安として呼び出しから0.7秒以内にダイアログを出さないと、装備耐久力ダイアログのインスタタップのような防止は不可能
	/// </summary>
	/// <param name="dest">該当パケット受信時に呼ばれる関数</param>
	/// <param name="cancel">「中止」やTapされた場合に呼ばれる関数</param>
	/// <param name="requestPaket">Request paket.</param>
	/// <param name="match">Match.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public Coroutine ExchangePacketWithTrapAndDialog<T>(Action<T> dest, Action cancel, RequestPacket requestPaket, Predicate<T> match) where T : ResponsePacket
	{
		return StartCoroutine(ExchangePacketWithTrapAndDialogInternal<T>(dest, cancel, requestPaket, match));
	}
	

	//呼び出しは何回開始しても良いはず、特定パケットが来たらdestが呼ばれる。
	//ダイアログを表示したい場合は、目安として呼び出しから0.7秒以内にダイアログを出さないと、装備耐久力ダイアログのインスタタップのような防止は不可能
	private IEnumerator ExchangePacketWithTrapAndDialogInternal<T>(Action<T> successDest, Action cancelDest, RequestPacket requestPaket, Predicate<T> match, float? waitTime = null, float? waitAddTime = null) where T : ResponsePacket
	{
		// The callback is attached before the request is sent, so an immediate reply is seen.
		packetRecieveEvent += recieveCallBack;

		float wFrame = 0;
		if (waitTime == null) {
			wFrame = NetConstant.DefaultTimeOutSecond;
		} else {
			wFrame = waitTime.Value;
		}

		ConnectingDialogBase connectingDlg = ConnectingDialogBase.Create();
		bool isCancel = false;
		bool isMatched = false;

		//>> Request厳守：送信しない状態で使われるケースがあったら適宜対応
		if ((requestPaket != null)) {
			// A null request means nothing is sent, and the coroutine only listens for a matching
			// response.
			SendPacket(requestPaket);
		}

		// The loop ends on a match, on a tap while the dialog exists, or when the time budget runs
		// out.
		while (isCancel == false && isMatched == false) {
			if (Input.GetMouseButtonUp(0) && connectingDlg) {
				isCancel = true;
				continue;
			}

			if (wFrame > 0) {
				yield return null;
				wFrame -= Time.deltaTime;
				continue;
			}
			break;
		}

		if (waitAddTime != null) {
			wFrame = waitAddTime.Value;
		} else {
			wFrame = NetConstant.PacketResponseAddWaitSecond;
		}
		while (wFrame > 0) {
			yield return null;
			wFrame -= Time.deltaTime;
		}

		//200ms Waitする： これをしないと（あと Preferを赤丸数字にこっそりひかれない機能は）
		//  FieldInternalの処理がサーバーから返ってきたものを処理しているからこれを入れないと、すぐ処理判定されちゃうので204の情報が返ってこない
		//Waitから増やした他の目的もあるかもしれないから、0.2に変更
		yield return new WaitForSeconds(0.2f);

		packetRecieveEvent -= recieveCallBack;
		
		//待機ダイアログを削除
		if (connectingDlg != null) {
			Destroy(connectingDlg.gameObject);
		}
		
		//キャンセル時の処理（「中止」またはタップされた場合）
		if (cancelDest != null && isCancel) {
			cancelDest();
			yield break;
		}


		// A timeout without a match is reported through cancelDest when one is given, the same as
		// a tap.
		if (!isMatched) {
			//パケットが無ければキャンセル時の処理（PagePacketの場合はこちら）
			if (cancelDest != null) {
				cancelDest();
				yield break;
			} else {
				//if指示の無い場合というのは処理判定が決まっていない場合なので、Fieldに戻して強制終了
				yield break;
			}
		}

		// レシーバー
		void recieveCallBack(PacketType packetType, ResponsePacket response)
		{
			//258は受信するとこまめなPacketが送信してしまい良くないので一切触らない
			if (response is FriendAskRespons) {
				return;
			}

			//Type細かくない一般Packetが飛ばされてくる場合は、当セット除く操作中断 ＆ 最後のMismatch判定直前に待機Loopから抜ける
			GameSystem.inst.DirectPreferManager.PauseZoomOut(); //一時中断フラグを立てる

			if(typeof(T) == (response.GetType())) {
				// successDest runs for every matching packet until the callback is detached,
				// including during the extra waits. Every response that reaches this point,
				// matched or not, is also passed to save_Receive.
				if (match((T) response)) {
					successDest((T) response);
					isMatched = true;
				}
			}

			//残りは残留ストックへ
			save_Receive (response);
		}

	}


	// 現在は受信したパケットをResponsePacketHandlerに直接渡していますが
	// Coroutineを各所に張る場合は、受信キューを作ったほうが良いかもしれません。
	public event PacketRecieveHandler packetRecieveEvent;

	/// <summary>
	/// 受信したパケットからハンドラへの紐付け
	/// </summary>
	private Dictionary<PacketType, SystemPacketMeta> systemPacketMetaDictionary
	{ get { return _systemPacketMetaDictionary; } }
	
	/// <summary>
	/// 受信したパケットを一時的に蓄積するバッファ（メインスレッド非同期処理の結果を受け取る為に使用）
	/// </summary>
	List<ReceivePacketInfo> responsePacketBufferNext { get { return _responsePacketBufferNext; } }
	/// <summary>
	/// Together with responsePacketBufferNext this forms a double buffer: save_Receive fills Next,
	/// and SwitchPacketBuffer makes it Current.
	/// </summary>
	List<ReceivePacketInfo> responsePacketBufferCurrent { get { return _responsePacketBufferCurrent; } }

	/// <summary>
	/// パケットバッファ切り替え
	/// </summary>
	private void SwitchPacketBuffer()
	{
		// Only the two list references are exchanged; no packets are copied.
		List<ReceivePacketInfo> temp = _responsePacketBufferNext;
		_responsePacketBufferNext = _responsePacketBufferCurrent;
		_responsePacketBufferCurrent = temp;
	}

	/// <summary>
	/// 待機中に受け取ったパケットを残留ストック（次回処理するバッファ）へ保存
	/// </summary>
	private void save_Receive(ResponsePacket response)
	{
		// Once Next holds maxReceivePacketBufferSize entries, further packets are dropped without
		// notice.
		if (responsePacketBufferNext.Count >= maxReceivePacketBufferSize) {
			return;
		}
		// Unknown packets carry their own type; for other packets the type is found by a linear
		// search of ResponsPacketMap on the exact runtime type, and it stays 0 when no entry
		// matches.
		PacketType type = 0;
		UnknownResponsePacket unknown = response as UnknownResponsePacket;
		if (unknown != null) {
			type = unknown.packetType;
		} else {
			foreach (var pair in ResponsePacket.ResponsPacketMap) {
				if (pair.Value == response.GetType()) {
					type = pair.Key;
					break;
				}
			}
		}
		responsePacketBufferNext.Add(new ReceivePacketInfo(type, response));
	}

	/// <summary>
	/// レスポンスパケットのクリア
	/// </summary>
	private void ClearResponsePacket()
	{
		// Empties both halves of the buffer, so packets saved by the exchange helpers are dropped
		// as well.
		responsePacketBufferNext.Clear();
		responsePacketBufferCurrent.Clear();
	}
}
