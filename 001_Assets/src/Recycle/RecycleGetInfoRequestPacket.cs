/*
 * Requests recycle point info; the body is empty, so the packet type alone carries the request.
 */
using UnityEngine;

/// <summary>
/// リサイクルポイント情報取得リクエストパケットクラス
/// </summary>
namespace Recycle
{
	public class RecycleGetInfoRequestPacket : RequestPacket
	{

		public RecycleGetInfoRequestPacket()
		{
		}

		public new PacketType packetType
		{
			get { return PacketType.PACKET_TYPE_GET_RECYCLE_POINT_INFO;}
		}

		public void WriteRequestBody(BinaryOutputStream request)
		{
		}
	}
}
