namespace GuildRoomEdit
{
	/// <summary>
	/// 天井/壁用配置情報
	/// </summary>
	public class CeilingWallPlaceInfo
	{
		public GuildRoom.Furniture	furniture;		// 家具情報
		public int					placement_no;	// 配置番号
	}
}
