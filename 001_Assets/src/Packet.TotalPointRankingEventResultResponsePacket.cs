/// <summary>
/// Reads a ranking-event result: an int result and then, only if bytes remain, a float damage rate,
/// three point ints and a reward flag into info. When the flag is set, it also reads a short count
/// of reward items, each with id, count and three delivery bools, followed by shop coin and reward
/// ID. If the stream ends after the result, info keeps its defaults and pointRewardItemS stays
/// unallocated.
/// </summary>
public class TotalPointRankingEventResultResponsePacket : ResponsePacket
{
	public TotalPointRankingEventResultResponsePacket()
	{
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
		this.result = (ServerApiResult)response.ReadInt();
		if (!response.EndOfStream())
		{
			this.info.damageRate = response.ReadFloat();
			this.info.rankingPoint = response.ReadInt();
			this.info.addRankingPoint = response.ReadInt();
			this.info.totalRankingPoint = response.ReadInt();
			this.info.isPointRewardGet = response.ReadBool();
			if (this.info.isPointRewardGet)
			{
				this.info.pointRewardItemS = new TotalPointRankingEventResult.PointRewardItem[response.ReadShortAsInt()];
				for (int i = 0; i < this.info.pointRewardItemS.Length; i++)
				{
					this.info.pointRewardItemS[i].id = response.ReadInt();
					this.info.pointRewardItemS[i].cnt = response.ReadInt();
					this.info.pointRewardItemS[i].sendBag = response.ReadBool();
					this.info.pointRewardItemS[i].sendGarage = response.ReadBool();
					this.info.pointRewardItemS[i].sendMail = response.ReadBool();
				}
				this.info.pointRewardShopCoin = response.ReadInt();
				this.info.pointRewardID = response.ReadInt();
			}
		}
		return true;
	}

	public ServerApiResult result;

	public TotalPointRankingEventResult info;
}
