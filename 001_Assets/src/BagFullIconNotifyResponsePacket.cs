/// <summary>
/// 持ち物が満杯状態を通知するためのパケット
/// </summary>
public class BagFullIconNotifyResponsePacket : ResponsePacket
{
    /// <summary>
    /// レスポンスデシリアライズ
    /// </summary>
    /// <param name="response"></param>
    public override bool ReadResponse(BinaryInputStream response)
    {
        // レスポンスボディは空
        return true;
    }
}
/// <summary>
/// 持ち物が空き状態を通知するためのパケット
/// </summary>
public class BagFreeIconNotifyResponsePacket : ResponsePacket
{
    /// <summary>
    /// レスポンスデシリアライズ
    /// </summary>
    /// <param name="response"></param>
    public override bool ReadResponse(BinaryInputStream response)
    {
        // レスポンスボディは空
        return true;
    }
}
