/*
 * Assembles a menu window by calling a builder's setup steps in a fixed order, then returning its
 * window.
 */
namespace MyRoomEnter
{
	public class MenuWindowDirector
	{
		public MenuWindowDirector()
		{
		}

		/// <summary>
		/// メニューウィンドウ生成
		/// </summary>
		/// <param name="builder">ウィンドウビルダ</param>
		/// <returns>生成したウィンドウ</returns>
		public MenuWindow Create(IMenuWindowBuilder builder)
		{
			builder.CreateWindow();
			builder.SetRoomEnterManager();
			builder.SetGoOtherRoomButtonCommand();
			builder.SetCloseButtonCommand();
			builder.SetHelpBookElement();
			// Returned only after the last setup step.
			return builder.GetWindow();
		}
	}
}
