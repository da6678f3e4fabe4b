/*
 * Requests the profile of one character; the body is only the character number as an int.
 */
using UnityEngine;

public class GetCharacterProfileRequest : RequestPacket
{
	private int character_no;

	public PacketType packetType
	{
		get
		{
			return PacketType.PARTY_CHARACTER_PROFILE_GET;
		}
	}

	public GetCharacterProfileRequest(int character_no)
	{
		this.character_no = character_no;
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(character_no);
	}
}
