/// <summary>
/// Reads a count-prefixed list of skill boosts, each an item number, an int time and a byte read as
/// a cooldown flag. SkillBoostArray starts as an empty array, not null.
/// </summary>
public class SkillBoostListResponsePacket : ResponsePacket
{
	public SkillBoostInfo[] SkillBoostArray = new SkillBoostInfo[0];
	
	public SkillBoostListResponsePacket() { }
	
	public override bool ReadResponse(BinaryInputStream response)
	{
		
		int nLength = response.ReadInt();
		SkillBoostArray = new SkillBoostInfo[nLength];
		
		for (int i=0;i<nLength;++i)
		{
			SkillBoostArray[i].skill_item_no		= response.ReadInt();
            SkillBoostArray[i].time					= response.ReadInt();
			SkillBoostArray[i].is_cooldown			= response.ReadByteAsBool();
		}
		return true;
	}
}
