/*
 * Runs the flow for joining a defense room. SetInfo copies the room details into a RoomSetting,
 * builds the join window and fills it. The window's join button starts a coroutine that hides the
 * window and runs checks in order: whether the room can be joined, a recommendation-level warning,
 * the password, and a final yes/no. The outcome goes to the callback stored by Init, so Init must
 * run before any button is pressed. isExecuting stops a second click from starting a second flow.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DefenseJoinControl : MonoBehaviour {

	/// <summary>
	/// 参加ウィンドウ
	/// </summary>
	protected virtual DefenseJoinWindow window { get; set; }
	/// <summary>
	/// 結果通知
	/// </summary>
	private Action<ResultType, PvpRoomDetailInfo?> resultAction { get; set; }
	/// <summary>
	/// 実行中フラグ
	/// </summary>
	private bool isExecuting { get; set; }
	/// <summary>
	/// 受け入れセッティング
	/// </summary>
	private DefenseAcceptanceMode.RoomSetting roomSetting { get; set; }
	/// <summary>
	/// 詳細情報
	/// </summary>
	private PvpRoomDetailInfo detailInfo { get; set; }
	/// <summary>
	/// アイテムリスト
	/// </summary>
	private List<InventoryListResponsePacket.Bag> itemList { get; set; }
	/// <summary>
	/// キャラステータス
	/// </summary>
	private ChrStatResponsePacket charaStatusPacket { get; set; }

	/// <summary>
	/// Cancel is reported with a null detail and JoinRoom with the stored detailInfo.
	/// </summary>
	public enum ResultType {
		None,		// 何もしていない
		JoinRoom,	// 入室
		Cancel,		// キャンセル
	}

	/// <summary>
	/// 消滅処理
	/// </summary>
	private void OnDestroy() {
		// Removes the window with this control so the window is not left behind.
		DestroyWindow();
	}

	/// <summary>
	/// 初期化処理
	/// </summary>
	/// <param name="resultAction">結果通知</param>
	public void Init(Action<ResultType, PvpRoomDetailInfo?> resultAction) {
		this.resultAction = resultAction;
	}

	/// <summary>
	/// 参加情報をセット
	/// </summary>
	/// <param name="roomInfo">ルーム情報</param>
	/// <param name="detailInfo">詳細情報</param>
	/// <param name="itemList">アイテムリスト</param>
	/// <param name="charaStatus">キャラステータス</param>
	public void SetInfo(PvpRoomInfo roomInfo, PvpRoomDetailInfo detailInfo, List<InventoryListResponsePacket.Bag> itemList, ChrStatResponsePacket charaStatus) {
		this.itemList = itemList;
		this.detailInfo = detailInfo;
		this.charaStatusPacket = charaStatus;

		// 情報設定
		roomSetting = new DefenseAcceptanceMode.RoomSetting();
		roomSetting.element = GlobalResources.instance.defenseData.find(roomInfo.mission_no);
		roomSetting.levelMin = detailInfo.limit_lv_min;
		roomSetting.levelMax = detailInfo.limit_lv_max;
		roomSetting.reincarnationMin = detailInfo.limit_reincarnation_count_min;
		roomSetting.reincarnationMax = detailInfo.limit_reincarnation_count_max;
		// One fewer than maximum_join; for example, 4 gives 3.
		roomSetting.recruitMemberNum = detailInfo.maximum_join - 1;
		// A null or empty password counts as no password, so JoinRoomPassCheck passes without
		// asking.
		roomSetting.hasPassword = !string.IsNullOrEmpty(detailInfo.password);
		roomSetting.password = detailInfo.password;

		// The window must exist before the two window calls below.
		CreateWindow();
		// 情報セット
		window.SetRoomInfo(roomSetting);
		window.SetRoomMember(detailInfo.playerInfoS);
	}

	/// <summary>
	/// ウィンドウ再表示
	/// </summary>
	public void Continue() {
		// Needs a window already made by SetInfo.
		window.gameObject.SetActive(true);
	}

	/// <summary>
	/// ウィンドウ生成
	/// </summary>
	protected virtual void CreateWindow() {
		GameObject resource = CommonApiBase.CreateUi(GameSystemBase.UIRoot.gameObject, null, "ui/Defense/DefenseJoinWindow");
		window = resource.GetComponent<DefenseJoinWindow>();
		window.onClickClose.AddListener(OnClickCloseButton);
		window.onClickJoin.AddListener(OnClickJoinButton);
	}

	/// <summary>
	/// ウィンドウ削除
	/// </summary>
	public virtual void DestroyWindow() {
		// Unity's overloaded bool treats a destroyed window as false, so this is a no-op after an
		// earlier call.
		if(!window) {
			return;
		}
		window.onClickClose.RemoveListener(OnClickCloseButton);
		window.onClickJoin.RemoveListener(OnClickJoinButton);
		// 削除
		Destroy(window.gameObject);
		window = null;
	}

	/// <summary>
	/// 閉じるボタンクリック
	/// </summary>
	private void OnClickCloseButton() {
		// Clicks are ignored while the join checks are running.
		if(isExecuting) {
			return;
		}
		resultAction(ResultType.Cancel, null);
	}

	/// <summary>
	/// 参加ボタンクリック
	/// </summary>
	private void OnClickJoinButton() {
		if(isExecuting) {
			return;
		}
		// The checks run as a coroutine because each dialog is awaited across frames.
		StartCoroutine(JoinRoomConfirmTask());
	}

	/// <summary>
	/// ルーム参加のための確認タスク
	/// </summary>
	private IEnumerator JoinRoomConfirmTask() {
		if(isExecuting) {
			yield break;
		}
		isExecuting = true;

		// Every early exit below clears isExecuting and shows the window again. After a confirmed
		// join the window stays hidden.
		window.gameObject.SetActive(false);

		string errorStr = null;
		// The callback stores the failure reason, which is put in front of the follow-up message
		// in the error dialog.
		if(!DefenseAcceptanceMode.CheckRoomJoinable(str => errorStr = str, roomSetting, itemList, charaStatusPacket, isJoin: true)) {
			//　参加不可能ならエラー表示して終わる
			OkWindowExec okw = OkWindowExec.Create(null, StringTable.GetStringTable(StringTable.TableData.DEFENSE_LIMIT_25), errorStr + StringTable.GetStringTable(StringTable.TableData.DEFENSE_LIMIT_26));
			// A destroyed dialog tests false, so this waits until the user dismisses it.
			yield return new WaitWhile(() => { return okw; });
			isExecuting = false;
			window.gameObject.SetActive(true);
			yield break;
		}

		bool confirm = false;
		// Warns only when the player's value is strictly lower; for example, 5 against 8 warns,
		// and 8 against 8 does not.
		if(PlayerController.inst.playerStatus.Inspection < roomSetting.element.supInspection) {
			// 推薦度が下回っている場合警告
			yield return WarningSupInspection(res => confirm = res);
			if(!confirm) {
				isExecuting = false;
				window.gameObject.SetActive(true);
				yield break;
			}
		}
		bool isPassOk = false;
		//　パスワードチェックタスク
		yield return JoinRoomPassCheck(res => isPassOk = res);
		if(!isPassOk) {
			isExecuting = false;
			window.gameObject.SetActive(true);
			yield break;
		}

		bool isOkay = false;
		// Final confirmation before the join is reported.
		YesNoExec okCancel = YesNoExec.Create(okFlag => isOkay = okFlag, StringTable.GetStringTable(StringTable.TableData.DEFENSE_LIMIT_24), StringTable.GetStringTable(StringTable.TableData.DEFENSE_LIMIT_28));
		// ウィンドウが消えるまで止める
		yield return new WaitWhile(() => { return okCancel; });
		if(isOkay) {
			//　通知して終わり
			resultAction(ResultType.JoinRoom, detailInfo);
		} else {
			// 取り消したのでウィンドウを再表示
			window.gameObject.SetActive(true);
		}
		isExecuting = false;
	}

	/// <summary>
	/// ルーム参加時のパスワードチェック
	/// </summary>
	/// <param name="isOkDest">欲しい結果を受け取れる変数</param>
	/// <returns>The room pass check.</returns>
	private IEnumerator JoinRoomPassCheck(Action<bool> isOkDest) {
		//　ルームにパスワードがかけられていないなら合格
		if(!roomSetting.hasPassword) {
			isOkDest(true);
			yield break;
		}

		bool isOkay = false;
		string inputPass = string.Empty;
		// The dialog limits input to 10 characters. The callback gives the OK/cancel choice and
		// the typed text.
		yield return CommonApiBase.InputDialogStart(
			act: (result, text) => {
				isOkay = result;
				inputPass = text;
			},
			title: StringTable.GetStringTable(StringTable.TableData.DEFENSE_LIMIT_17),
			message: StringTable.GetStringTable(StringTable.TableData.DEFENSE_LIMIT_19),
			okLabel: StringTable.GetStringTable(StringTable.TableData.COMMON_11),
			cancelLabel: StringTable.GetStringTable(StringTable.TableData.COMMON_2),
			inputMaxChars: 10, initSelVal: string.Empty, keyboardType: UIInput.KeyboardType.Default, msgBgHeight: null
			);
		// Cancelling the input fails the check without showing the mismatch dialog.
		if(!isOkay) {
			isOkDest(false);
			yield break;
		}
		// 一致すれば合格
		if(inputPass == roomSetting.password) {
			isOkDest(true);
			yield break;
		}else {
			// 不一致の警告を出して終わる
			OkWindowExec okDialog = OkWindowExec.Create(null, StringTable.GetStringTable(StringTable.TableData.DEFENSE_LIMIT_18), StringTable.GetStringTable(StringTable.TableData.DEFENSE_LIMIT_20));
			// The mismatch dialog must be dismissed before a failure is reported.
			yield return new WaitWhile(() => { return okDialog; });
			isOkDest(false);
			yield break;
		}
	}

	private static IEnumerator WarningSupInspection(Action<bool> res) {
		// A null value means the user has not answered yet.
		bool? isFlag = null;
		var msg = StringTable.GetStringTable(StringTable.TableData.COMMON_2982);
		var ynw = YesNoExec.Create(arg1 => isFlag = arg1, StringTable.GetStringTable(StringTable.TableData.COMMON_2983), msg);
		// Checks once per frame until the yes/no callback sets a value.
		while(!isFlag.HasValue) {
			yield return null;
		}
		res(isFlag.Value);
		yield break;
	}
}
