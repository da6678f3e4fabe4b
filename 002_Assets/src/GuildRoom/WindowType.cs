namespace GuildRoom {
	// ウィンドウ種別（WindowFactory.CreateWindow に渡す番号）
	public static class WindowType {
		public const int FACILITY = 0;
		public const int GO_FACILITY = 1;
		public const int GO_FACILITY_WINDOW = 2;
		public const int FACILITY_DETAIL = 3;
		public const int YES_NO_RENTAL = 4;
		public const int RENTAL_START = 5;
		public const int RENTAL_START_RESULT = 6;
		public const int RENTAL_START_RESULT_NG = 7;
		public const int RENTAL = 8;
		public const int YES_NO_SETUP = 9;
		public const int SETUP_START = 10;
		public const int SETUP_START_START = 11;
		public const int SETUP_START_RESULT = 12;
		public const int SETUP_START_RESULT_NG = 13;
		public const int YES_NO_FRAME_EXTENSION = 14;
		public const int FRAME_EXTENSION_RESULT = 15;
		public const int FRAME_EXTENSION_CANCEL_RESULT = 16;
		public const int HOUSING = 17;
		public const int FURNITURE_LIST_FILTER_SORT = 18;
		public const int FURNITURE = 19;
		public const int FURNITURE_CREATE_FILTER_SORT = 20;
		public const int LOCK_START = 21;
		public const int LOCK_CREATE_CONFIRMATION = 22;
		public const int CAREATE_GO_LAYOUT_MAP_MATERIAL_SHORTAGE = 23;
		public const int REST_TIME = 24;
		public const int SHORTENING = 25;
		public const int SHORTENING_BUY = 26;
		public const int SHORTENING_START = 27;
		public const int SHORTENING_START_RESULT_NG = 28;
		public const int SHORTENING_START_RESULT_NG2 = 29;
		public const int TAKE = 30;
		public const int YES_NO_FRAME_EXTENSION_CREATE = 31;
		public const int FURNITURE_CREATE_EXTENSION_RESULT = 32;
		public const int FURNITURE_CREATE_EXTENSION_CNACEL_RESULT = 33;
		public const int FURNITURE_SALE_LIST_FILTER_SORT = 34;
		public const int SELECT_LAYOUT_GARAGE = 35;
		public const int FURNITURE_SALE_CONFIRMATION = 36;
		public const int FURNITURE_SALE_CONFIRMATION_RESULT = 37;
		public const int FURNITURE_SALE_CONFIRMATION_RESULT_NG = 38;
		public const int YES_NO_LAYOUT_MAP = 39;
		public const int YES_NO_LAYOUT_MAP_RESULT_NG = 40;
	}
}
