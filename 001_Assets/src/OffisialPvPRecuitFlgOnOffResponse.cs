/// <summary>オフィシャルPVPチーム編成情報変更 レスポンスパケット</summary>
public class OffisialPvPRecuitFlgOnOffResponse : ResponsePacket
{
    /// <summary>情報変更結果 </summary>
    public ServerApiResult result;

    /// <summary>
    /// Reads the change result as one int cast to ServerApiResult and returns true regardless of
    /// its value.
    /// </summary>
    public override bool ReadResponse(BinaryInputStream response)
    {
        result = (ServerApiResult)response.ReadInt();

        return true;
    }
}
