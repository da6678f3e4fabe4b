/*
 * Sets a character's profile message.
 */
using UnityEngine;

public class SetCharacterProfileRequest : RequestPacket
{
	private int? character_no;

	private string message;

	public PacketType packetType
	{
		get
		{
			return PacketType.PARTY_CHARACTER_PROFILE_SET;
		}
	}

	public SetCharacterProfileRequest(int? character_no, string message)
	{
		this.character_no = character_no;
		this.message = message;
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		// A null character number is sent as 0, while the message is passed on as it is.
		request.WriteInt((!character_no.HasValue) ? 0 : character_no.Value);
		request.WriteStdString(message, true);
	}
}
