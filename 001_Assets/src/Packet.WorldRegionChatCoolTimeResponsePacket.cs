/// <summary>
/// Reads the remaining world chat cool time as one int and derives canSendWorldChat, which is true
/// only when the value is exactly zero. For example, 0 allows sending and 15 does not.
/// </summary>
public class WorldRegionChatCoolTimeResponsePacket : ResponsePacket
{
	public WorldRegionChatCoolTimeResponsePacket()
	{
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
		this.remainigCoolTime = response.ReadInt();
		this.canSendWorldChat = (this.remainigCoolTime == 0);
		return true;
	}

	public bool CanSendWorldChat()
	{
		return this.canSendWorldChat;
	}

	public int GetRemainigCoolTime()
	{
		return this.remainigCoolTime;
	}

	private int remainigCoolTime;

	private bool canSendWorldChat;
}
