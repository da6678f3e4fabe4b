/// <summary>
/// リーグエントリーキャンセル通信
/// FromClient/FromServer[
/// ]:ToServer
/// FromClient/FromServer[
/// ]:ToClient
/// </summary>
public class LeagueEntryCancelRequest : RequestPacket
{
	public LeagueEntryCancelRequest()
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
			return PacketType.PACKET_TYPE_LEAGUE_ENTRY_CANCEL;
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
