/// <summary> 攻城戦総連盟解散登録レスポンスパケット </summary> 
public class SiegeAllianceReleaseResponse : ResponsePacket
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
