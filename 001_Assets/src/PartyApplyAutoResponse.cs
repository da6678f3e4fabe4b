/// <summary>
/// Reads one int as a ServerApiResult into a private field exposed only through the read-only
/// Result property.
/// </summary>
public class PartyApplyAutoResponse : ResponsePacket
{
    private ServerApiResult result;

    /// <summary>結果</summary>
    public ServerApiResult Result
    {
        get { return this.result; }
    }

    public override bool ReadResponse(BinaryInputStream response)
    {
        // 結果
        this.result = (ServerApiResult)response.ReadInt();

        return true;
    }
}
