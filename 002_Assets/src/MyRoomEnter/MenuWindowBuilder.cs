using UnityEngine;

namespace MyRoomEnter
{
	public class MenuWindowBuilder : IMenuWindowBuilder
	{
		/// 生成するウィンドウ
		private MenuWindow m_window;
		/// UIフック
		private UIFactory m_factory;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="factory">UIフック</param>
		public MenuWindowBuilder(UIFactory factory)
		{
			m_factory = factory;
		}

		/// <summary>
		/// ウィンドウ生成
		/// </summary>
		public void CreateWindow()
		{
			m_window = MenuWindow.Create();
		}

		/// <summary>
		/// 入室マネージャ設定
		/// </summary>
		public void SetRoomEnterManager()
		{
			m_window.SetRoomEnterManager(m_factory.operations.room_enter_manager);
		}

		/// <summary>
		/// 他部屋訪問ボタンコマンド設定
		/// </summary>
		public void SetGoOtherRoomButtonCommand()
		{
			m_window.SetGoOtherRoomButtonCommand(()=>{
				m_factory.CreateRoomSelectWindow();
			});
		}

		/// <summary>
		/// 閉じるボタンコマンド設定
		/// </summary>
		public void SetCloseButtonCommand()
		{
			m_window.SetCloseButtonCommand(m_factory.finished);
		}

		/// <summary>
		/// ヘルプブック関連の設定
		/// </summary>
		public void SetHelpBookElement()
		{
			m_window.SetHelpBookElement();
		}

		/// <summary>
		/// ウィンドウ取得
		/// </summary>
		/// <returns>生成したウィンドウ</returns>
		public MenuWindow GetWindow()
		{
			return m_window;
		}
	}
}
