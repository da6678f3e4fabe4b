/*
 * Reads the answer reply as one int cast to ResultType; 16 is success, and InvalidCondition
 * follows implicitly as 17.
 */
using UnityEngine;

// 참가신청 응답
public class SportSetWillResponse : ResponsePacket
{
	public enum ResultType
	{
		False = 0,
		Success = 16,
		InvalidCondition,
	}

	public SportSetWillResponse.ResultType Result;

	public SportSetWillResponse() { }

	public override bool ReadResponse(BinaryInputStream response)
	{
		Result = ( SportSetWillResponse.ResultType )response.ReadInt();
		return true;
	}
}
