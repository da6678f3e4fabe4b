/*
 * Sends a quest id, the selected reward item ids, a flag and a campaign id, in that order.
 */
using UnityEngine;

/// <summary>
/// クエスト完了要求パケットクラス
/// </summary>
public class QuestFinishRequest : RequestPacket 
{
	private int quest_id;		
	private long[] finishItemSelect;	// ユーザーが選択したクエスト完了時の報酬アイテムの選択肢
	private bool useOpenItem;
	private int campaign_id;
	
	public QuestFinishRequest(int _quest_id, long[] _finishItemSelect , bool _useOpenItem, int _campaignId)
	{
		quest_id = _quest_id;
		finishItemSelect = _finishItemSelect;
		useOpenItem = _useOpenItem;
		campaign_id = _campaignId;
	}
	
	// とっととサーバに通知
	public new PacketType packetType{
	    get { return PacketType.PACKET_TYPE_QUEST_FINISH; }
	}
	
	//! Quest Finish BinaryOutputStream へ Requst Body を書き込み
	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(quest_id);
		// No count precedes the ids, so the array length alone decides how many 64-bit values sit
		// between the quest id and the flag; a null array throws here.
		foreach( long uniqueId in finishItemSelect )
		{
			request.WriteLongLong( uniqueId );
		}
		request.WriteBool(useOpenItem);
		request.WriteInt(campaign_id);
	}	
}
