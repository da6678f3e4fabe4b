/// <summary>
/// リーグ結果取得通信
/// FromClient/FromServer[
/// int:キャラクター No
/// ]:ToServer
/// FromClient/FromServer[
/// LeagueStatus.MatchResult:成否
/// LeagueStatus.Rank:ランク
/// long: マッチングを行った時間かける1000
/// 以下マッチングを行った相手の情報
/// 	Asset.Character:外見IDたち
/// 	LeagueCombatResize:ステータス数値
/// 	int:替え装備した武器
/// 	Equips:装備たち
///   	BlizzardAvatar:見た目たち
/// 	string:ユーザー名
/// long:セーブされた時間
/// int:キャラクター スタミナ
/// int:連勝数 現在のリザルト画面にいる人が連勝した場合は連勝数、してない場合は0
/// int:累計勝利数
/// int:累計敗北数
/// ]:ToClient
/// </summary>
public class LeagueResultGetRequest : RequestPacket
{
	private int character_no;

	public LeagueResultGetRequest(int character_no)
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
			return PacketType.PACKET_TYPE_LEAGUE_GET_RESULT;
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
