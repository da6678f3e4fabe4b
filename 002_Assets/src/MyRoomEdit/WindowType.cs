namespace MyRoomEdit
{
	/// <summary>
	/// ウィンドウの種類(GuildRoomEdit.WindowFactoryの番号と共通)
	/// </summary>
	public enum WindowType
	{
		MENU = 0,
		PUBLISH_MENU = 2,
		ROOM_IN_FURNITURE_PUBLISH_DIALOG_YESNO = 7,
		ROOM_IN_PUBLISH_SUCCESS_DIALOG_OK = 8,
		ROOM_IN_PUBLISH_FAILED_DIALOG_OK = 9,
		ROOM_IN_FURNITURE_LIST = 10,
	}
}
