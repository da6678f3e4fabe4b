/*
 * Sends the comeback check request with an empty body and decodes a reply that holds an integer
 * result code followed by a message string.
 */
using UnityEngine;

public class ComeBackCheckRequestPacket : RequestPacket {
	public ComeBackCheckRequestPacket() {
	}

	public PacketType packetType { get { return PacketType.PACKET_TYPE_COMEBACK_CHECK; } }

	public void WriteRequestBody(BinaryOutputStream request) {
	}
}

public class ComeBackCheckResponsePacket : ResponsePacket {
	public ServerApiResult result;	/// <APIレスポンス
	public string message;			/// <メッセージ

	public override bool ReadResponse( BinaryInputStream response ) {
		result = (ServerApiResult)response.ReadInt();

		message = response.ReadStdString(true);

		return true;
	}
}
