/*
 * Reads one byte and casts it to Result; a byte outside the three listed values is kept as is,
 * without error.
 */
using UnityEngine;

public class PocketSetResponsePacket : ResponsePacket 
{	
	// レスポンス
	public enum Result
	{
		OK	= 0x10,
		NG	= 0x00,
		NG_NON	= 0x01
	}
	
	public Result inResult = Result.NG;
	
	// レスポンスを読み込む
	public override bool ReadResponse(BinaryInputStream response)
	{
		inResult = (Result)response.ReadByte();
		return true;
	}
}
