// グループ名で書かれる文言ID（値はTableDataの数値）。

public static partial class StringTable
{
	public enum CommonWords
	{
		OK = (int)TableData.OK,
		CANCEL = (int)TableData.CANCEL,
		SORT = (int)TableData.SORT,
		OPEN_DETAIL = 4,
	}

	public enum PetSynthesis
	{
		ACQUISITION_EXP = 6,
		CAN_NOT_ADD_EXP = 9,
		CATEGORY_LEVEL_ASC = 14,
		CATEGORY_LEVEL_DESC = 15,
		CATEGORY_NAME = 16,
		CATEGORY_RARE_ASC = 17,
		CATEGORY_RARE_DESC = 18,
		ENHANCE_PET = 19,
		HAVING_MONEY = 20,
		MATERIAL_LIST = 21,
		NO_SELECTED_PET_MATERIAL = 22,
		PET_NOT_FIND = 23,
		REINFORCED_CANCEL = 24,
		REINFORCED_PET_LIST_TITLE = 25,
		REST_NEXT_EXP = 26,
		SELECT = (int)TableData.SELECT,
		SELECTED_PET = 27,
		SELECTED_PET_NUM = 28,
		USED_MONEY = 29,
	}

	public enum PetManageTouroku
	{
		TOO_MANY_EXPERIENCE_MATERIAL = 30,
	}

	public static class ShopUseExpr
	{
		public const TableData C_EquipItemInfo00 = (TableData)31;
		public const TableData C_EquipItemInfo01 = (TableData)32;
		public const TableData C_EquipItemInfo02 = (TableData)33;
		public const TableData C_Exclusive = (TableData)34;
		public const TableData C_Filter = (TableData)35;
		public const TableData C_MaxMoneyOverInfo00 = (TableData)36;
		public const TableData C_MaxMoneyOverInfo01 = (TableData)37;
		public const TableData C_NoCandidateItem = (TableData)38;
		public const TableData C_NoSoldoutItem = (TableData)39;
		public const TableData C_OneSellMaxInfo00 = (TableData)40;
		public const TableData C_OneSellMaxInfo01 = (TableData)41;
		public const TableData C_SelectItemMax = (TableData)43;
		public const TableData C_SelectItemMaxInfo = (TableData)44;
		public const TableData C_SelectSoldout = (TableData)45;
		public const TableData C_SelectableItem = (TableData)46;
		public const TableData C_SellConfirmOver = (TableData)47;
		public const TableData C_SellConfirmOver00 = (TableData)48;
	}

	public static class ShopCommon
	{
		public const TableData C_GPSellOver = (TableData)49;
		public const TableData C_GPStackOver = (TableData)50;
		public const TableData C_MsgTitle = (TableData)51;
	}
}
