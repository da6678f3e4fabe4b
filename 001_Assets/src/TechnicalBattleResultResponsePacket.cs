/*
 * Reads a battle result whose tail is optional: after the int result code, each later block is
 * read only when the stream still has bytes left.
 */
using UnityEngine;

public class TechnicalBattleResultResponsePacket : ResponsePacket
{
    public TechnicalBattleResultResponsePacket() {}

	public override bool ReadResponse(BinaryInputStream response)
	{
        result = (ServerApiResult)response.ReadInt();
		
		if( false == response.EndOfStream() )
		{
			info.kill_count = response.ReadInt();
			info.past_time_ms = response.ReadLongLong();
			info.best_score = response.ReadInt();

			// When the stream ends after the best score, the reward fields keep their default
			// values.
			if( false == response.EndOfStream() )
			{
				info.reward_exp = response.ReadInt();
				info.reward_jexp = response.ReadInt();
				info.reward_money = response.ReadInt();
				info.reward_itemS = new TechnicalBattleResult.RewardItem[response.ReadShortAsInt()];
				for( int i = 0; i < info.reward_itemS.Length; ++i )
				{
					info.reward_itemS[i].id = response.ReadInt();
					info.reward_itemS[i].cnt = response.ReadInt();
				}
			}

			// This check follows the reward block, so the campaign bonus is read only when the
			// rewards were read and more data remains.
			if( false == response.EndOfStream() )
			{
				info.addCampaignReward.exp = response.ReadInt();
				info.addCampaignReward.jexp = response.ReadInt();
				info.addCampaignReward.money = response.ReadInt();
			}
		}

		return true;
	}

	public ServerApiResult result;
	public TechnicalBattleResult info;
}
