/// <summary>
/// Reads the reply to changing party settings: one int cast to ServerApiResult, and nothing more.
/// </summary>
public class SetPartySettingRespons : ResponsePacket
{
	public ServerApiResult result;

	public SetPartySettingRespons() : base()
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
