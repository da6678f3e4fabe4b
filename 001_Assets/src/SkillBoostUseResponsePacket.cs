/// <summary>
/// Reads the reply to using a skill boost: an int result code, then an int job experience value.
/// </summary>
public class SkillBoostUseResponsePacket : ResponsePacket
{
    public ServerApiResult Result;
	public int JobExp;
	
	public SkillBoostUseResponsePacket() { }
	
	public override bool ReadResponse(BinaryInputStream response)
	{
		Result	= (ServerApiResult)response.ReadInt();
        JobExp	= response.ReadInt();

		return true;
	}
}
