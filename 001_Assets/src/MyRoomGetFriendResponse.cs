/*
 * Parses the friend list reply, which has the same layout as the open-rooms reply: a result code,
 * a count, then seven fields per friend read into MyRoomFriendInfo.
 */
using UnityEngine;

/// <summary>
/// フレンド取得応答.
/// </summary>
public class MyRoomGetFriendResponsePacket : ResponsePacket
{
	ServerApiResult result;
	MyRoomFriendInfo[] infos;

	public ServerApiResult Result {
		get {
			return result;
		}
	}

	public MyRoomFriendInfo[] Infos {
		get {
			return infos;
		}
	}

	/// <summary>
	/// レスポンス読み込み.
	/// </summary>
	/// <param name="response">返ってきた情報</param>
	public override bool ReadResponse( BinaryInputStream response )
	{
		this.result = (ServerApiResult)response.ReadInt();

		int length = response.ReadInt();
		// The count is read even when the result is not OK; a count of 0 gives an empty array.
		infos = new MyRoomFriendInfo[length];

		for(int i = 0; i < length; i++) {
			int	characterNo		= response.ReadInt();
			string	name            = response.ReadStdString(false);
			int	level		    = response.ReadInt();
			int	job_no		    = response.ReadInt();
			bool	enable	        = response.ReadBool();
			bool	login_flg       = response.ReadBool();
			int login_channel    = response.ReadInt();

			infos[i] = new MyRoomFriendInfo( characterNo, name, level, job_no, enable, login_flg, login_channel );
		}

		return true;
	}
}
