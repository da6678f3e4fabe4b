
/// <summary>
///対人戦総合ポイントランキングデータレスポンスパケット
/// </summary>
public class PvpTotalRankingResponsePacket : ResponsePacket
{
	/// <summary> ランキングデータ </summary>
	public PvpTotalRanking[] infoS = new PvpTotalRanking[ 0 ];

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public PvpTotalRankingResponsePacket() : base()
	{
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
        // A short count. Each entry has an int character number, an int pvp point, a byte job
        // number, a short level and a name.
        infoS = new PvpTotalRanking[ response.ReadShortAsInt() ];
        for(int j=0;j< infoS.Length ; j++) {

            var play = new PvpTotalRanking();

            play.character_no = response.ReadInt();
            play.pvp_point = response.ReadInt();
            play.job_no = response.ReadByteAsInt();
            play.level = response.ReadShortAsInt();
            play.name = response.ReadStdString(false);

            // -1 marks the rank as not sent.
            play.rankingRank = -1;

            infoS[ j ] = play;
        }

        // An optional bool says whether ranks follow. When it is true, one int per entry is read
        // in list order; when it is false or absent, every rankingRank stays -1.
        if ( !response.EndOfStream() ) {
            bool existsRanking = response.ReadBool();
            if ( existsRanking ) {
                for(int i = 0; i < infoS.Length ; ++i ) { 
                    infoS[ i ].rankingRank = response.ReadInt();
                }
            }
        }
        return true;
    }
}
