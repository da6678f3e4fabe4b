namespace MyRoomEnter
{
	/// <summary>
	/// メニューウィンドウビルダ
	/// </summary>
	public interface IMenuWindowBuilder
	{
		/// <summary>
		/// ウィンドウ生成
		/// </summary>
		void CreateWindow();

		/// <summary>
		/// 入室マネージャ設定
		/// </summary>
		void SetRoomEnterManager();

		/// <summary>
		/// 他部屋訪問ボタンコマンド設定
		/// </summary>
		void SetGoOtherRoomButtonCommand();

		/// <summary>
		/// 閉じるボタンコマンド設定
		/// </summary>
		void SetCloseButtonCommand();

		/// <summary>
		/// ヘルプブック関連の設定
		/// </summary>
		void SetHelpBookElement();

		/// <summary>
		/// ウィンドウ取得
		/// </summary>
		/// <returns>生成したウィンドウ</returns>
		MenuWindow GetWindow();
	}
}
