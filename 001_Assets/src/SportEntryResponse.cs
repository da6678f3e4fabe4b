/*
 * Reads the entry reply: an int result code, then a short-prefixed list of the players that
 * blocked the entry, each with number, name, job, level, entered sport and a one-byte entry state.
 */
using UnityEngine;

// 본선 등록
public class SportEntryResponse : ResponsePacket
{
	/// <summary>
	/// Codes after Success number themselves from 17, so InvalidCondition is 17 and AlreadyEntry is
	/// 22; inserting a member shifts every later one.
	/// </summary>
	public enum ResultType
	{
		False = 0,
		Success = 16,
		InvalidCondition,
		InvalidPermmision,
		AllTeamAmountOver,
		AlreadyEntryPlayerExist,
		NotSportPeriod,
        AlreadyEntry,
	}

	public SportEntryResponse.ResultType Result;					// 결과
	public SportDefine.PlayerWillInfo[] InvalidPlayerS;

	public SportEntryResponse() { }

	public override bool ReadResponse(BinaryInputStream response)
	{
		Result = ( SportEntryResponse.ResultType )response.ReadInt();

		InvalidPlayerS = new SportDefine.PlayerWillInfo[response.ReadShort()];
		for( int i = 0; i < InvalidPlayerS.Length; ++i )
		{
			InvalidPlayerS[i].PlayerNo = response.ReadInt();
			InvalidPlayerS[i].Name = response.ReadStdString( false );
			InvalidPlayerS[i].JobNo = response.ReadShort();
			InvalidPlayerS[i].Lv = response.ReadShort();
			InvalidPlayerS[i].EntrySportNo = response.ReadInt();
			InvalidPlayerS[i].EntryState = ( SportDefine.EntryStateKind )response.ReadByte();
		}
		return true;
	}
}
