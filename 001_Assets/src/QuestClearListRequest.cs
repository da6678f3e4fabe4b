using UnityEngine;

/// <summary>
/// クエスト修錬リスト要求パケットクラス
/// </summary>
public class QuestClearListRequest : RequestPacket 
{
	// とっととサーバに通知
	public new PacketType packetType{
	    get { return PacketType.PACKET_TYPE_QUEST_CLEAR_LIST; }
	}
	
	//! Quest Clear List BinaryOutputStream へ Requst Body を書き込み
	public void WriteRequestBody(BinaryOutputStream request)
	{
	}	
}
