/*
 * Builds the request that removes friends by character number. Either constructor fills one list,
 * and WriteRequestBody writes the list's count as an int, then each number as an int in list
 * order.
 */
using System;
using System.Collections.Generic; 


/// <summary>
/// マイルーム：友人リスト外 リクエスト.
/// </summary>
public class MyRoomRemoveFriendsRequestPacket : RequestPacket
{	
	List<int> friend_character_nos;
	
	/// <summary>
	/// コンストラクタ
	/// </summary>
		
	public MyRoomRemoveFriendsRequestPacket(List<int> friend_character_nos)
		: base()
	{
		// Stores the caller's list itself, not a copy, so changes made to it before the body is
		// written show up in the request.
		this.friend_character_nos = friend_character_nos;
	}
		
		
	public MyRoomRemoveFriendsRequestPacket(params int[] friend_character_nos)
		: base()
	{
		this.friend_character_nos = new List<int>(friend_character_nos);
	}
	
	/// <summary>
	/// パケットタイプ取得
	/// </summary>
	public PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_MYROOM_REMOVE_FRIENDS; }
	}
	
	/// <summary>
	/// リクエストボディ書き込み
	/// </summary>
	/// <param name="request">リクエストのバイナリ出力</param>
	public void WriteRequestBody(BinaryOutputStream request)
	{
		//取得保存数
		request.WriteInt(friend_character_nos.Count);
		
		foreach(var nos in friend_character_nos)
		{
			//友人のキャラクターNo
			request.WriteInt(nos);
		}		
	}
}
