/*
 * Holds one placed siege object as read by SiegeObjectData, with named string constants declared
 * beside its fields.
 */
using UnityEngine;

public class SiegeObjectElement
{
	public const string CORE		= "Core";
	public const string GateDef		= "GateDef";
	public const string RegenePoint	= "RegenePoint";
	public const string Gardian		= "Gardian";
	public const string GuildGardian = "GuildGardian";
	
	public int id;
	public string var_name;
	public int fieldNo;
	public Vector3 pos;
	public float rot;
	public int portalNo;
	public int MobNo;
	public string ex_attrA;
	public string ex_attrB;
	
	public SiegeObjectElement()
	{
		
	}
}
