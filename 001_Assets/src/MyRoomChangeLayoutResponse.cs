/*
 * Turns the reply's lone integer into a ServerApiResult that callers query through the Result
 * property.
 */
using UnityEngine;


/// <summary>
/// マイルーム家具配置変更応答.
/// </summary>
public class MyRoomChangeLayoutResponsePacket : ResponsePacket
{
	ServerApiResult result;

	/// <summary>
	/// Holds the enum's zero value until ReadResponse runs.
	/// </summary>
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
		return true;
	}
}
