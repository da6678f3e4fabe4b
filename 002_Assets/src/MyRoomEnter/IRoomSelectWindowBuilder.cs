namespace MyRoomEnter
{
	/// <summary>
	/// 他所有者部屋選択ウィンドウビルダ
	/// </summary>
	public interface IRoomSelectWindowBuilder
	{
		/// <summary>
		/// ウィンドウ生成
		/// </summary>
		void CreateWindow();

		/// <summary>
		/// 他所有者の部屋へ入場マネージャ設定
		/// </summary>
		void SetRoomEnterManager();

		/// <summary>
		/// 部屋リスト取得マネージャ設定
		/// </summary>
		void SetRoomListAcquisition();

		/// <summary>
		/// 戻るボタン押下時のコマンド登録
		/// </summary>
		void SetBackButtonCommand();

		/// <summary>
		/// ウィンドウ取得
		/// </summary>
		/// <returns>生成したウィンドウ</returns>
		RoomSelectWindow GetWindow();
	}
}
