namespace GuildRoomEdit
{
	/// <summary>ギルド部屋遷移インターフェース</summary>
	public interface IGoGuildRoomManager
	{
		void GoGuildRoom();
	}
}
