/// <summary>
/// リーグマッチ情報取得通信
/// FromClient/FromServer[
/// ]:ToServer
/// FromClient/FromServer[
/// long:マッチング時間をミリ秒に直したもの
/// ]:ToClient
/// </summary>
public class LeagueMatchingInfoRequest : RequestPacket
{
	public LeagueMatchingInfoRequest()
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
			return PacketType.PACKET_TYPE_LEAGUE_MATCHING_INFO;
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
