/// <summary>武器スロット装着 レスポンスパケット</summary> 
public class WeaponSlotInstallingResponse : ResponsePacket
{
    /// <summary>結果</summary>  
    public ServerApiResult result;

    /// <summary>
    /// The method reads exactly one int, casts it to ServerApiResult and always reports success.
    /// </summary>
    public override bool ReadResponse(BinaryInputStream response)
    {
        //結果の取得 
        this.result = (ServerApiResult)response.ReadInt();

        return true;
    }
}
