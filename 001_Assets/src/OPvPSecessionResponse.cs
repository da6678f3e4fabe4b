/// <summary>オフィシャルPVPチーム脱退 レスポンスパケット</summary>
public class OPvPSecessionResponse : ResponsePacket
{
    /// <summary>情報変更結果 </summary>
    public ServerApiResult result;

    /// <summary>
    /// One int is read and cast to ServerApiResult as the withdrawal outcome; nothing else is
    /// consumed.
    /// </summary>
    public override bool ReadResponse(BinaryInputStream response)
    {
        result = (ServerApiResult)response.ReadInt();

        return true;
    }
}
