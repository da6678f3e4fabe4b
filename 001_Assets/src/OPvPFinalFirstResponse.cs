/// <summary>オフィシャルPVPの鯖決め一定時間後の挙動 レスポンスパケット</summary>
public class OPvPFinalFirstResponse : ResponsePacket
{
    /// <summary>ゲーム情報 </summary>
    public ServerApiResult result;

    /// <summary>
    /// The result is a single int cast to ServerApiResult, and the method reports success
    /// unconditionally.
    /// </summary>
    public override bool ReadResponse(BinaryInputStream response)
    {
        result = (ServerApiResult)response.ReadInt();

        return true;
    }
}
