/// <summary> 攻城戦ギルド募集状態変更レスポンスパケット </summary> 
public class SiegeRecuitFlgOnOffResponse : ResponsePacket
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
