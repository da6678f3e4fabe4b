/// <summary>
/// ユニークIDが存在するかどうかを取得するリクエストパケット
/// </summary>
public class UniqIdExistsRequest : RequestPacket
{
    /// <summary>
    /// ユニークならID
    /// </summary>
    private string _unique_id;

    /// <summary>
    /// ユニークIDが存在するかどうかを取得するリクエストを作る
    /// </summary>
    /// <param name="unique_id">ユニークID</param>
    public UniqIdExistsRequest(string unique_id)
    {
        _unique_id = unique_id;
    }

    /// <summary>
    /// パケットタイプ
    /// </summary>
    public PacketType packetType
    {
        get { return PacketType.PACKET_TYPE_UNIQ_ID_EXISTS; }
    }

    /// <summary>
    /// リクエストシリアライズ
    /// </summary>
    /// <param name="request"></param>
    public void WriteRequestBody(BinaryOutputStream request)
    {
        request.WriteStdString(_unique_id, false);
    }
}

/// <summary>
/// ユニークIDが存在するかどうかを返す
/// </summary>
public class UniqIdExistsResponse : ResponsePacket
{
    /// <summary>
    /// サーバーAPIの結果
    /// </summary>
    public ServerApiResult inResult;

    /// <summary>
    /// レスポンスデシリアライズ
    /// </summary>
    /// <param name="response"></param>
    public override bool ReadResponse(BinaryInputStream response)
    {
        inResult = (ServerApiResult)response.ReadInt();

        return true;
    }
}
