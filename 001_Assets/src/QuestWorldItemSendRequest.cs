/*
 * Sends a quest id and the entry count as an int, then for each entry its unique id, item count
 * and garage flag.
 */
using UnityEngine;

/// <summary>
/// ワールド収集アイテム提出要求パケットクラス
/// </summary>
public class QuestWorldItemSendRequest : RequestPacket 
{
	private int quest_id;		
	private QuestUtilInfo.WorldItemSendInfo[] sendInfo;
	
	public QuestWorldItemSendRequest( int _quest_id, QuestUtilInfo.WorldItemSendInfo[] _sendInfo )
	{
		quest_id = _quest_id;
		sendInfo = _sendInfo;
	}

	// とっととサーバに通知
	public new PacketType packetType{
	    get { return PacketType.PACKET_TYPE_QUEST_WORLD_ITEM_SEND; }
	}
	
	//! Quest WorldItemSend BinaryOutputStream へ Requst Body を書き込み
	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(quest_id);
		request.WriteInt(sendInfo.Length);
		// The count written above comes from the same Length used here, so the header always
		// matches the number of entries sent.
		for( int i=0; i<sendInfo.Length; i++ )
		{
			request.WriteLongLong(sendInfo[i].uniqueID);
			request.WriteInt(sendInfo[i].itemCount);
			request.WriteBool(sendInfo[i].isGarage);
		}
	}	
}
