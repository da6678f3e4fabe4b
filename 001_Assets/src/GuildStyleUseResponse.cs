
/// <summary>
///ギルドスタイル使用レスポンスパケット
/// </summary>
public class GuildStyleUseResponse : ResponsePacket
{
    /// <summary> クエリが成功したかどうか(エラーコード) </summary>
    public ServerApiResult result;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public GuildStyleUseResponse() : base()
    {
    }

    public override bool ReadResponse(BinaryInputStream response)
    {
        result = ( ServerApiResult )response.ReadInt();
        return true;
    }
}
