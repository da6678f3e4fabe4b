/*
 * Sends a world-over copy request: a byte count of items, each item's 64-bit uid, then the money
 * amount as an int.
 */
using UnityEngine;

public class WorldOverCopyRequest : RequestPacket
{
	private MinimumItemInfo[] take_itemS;

	private int send_money;

	public WorldOverCopyRequest(MinimumItemInfo[] take_itemS, int send_money = 0)
	{
		this.take_itemS = take_itemS;
		this.send_money = send_money;
	}

	public PacketType packetType => PacketType.PACKET_TYPE_WORLDOVER_COPY;

	public void WriteRequestBody(BinaryOutputStream request)
	{
		// Only item_uid of each MinimumItemInfo is written; send_money is 0 when the constructor
		// argument is omitted.
		request.WriteByte(take_itemS.Length);
		MinimumItemInfo[] array = take_itemS;
		foreach (MinimumItemInfo minimumItemInfo in array)
		{
			request.WriteLongLong(minimumItemInfo.item_uid);
		}
		request.WriteInt(send_money);
	}
}
