
/// <summary>
///対人戦部屋プレイヤー詳細取得レスポンスパケット
/// </summary>
public class PvpRoomPlayerDetailResponsePacket : ResponsePacket
{
    public PvpRoomPalyerInfo[] infoS = new PvpRoomPalyerInfo[ 0 ];

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public PvpRoomPlayerDetailResponsePacket() : base()
	{
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
        // A byte player count. Each player has an int character number, short team type, short
        // level, short feature number, name, short kill and death counts and an int score.
        infoS = new PvpRoomPalyerInfo[response.ReadByteAsInt()];
        for(int j=0;j< infoS.Length; j++) {

            var player = new PvpRoomPalyerInfo();

            player.character_no = response.ReadInt();
            player.team_type = (GameConstants.TeamType)response.ReadShortAsInt();
            player.base_lv = response.ReadShortAsInt();
            player.feature_no = response.ReadShortAsInt();
            player.name = response.ReadStdString(false);
            player.all_kill_count = response.ReadShortAsInt();
            player.all_dead_count = response.ReadShortAsInt();
            player.score = response.ReadInt();
            // An int with no field of its own follows the score. It is read only so the stream
            // lines up with the next player.
            response.ReadInt();
            // -1 marks the ranking score as not sent until the last optional block.
            player.rankingScore = -1;

            infoS[ j ] = player;
        }

        if ( !response.EndOfStream() ) {
            // The league block carries its own byte count and fills entries by index starting from
            // the first player, so that count must not exceed infoS.Length. Each entry is two
            // ints, two floats, two ints and two bools.
            var playerNum = response.ReadByteAsInt();
            for(int i = 0; i < playerNum; ++i ) {
                infoS[ i ].leagueExtention.getBaseLP         = response.ReadInt();
                infoS[ i ].leagueExtention.getTotalLP        = response.ReadInt();
                infoS[ i ].leagueExtention.personNumBonus    = response.ReadFloat();
                infoS[ i ].leagueExtention.chanceBonus       = response.ReadFloat();
                infoS[ i ].leagueExtention.rankBonusLP       = response.ReadInt();
                infoS[ i ].leagueExtention.diffRankBonusLP   = response.ReadInt();
                infoS[ i ].leagueExtention.rankUp            = response.ReadBool();
                infoS[ i ].leagueExtention.rankDown          = response.ReadBool();
            }
        }

        if ( !response.EndOfStream() ) {
            // Ranking scores likewise come with their own byte count and fill entries starting
            // from index 0.
            var playerNum = response.ReadByteAsInt();
            for ( int i = 0; i < playerNum; ++i ) {
                infoS[ i ].rankingScore = response.ReadInt();
            }
        }
        return true;
    }
}
