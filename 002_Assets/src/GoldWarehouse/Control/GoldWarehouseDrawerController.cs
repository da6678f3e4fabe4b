/*
 * Drives the gold-warehouse withdrawal flow with the same window sequence as the deposit
 * controller, but without a commission or a first-time notice. Awake reads the storage maximum
 * from constant data. Start fetches the player's money and the warehouse balance behind a connect
 * dialog and builds the amount input window. Each entry is checked against the warehouse balance.
 * Entering shows the confirm window, and confirming sends the withdrawal, followed by a result
 * window with refreshed balances or an error dialog that returns to input. CloseTask raises
 * OnClose and destroys the windows and this object.
 */
using System;
using System.Collections;
using UnityEngine;

namespace GoldWarehouse.Control
{
	/// <summary>
	/// 金庫：引き出しコントローラ
	/// </summary>
	public class GoldWarehouseDrawerController : MonoBehaviour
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
		/// 金庫最大保持額
		/// </summary>
		long maxStoreMax = 0L;

		/// <summary>
		/// 預け入れ金額
		/// </summary>
		long depositMoney;

		/// <summary>
		/// 所持金
		/// </summary>
		int haveMoney;

		/// <summary>
		/// 引き出し金額
		/// </summary>
		int drawertMoney;

		public static GoldWarehouseDrawerController Create()
		{
			GameObject obj = new GameObject( "GoldWarehouseDrawerController" );
			return obj.AddComponent<GoldWarehouseDrawerController>();
		}

		void Awake()
		{
			ConstElement maxElem = GlobalResources.instance.constData.Find(GameConstants.BANK_STORED_MAX);
			if (maxElem != null) {
				// long.Parse throws if the first value is not numeric.
				this.maxStoreMax = long.Parse(maxElem.value[0]);
			}
		}

		IEnumerator Start()
		{
			yield return SetupMoneyInputWindow();
			yield return null;
		}

		/// <summary>
		/// ウィンドウが閉じたとき
		/// </summary>
		/// <param name="isCancel">キャンセルしたとき</param>
		void CloseTask(bool isCancel)
		{
			// Subscribers are notified before the windows and this object are destroyed.
			this.OnClose(isCancel);

			if (this.confirmWindow) {
				Destroy(this.confirmWindow.gameObject);
				// The field is cleared because Destroy takes effect only at the end of the current
				// frame.
				this.confirmWindow = null;
			}

			if (this.moneyInputWindow) {
				Destroy(this.moneyInputWindow.gameObject);
				this.moneyInputWindow = null;
			}

			Destroy(this.gameObject);
		}

		// キャラの現在金額、金庫の現在金額を取得したかったので、一時的にコルーチン化
		IEnumerator SetupMoneyInputWindow()
		{
			// The connect dialog covers both fetches and is removed at the end of this method.
			CommonUtilBase.CreateConnectDialog();

			// キャラのステータスを取ってくる
			yield return NetManager.inst.ExchangePacket<ChrStatResponsePacket>(
				(dst) => this.haveMoney = dst.inHaveMoney, new ChrStatRequestPacket());

			// 金庫の現在状況を取ってくる
			yield return CommonApi.BankGetStatusStart(
				(dst) => this.depositMoney = dst.money
			);

			// The window is built and its events wired only once; later calls only refresh the
			// balances.
			if (this.moneyInputWindow == null) {

				moneyInputWindow = GoldWarehouse.UI.GoldWarehouseInputWindow.Create();
				moneyInputWindow.TitleLabel = StringTable.GetStringTable(StringTable.TableData.GOLD_WAREHOUSE_WITHDRAW_TITLE);
				moneyInputWindow.EnterButtonLabel = StringTable.GetStringTable(StringTable.TableData.GOLD_WAREHOUSE_ENTER);
				moneyInputWindow.CancelButtonLabel = StringTable.GetStringTable(StringTable.TableData.COMMON_CANCEL);
				moneyInputWindow.TitleInputMoneyLabel = StringTable.GetStringTable(StringTable.TableData.GOLD_WAREHOUSE_WITHDRAW_INPUT_TITLE);
				moneyInputWindow.TitleDepositLabel = StringTable.GetStringTable(StringTable.TableData.GOLD_WAREHOUSE_TITLE_DEPOSIT);
				moneyInputWindow.TitleHaveMoney = StringTable.GetStringTable(StringTable.TableData.GOLD_WAREHOUSE_TITLE_HAVE_MONEY);
				moneyInputWindow.InputDefaultLabel = StringTable.GetStringTable(StringTable.TableData.GOLD_WAREHOUSE_WITHDRAW_INPUT_DEFAULT);
				moneyInputWindow.MessageLabel = string.Format(StringTable.GetStringTable(StringTable.TableData.GOLD_WAREHOUSE_MAX_STORE_MESSAGE), string.Format(StringTable.GetStringTable(StringTable.TableData.GOLD_WAREHOUSE_MONEY_FORMAT), this.maxStoreMax));
				moneyInputWindow.OnInput += OnMoneyInput;
				moneyInputWindow.OnEnterButtonClick += SetupConfirmWindow;
				moneyInputWindow.OnCancelButtonClick +=
					() => { CloseTask(true); };
			}

			moneyInputWindow.DepositLabel = string.Format(StringTable.GetStringTable(StringTable.TableData.GOLD_WAREHOUSE_MONEY_FORMAT), this.depositMoney);
			moneyInputWindow.HaveMoneyLabel = string.Format(StringTable.GetStringTable(StringTable.TableData.GOLD_WAREHOUSE_MONEY_FORMAT), this.haveMoney);
			// Enter stays disabled until OnMoneyInput accepts an amount.
			moneyInputWindow.EnterButtonEnabled = false;

			CommonUtilBase.DeleteConnectDialog();
		}

		/// <summary>
		/// お金の入力時
		/// </summary>
		/// <param name="input">入力情報</param>
		/// <param name="inputString">入力された値</param>
		void OnMoneyInput(UIInput input, string inputString)
		{
			// Empty input disables enter without rewriting the field.
			if (string.IsNullOrEmpty(inputString)) {
				moneyInputWindow.EnterButtonEnabled = false;
				return;
			}

			int inputMoney;
			// Text that is not a whole number, or lies outside the int range, is cleared.
			if(!int.TryParse(inputString, out inputMoney)) {
				input.text = string.Empty;
				moneyInputWindow.EnterButtonEnabled = false;
				return;
			}

			// Example: with a balance of 3000, an entry of 5000 is shown in red with enter
			// disabled; an entry of 0 becomes 1 and is accepted.
			this.drawertMoney = Mathf.Clamp(inputMoney, 1, GameConstants.MONEY_MAX);

			// The limit here is the warehouse balance; haveMoney is only displayed.
			if (this.drawertMoney > this.depositMoney) {
				moneyInputWindow.EnterButtonEnabled = false;
				input.activeColor = Color.red;
				input.text = string.Format(StringTable.GetStringTable(StringTable.TableData.GOLD_WAREHOUSE_MONEY_FORMAT), drawertMoney);
			}
			else {
				moneyInputWindow.EnterButtonEnabled = true;
				input.activeColor = Color.white;
				input.text = string.Format(StringTable.GetStringTable(StringTable.TableData.GOLD_WAREHOUSE_MONEY_FORMAT), drawertMoney);
			}
		}

		/// <summary>
		/// 確認ウィンドウのセットアップ
		/// </summary>
		void SetupConfirmWindow()
		{
			if (this.confirmWindow == null) {
				this.confirmWindow = GoldWarehouse.UI.GoldWarehouseConfirmWindow.Create();

				confirmWindow.TitleLabel = StringTable.GetStringTable(StringTable.TableData.GOLD_WAREHOUSE_WITHDRAW_CONFIRM_TITLE);
				confirmWindow.TitleMoneyNotationLabel = StringTable.GetStringTable(StringTable.TableData.GOLD_WAREHOUSE_WITHDRAW_CONFIRM_MONEY_TITLE);
				// The message is fixed, so it is set only when the window is created, while the
				// amount is refreshed on every call.
				confirmWindow.MessageLabel = StringTable.GetStringTable(StringTable.TableData.GOLD_WAREHOUSE_WITHDRAW_CONFIRM_MESSAGE);
				confirmWindow.YesButtonLabel = StringTable.GetStringTable(StringTable.TableData.COMMON_OK);
				confirmWindow.NoButtonLabel = StringTable.GetStringTable(StringTable.TableData.COMMON_CANCEL);

				confirmWindow.OnYesOrNoButtonClick += result => { OnConfirmButtonClick(result); };
			}

			confirmWindow.MoneyNotationLabel = string.Format(StringTable.GetStringTable(StringTable.TableData.GOLD_WAREHOUSE_MONEY_FORMAT), this.drawertMoney);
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
			if (result) {
				// 金引き出し処理開始
				this.StartDrawerProcess();
			}
			else {
				moneyInputWindow.gameObject.SetActive(true);
			}
			confirmWindow.gameObject.SetActive(false);
		}

		/// <summary>
		/// 金引き出し開始処理
		/// </summary>
		void StartDrawerProcess()
		{
			StartCoroutine(this.StartDrawerProgressInternal());
		}

		/// <summary>
		/// 金引き出し処理
		/// </summary>
		IEnumerator StartDrawerProgressInternal()
		{
			CommonUtilBase.CreateConnectDialog();

			// Stays ERROR unless the callback supplies a result, and ERROR leads to the failure
			// path.
			var resultCode = ServerApiResult.ERROR;

			yield return CommonApi.BankWithdrawStart(
				(dst) => resultCode = dst.result, drawertMoney
			);

			if (resultCode == ServerApiResult.GAMEAPIRESULT_OK) {
				// The connect dialog is left open here; CreateDialogOnDrawerSuccess removes it
				// after refreshing the balances.
				StartCoroutine(this.CreateDialogOnDrawerSuccess());
				yield break;
			}

			CommonUtilBase.DeleteConnectDialog();
			this.CreateDialogOnDrawerFailed(resultCode);
		}

		/// <summary>
		/// 引き出し成功時のダイアログ表示
		/// </summary>
		IEnumerator CreateDialogOnDrawerSuccess()
		{
			// キャラのステータスを取ってくる
			yield return NetManager.inst.ExchangePacket<ChrStatResponsePacket>(
				(dst) => this.haveMoney = dst.inHaveMoney, new ChrStatRequestPacket());

			// 金庫の現在状況を取ってくる
			yield return CommonApi.BankGetStatusStart(
				(dst) => this.depositMoney = dst.money
			);

			// Balances are fetched again first, so the window shows the figures after the
			// withdrawal.
			var window = GoldWarehouse.UI.GoldWarehouseResultWindow.Create();
			window.TitleLabel = StringTable.GetStringTable(StringTable.TableData.GOLD_WAREHOUSE_WITHDRAW_SUCCESS_TITLE);
			window.OkButtonLabel = StringTable.GetStringTable(StringTable.TableData.COMMON_CLOSE);
			window.MessageLabel = StringTable.GetStringTable(StringTable.TableData.GOLD_WAREHOUSE_WITHDRAW_SUCCESS_MESSAGE);
			window.TitleDepositLabel = StringTable.GetStringTable(StringTable.TableData.GOLD_WAREHOUSE_TITLE_DEPOSIT);
			window.TitleHaveMoney = StringTable.GetStringTable(StringTable.TableData.GOLD_WAREHOUSE_TITLE_HAVE_MONEY);
			window.DepositLabel = string.Format(StringTable.GetStringTable(StringTable.TableData.GOLD_WAREHOUSE_MONEY_FORMAT), this.depositMoney);
			window.HaveMoneyLabel = string.Format(StringTable.GetStringTable(StringTable.TableData.GOLD_WAREHOUSE_MONEY_FORMAT), this.haveMoney);
			// Closing the result window ends the whole flow with isCancel false.
			window.OnOkButtonClick += () => {
				Destroy(window.gameObject);
				window = null;
				CloseTask(false);
			};
			CommonUtilBase.DeleteConnectDialog();
		}

		/// <summary>
		/// 引き出し失敗時のダイアログ表示
		/// </summary>
		/// <param name="resultCode">結果コード</param>
		void CreateDialogOnDrawerFailed(ServerApiResult resultCode)
		{
			var win = OkWindowExec.Create(
				res =>
				{
					// Dismissing the error returns to the input window so another amount can be
					// tried.
					moneyInputWindow.gameObject.SetActive(true);
				},
				StringTable.GetStringTable(StringTable.TableData.GOLD_WAREHOUSE_WITHDRAW_FAILED_TITLE),
				GetErrorMessageAtDrawerFailed(resultCode));
			win.SetButtonLabelText(StringTable.GetStringTable(StringTable.TableData.COMMON_OK));
		}

		string GetErrorMessageAtDrawerFailed(ServerApiResult resultCode)
		{
			// Only BANK_WITHDRAW_NOT_ENOUGH gets its own message; every other code gets the
			// generic withdrawal error.
			switch (resultCode) {
				case ServerApiResult.BANK_WITHDRAW_NOT_ENOUGH:
					return StringTable.GetStringTable(StringTable.TableData.GOLD_WAREHOUSE_WITHDRAW_NOT_ENOUGH_ERROR);
				default:
					return StringTable.GetStringTable(StringTable.TableData.GOLD_WAREHOUSE_WITHDRAW_ERROR);
			}
		}
	}
}
