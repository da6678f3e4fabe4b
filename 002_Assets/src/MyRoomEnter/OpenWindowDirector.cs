/*
 * Assembles the open-management window by running a builder's steps in a fixed order: create the
 * window, then the manager, data callbacks, button state and commands, and finally retrieve it.
 */
namespace MyRoomEnter
{
	/// <summary>
	/// Open管理画面ディレクター
	/// </summary>
	public class OpenWindowDirector
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public OpenWindowDirector()
		{
		}

		/// <summary>
		/// 画面生成
		/// </summary>
		/// <param name="builder">ビルダ</param>
		/// <returns>生成ウィンドウ</returns>
		public OpenWindow Create(IOpenWindowBuilder builder)
		{
			builder.CreateWindow();
			builder.SetRoomBuyManager();
			builder.SetPossessionMoney();
			builder.SetLevel();
			// The button state is set before its command is registered.
			builder.SetSampleRoomButtonState();
			builder.SetRoomBuyDialogOKCommand();
			builder.SetCancelButtonCommand();
			builder.SetSampleRoomButtonCommand();
			return builder.GetWindow();
		}
	}
}
