namespace GuildRoomField
{
	// 状態情報管理インターフェース
	public interface IStatusManager
	{
		// 施設ID
		int facility_id { get; set; }

		// 畑種別
		int kind { get; set; }

		// レベル
		int level { get; }
	}
}
