/*
 * Decodes the reply to an item-for-point exchange, which holds only a result code exposed through
 * the read-only Result property.
 */
using UnityEngine;

/// <summary>
/// アイテムによるリサイクルポイント交換レスポンスパケットクラス
/// </summary>
namespace Recycle
{
	public class RecycleExchageItemForPointResponsePacket : ResponsePacket
	{
		private ServerApiResult result;

		public RecycleExchageItemForPointResponsePacket()
		{
		}

		public ServerApiResult Result
		{
			get { return this.result;}
		}

		public override bool ReadResponse(BinaryInputStream response)
		{
			this.result = (ServerApiResult)response.ReadInt();
			return true;
		}
	}
}
