/// <summary> ガーディアン能力ブーストレスポンスパケット </summary> 
public class GuildGuardianStUpResponse : ResponsePacket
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
