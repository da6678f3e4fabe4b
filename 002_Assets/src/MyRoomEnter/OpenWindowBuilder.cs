/*
 * Builds an open-management window and wires it to the shared operations and callbacks held by the
 * UI factory it receives. CreateWindow must run before the other setters, since each of them
 * dereferences m_window. The money and level setters register update callbacks that push values
 * into the window. The button commands lead back to the factory's finished action or to its
 * menu-window creation.
 */
using UnityEngine;
using MyRoom;

namespace MyRoomEnter
{
	/// <summary>
	/// Open管理画面ビルダ
	/// </summary>
	public class OpenWindowBuilder : IOpenWindowBuilder
	{
		/// 生成するウィンドウ
		private OpenWindow m_window;
		/// UIフック
		private UIFactory m_factory;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="factory">UIフック</param>
		public OpenWindowBuilder(UIFactory factory)
		{
			m_factory = factory;
		}

		/// <summary>
		/// ウィンドウ生成
		/// </summary>
		public void CreateWindow()
		{
			// Replaces any window built before, so later setters configure this new one.
			m_window = OpenWindow.Create();
		}

		/// <summary>
		/// お部屋購入マネージャ設定
		/// </summary>
		public void SetRoomBuyManager()
		{
			m_window.SetRoomBuyManager(m_factory.operations.room_buy_manager);
		}

		/// <summary>
		/// お部屋購入に必要な情報設定
		/// </summary>
		public void SetPossessionMoney()
		{
			IPossessionMoneyAcquisition possession_money = m_factory.operations.possession_money_acquisition;
			possession_money.UpdateStart(() =>
			{
				// Does nothing if no window has been created.
				if (m_window == null)
				{
					return;
				}

				m_window.SetPossessionMoney(possession_money.possession_money);
			});
		}

		/// <summary>
		/// お部屋購入に必要なレベル取得
		/// </summary>
		public void SetLevel()
		{
			ILevelConditionAcquisition level_condition = m_factory.operations.level_condition_acquisition;
			level_condition.UpdateStart(() =>
			{
				if (m_window == null)
				{
					return;
				}
				
				m_window.SetLevel(level_condition.level, level_condition.is_rein_carnation_ok);
			});
		}

		/// <summary>
		/// お部屋購入ダイアログOK時のコマンド登録
		/// </summary>
		public void SetRoomBuyDialogOKCommand()
		{
			// Confirming the purchase makes the factory open the room menu window.
			m_window.SetRoomBuyDialogOKCommand(() =>
			{
				// お部屋の管理画面に遷移
				m_factory.CreateMenuWindow();
			});
		}

		/// <summary>
		/// キャンセルボタン押下時のコマンド登録
		/// </summary>
		public void SetCancelButtonCommand()
		{
			m_window.SetCancelButtonCommand(m_factory.finished);
		}

		/// <summary>
		/// ウィンドウ取得
		/// </summary>
		/// <returns>生成したウィンドウ</returns>
		public OpenWindow GetWindow()
		{
			return m_window;
		}

		/// <summary>
		/// サンプルルーム訪問ボタンの状態設定
		/// </summary>
		public void SetSampleRoomButtonState()
		{
			m_window.SetSampleRoomButtonState();
		}

		/// <summary>
		/// サンプルルーム訪問ボタンを押した時のコマンド登録
		/// </summary>
		public void SetSampleRoomButtonCommand()
		{
			// Uses the same finished action as the cancel button.
			m_window.SetSampleRoomButtonCommand(m_factory.finished);
		}
	}
}
