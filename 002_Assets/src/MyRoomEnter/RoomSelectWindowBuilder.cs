/*
 * Creates a room selection window and wires the room enter manager, the room list acquisition and
 * the back command from the UIFactory's operations. CreateWindow must be called before the other
 * setters, because they all use the window it stores.
 */
using UnityEngine;

namespace MyRoomEnter
{
	public class RoomSelectWindowBuilder : IRoomSelectWindowBuilder
	{
		private RoomSelectWindow m_window;
		private UIFactory m_factory;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="factory">UIフック</param>
		public RoomSelectWindowBuilder(UIFactory factory)
		{
			m_factory = factory;
		}

		/// <summary>
		/// ウィンドウ生成
		/// </summary>
		public void CreateWindow()
		{
			m_window = RoomSelectWindow.Create();
		}

		/// <summary>
		/// 他所有者の部屋へ入場マネージャ設定
		/// </summary>
		public void SetRoomEnterManager()
		{
			m_window.SetRoomEnterManager(m_factory.operations.room_enter_manager);
		}

		/// <summary>
		/// 部屋リスト取得マネージャ設定
		/// </summary>
		public void SetRoomListAcquisition()
		{
			m_window.SetRoomListAcquisition(m_factory.operations.enter_room_list_acquisition);
		}

		/// <summary>
		/// 戻るボタン押下時のコマンド登録
		/// </summary>
		public void SetBackButtonCommand()
		{
			// Going back builds the menu window again through the factory.
			m_window.SetBackButtonCommand(()=>{
				m_factory.CreateMenuWindow();
			});
		}

		/// <summary>
		/// ウィンドウ取得
		/// </summary>
		/// <returns>生成したウィンドウ</returns>
		public RoomSelectWindow GetWindow()
		{
			return m_window;
		}

	}
}
