/// <summary>
/// Feeds a pet the given items: pet_uid first, then the item count as a short, then each item's uid
/// and its amount cast to a short. Unlike OfflineClearingRequest, no item_no values follow, and
/// cost_itemS must be non-null.
/// </summary>
public class PetFeedRequest : RequestPacket
{
	private long pet_uid;

	private MinimumItemInfo[] cost_itemS;

	public PetFeedRequest(long pet_uid, MinimumItemInfo[] cost_itemS)
	{
		this.pet_uid = pet_uid;
		this.cost_itemS = cost_itemS;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_PET_FEED_ITEM_UNIQUE;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteLongLong(pet_uid);
		request.WriteShort((short)cost_itemS.Length);
		MinimumItemInfo[] array = cost_itemS;
		foreach (MinimumItemInfo costItem in array)
		{
			request.WriteLongLong(costItem.item_uid);
			request.WriteShort((short)costItem.item_amount);
		}
	}
}
