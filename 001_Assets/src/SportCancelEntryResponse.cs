/*
 * Reads the cancel reply as one int cast to ResultType; 16 means success, 0 failure, and any other
 * value stays an unnamed enum value.
 */
using UnityEngine;

// 본선 신청 취소
public class SportCancelEntryResponse : ResponsePacket
{
	public enum ResultType
	{
		False = 0,
		Success = 16,
	}

	public SportCancelEntryResponse.ResultType Result;

	public SportCancelEntryResponse() { }

	public override bool ReadResponse(BinaryInputStream response)
	{
		Result = ( SportCancelEntryResponse.ResultType )response.ReadInt();
		return true;
	}
}
