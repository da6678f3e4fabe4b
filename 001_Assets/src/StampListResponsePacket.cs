/*
 * Reads the owned emoticon list: an int result code, then an int count followed by that many int
 * stamp numbers. stampNoS stays null until it is read.
 */
using UnityEngine;

public class StampListResponsePacket : ResponsePacket
{
    public StampListResponsePacket() { }

	public override bool ReadResponse(BinaryInputStream response)
	{
        result = (ServerApiResult)response.ReadInt();

        stampNoS = new int[response.ReadInt()];

        for (int i = 0; i < stampNoS.Length; ++i)
        {
            stampNoS[i] = response.ReadInt();
        }
		return true;
	}

    // 서버 처리 결과
    public ServerApiResult result;
	
	// 보유 이모티콘 리스트
	public int[] stampNoS;
};
