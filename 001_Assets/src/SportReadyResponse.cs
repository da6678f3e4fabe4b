/*
 * Reads the waiting-area entry reply as one int cast to ResultType, where 16 is success and 0 is
 * failure.
 */
using UnityEngine;

// 대기소 입장 요청
public class SportReadyResponse : ResponsePacket
{
	public enum ResultType
	{
		False = 0,
		Success = 16,
	}

	public SportReadyResponse.ResultType Result;

	public SportReadyResponse() { }

	public override bool ReadResponse(BinaryInputStream response)
	{
		Result = ( SportReadyResponse.ResultType )response.ReadInt();
		return true;
	}
}
