namespace GuildRoomField
{
	// フレーム情報管理インターフェース
	public interface IFrameManager
	{
		// フレーム状態
		FrameSituation[] situations { get; }
	}
}
