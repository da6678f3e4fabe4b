/*
 * Loads technical battle ranking reward rows into a dictionary keyed by id through the
 * DataDicAbstract base. The base is given callbacks to read a key, read an element and take the
 * key from an element. find returns the single element for an id through FindInternal.
 */
using Avabel;



//テクニカルバトルランキング報酬マスタデータ

public class TechnicalBattleRankingRewardData : DataDicAbstract<int, TechnicalBattleRankingRewardElement>
{
	public TechnicalBattleRankingRewardData() : base()
	{
	}

	public override bool Create(byte[] bytes)
	{
		return Create(bytes
					  , ReadKey
					  , ReadElement
					  , KeyGet
		             );
	}

	private int KeyGet(TechnicalBattleRankingRewardElement element)
	{
		return element.id;
	}

	private int ReadKey(BinaryStreamReader reader)
	{
		return reader.ReadInt();
	}

	private TechnicalBattleRankingRewardElement ReadElement(BinaryStreamReader reader)
	{
		var ele = new TechnicalBattleRankingRewardElement();


		ele.id = reader.ReadInt();

		// Every element holds exactly five reward tiers of four ints each, matching the fixed
		// array size set in the element's constructor.
		for(int i = 0; i < 5; i++)
		{
			ele.rewardList[i].minRank = reader.ReadInt();
			ele.rewardList[i].maxRank = reader.ReadInt();
			ele.rewardList[i].itemId = reader.ReadInt();
			ele.rewardList[i].itemCnt = reader.ReadInt();
		}

		return ele;
	}

	/// <summary>
	/// テクニカルバトルランキング報酬IDから要素一つ検索
	/// </summary>
	/// <param name="id"></param>
	/// <returns></returns>
	public TechnicalBattleRankingRewardElement find(int id)
	{
		return FindInternal( id );
	}
}
