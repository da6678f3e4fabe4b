/// <summary>
/// リーグ予約状態、参加者リスト取得通信
/// FromClient/FromServer[
/// ]:ToServer
/// FromClient/FromServer[
/// Map<BattleTimeOfDay,EntryNum>:予約状態
/// List<LeagueCharacterStatus>:参加者リスト
/// LeagueStatus.Rank:ランク
/// bool:記入函館に参加しない設定か
/// ]:ToClient
/// </summary>
public class LeagueListEntryRequest : RequestPacket
{
	public LeagueListEntryRequest()
	{
	}

	/// <summary>
	/// 通信項番を取得する
	/// </summary>
	/// <value>通信項番</value>
	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_LEAGUE_LIST_ENTRY;
		}
	}

	/// <summary>
	/// リクエスト内容を書き込む
	/// </summary>
	/// <param name="request">バイナリ書き込みストリーム</param>
	public void WriteRequestBody(BinaryOutputStream request)
	{
		
	}
}
