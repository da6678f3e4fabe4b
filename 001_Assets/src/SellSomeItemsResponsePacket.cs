/// <summary>
/// Decodes the reply to a bulk item sale: an int result code, then an int count and that many sold
/// items. Each item is read as a 64-bit uid, an item number and an amount into an immutable
/// SellItemData. The result defaults to failure until ReadResponse runs.
/// </summary>
public class SellSomeItemsResponsePacket : ResponsePacket
{
	public SellSomeItemsResponsePacket()
	{
		result = ServerApiResult.GAMEAPIRESULT_FAIL;
	}

	/// <summary>api 호출 결과<br/>-7~-1api 내 연결</summary>
	public ServerApiResult Result
	{
		get { return result; }
	}

	/// <summary>성공적으로 판매된 횟수</summary>
	public SellItemData[] SuccessSellItems
	{
		get { return successSellItems; }
	}

	public override bool ReadResponse( BinaryInputStream response )
	{
		result = (ServerApiResult)response.ReadInt();
		// A count of zero yields an empty array rather than null.
		int length = response.ReadInt();
		successSellItems = new SellItemData[length];

		for( int i = 0; i < length; ++i )
		{
			long uid = response.ReadLongLong();
			int itemNo = response.ReadInt();
			int amount = response.ReadInt();
			SuccessSellItems[i] = new SellItemData( uid, itemNo, amount );
		}

		return true;
	}

	ServerApiResult result; // api 호출 결과

	SellItemData[] successSellItems; // 성공적으로 판매된 횟수
};

/// <summary>
/// Read-only record of one sold item, filled once through the constructor.
/// </summary>
public struct SellItemData
{
	public readonly long itemUid;
	public readonly int itemNo;
	public readonly int amount;

	public SellItemData( long itemUid, int itemNo, int amount )
	{
		this.itemUid = itemUid;
		this.itemNo = itemNo;
		this.amount = amount;
	}
};
