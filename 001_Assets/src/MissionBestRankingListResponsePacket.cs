/// <summary>
/// クエスト別ベストランキング クリア情報リストレスポンスパケット
/// </summary>
public class MissionBestRankingListResponsePacket : ResponsePacket
{
    /// <summary>情報リスト</summary>
    public MissionBestRankingInfo[] infoS = new MissionBestRankingInfo[0];

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public MissionBestRankingListResponsePacket()
        : base()
    {
    }

    public override bool ReadResponse(BinaryInputStream response)
    {
        // A short count, then per entry an int mission number and an int best clear time in
        // milliseconds, written into the array elements in place. A count of 0 leaves an empty
        // array.
        infoS = new MissionBestRankingInfo[response.ReadShortAsInt()];
        for ( int i = 0; i < infoS.Length; i++ ) {
            infoS[ i ].mission_no = response.ReadInt();
            infoS[ i ].best_clear_time_ms = response.ReadInt();
        }
        return true;
    }
}
