/*
 * Sends items to exchange for recycle points: a count written through WriteByte, then each item's
 * 64-bit unique id and one-byte quantity, written by the item object itself.
 */
using UnityEngine;

/// <summary>
/// アイテムによるリサイクルポイント交換リクエストパケットクラス
/// </summary>
namespace Recycle
{
	/// <summary>
	/// 交換アイテム情報
	/// </summary>
	public class ExchangeItemInfo
	{
		public readonly long itemUid;
		public readonly byte itemCount;

		public ExchangeItemInfo(long itemUid, byte itemCount)
		{
			this.itemUid = itemUid;
			this.itemCount = itemCount;
		}

		/// <summary>
		/// Returns false without writing when the stream is null; the packet's loop below does not
		/// check the result.
		/// </summary>
		public bool WriteRequestInfo(ref BinaryOutputStream request)
		{
			if (request == null){
				return false;
			}

			request.WriteLongLong(this.itemUid);
			request.WriteByte(this.itemCount);
			
			return true;
		}
	}

	public class RecycleExchageItemForPointRequestPacket : RequestPacket
	{
		private ExchangeItemInfo[] infos;

		public RecycleExchageItemForPointRequestPacket(ExchangeItemInfo[] infos)
		{
			this.infos = infos;
		}

		public new PacketType packetType
		{
			get { return PacketType.PACKET_TYPE_EXCHANGE_ITEM_FOR_POINT; }
		}

		public void WriteRequestBody(BinaryOutputStream request)
		{
			// The count is written before the items so the receiver knows how many id and quantity
			// pairs follow.
			request.WriteByte(this.infos.Length);
			foreach (ExchangeItemInfo info in this.infos)
			{
				info.WriteRequestInfo(ref request);
			}
		}
	}
}
