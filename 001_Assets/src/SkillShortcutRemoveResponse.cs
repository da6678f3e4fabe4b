/*
 * Reads the reply to a shortcut removal, whose only payload is an int cast to the API result code.
 */
using UnityEngine;

// 스킬 단축키 해제 응답
public class SkillShortcutRemoveResponse : ResponsePacket
{
    public SkillShortcutRemoveResponse() { }

	public override bool ReadResponse(BinaryInputStream response)
	{
		result	= (ServerApiResult)response.ReadInt();

		return true;
	}

	public virtual ServerApiResult result { get; protected set; }
};
