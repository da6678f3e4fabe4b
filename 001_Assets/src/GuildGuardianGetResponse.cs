/// <summary> ガーディアン取得 レスポンスパケット </summary> 
public class GuildGuardianGetResponse : ResponsePacket
{
    // ガーディアン取得
    public GuardianGetData Info;


    /// <summary>
    /// Replaces Info with a new GuardianGetData holding an int mob number followed by a bool first
    /// flag.
    /// </summary>
    public override bool ReadResponse(BinaryInputStream response)
    {
        // 情報
        this.Info = new GuardianGetData();
        Info.mob_no = response.ReadInt();
        Info.first = response.ReadBool();

        return true;
    }
}
