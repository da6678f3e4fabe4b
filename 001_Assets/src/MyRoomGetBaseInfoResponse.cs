/*
 * Parses the room's base info reply into a read-only MyRoomBaseInfo. The result code is read
 * first. The room fields are read only when it is GAMEAPIRESULT_OK; otherwise Info gets a default
 * instance with zeros and a false flag. Either way Info is set after ReadResponse.
 */
using UnityEngine;

///<summary>
///マイルーム基本情報取得レスポンス
///</summary>
public class MyRoomGetBaseInfoResponsePacket : ResponsePacket
{
	ServerApiResult result;
	MyRoomBaseInfo info;

	public ServerApiResult Result {
		get {
			return result;
		}
	}

	public MyRoomBaseInfo Info {
		get {
			return info;
		}
	}

	/// <summary>
	/// レスポンス読み込み.
	/// </summary>
	/// <param name="response">返ってきた情報</param>
	public override bool ReadResponse( BinaryInputStream response )
	{
		this.result = (ServerApiResult)response.ReadInt();
		if (this.result == ServerApiResult.GAMEAPIRESULT_OK)
		{
			int	myRoomType			= response.ReadInt();
			// The stream gives level before exp, but the constructor takes exp before level; the
			// call below passes them in constructor order.
			int	housingLevel		= response.ReadInt();
			int	housingExp			= response.ReadInt();
			int	maxObjCount			= response.ReadInt();
			bool	friendEnterRoomFlg	= response.ReadBool();
			// Capacity is optional at the end of the stream. If no bytes remain it becomes 0, so a
			// reply that ends after the flag still parses.
			int capacity = response.EndOfStream() ? 0 : response.ReadInt();	// 容量
			this.info = new MyRoomBaseInfo(myRoomType, housingExp, housingLevel, maxObjCount,
				friendEnterRoomFlg, capacity);
		}
		else
		{
			this.info = new MyRoomBaseInfo();
		}

		return true;
	}
}

/// <summary>
/// マイルーム基本情報.
/// </summary>
public class MyRoomBaseInfo
{
	private int myroom_type;
	private int housing_level;
	private int housing_exp;
	private int max_obj_count;
	private	bool friend_enter_room_flg;
	private int capacity;

	public MyRoomBaseInfo()
	{
		this.myroom_type	    = 0;
		this.housing_level	    = 0;
		this.housing_exp	    = 0;
		this.max_obj_count	    = 0;
		this.friend_enter_room_flg	        = false;
		this.capacity = 0;
	}

	public MyRoomBaseInfo(int myroom_type, int housing_exp, int housing_level, int max_obj_count, bool friend_enter_room_flg, int capacity)
	{
		this.myroom_type	    = myroom_type;
		this.housing_level	    = housing_level;
		this.housing_exp	    = housing_exp;
		this.max_obj_count	    = max_obj_count;
		this.friend_enter_room_flg	        = friend_enter_room_flg;
		this.capacity = capacity;
	}

	public int MyRoomType {
		get {
			return myroom_type;
		}
	}

	public int HousingLevel {
		get {
			return housing_level;
		}
	}

	public int HousingExp {
		get {
			return housing_exp;
		}
	}

	public int MaxObjCount {
		get {
			return max_obj_count;
		}
	}

	public bool FriendEnterRoomFlg {
		get {
			return friend_enter_room_flg;
		}
	}

	public int Capacity {
		get {
			return capacity;
		}
	}

	/// <summary>
	/// The summary string lists every field except Capacity.
	/// </summary>
	public string ToStringMembers {
		get {
			return "MyRoomType:" + MyRoomType +
					" HousingLevel:" +  HousingLevel +
					" HousingExp:" +  HousingExp +
					" MaxObjCount:" +  MaxObjCount +
					" FriendEnterRoomFlg:" + FriendEnterRoomFlg;
		}
	}
}
