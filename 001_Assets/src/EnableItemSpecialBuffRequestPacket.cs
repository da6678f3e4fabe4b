/*
 * Requests the list of items with an active special buff and decodes the reply into a list of item
 * uid and remaining time pairs. The list is filled only when the result is OK.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnableItemSpecialBuffRequestPacket : RequestPacket {
	public EnableItemSpecialBuffRequestPacket() {
	}

	public PacketType packetType { get { return PacketType.PACKET_TYPE_GET_ENABLE_ITEM_SPECIAL_BUFF_INFO; } }

	public void WriteRequestBody(BinaryOutputStream request) {
	}
}

public class EnableItemSpecialBuffResponsePacket : ResponsePacket {
	private ServerApiResult result;
	private List<Info> infoList;

	public EnableItemSpecialBuffResponsePacket() {
	}

	public ServerApiResult Result { get { return result; } }
	public List<Info> InfoList { get { return infoList; } }

	public override bool ReadResponse( BinaryInputStream response ) {
		// A new list is created on each read, so InfoList is empty rather than null when the
		// result is not OK.
		infoList = new List<Info>();

		result = (ServerApiResult)response.ReadInt();
		if( result == ServerApiResult.GAMEAPIRESULT_OK ) {
			// The entry count here is a 32-bit int, and each entry is two 64-bit values.
			int cnt = response.ReadInt();
			for( int i = 0; i < cnt; ++i ) {
				long itemUid = response.ReadLongLong();
				long remainingTime = response.ReadLongLong();
				infoList.Add( new Info(itemUid, remainingTime) );
			}
		}

		return true;
	}

	/// <summary>
	/// An immutable pair whose values are set by the constructor and exposed only through getters.
	/// </summary>
	public struct Info {
		private long itemUid;
		private long remainingTime;
		
		public Info( long itemUid, long remainingTime ) {
			this.itemUid = itemUid;
			this.remainingTime = remainingTime;
		}

		public long ItemUid { get { return itemUid; } }
		public long RemainingTime { get { return remainingTime; } }
	}
}
