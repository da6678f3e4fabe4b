using UnityEngine;

/// <summary>
/// クエスト修錬予約要求パケットクラス
/// </summary>
public class QuestClearReserveRequest : RequestPacket 
{
	private int quest_id;		// クエスト配置id
	
	public QuestClearReserveRequest(int _quest_id)
	{
		quest_id = _quest_id;
	}

	// とっととサーバに通知
	public new PacketType packetType{
	    get { return PacketType.PACKET_TYPE_QUEST_CLEAR_RESERVE; }
	}
	
	//! Quest Clear Reserve BinaryOutputStream へ Requst Body を書き込み
	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(quest_id);
	}	
}
