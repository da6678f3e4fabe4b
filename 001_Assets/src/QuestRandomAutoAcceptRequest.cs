using UnityEngine;
using System;

/// <summary>
/// ランダムクエスト自動受注要求パケットクラス
/// </summary>
public class QuestRandomAutoAcceptRequest : RequestPacket
{
	private int trigger_quest_id;		// クエスト配置id
	private bool cache_update;			// キャッシュ更新フラグ
	
	public QuestRandomAutoAcceptRequest( int trigger_quest_id, bool cache_update )
	{
		this.trigger_quest_id = trigger_quest_id;
		this.cache_update = cache_update;
	}

	// とっととサーバに通知
	public new PacketType packetType{
	    get { return PacketType.PACKET_TYPE_QUEST_RANDOM_AUTO_ACCEPT; }
	}
	
	//! Quest Random Auto Accept BinaryOutputStream へ Requst Body を書き込み
	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(trigger_quest_id);
		request.WriteBool(cache_update);
	}	
}
