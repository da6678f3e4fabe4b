/// <summary>オフィシャルPVPチーム編成 レスポンスパケット</summary>
public class OffisialPvPMakeTeamResponse : ResponsePacket
{
    /// <summary>チーム編成結果 </summary>
    public ServerApiResult result;

    /// <summary>
    /// Stores the int read from the stream, cast to ServerApiResult, as the team formation outcome.
    /// </summary>
    public override bool ReadResponse(BinaryInputStream response)
    {
        result = (ServerApiResult)response.ReadInt();

        return true;
    }
}
