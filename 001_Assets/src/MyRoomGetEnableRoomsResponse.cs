/*
 * Parses the list of friends whose rooms are open. After the result code come a count and, for
 * each friend, the character number, name, level, job number, enabled flag, login flag and login
 * channel, which become MyRoomFriendInfo entries. The friend list reply fills the same type, and
 * GetFriendInfo converts an entry to a FriendInfo.
 */
using UnityEngine;

/// <summary>
/// 開放したマイルームのあるフレンド取得応答.
/// </summary>
public class MyRoomGetEnableRoomsResponsePacket : ResponsePacket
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

		// The count is read even when the result is not OK, and 0 gives an empty array.
		int length = response.ReadInt();
		infos = new MyRoomFriendInfo[length];

		for(int i = 0; i < length; i++) {
			int	characterNo		= response.ReadInt();
			// Every entry's fields must be read in this exact order, because the stream has no
			// field markers.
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

/// <summary>
/// マイルームフレンド情報.
/// </summary>
public class MyRoomFriendInfo
{
	private int characterNo;
	private string name;
	private int level;
	private int job_no;
	private bool enable;
	private bool login_flg;
	private int login_channel;

	public MyRoomFriendInfo( int characterNo, string name, int level, int job_no, bool enable, bool login_flg, int login_channel )
	{
		this.characterNo	= characterNo;
		this.name			= name;
		this.level			= level;
		this.job_no			= job_no;
		this.enable			= enable;
		this.login_flg		= login_flg;
		this.login_channel	= login_channel;
	}

	public int CharacterNo {
		get {
			return characterNo;
		}
	}

	public string Name {
		get {
			return name;
		}
	}

	public int Level {
		get {
			return level;
		}
	}

	public int JobNo {
		get {
			return job_no;
		}
	}

	public bool Enable {
		get {
			return enable;
		}
	}

	public bool LoginFlg {
		get {
			return login_flg;
		}
	}

	public int LoginChannel {
		get {
			return login_channel;
		}
	}

	/// <summary>
	/// Copies six of the seven values; Enable is not copied into the FriendInfo.
	/// </summary>
	public FriendInfo GetFriendInfo( )
	{
		FriendInfo info = new FriendInfo();
		info.inCharaNo		= characterNo;
		info.inCharaName	= name;
		// Level is narrowed to short and the job number to byte. In the default unchecked context,
		// values out of range wrap: a job number of 300 becomes 44.
		info.inLevel		= (short)level;
		info.inJobNo		= (byte)job_no;
		info.inLogined		= login_flg;
		info.login_channel	= login_channel;

		return info;
	}

	public string ToStringMembers {
		get {
			return "CharacterNo:" + CharacterNo +
					" Name:" +  Name +
					" Level:" +  Level +
					" JobNo:" +  JobNo +
					" Enable:" +  Enable +
					" LoginFlg:" + LoginFlg +
					" LoginChannel:" + LoginChannel;
		}
	}
}
