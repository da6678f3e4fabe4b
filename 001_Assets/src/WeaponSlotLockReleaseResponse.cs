/// <summary>武器スロットロック解除 レスポンスパケット</summary> 
public class WeaponSlotLockReleaseResponse : ResponsePacket
{
    /// <summary>結果</summary>  
    public ServerApiResult result;

    /// <summary>
    /// Stores the int that heads the response as the unlock result; nothing after it is read.
    /// </summary>
    public override bool ReadResponse(BinaryInputStream response)
    {
        //結果の取得 
        this.result = (ServerApiResult)response.ReadInt();

        return true;
    }
}
