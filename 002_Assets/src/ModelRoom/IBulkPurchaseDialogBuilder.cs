namespace ModelRoom
{
	/// <summary>
	/// 一括購入ダイアログビルダ
	/// </summary>
	public interface IBulkPurchaseDialogBuilder
	{
		void CreateWindow();

		void SetRoomEnterManager();

		void SetProductID();

		void SetCloseButtonCommand();

		void SetHelpBookElement();

		BulkPurchaseDialog GetWindow();
	}
}
