namespace MyRoomEnter
{
	/// <summary>
	/// Open管理画面ビルダ
	/// </summary>
	public interface IOpenWindowBuilder
	{
		/// <summary>
		/// ウィンドウ生成
		/// </summary>
		void CreateWindow();

		/// <summary>
		/// お部屋購入マネージャ設定
		/// </summary>
		void SetRoomBuyManager();

		/// <summary>
		/// お部屋購入に必要な情報設定
		/// </summary>
		void SetPossessionMoney();

		/// <summary>
		/// お部屋購入に必要なレベル取得
		/// </summary>
		void SetLevel();

		/// <summary>
		/// サンプルルーム訪問ボタンの状態設定
		/// </summary>
		void SetSampleRoomButtonState();

		/// <summary>
		/// お部屋購入ダイアログOK時のコマンド登録
		/// </summary>
		void SetRoomBuyDialogOKCommand();

		/// <summary>
		/// キャンセルボタン押下時のコマンド登録
		/// </summary>
		void SetCancelButtonCommand();

		/// <summary>
		/// サンプルルーム訪問ボタンを押した時のコマンド登録
		/// </summary>
		void SetSampleRoomButtonCommand();

		/// <summary>
		/// ウィンドウ取得
		/// </summary>
		/// <returns>生成したウィンドウ</returns>
		OpenWindow GetWindow();
	}
}
