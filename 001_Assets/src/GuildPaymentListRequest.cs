/*
 * Sends a batch of guild payments, each entry pairing an item uid with a count.
 */
using UnityEngine;

public class GuildPaymentListRequest : RequestPacket
{
	/// <summary>
	/// One entry of the batch, holding the item uid and its count.
	/// </summary>
	public class ListInfo
	{
		public long uid;

		public int count;

		public ListInfo(long uid, int count)
		{
			this.uid = uid;
			this.count = count;
		}
	}

	private GuildPaymentListRequest.ListInfo[] infoS;

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_GUILD_PAYMENT_LIST_KBN;
		}
	}

	public GuildPaymentListRequest(GuildPaymentListRequest.ListInfo[] infoS)
	{
		this.infoS = infoS;
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(0);
		// The body is a constant 0, the entry count as an int, and then each entry's uid as a long
		// and its count through WriteShort, in array order.
		request.WriteInt(infoS.Length);
		for (int i = 0; i < infoS.Length; i++)
		{
			request.WriteLongLong(infoS[i].uid);
			request.WriteShort(infoS[i].count);
		}
	}
}
