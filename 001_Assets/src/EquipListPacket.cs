/*
 * Sends the equipment list request, which has an empty body and is identified only by its
 * packetType.
 */
using UnityEngine;

/// <リクエスト
public class EquipListRequestPacket : RequestPacket {
	public EquipListRequestPacket() {
	}

	#region RequestPacket member

	public PacketType packetType { get { return PacketType.PACKET_TYPE_EQUIPLIST; } }

	public void WriteRequestBody(BinaryOutputStream request) {
	}
	#endregion
}
