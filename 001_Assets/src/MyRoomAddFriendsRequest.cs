/*
 * Sends character numbers to register as friends, written as a count and then each number in list
 * order.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
/// フレンド登録リクエスト.
/// </summary>
public class MyRoomAddFriendsRequestPacket : RequestPacket
{
	List<int> friend_character_nos;

	public MyRoomAddFriendsRequestPacket(List<int> friend_character_nos)
	{
		// The list is kept by reference, so changes the caller makes before the body is written
		// are sent.
		this.friend_character_nos	= friend_character_nos;
	}

	public MyRoomAddFriendsRequestPacket( params int[] friend_character_nos )
	{
		// The params overload copies the numbers into a new list; a call with no arguments sends a
		// count of 0.
		this.friend_character_nos	= new List<int>( friend_character_nos );
	}

	/// <summary>
	/// パケットタイプ取得.
	/// </summary>
	public PacketType packetType { get { return PacketType.PACKET_TYPE_MYROOM_ADD_FRIENDS; } }

	/// <summary>
	/// リクエストボディ作成.
	/// </summary>
	/// <param name="request">送る情報</param>
	public void WriteRequestBody( BinaryOutputStream request )
	{
		request.WriteInt( friend_character_nos.Count );
		foreach ( int chara_no in friend_character_nos ) {
			request.WriteInt( chara_no );
		}
	}
}
