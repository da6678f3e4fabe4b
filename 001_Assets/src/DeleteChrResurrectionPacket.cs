/*
 * Sends a character number and an item uid to request that a deleted character be restored, and
 * decodes an integer result code that is exposed through the read-only Result property.
 */
using UnityEngine;

/// <リクエスト
public class DeleteChrResurrectionRequest : RequestPacket
{
	private int characterNo;
	private long itemUid;

	public DeleteChrResurrectionRequest(int characterNo, long itemUid )
	{
		this.characterNo = characterNo;
		this.itemUid = itemUid;
	}

	#region RequestPacket member

	public PacketType packetType { get { return PacketType.PACKET_TYPE_DELETE_CHARACTER_RESURRECTION; } }

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt( characterNo );
		request.WriteLongLong( itemUid );
	}

	#endregion
}

/// <レスポンス
public class DeleteChrResurrectionResponse : ResponsePacket
{
	private ServerApiResult result;

	public DeleteChrResurrectionResponse()
	{
		// Result starts as the failure value, so it reports failure until ReadResponse stores the
		// server's code.
		result = ServerApiResult.GAMEAPIRESULT_FAIL;
	}

	public ServerApiResult Result { get { return result; } }

	#region ResponsePacket member

	public override bool ReadResponse(BinaryInputStream response)
	{
		result = (ServerApiResult)response.ReadInt();
		return true;
	}

	#endregion
}
