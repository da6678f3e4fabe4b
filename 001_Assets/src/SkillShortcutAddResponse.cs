/*
 * Reads the reply to a shortcut add, whose only payload is an int cast to the API result code.
 */
using UnityEngine;

// 스킬 단축키 등록 응답
public class SkillShortcutAddResponse : ResponsePacket
{
    public SkillShortcutAddResponse() { }

	public override bool ReadResponse(BinaryInputStream response)
	{
		result	= (ServerApiResult)response.ReadInt();

		return true;
	}

	public virtual ServerApiResult result { get; protected set; }
};
