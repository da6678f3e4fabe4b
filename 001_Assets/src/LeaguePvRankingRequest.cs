/// <summary>
/// リーグPvPのランキングリスト取得通信
/// FromClient/FromServer[
/// int type
/// bool is_last
/// int feature_no
/// ]:ToServer
/// FromClient/FromServer[
/// int:対戦報酬倍率
/// int:順位報酬倍率
/// リストの数:
///   int:順位
///   string:名前
///   float: スコア
///   int: 職
///   int:レベル
///   int:表示装備A
///   個ずつ
/// リストの数:
/// int:キャラ職内容
/// bool:カウント落ち?
/// ]:ToClient
/// </summary>
public class LeaguePvRankingRequest : RequestPacket
{
	private int type;

	private bool is_last;

	private int feature_no;

	public LeaguePvRankingRequest(int type, bool is_last, int feature_no)
	{
		this.type = type;
		this.is_last = is_last;
		this.feature_no = feature_no;
	}

	/// <summary>
	/// 通信項番を取得する
	/// </summary>
	/// <value>通信項番</value>
	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_LEAGUE_PVP_RANKING;
		}
	}


	/// <summary>
	/// リクエスト内容を書き込む
	/// </summary>
	/// <param name="request">バイナリ書き込みストリーム</param>
	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(type);
		request.WriteBool(is_last);
		request.WriteInt(feature_no);
	}
}
