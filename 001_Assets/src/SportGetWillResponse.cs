/*
 * Reads the invited players' answers as a short-prefixed list. Each entry is a player number,
 * name, job, level, entered sport number and a one-byte entry state, the same layout as
 * SportEntryResponse's invalid players.
 */
using UnityEngine;

// 참가신청 응답 조회
public class SportGetWillResponse : ResponsePacket
{
	public SportDefine.PlayerWillInfo[] InfoS;

	public SportGetWillResponse() { }

	public override bool ReadResponse(BinaryInputStream response)
	{
		InfoS = new SportDefine.PlayerWillInfo[response.ReadShort()];
		for( int i = 0; i < InfoS.Length; ++i )
		{
			InfoS[i].PlayerNo = response.ReadInt();
			InfoS[i].Name = response.ReadStdString( false );
			InfoS[i].JobNo = response.ReadShort();
			InfoS[i].Lv = response.ReadShort();
			InfoS[i].EntrySportNo = response.ReadInt();
			InfoS[i].EntryState = ( SportDefine.EntryStateKind )response.ReadByte();
		}

		return true;
	}
}
