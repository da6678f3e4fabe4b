namespace GuildRoomField
{
	// 選択フレーム管理インターフェース
	public interface ISelectFrameManager
	{
		// 選択中のフレーム状態
		FrameSituation situation { get; set; }
	}
}
