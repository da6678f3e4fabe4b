using UnityEngine;


/// <summary>
/// クエスト受注リスト要求パケットクラス
/// </summary>
public class QuestAcceptListRequest : RequestPacket {

	// とっととサーバに通知
	public new PacketType packetType{
	    get { return PacketType.PACKET_TYPE_QUEST_ACCEPT_LIST; }
	}
	
	//! Quest Accept List BinaryOutputStream へ Requst Body を書き込み
	public void WriteRequestBody(BinaryOutputStream request)
	{
	}	
}
