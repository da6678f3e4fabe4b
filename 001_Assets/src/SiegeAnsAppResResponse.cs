/// <summary> ギルド参加申請に対する結果状態変更レスポンスパケット</summary> 
public class SiegeAnsAppResResponse : ResponsePacket
{
    /// <summary> 結果 </summary> 
    public ServerApiResult result;

    /// <summary>
    /// Consumes a single int as the answer outcome and returns true whatever value it holds.
    /// </summary>
    public override bool ReadResponse(BinaryInputStream response)
    {
        //結果の取得 
        this.result = (ServerApiResult)response.ReadInt();

        return true;
    }
}
