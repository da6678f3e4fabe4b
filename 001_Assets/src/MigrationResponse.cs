/// <summary>
/// Decodes the reply to a migration request as a single int status code cast to ServerApiResult.
/// </summary>
public class MigrationResponse : ResponsePacket {

    /// <summary> クエリが成功したかどうか(エラーコード) </summary>
    public ServerApiResult result;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public MigrationResponse() : base() {
    }

    public override bool ReadResponse( BinaryInputStream response ) {
        this.result = (ServerApiResult)response.ReadInt();
        return true;
    }
}
