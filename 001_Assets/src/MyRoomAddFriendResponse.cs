/*
 * Reads one integer status code from the reply and exposes it, cast to ServerApiResult, through
 * the read-only Result property.
 */
using UnityEngine;


/// <summary>
/// フレンド登録応答.
/// </summary>
public class MyRoomAddFriendResponsePacket : ResponsePacket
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
		// True here means parsed, not that the server succeeded.
		return true;
	}
}
