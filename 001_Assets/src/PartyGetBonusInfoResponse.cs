/*
 * Decodes a reply of six int values read in a fixed order: the three full-party values first, then
 * the three link-buff values, each group in the order exp, job exp, drop.
 */
using UnityEngine;

public class PartyGetBonusInfoResponse : ResponsePacket 
{	
	// レスポンス
	public int fullPartyExpPercentage;
	public int fullPartyJobExpPercentage;
	public int fullPartyDropPercentage;
	
	public int linkBuffExpPercentage;
	public int linkBuffJobExpPercentage;
	public int linkBuffDropPercentage;
	
	// レスポンスを読み込む
	public override bool ReadResponse(BinaryInputStream response)
	{
		fullPartyExpPercentage = response.ReadInt();
		fullPartyJobExpPercentage = response.ReadInt();
		fullPartyDropPercentage = response.ReadInt();
		
		linkBuffExpPercentage = response.ReadInt();
		linkBuffJobExpPercentage = response.ReadInt();
		linkBuffDropPercentage = response.ReadInt();
		
		return true;
	}
}
