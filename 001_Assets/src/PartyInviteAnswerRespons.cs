/// <summary>
/// Reads the reply to answering a party invite: one int cast to ServerApiResult.
/// </summary>
public class PartyInviteAnswerRespons : ResponsePacket
{
	public ServerApiResult result;

	public PartyInviteAnswerRespons() : base()
	{
	}

	#region- inherited from ResponsePacket -
	public override bool ReadResponse(BinaryInputStream response)
	{
		this.result = (ServerApiResult)response.ReadInt();
		return true;
	}
#endregion
}
