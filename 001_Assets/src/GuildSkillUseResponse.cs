/// <summary>
///ギルドスキル使用レスポンスパケット
/// </summary>
public class GuildSkillUseResponse : ResponsePacket
{
    /// <summary> クエリが成功したかどうか(エラーコード) </summary>
    public ServerApiResult result;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public GuildSkillUseResponse() : base()
    {
    }

    public override bool ReadResponse(BinaryInputStream response)
    {
        result = ( ServerApiResult )response.ReadInt();
        return true;
    }
}
