/*
 * Decodes the result of using a learning skill as a single 32-bit ServerApiResult.
 */
using System.Linq.Expressions;
using UnityEngine;

public class LerningSkillUseResponse : ResponsePacket
{
    /// ID_LEARNINGSKILL_ERROR_***
    public ServerApiResult result;
	
	public LerningSkillUseResponse() {}
	public override bool ReadResponse(BinaryInputStream response)
    {
        this.result = (ServerApiResult)response.ReadInt();
        return true;
	}
}
