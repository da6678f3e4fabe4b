
/// <summary>
///メール内容修正レスポンスパケット
/// </summary>
public class MailModifyResponse : ResponsePacket
{

    /// <summary> クエリが成功したかどうか(エラーコード) </summary>
    public ServerApiResult result;


    
    /// <summary>
    /// コンストラクタ
    /// </summary>
    public MailModifyResponse() : base()
    {
    }

    public override bool ReadResponse(BinaryInputStream response)
    {
        this.result = (ServerApiResult)response.ReadInt();
        
        return true;
    }
}
