namespace PaidShop
{
	/** ショップのカテゴリページ（並び順がページ番号になる） */
	public enum PaidShopCategory
	{
		NONE = -1,		/** 指定なし */
		Pickup,			/** 注目 */
		Beginner,		/** おトク */
		EquipGacha,		/** 装備ガチャ */
		ItemGacha,		/** アイテムガチャ */
		AvatarGacha,	/** アバターガチャ */
		Other,			/** その他 */
		Shop,			/** ショップ */
		MAX
	}
}
