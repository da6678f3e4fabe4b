
/// <summary>
///クエスト(協力適正)クリア情報レスポンスパケット
/// </summary>
public class MissionClearListResponsePacket : ResponsePacket
{
    /// <summary>情報リスト</summary>
    public MissionClearInfo[] infoS = new MissionClearInfo[0];

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public MissionClearListResponsePacket() : base()
	{
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
        // Each record is two ints, the mission number then the best clear time in ms, read in that
        // order for every entry of the short count.
        infoS = new MissionClearInfo[ response.ReadShortAsInt() ];
        for(int i=0; i<infoS.Length; i++) {
            infoS[ i ].mission_no           = response.ReadInt();
            infoS[ i ].best_clear_time_ms   = response.ReadInt();
        }
        return true;
    }
}
