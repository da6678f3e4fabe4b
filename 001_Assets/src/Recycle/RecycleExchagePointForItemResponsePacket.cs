/*
 * Decodes the reply to a point-for-item exchange, which holds only a result code exposed through
 * the read-only Result property.
 */
using UnityEngine;

/// <summary>
/// リサイクルポイントによるアイテム交換レスポンスパケットクラス
/// </summary>
namespace Recycle
{
	public class RecycleExchagePointForItemResponsePacket : ResponsePacket
	{
		private ServerApiResult result;

		public RecycleExchagePointForItemResponsePacket()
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
