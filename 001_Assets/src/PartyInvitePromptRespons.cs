/// <summary>
/// Reads an incoming party invite: the inviter's character number, name and message strings, and,
/// only if bytes remain, a 64-bit party number. Without that tail, the party number stays 0 on a
/// new instance.
/// </summary>
public class PartyInvitePromptRespons : ResponsePacket
{
	public int charactor_no;
	public string charactor_name = string.Empty;
	public string message = string.Empty;
	public long party_no;

	public PartyInvitePromptRespons() : base()
	{
	}

	#region- inherited from ResponsePacket -
	public override bool ReadResponse(BinaryInputStream response)
	{
		this.charactor_no = response.ReadInt();
		this.charactor_name = response.ReadStdString(false);
		this.message = response.ReadStdString(false);

		if(!response.EndOfStream()) {
			this.party_no = response.ReadLongLong();
		}

		return true;
	}
#endregion
}
