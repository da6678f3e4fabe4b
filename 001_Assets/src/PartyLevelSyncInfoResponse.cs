/// <summary>
/// Reads, in order, an int result code as ServerApiResult and a bool mismatch flag, keeping both
/// private behind read-only Result and IsStatusCorrect getters.
/// </summary>
public class PartyLevelSyncInfoResponse : ResponsePacket
{
    private ServerApiResult result;
    /// <summary>
    /// Defaults to false before any response is parsed.
    /// </summary>
    private bool isStatusCorrect = false;

    /// <summary>結果</summary>
    public ServerApiResult Result
    {
        get { return this.result; }
    }

    /// <summary>不整合フラグ</summary>
    public bool IsStatusCorrect
    {
        get { return this.isStatusCorrect; }
    }

    public override bool ReadResponse(BinaryInputStream response)
    {
        // 結果
        this.result = (ServerApiResult)response.ReadInt();
        // 不整合フラグ
        this.isStatusCorrect = response.ReadBool();

        return true;
    }
}
