
/// <summary>
/// Reads back one int, the reward icon number, and returns true.
/// </summary>
public class Event201509GetRewardIconResponse : ResponsePacket
{
	public int icon_no;

	public override bool ReadResponse(BinaryInputStream response)
	{
		icon_no = response.ReadInt();
		return true;
	}
}
