/*
 * Decodes a result code and, when a leading flag is true, a reward block. The block holds three
 * ints, three item-got flags, three unique ids and three bag flags, plus a campaign bonus if bytes
 * remain.
 */
using UnityEngine;

/// <summary>
/// クエスト完了応答パケットクラス
/// </summary>
public class QuestFinishResponse : ResponsePacket {
	// レスポンス
	
	public ServerApiResult	result;
	public QuestRewardInfo rewardInfo;
	
	//! レスポンスを読み込む
	public override bool ReadResponse( BinaryInputStream response )
	{
		result = (ServerApiResult)response.ReadInt();
		bool reward_exists = response.ReadBool();
		// When the flag is false, rewardInfo keeps its default values.
		if(reward_exists){
			rewardInfo.add_exp = response.ReadInt();
			rewardInfo.add_jexp = response.ReadInt();
			rewardInfo.add_money = response.ReadInt();
			rewardInfo.item1_get = response.ReadBool();
			rewardInfo.item2_get = response.ReadBool();
			rewardInfo.item3_get = response.ReadBool();
			rewardInfo.reward1_unique = response.ReadLongLong();
			rewardInfo.reward2_unique = response.ReadLongLong();
			rewardInfo.reward3_unique = response.ReadLongLong();
			rewardInfo.item1_send_bag = response.ReadBool();
			rewardInfo.item2_send_bag = response.ReadBool();
			rewardInfo.item3_send_bag = response.ReadBool();

			//旧サーバ対応
			if( !response.EndOfStream() )
			{
				rewardInfo.addCampaignReward.exp = response.ReadInt();
				rewardInfo.addCampaignReward.jexp = response.ReadInt();
				rewardInfo.addCampaignReward.money = response.ReadInt();
			}
		}
		
		return true;
	}
}
