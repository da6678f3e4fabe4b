
/// <summary>
/// アイテムロック設定レスポンス
/// </summary>
public class ItemLockResponse : ResponsePacket
{
    public ServerApiResult result;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public ItemLockResponse() : base()
	{
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
        // The whole response is one int status code cast to ServerApiResult; nothing else is read.
        this.result = ( ServerApiResult )response.ReadInt();
        return true;
	}
}
