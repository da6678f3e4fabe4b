/// <summary>
/// リーグ状態取得通信
/// FromClient/FromServer[
/// int:キャラクター No
/// ]:ToServer
/// FromClient/FromServer[
/// LeagueStatus.EntryStatus:エントリー状態
/// int:残りスタミナ
/// int:挑戦回数
/// int:アイテム使用回数
/// LeagueStatus.Rank:ランク
/// int?:順位
/// LeagueStatus.ChallengeRetire:挑戦停止、再開状態
/// ステージ開始情報(共通)※resultがbadOpponent時以外
/// ]:ToClient
/// </summary>
public class LeagueStatusGetRequest : RequestPacket
{
	private int character_no;

	public LeagueStatusGetRequest(int character_no)
	{
		this.character_no = character_no;
	}

	/// <summary>
	/// 通信項番を取得する
	/// </summary>
	/// <value>通信項番</value>
	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_LEAGUE_GET_STATUS;
		}
	}


	/// <summary>
	/// リクエスト内容を書き込む
	/// </summary>
	/// <param name="request">バイナリ書き込みストリーム</param>
	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(character_no);
	}
}
