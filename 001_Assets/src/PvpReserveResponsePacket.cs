
/// <summary>
///対人戦予約結果レスポンスパケット
/// </summary>
public class PvpReserveResponsePacket : ResponsePacket
{
    /// <summary> クエリが成功したかどうか(エラーコード) </summary>
    public ServerApiResult result;
    public int deplicateEntryCharacterNo;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public PvpReserveResponsePacket() : base()
	{
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
        result = (ServerApiResult)response.ReadInt();
        // deplicateEntryCharacterNo is an optional trailing int; when the response ends after the
        // status code it stays 0.
        if (!response.EndOfStream()) {
            deplicateEntryCharacterNo = response.ReadInt();
        }
        return true;
    }
}
