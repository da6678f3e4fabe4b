/*
 * Holds three settable properties that group a spin type, a gacha detail record and a lineup set.
 */
using PaidShop;

namespace PaidShop
{
	/** ガチャを回す際の情報をまとめたもの */
	public class GachaSpinData
	{
		/** スピン時の状態 */
		public SpinType type
		{
			get;
			set;
		}

		/** ガチャの詳細情報 */
		public GachaDetailInfo info
		{
			get;
			set;
		}

		/** ガチャラインナップ情報 */
		public GachaSet set
		{
			get;
			set;
		}
	}
}
