/// <summary>
///クエスト総合ランキングデータレスポンスパケット
/// </summary>
public class MissionTotalRankingResponsePacket : ResponsePacket
{
    /// <summary> ギルドユーザー向けランキングデータ </summary>
	public MissionTotalRankingGuild[] guild_dataS = new MissionTotalRankingGuild[ 0 ];
    /// <summary>ソロクエスト用用ランキングデータ</summary>
    public MissionTotalRankingSingle[] single_dataS = new MissionTotalRankingSingle[0];
    /// <summary> 協力クエスト用用ランキングデータ </summary>
    public MissionTotalRankingParty[] party_dataS = new MissionTotalRankingParty[0];


    /// <summary>
    /// コンストラクタ
    /// </summary>
    public MissionTotalRankingResponsePacket() : base()
	{
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
        // The leading byte chooses which list this response fills: 1 solo, 2 party, 3 guild. Any
        // other value reads nothing more. Lists not chosen keep their current contents, which are
        // empty arrays on a new packet.
        var datatype = response.ReadByte();
        // ソロ
        if (datatype == 1) {
            single_dataS = new MissionTotalRankingSingle[response.ReadShortAsInt()];
            for (int i = 0; i < single_dataS.Length; ++i) {
                // A solo record is the clear time in ms, a byte job number, a short level, an int
                // character number and a name.
                single_dataS[i].clear_time_ms   = response.ReadInt();
                single_dataS[i].job_no          = response.ReadByteAsInt();
                single_dataS[i].level           = response.ReadShortAsInt();
                single_dataS[i].character_no    = response.ReadInt();
                single_dataS[i].name            = response.ReadStdString(false);
            }
        }
            
        // 協力
        if ( datatype == 2 ){
            party_dataS = new MissionTotalRankingParty[ response.ReadShortAsInt() ];
            for(int i=0; i<party_dataS.Length; i++) {
                party_dataS[ i ].clear_time_ms      = response.ReadInt();
                // Each party record nests its own byte-counted member list. For example, two
                // parties of three members read two clear times, two member counts and six member
                // records of job, level, character number and name.
                party_dataS[ i ].memberS            = new MissionTotalRankingParty.Info[response.ReadByteAsInt()];
                for( int j = 0; j < party_dataS[ i ].memberS.Length; j++ ) {
                    party_dataS[ i ].memberS[ j ].job_no       = response.ReadByteAsInt();
                    party_dataS[ i ].memberS[ j ].level        = response.ReadShortAsInt();
                    party_dataS[ i ].memberS[ j ].character_no = response.ReadInt();
                    party_dataS[ i ].memberS[ j ].name         = response.ReadStdString(false);
                }
            }
        }

        //ギルド
        if ( datatype == 3 ) {
            // A guild record is the clear time in ms, an int guild number and a name.
            guild_dataS = new MissionTotalRankingGuild[response.ReadShortAsInt()];
            for ( int i = 0; i < guild_dataS.Length; ++i ) {
                guild_dataS[ i ].clear_time_ms  = response.ReadInt();
                guild_dataS[ i ].guild_no       = response.ReadInt();
                guild_dataS[ i ].name           = response.ReadStdString(false);
            }
        }

        return true;
    }
}
