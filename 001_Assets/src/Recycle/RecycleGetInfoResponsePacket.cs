/*
 * Decodes a result code followed by the recycle point total, both ints, exposed through the
 * read-only Result and RecyclePiont properties.
 */
using UnityEngine;

/// <summary>
/// リサイクルポイント情報取得レスポンスパケットクラス
/// </summary>
namespace Recycle
{
	public class RecycleGetInfoResponsePacket : ResponsePacket
	{
		private ServerApiResult result;
		private int recyclePoint;

		public RecycleGetInfoResponsePacket()
		{
		}

		public ServerApiResult Result
		{
			get { return this.result;}
		}

		public int RecyclePiont
		{
			get { return this.recyclePoint;}
		}

		public override bool ReadResponse(BinaryInputStream response)
		{
			this.result = (ServerApiResult)response.ReadInt();
			// Read after the result code regardless of the result's value.
			this.recyclePoint = response.ReadInt();
			return true;
		}
	}
}
