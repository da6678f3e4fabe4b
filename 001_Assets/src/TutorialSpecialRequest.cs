/*
 * Sends a tutorial command with an argument string, both as strings.
 */
using UnityEngine;

public class TutorialSpecialRequest : RequestPacket
{
	private string command;

	private string args;

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_TUTORIAL_SPECIAL;
		}
	}

	public TutorialSpecialRequest(string command, string args)
	{
		this.command = command;
		this.args = args;
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		// The command and the arguments go through WriteStdString with different flags, false for
		// the command and true for the arguments, and the values are passed without a null check.
		request.WriteStdString(command, false);
		request.WriteStdString(args, true);
	}
}
