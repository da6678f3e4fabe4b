/*
 * Opens a bulk purchase dialog for a field by passing dst and field_no to the builder; the dialog
 * is not kept here.
 */
using System;

namespace ModelRoom
{
	public class UIClient
	{
		// ウィンドウを表示するユーティリティ
		public UIClient()
		{
		}

		//! 開始
		public void Start(
			System.Action dst,
			int field_no
		)
		{
			// ウィンドウを作る
			BulkPurchaseDialogDirector director = new BulkPurchaseDialogDirector();
			director.Create( new BulkPurchaseDialogBuilder(dst, field_no) );
		}
	}
}
