/*
 * Stores the single int from the reply as a ServerApiResult, readable through Result.
 */
using UnityEngine;

/// <summary>
/// マイルームタイプ変更レスポンス.
/// </summary>
public class MyRoomChangeTypeResponsePacket : ResponsePacket
{
	ServerApiResult result;

	public ServerApiResult Result {
		get {
			return result;
		}
	}

	/// <summary>
	/// レスポンス読み込み.
	/// </summary>
	/// <param name="response">返ってきた情報</param>
	public override bool ReadResponse( BinaryInputStream response )
	{
		result = (ServerApiResult)response.ReadInt();
		// Returned whatever the code, so callers must check Result themselves.
		return true;
	}
}
