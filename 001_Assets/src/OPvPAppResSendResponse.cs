/// <summary>オフィシャルPVP申請に対する回答 レスポンスパケット</summary>
public class OPvPAppResSendResponse : ResponsePacket
{
    /// <summary>回答結果 </summary>
    public ServerApiResult result;

    /// <summary>
    /// Casts a single int from the response to ServerApiResult; out-of-range codes are kept as they
    /// are.
    /// </summary>
    public override bool ReadResponse(BinaryInputStream response)
    {
        result = (ServerApiResult)response.ReadInt();

        return true;
    }
}
