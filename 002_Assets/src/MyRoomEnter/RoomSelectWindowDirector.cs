/*
 * Assembles a room selection window by running a builder's setup steps in a fixed order, then
 * returning the built window.
 */
namespace MyRoomEnter
{
	public class RoomSelectWindowDirector
	{
		public RoomSelectWindowDirector()
		{
		}
		
		/// <summary>
		/// 他所有者部屋選択ウィンドウ生成
		/// </summary>
		/// <param name="builder">ウィンドウビルダ</param>
		/// <returns>生成したウィンドウ</returns>
		public RoomSelectWindow Create(IRoomSelectWindowBuilder builder)
		{
			builder.CreateWindow();
			builder.SetRoomEnterManager();
			builder.SetRoomListAcquisition();
			builder.SetBackButtonCommand();
			return builder.GetWindow();
		}
	}
}
