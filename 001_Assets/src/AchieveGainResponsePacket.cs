/// <summary>
///称号ゲットレスポンスパケット
/// </summary>
public class AchieveGainResponsePacket : ResponsePacket
{
    /// <summary> クエリが成功したかどうか(エラーコード) </summary>
    public ServerApiResult result;
    private InventoryType gainInventoryType;
    public InventoryType GainInventoryType{
        get { return gainInventoryType; }
    }

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public AchieveGainResponsePacket() : base()
	{
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
        this.result = (ServerApiResult)response.ReadInt();
        // The inventory type is an optional trailing byte. When the stream ends right after the
        // result, gainInventoryType keeps the default value of InventoryType.
        if ( !response.EndOfStream() ) {
            // Read as a byte and widened to int before the cast.
            gainInventoryType = (InventoryType)response.ReadByteAsInt(); 
        }
        return true;
	}
}
