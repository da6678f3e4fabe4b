/*
 * Decodes per-skill adjustment rates sent as scaled integers.
 */
using System.Linq.Expressions;

public class SkillAdjustStatusResponse : ResponsePacket
{
    public SkillAdjustStatus[] infoS = new SkillAdjustStatus[0];
	
    public SkillAdjustStatusResponse() {}
    public override bool ReadResponse(BinaryInputStream response) 
	{
        // The count is read as a signed 16-bit value.
        int count = response.ReadShort();
        this.infoS = new SkillAdjustStatus[count];
        for (int i = 0; i < count; i++)
        {
            this.infoS[i].skillitem_no = response.ReadInt();
            // Each rate is a 16-bit integer in hundredths, e.g. 150 gives 1.5f and -25 gives
            // -0.25f.
            this.infoS[i].attackSpeed = response.ReadShort() / 100.0f;
            this.infoS[i].castSpeed = response.ReadShort() / 100.0f;
            this.infoS[i].chargeSpeed = response.ReadShort() / 100.0f;
            this.infoS[i].collisionRate = response.ReadShort() / 100.0f;
            this.infoS[i].coolSpeed = response.ReadShort() / 100.0f;
            this.infoS[i].rangeRate = response.ReadShort() / 100.0f;
        }
		return true;
	}
}
