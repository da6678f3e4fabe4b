/*
 * Reads a short-prefixed list of round records, each with mixed widths: an int sport number, a
 * short round number, two bools, an int remaining time, and two short counts widened to int.
 */
using UnityEngine;

// 라운드 정보
public class SportGetRoundInfoResponse : ResponsePacket
{
	public struct RoundInfo
	{
		public int SportNo;
		public int RoundNo;
		public bool IsEntry;
		public bool IsFighting;
		public System.TimeSpan RestTime;
		public int JoinAmount;
		public int JoinLimit;
	}

	public SportGetRoundInfoResponse.RoundInfo[] InfoS;

	public SportGetRoundInfoResponse() { }

	public override bool ReadResponse(BinaryInputStream response)
	{
		InfoS = new SportGetRoundInfoResponse.RoundInfo[response.ReadShort()];
		for( int i = 0; i < InfoS.Length; ++i )
		{
			InfoS[i].SportNo = response.ReadInt();
			InfoS[i].RoundNo = response.ReadShortAsInt();
			InfoS[i].IsEntry = response.ReadBool();
			InfoS[i].IsFighting = response.ReadBool();
			// The remaining time arrives in whole seconds, so 90 becomes a TimeSpan of 1 minute 30
			// seconds.
			InfoS[i].RestTime = System.TimeSpan.FromSeconds( response.ReadInt() );
			InfoS[i].JoinAmount = response.ReadShortAsInt();
			InfoS[i].JoinLimit = response.ReadShortAsInt();
		}

		return true;
	}
}
