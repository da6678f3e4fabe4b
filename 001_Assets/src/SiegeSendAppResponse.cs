/// <summary> 攻城戦ギルド参加申請レスポンスパケット </summary> 
public class SiegeSendAppResponse : ResponsePacket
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
