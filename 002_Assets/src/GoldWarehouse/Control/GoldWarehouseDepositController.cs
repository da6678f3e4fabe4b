/*
 * Drives the gold-warehouse deposit flow as a standalone object made by Create. Awake reads the
 * storage maximum, the commission rate and the minimum deposit from constant data. Start then
 * shows a one-time commission notice, fetches the player's money and the warehouse balance, and
 * builds the amount input window. The input handler checks each entry and enables the enter
 * button; entering opens the confirm window, and confirming sends the deposit request, followed by
 * a result window or an error dialog. Cancelling input or closing the result window goes through
 * CloseTask, which raises OnClose and destroys both windows and this object.
 */
using System;
using System.Collections;
using System.Text;
using UnityEngine;

namespace GoldWarehouse.Control
{
	/// <summary>
	/// 金庫：預け入れコントローラ
	/// </summary>
	public class GoldWarehouseDepositController : MonoBehaviour
	{
		/// <summary>
		/// 終了イベント
		/// </summary>
		public event Action<bool> OnClose = delegate { };

		/// <summary>
		/// 金額入力ウィンドウ
		/// </summary>
		GoldWarehouse.UI.GoldWarehouseInputWindow moneyInputWindow;

		/// <summary>
		/// 確認ウィンドウ
		/// </summary>
		GoldWarehouse.UI.GoldWarehouseConfirmWindow confirmWindow;

		/// <summary>
		/// 預け入れ手数料
		/// </summary>
		int depositCommission = 5;

		/// <summary>
		/// 金庫最大保持額
		/// </summary>
		long maxStoreMax = 50000000000L;

		/// <summary>
		/// 入力された預け入れ金額
		/// </summary>
		int inputDepositMoney;

		/// <summary>
		/// 預け入れ金額
		/// </summary>
		long depositMoney;

		/// <summary>
		/// 所持金
		/// </summary>
		int haveMoney;

		/// <summary>
		/// 最小入金額
		/// </summary>
		int minDepositMoney = 100;

		public static GoldWarehouseDepositController Create()
		{
			GameObject obj = new GameObject( "GoldWarehouseDepositController" );
			return obj.AddComponent<GoldWarehouseDepositController>();
		}

		/// <summary>
		/// Runs before Start, so the configured commission rate is known when the first-time notice
		/// is decided.
		/// </summary>
		void Awake()
		{
			LoadConstValue();
		}

		IEnumerator Start()
		{
			// The notice finishes before the network fetch; the course check that can zero the
			// commission runs afterwards, so the notice shows the configured rate.
			yield return CheckCommissionAtFirstTime();
			yield return SetupDepositInputWindow();
		}

		/// <summary>
		/// 初回のみ：預け入れ手数料の確認ウィンドウを立ち上げる
		/// </summary>
		IEnumerator CheckCommissionAtFirstTime()
		{
			// A rate of zero or less skips the notice without marking it as seen.
			if (this.depositCommission <= 0) {
				yield break;
			}

			var firstTimeKey = "CONFIRM_COMMISSION";
			if (PlayerPrefs.GetInt(firstTimeKey, 0) != 0) {
				yield break;
			}
			// The flag is written before the window opens, so later openings skip the notice.
			PlayerPrefs.SetInt(firstTimeKey, 1);

			var window = OkWindowExec.Create(
				result => { },
				StringTable.GetStringTable(StringTable.TableData.GOLD_WAREHOUSE_COMMISSION_TITLE),
				string.Format(StringTable.GetStringTable(StringTable.TableData.GOLD_WAREHOUSE_COMMISSION_MESSAGE), this.depositCommission));
			window.SetButtonLabelText(StringTable.GetStringTable(StringTable.TableData.COMMON_OK));

			// Polls every frame until window compares equal to null, which for a Unity object also
			// holds once it has been destroyed.
			while(window != null) {
				yield return null;
			}
		}

		/// <summary>
		/// 定数読み込み
		/// </summary>
		void LoadConstValue()
		{
			var constData = GlobalResources.instance.constData;
			var constElem = constData.Find(GameConstants.BANK_STORED_MAX);
			if (constElem != null) {
				// long.Parse throws if the first value is not numeric; a missing entry keeps the
				// default.
				this.maxStoreMax = long.Parse(constElem.value[0]);
			}

			constElem = constData.Find(GameConstants.BANK_DEPOSIT_COMMISSION);
			if (constElem != null) {
				this.depositCommission = int.Parse(constElem.value[0]);
			}

			constElem = constData.Find(GameConstants.BANK_DEPOSIT_MIN_MONEY);
			if (constElem != null) {
				this.minDepositMoney = int.Parse(constElem.value[0]);
			}
		}

		/// <summary>
		/// 預け入れ金額入力ウィンドウセットアップ
		/// </summary>
		IEnumerator SetupDepositInputWindow()
		{ 
			// The connect dialog covers both fetches and the course check and is removed at the
			// end of this method.
			CommonUtilBase.CreateConnectDialog();

			// キャラのステータスを取ってくる
			yield return NetManager.inst.ExchangePacket<ChrStatResponsePacket>(
				(dst) => this.haveMoney = dst.inHaveMoney, new ChrStatRequestPacket());

			// 金庫の現在状況を取ってくる
			yield return CommonApi.BankGetStatusStart(
				(dst) => this.depositMoney = dst.money
			);

			// マイページコースが有効なら、手数料無しにする
			var courseType = 0;
			yield return MyPageCourseInfo.GetEnableCourseType_1Day(
				(ret) => courseType = ret, AccountInfo.inst.user_course_types
			);
			if (MyPageCourseInfo.IsCouseType_All_(courseType)) {
				this.depositCommission = 0;
			}

			// The window is built and its events wired only once; later calls only refresh the two
			// balances.
			if (this.moneyInputWindow == null) {
				moneyInputWindow = GoldWarehouse.UI.GoldWarehouseInputWindow.Create();
				moneyInputWindow.TitleLabel = StringTable.GetStringTable(StringTable.TableData.GOLD_WAREHOUSE_DEPOSIT_TITLE);
				moneyInputWindow.EnterButtonLabel = StringTable.GetStringTable(StringTable.TableData.GOLD_WAREHOUSE_ENTER);
				moneyInputWindow.CancelButtonLabel = StringTable.GetStringTable(StringTable.TableData.COMMON_CANCEL);
				moneyInputWindow.TitleInputMoneyLabel = StringTable.GetStringTable(StringTable.TableData.GOLD_WAREHOUSE_DEPOSIT_INPUT_TITLE);
				moneyInputWindow.InputDefaultLabel = StringTable.GetStringTable(StringTable.TableData.GOLD_WAREHOUSE_DEPOSIT_INPUT_DEFAULT);
				moneyInputWindow.TitleDepositLabel = StringTable.GetStringTable(StringTable.TableData.GOLD_WAREHOUSE_TITLE_DEPOSIT);
				moneyInputWindow.TitleHaveMoney = StringTable.GetStringTable(StringTable.TableData.GOLD_WAREHOUSE_TITLE_HAVE_MONEY);

				var sb = new StringBuilder();
				// With rate 5 the commission note comes before the maximum-storage line; at 0 only
				// the maximum-storage line is shown.
				if (this.depositCommission > 0) {
					sb.Append(string.Format(StringTable.GetStringTable(StringTable.TableData.GOLD_WAREHOUSE_DEPOSIT_COMMISSION_NOTE), this.depositCommission));
				}
				sb.Append(string.Format(StringTable.GetStringTable(StringTable.TableData.GOLD_WAREHOUSE_MAX_STORE_MESSAGE), string.Format(StringTable.GetStringTable(StringTable.TableData.GOLD_WAREHOUSE_MONEY_FORMAT), this.maxStoreMax)));
				moneyInputWindow.MessageLabel = sb.ToString();

				moneyInputWindow.OnInput += OnMoneyInput;
				moneyInputWindow.OnEnterButtonClick += SetupConfirmWindow;
				moneyInputWindow.OnCancelButtonClick +=
					() => { CloseTask(true); };
			}

			moneyInputWindow.HaveMoneyLabel = string.Format(StringTable.GetStringTable(StringTable.TableData.GOLD_WAREHOUSE_MONEY_FORMAT), this.haveMoney);
			moneyInputWindow.DepositLabel = string.Format(StringTable.GetStringTable(StringTable.TableData.GOLD_WAREHOUSE_MONEY_FORMAT), this.depositMoney);
			// Enter stays disabled until OnMoneyInput accepts an amount.
			moneyInputWindow.EnterButtonEnabled = false;

			CommonUtilBase.DeleteConnectDialog();
		}

		/// <summary>
		/// ウィンドウが閉じたとき
		/// </summary>
		/// <param name="isCancel">キャンセルしたとき</param>
		void CloseTask(bool isCancel)
		{
			// Subscribers are notified before the windows and this object are destroyed.
			OnClose(isCancel);

			if (this.confirmWindow != null) {
				Destroy(this.confirmWindow.gameObject);
			}

			if (this.moneyInputWindow != null) {
				Destroy(this.moneyInputWindow.gameObject);
			}

			// 自分自身も削除する
			Destroy(this.gameObject);
		}

		/// <summary>
		/// お金の入力時
		/// </summary>
		/// <param name="input">入力情報</param>
		/// <param name="inputString">入力された値</param>
		void OnMoneyInput(UIInput input, string inputString)
		{
			// Empty input disables enter without rewriting the field.
			if (string.IsNullOrEmpty(inputString))
			{
				moneyInputWindow.EnterButtonEnabled = false;
				return;
			}

			int inputMoney;
			// Text that is not a whole number, or lies outside the int range, is cleared.
			if (!int.TryParse(inputString, out inputMoney))
			{
				input.text = string.Empty;
				moneyInputWindow.EnterButtonEnabled = false;
				return;
			}

			// Example: with a minimum of 100, an entry of 50 becomes 100; if haveMoney is 80, that
			// amount exceeds it, so enter is disabled and the text turns red.
			this.inputDepositMoney = Mathf.Clamp(inputMoney, this.minDepositMoney, GameConstants.MONEY_MAX);

			if (this.inputDepositMoney > this.haveMoney)
			{
				moneyInputWindow.EnterButtonEnabled = false;
				input.activeColor = Color.red;
				// In both branches the field is rewritten with the clamped, formatted amount.
				input.text = string.Format(StringTable.GetStringTable(StringTable.TableData.GOLD_WAREHOUSE_MONEY_FORMAT), inputDepositMoney);
			}
			else
			{
				moneyInputWindow.EnterButtonEnabled = true;
				input.activeColor = Color.white;
				input.text = string.Format(StringTable.GetStringTable(StringTable.TableData.GOLD_WAREHOUSE_MONEY_FORMAT), inputDepositMoney);
			}
		}
		
		/// <summary>
		/// 確認ウィンドウのセットアップ
		/// </summary>
		void SetupConfirmWindow()
		{
			// Created once and reused each time the player comes back from the input window.
			if (this.confirmWindow == null)
			{
				this.confirmWindow = GoldWarehouse.UI.GoldWarehouseConfirmWindow.Create();

                confirmWindow.TitleLabel = StringTable.GetStringTable(StringTable.TableData.GOLD_WAREHOUSE_DEPOSIT_CONFIRM_TITLE);
                confirmWindow.TitleMoneyNotationLabel = StringTable.GetStringTable(StringTable.TableData.GOLD_WAREHOUSE_DEPOSIT_CONFIRM_MONEY_TITLE);
                confirmWindow.YesButtonLabel = StringTable.GetStringTable(StringTable.TableData.COMMON_OK);
                confirmWindow.NoButtonLabel = StringTable.GetStringTable(StringTable.TableData.COMMON_CANCEL);

				confirmWindow.OnYesOrNoButtonClick += result => { OnConfirmButtonClick(result); };
			}

			confirmWindow.MoneyNotationLabel = string.Format(StringTable.GetStringTable(StringTable.TableData.GOLD_WAREHOUSE_MONEY_FORMAT), this.inputDepositMoney);

			if (this.depositCommission > 0)
			{
				// The commission is a truncated percentage of the amount: 10000 at 5 gives 500,
				// and 150 at 5 gives 7.
				var depositCommission = (int)((double)this.inputDepositMoney * this.depositCommission / 100.0);
				confirmWindow.MessageLabel = string.Format(StringTable.GetStringTable(StringTable.TableData.GOLD_WAREHOUSE_DEPOSIT_CONFIRM_COMMISSION), string.Format(StringTable.GetStringTable(StringTable.TableData.GOLD_WAREHOUSE_MONEY_FORMAT), depositCommission));
			}
			else
			{
				confirmWindow.MessageLabel = StringTable.GetStringTable(StringTable.TableData.GOLD_WAREHOUSE_DEPOSIT_CONFIRM_MESSAGE);
			}

			confirmWindow.gameObject.SetActive(true);
			// The input window is hidden while confirming; OnConfirmButtonClick or the failure
			// dialog shows it again.
			moneyInputWindow.gameObject.SetActive(false);
		}
		
		/// <summary>
		/// 確認ウィンドウの結果
		/// </summary>
		/// <param name="result">結果</param>
		void OnConfirmButtonClick(bool result)
		{
			// On yes the input window stays hidden during the request; on no it is shown again;
			// either way the confirm window is hidden.
			if (result)
			{
				// 預け入れ処理開始
				this.StartDepositProcess();
			}
			else
			{
				moneyInputWindow.gameObject.SetActive(true);
			}
			confirmWindow.gameObject.SetActive(false);
		}

		/// <summary>
		/// 預け入れ処理開始
		/// </summary>
		void StartDepositProcess()
		{
			StartCoroutine(this.StartDepostProcessInternal());
		}

		/// <summary>
		/// 預け入れ処理
		/// </summary>
		IEnumerator StartDepostProcessInternal()
		{
			CommonUtilBase.CreateConnectDialog();

			// Stays ERROR unless the callback supplies a result, and ERROR leads to the failure
			// path.
			var resultCode = ServerApiResult.ERROR;
			
			yield return CommonApi.BankDepositStart(
				(dst) => resultCode = dst.result, this.inputDepositMoney
			);

			if (resultCode == ServerApiResult.GAMEAPIRESULT_OK) {
				// The connect dialog is left open here; CreateSuccesssDialog removes it after
				// refreshing the balances.
				StartCoroutine(this.CreateSuccesssDialog());
				yield break;
			}

			CommonUtilBase.DeleteConnectDialog();
			CreateDepositFailedDialog(resultCode);
		}
		
		/// <summary>
		/// 預入成功時のダイアログ作成
		/// </summary>
		IEnumerator CreateSuccesssDialog()
		{
			// 所持金を取ってくる
			yield return NetManager.inst.ExchangePacket<ChrStatResponsePacket>(
				(dst) => this.haveMoney = dst.inHaveMoney, new ChrStatRequestPacket());
			
			// 金庫の現在状況を取ってくる
			yield return CommonApi.BankGetStatusStart(
				(dst) => this.depositMoney = dst.money
			);

			// Balances are fetched again first, so the result window shows the figures after the
			// deposit.
			var dialog = GoldWarehouse.UI.GoldWarehouseResultWindow.Create();
			dialog.TitleLabel = StringTable.GetStringTable(StringTable.TableData.GOLD_WAREHOUSE_DEPOSIT_SUCCESS_TITLE);
			dialog.MessageLabel = StringTable.GetStringTable(StringTable.TableData.GOLD_WAREHOUSE_DEPOSIT_SUCCESS_MESSAGE);
			dialog.OkButtonLabel = StringTable.GetStringTable(StringTable.TableData.COMMON_CLOSE);
			dialog.TitleDepositLabel = StringTable.GetStringTable(StringTable.TableData.GOLD_WAREHOUSE_TITLE_DEPOSIT);
			dialog.TitleHaveMoney = StringTable.GetStringTable(StringTable.TableData.GOLD_WAREHOUSE_TITLE_HAVE_MONEY);
			dialog.DepositLabel = string.Format(StringTable.GetStringTable(StringTable.TableData.GOLD_WAREHOUSE_MONEY_FORMAT), this.depositMoney);
			dialog.HaveMoneyLabel = string.Format(StringTable.GetStringTable(StringTable.TableData.GOLD_WAREHOUSE_MONEY_FORMAT), this.haveMoney);
			// Closing the result window ends the whole flow with isCancel false.
			dialog.OnOkButtonClick += () => {
				Destroy(dialog.gameObject);
				dialog = null;
				CloseTask(false);
			};
			CommonUtilBase.DeleteConnectDialog();
		}
		
		/// <summary>
		/// 預入失敗時のダイアログ
		/// </summary>
		/// <param name="resultCode">結果コード</param>
		void CreateDepositFailedDialog(ServerApiResult resultCode)
		{
			var win = OkWindowExec.Create(
				res => { 
					// Dismissing the error returns to the input window so another amount can be
					// tried.
					moneyInputWindow.gameObject.SetActive(true);
				}, 
				StringTable.GetStringTable(StringTable.TableData.GOLD_WAREHOUSE_DEPOSIT_FAILED_TITLE), 
				GetErrorMessageAtDepositFailed(resultCode));
			win.SetButtonLabelText(StringTable.GetStringTable(StringTable.TableData.COMMON_OK));
		}

        /// <summary>
        /// 預け入れで失敗した時のエラーメッセージ取得
        /// </summary>
        /// <param name="resultCode">結果コード</param>
        /// <returns>エラーメッセージ</returns>
        string GetErrorMessageAtDepositFailed(ServerApiResult resultCode)
        {
            // BANK_DEPOSIT_MIN_MONEY gets its own message; BANK_STORED_MAX and every other code
            // get the stored-maximum message.
            switch (resultCode)
            {
                case ServerApiResult.BANK_DEPOSIT_MIN_MONEY:
                    return StringTable.GetStringTable(StringTable.TableData.GOLD_WAREHOUSE_DEPOSIT_MIN_MONEY_ERROR);
                case ServerApiResult.BANK_STORED_MAX:
                    return StringTable.GetStringTable(StringTable.TableData.GOLD_WAREHOUSE_STORED_MAX_ERROR);
                default:
                    return StringTable.GetStringTable(StringTable.TableData.GOLD_WAREHOUSE_STORED_MAX_ERROR);
            }
        }
	}
}
