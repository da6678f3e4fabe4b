
/// <summary>
///称号クリア情報レスポンスパケット
/// </summary>
public class AchieveClearListResponsePacket : ResponsePacket
{
    /// <summary> クリア情報リスト </summary>
	public AchieveClearInfo[] clear_achieveS = new AchieveClearInfo[ 0 ];
    /// <summary>
    /// Filled only when the flag read after the clear list is true. Otherwise it keeps its current
    /// contents, which is an empty array on a new packet.
    /// </summary>
    private int[] working_achieve_noS = new int[0];

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public AchieveClearListResponsePacket() : base()
	{
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
        // Two byte-counted lists of 64-bit values lead the response. They are read only to move
        // the stream past them, so the clear list that follows starts at the right position.
        var count_013 = (int)response.ReadByte();
        for (int iCount_013 = 0; iCount_013 < count_013; ++iCount_013) {
            var temp_013 = (ulong)response.ReadLongLong();
        }

        var count_014 = (int)response.ReadByte();
        for (int iCount_014 = 0; iCount_014 < count_014; ++iCount_014) {
            var temp_014 = (ulong)response.ReadLongLong();
        }

        // Each clear entry is an int achievement number followed by a bool gained flag; a count of
        // 0 leaves an empty array.
        this.clear_achieveS = new AchieveClearInfo[ response.ReadShortAsInt() ];
        for(int j=0;j< this.clear_achieveS.Length ; j++) {

            var dat = new AchieveClearInfo();
            dat.achive_no = response.ReadInt();
            dat.gained = response.ReadBool();
            this.clear_achieveS[ j ] = dat;
        }
        if ( response.ReadBool() ){
            this.working_achieve_noS = new int[ response.ReadShortAsInt() ];
            for (int j = 0; j < this.working_achieve_noS.Length; j++) {
                this.working_achieve_noS[j] = response.ReadInt();
            }
        }
        return true;
    }
}
