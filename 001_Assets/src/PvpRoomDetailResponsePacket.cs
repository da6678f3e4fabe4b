
/// <summary>
///対人戦部屋詳細取得レスポンスパケット
/// </summary>
public class PvpRoomDetailResponsePacket : ResponsePacket
{
    /// <summary>
    /// Stays null when the leading flag is false. It is assigned only after the whole room has been
    /// read.
    /// </summary>
    public PvpRoomDetailInfo? info;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public PvpRoomDetailResponsePacket() : base()
	{
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
        // False means no room data follows, and nothing else is read.
        if (response.ReadBool()) {

            var item = new PvpRoomDetailInfo();

            item.room_uid = response.ReadLongLong();
            item.display_no = response.ReadInt();
            item.map_no = response.ReadInt();
            item.maximum_join = response.ReadInt();
            item.duration_sec = response.ReadInt();
            item.waitTime_sec = response.ReadInt();
            item.comment = response.ReadStdString();
            item.password = response.ReadStdString(false);
            item.rule = (FieldVsRule)response.ReadInt();
            item.rule_option = response.ReadInt();
            item.finished = response.ReadBool();
            item.winTeamIndex = response.ReadInt();
            // A byte team count. Each team has short type, kill, death and score values, then an
            // int leader character number and an int guild number.
            item.teamInfoS = new PvpRoomTeamInfo[response.ReadByteAsInt()];
            for (int j = 0; j < item.teamInfoS.Length; j++) {

                var team = new PvpRoomTeamInfo();

                team.team_type = (GameConstants.TeamType)response.ReadShortAsInt();
                team.all_kill_count = response.ReadShortAsInt();
                team.all_dead_count = response.ReadShortAsInt();
                team.score = response.ReadShortAsInt();
                team.leader_character_no = response.ReadInt();
                team.guild_no = response.ReadInt();
                // Marks the ranking score as not sent; the optional block near the end replaces
                // it.
                team.rankingScore = -1;

                item.teamInfoS[j] = team;
            }

            // A byte player count. Each player has an int character number, a short team type, an
            // int level, an int feature number and a name.
            item.playerInfoS = new PvpRoomPalyerInfo[response.ReadByteAsInt()];
            for (int j = 0; j < item.playerInfoS.Length; j++) {

                var player = new PvpRoomPalyerInfo();

                player.character_no = response.ReadInt();
                player.team_type = (GameConstants.TeamType)response.ReadShortAsInt();
                player.base_lv = response.ReadInt();
                player.feature_no  = response.ReadInt();
                player.name = response.ReadStdString( false );

                item.playerInfoS[j] = player;
            }
            // From here on, every part is optional and read in a fixed order, each gated by
            // EndOfStream. A part can be present only when all earlier ones are.
            if ( !response.EndOfStream() ){
                item.isMission = response.ReadBool();
                // The mission number is sent only for mission rooms.
                if ( item.isMission ){
                    item.mission_no = response.ReadInt();
                }
            }
            // The mission time score is read only for a finished mission room. If the mission flag
            // was not sent, isMission is false and this read is skipped.
            if ( !response.EndOfStream() && item.isMission && item.finished ){
                item.mission_time_score = response.ReadInt();
            }
            if( !response.EndOfStream() ){
                item.limit_lv_min = response.ReadShort();
                item.limit_lv_max = response.ReadShort();
            }
            if ( !response.EndOfStream() ) {
                item.any_master_id = response.ReadInt();
            }
            // Replaces each team's short score from the first pass with an int score, in team
            // order.
            if ( !response.EndOfStream() ) {
                for ( int j = 0; j < item.teamInfoS.Length; j++ ) {
                    item.teamInfoS[ j ].score = response.ReadInt();
                }
            }
            if ( !response.EndOfStream() ) {
                item.inspection_ok = response.ReadBool();
            }
            if ( !response.EndOfStream() ) {
                item.roomMode = (PvpRoomMode)response.ReadByte();
            }
            if ( !response.EndOfStream() ) {
                // The team type byte is followed by team1_search_no, team2_search_no and
                // search_no, each a 64-bit value.
                item.TeamType = (PvRuleElement.TeamType)response.ReadByte();
                item.team1_search_no = response.ReadLongLong();
                item.team2_search_no = response.ReadLongLong();
                item.search_no = response.ReadLongLong();
            }
            if ( !response.EndOfStream() ) {
               item.floor_id = response.ReadInt();
            }
            if ( !response.EndOfStream() ) {
                item.raid_id = response.ReadInt();
            }
            if ( !response.EndOfStream() ) {
                item.provide_field_no = response.ReadInt();
            }
            // Defaults are set before each check so that a shorter response still leaves known
            // values: -1 for the finished time and false for the two league flags.
            item.finished_time = -1;
            if ( !response.EndOfStream() ) {
                item.finished_time = response.ReadInt();
            }
            item.league_change_game = false;
            if ( !response.EndOfStream() ) {
                item.league_change_game = response.ReadBool();
            }
            item.league_leaving_game_set = false;
            if ( !response.EndOfStream() ) {
                item.league_leaving_game_set = response.ReadBool();
            }
            if ( !response.EndOfStream() ) {
                for ( int j = 0; j < item.teamInfoS.Length; j++ ) {
                    item.teamInfoS[ j ].rankingScore = response.ReadInt();
                }
            }
            // The reincarnation limits default to the range 0 to 8 when they are not sent.
            item.limit_reincarnation_count_min = 0;
            item.limit_reincarnation_count_max = 8;
            if( !response.EndOfStream() ) {
                item.limit_reincarnation_count_min = response.ReadInt();
                item.limit_reincarnation_count_max = response.ReadInt();
            }
            // The room name defaults to an empty string when it is not sent.
            item.roomName = string.Empty;
            if( !response.EndOfStream() ) {
                item.roomName = response.ReadStdString();
            }

            info = item;
        }

        return true;
    }
}
