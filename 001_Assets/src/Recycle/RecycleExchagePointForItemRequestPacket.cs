/*
 * Sends a shop id as an int followed by a quantity written through WriteByte.
 */
using UnityEngine;

/// <summary>
/// リサイクルポイントによるアイテム交換リクエストパケットクラス
/// </summary>
namespace Recycle
{
	public class RecycleExchagePointForItemRequestPacket : RequestPacket
	{
		private int shopId;
		private byte count;

		/// <summary>
		/// Single-argument form; the quantity defaults to 1.
		/// </summary>
		public RecycleExchagePointForItemRequestPacket(int shopId)
		{
			this.shopId = shopId;
			this.count = 1;
		}
		
		/// <summary>
		/// The byte type limits the quantity to 0 through 255, and no further check is made.
		/// </summary>
		public RecycleExchagePointForItemRequestPacket(int shopId, byte count)
		{
			this.shopId = shopId;
			this.count  = count;
		}

		public new PacketType packetType
		{
			get { return PacketType.PACKET_TYPE_EXCHANGE_POINT_FOR_ITEM; }
		}

		public void WriteRequestBody(BinaryOutputStream request)
		{
			request.WriteInt(shopId);
			request.WriteByte(count);
		}
	}
}
