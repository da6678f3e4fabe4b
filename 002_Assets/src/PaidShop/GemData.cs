/*
 * Holds gem and gacha ticket counts.
 */
namespace PaidShop
{
	/** 課金通貨データ */
	public class GemData
	{
		/** ジェム総数 */
		public int gem
		{
			get;
			set;
		}

		/** 有料ジェム */
		public int paidGem
		{
			// Derived, not stored: gem 100 and freeGem 30 give 70.
			get { return gem-freeGem; }
		}

		/** 無料ジェム */
		public int freeGem
		{
			get;
			set;
		}

		/** ガチャ回数券 */
		public int ticket
		{
			get;
			set;
		}
	}
}
