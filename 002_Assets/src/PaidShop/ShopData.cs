/*
 * Holds shop revision strings and a gacha list, and removes every gacha whose purchase end date is
 * at or before the given time. Entries without an end date are kept, and a null list is left
 * alone.
 */
using System;
using System.Collections.Generic;

namespace PaidShop
{
	/** ショップデータ */
	public class ShopData
	{
		/** ラインナップデータ */
		public string dataRevision;
		
		/** 画像リビジョン */
		public string imageRevision;

		/** ガチャデータ */
		public List<GachaDetailInfo> gachaList;
		
		
		public void UpdateByPurchaseEndDate( DateTime nowDateTime )
		{
			if ( null == gachaList ) return;
			
			gachaList.RemoveAll( info=> info.purchase_end_date.HasValue && nowDateTime >= info.purchase_end_date );
		}
	}
}
