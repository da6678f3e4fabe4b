/// <summary>
/// アイテム交換所の交換実行結果を返します。
/// ClientToServer{
/// int:交換リストID
/// }
/// ServerToClient{
/// int:Result結果コード
/// }
/// </summary>
public class ItemExchangeExecResponsePacket : ResponsePacket
{
	private ServerApiResult result;

	public ItemExchangeExecResponsePacket()
	{
	}

	/// <summary>
	/// 結果
	/// </summary>
	public ServerApiResult Result
	{
		get
		{
			return result;
		}
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
		result = (ServerApiResult)response.ReadInt();
		return true;
	}
}
