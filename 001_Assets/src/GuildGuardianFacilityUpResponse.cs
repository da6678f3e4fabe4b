/// <summary> ギルド施設ブーストレスポンスパケット </summary> 
public class GuildGuardianFacilityUpResponse : ResponsePacket
{
    /// <summary> 結果 </summary>
    public ServerApiResult result;

    public override bool ReadResponse(BinaryInputStream response)
    {
        //結果の取得 
        this.result = (ServerApiResult)response.ReadInt();

        return true;
    }

}
