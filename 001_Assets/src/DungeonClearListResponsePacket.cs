/// <summary>
/// Reads a short count, sizes infoS to it, then fills each entry with a mission number and best
/// clear time, read as two ints.
/// </summary>
public class DungeonClearListResponsePacket : ResponsePacket
{
    /// <summary>ダンジョンクリア情報リスト</summary>
    public DungeonClearInfo[] infoS = new DungeonClearInfo[] { };

    public override bool ReadResponse(BinaryInputStream response)
    {
        //ダンジョンクリアリスト配列を取得
        infoS = new DungeonClearInfo[response.ReadShortAsInt()];
        for (int ii = 0; ii < infoS.Length; ++ii)
        {
            //タイムアタッククエストのクエスト番号
            infoS[ii].mission_no = response.ReadInt();
            //タイムアタッククエストのクリア時間
            infoS[ii].best_clear_time_ms = response.ReadInt();
        }
        return true;
    }
}
