
/// <summary>
/// Reads one count and then that many interleaved type and exp int pairs into two parallel arrays
/// of equal length.
/// </summary>
public class GuildRoomFacilityEnableRentalResponsePacket : ResponsePacket
{
	public int[] facility_type = new int[0];

	public int[] facility_exp = new int[0];

	public override bool ReadResponse(BinaryInputStream response)
	{
		// A count of zero leaves both arrays empty.
		int num = response.ReadInt();
		facility_type = new int[num];
		facility_exp = new int[num];
		for (int i = 0; i < num; i++)
		{
			facility_type[i] = response.ReadInt();
			facility_exp[i] = response.ReadInt();
		}
		return true;
	}
}
