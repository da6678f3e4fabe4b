namespace GuildRoomField
{
	// 選択種情報セットインターフェース
	public interface ISelectSeedSet
	{
		// 種情報セット
		void SetSeedInfo( int seed_id );
	}
}
