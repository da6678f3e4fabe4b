namespace GuildRoomEdit
{
	/// <summary>初期家具インターフェース</summary>
	public interface IDefaultPatternManager
	{
		int ceiling { get; }
		int wall { get; }
		int floor { get; }
	}
}
