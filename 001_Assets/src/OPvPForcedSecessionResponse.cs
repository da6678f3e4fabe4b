/// <summary>オフィシャルPVPチーム追放 レスポンスパケット</summary>
public class OPvPForcedSecessionResponse : ResponsePacket
{
    /// <summary>情報変更結果 </summary>
    public ServerApiResult result;

    /// <summary>
    /// Consumes exactly one int from the stream and stores it as the expulsion result code.
    /// </summary>
    public override bool ReadResponse(BinaryInputStream response)
    {
        result = (ServerApiResult)response.ReadInt();

        return true;
    }
}
