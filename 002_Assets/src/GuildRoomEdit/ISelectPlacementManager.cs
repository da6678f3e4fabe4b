namespace GuildRoomEdit
{
	/// <summary>選択家具の配置番号インターフェース</summary>
	public interface ISelectPlacementManager
	{
		int placement_no { get; set; }
	}
}
