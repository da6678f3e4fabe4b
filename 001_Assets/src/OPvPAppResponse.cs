/// <summary>オフィシャルPVPチーム参加申請 レスポンスパケット</summary>
public class OPvPAppResponse : ResponsePacket
{
    /// <summary>申請処理結果 </summary>
    public ServerApiResult result;

    /// <summary>
    /// Reads one int as the application result; C# enum casts accept values with no named member.
    /// </summary>
    public override bool ReadResponse(BinaryInputStream response)
    {
        result = (ServerApiResult)response.ReadInt();

        return true;
    }
}
