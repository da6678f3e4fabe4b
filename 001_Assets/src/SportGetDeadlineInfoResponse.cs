/*
 * Reads deadline data as a short-prefixed list of entries, each three ints in order: sport number,
 * current amount and capacity.
 */
using UnityEngine;

// 데드라인 정보
public class SportGetDeadlineInfoResponse : ResponsePacket
{
	public SportDefine.SportDeadlineInfo[] InfoS;

	public SportGetDeadlineInfoResponse() { }

	public override bool ReadResponse(BinaryInputStream response)
	{
		InfoS = new SportDefine.SportDeadlineInfo[response.ReadShort()];
		for( int i = 0; i < InfoS.Length; ++i )
		{
			InfoS[i].SportNo = response.ReadInt();
			InfoS[i].Amount = response.ReadInt();
			InfoS[i].Capacity = response.ReadInt();
		}

		return true;
	}
}
