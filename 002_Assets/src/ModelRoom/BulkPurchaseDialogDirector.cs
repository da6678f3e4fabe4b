/*
 * Assembles a bulk purchase dialog by running the builder steps in a fixed order, creating the
 * window first, and returns the finished window.
 */
namespace ModelRoom
{
	public class BulkPurchaseDialogDirector
	{
		public BulkPurchaseDialogDirector()
		{
		}

		//! ウィンドウを作る(ユーティリティー)
		public BulkPurchaseDialog Create(IBulkPurchaseDialogBuilder builder)
		{
			builder.CreateWindow();
			builder.SetRoomEnterManager();
			builder.SetProductID();
			builder.SetCloseButtonCommand();
			builder.SetHelpBookElement();

			return builder.GetWindow();
		}
	}
}
