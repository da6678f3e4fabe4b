/// <summary>
/// Stores one int from the response as the raw edit result code, with no enum cast.
/// </summary>
public class PartyTakeupAllChannelResponse : ResponsePacket
{
    /// <summary>編集結果</summary>
    public int result;// : リザルトコード

    public override bool ReadResponse(BinaryInputStream response)
    {
        //編集結果
        result = response.ReadInt();// : リザルトコード
        return true;
    }
}
