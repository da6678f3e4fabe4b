/*
 * Decodes user raid definitions from a binary stream through the DataDicAbstract base, keyed by
 * raid_id. Each definition becomes a UserRaidElement with nested reward objects. ReadElement
 * consumes every value of a record in a fixed order, storing some and discarding others, so the
 * read sequence must match the data layout exactly. The reward classes default to zero and format
 * themselves for ToString, which the element's own ToString combines into a multi-line dump.
 * Outside Japanese, the raid name may be replaced from a localized entry.
 */
using System.Text; // StringBuilder
using System.Collections.Generic; // List<T>

using UnityEngine;

public class UserRaidData : Avabel.DataDicAbstract<int, UserRaidElement>
{
	public override bool Create (byte [] bytes)
	{
        return Create(bytes, ReadKey, ReadElement, KeyGet);
    }
    private int KeyGet( UserRaidElement element )
    {
        return element.raid_id;
    }
    private int ReadKey( Avabel.BinaryStreamReader reader )
    {
        return reader.ReadInt();
    }
    private UserRaidElement ReadElement( Avabel.BinaryStreamReader reader )
    {
		UserRaidElement element = new UserRaidElement ();
		
		element.raid_id			= reader.ReadInt     ();
		element.raid_name		= reader.ReadShortString ();
		element.field_no		= reader.ReadInt     ();
		element.limit_time		= reader.ReadInt     ();
		element.reward_time		= reader.ReadInt     ();
		element.mob_no			= reader.ReadInt     ();
		
		// Each Vector3 takes three floats read in x, y, z order, because C# evaluates constructor
		// arguments left to right.
		element.portal_pos		= new Vector3(reader.ReadFloat()  ,
											  reader.ReadFloat()  ,
											  reader.ReadFloat() );
		element.reward_pos		= new Vector3(reader.ReadFloat()  ,
											  reader.ReadFloat()  ,
											  reader.ReadFloat() );
		
		element.total_reward.exp	= reader.ReadInt ();
		element.total_reward.jexp	= reader.ReadInt ();
		element.total_reward.money	= reader.ReadInt ();
		
		element.ranking_reward1.min_rank= reader.ReadInt ();
		element.ranking_reward1.max_rank= reader.ReadInt ();
		element.ranking_reward1.itemID	= reader.ReadInt ();
		element.ranking_reward1.num		= reader.ReadInt ();
		
		element.ranking_reward2.min_rank= reader.ReadInt ();
		element.ranking_reward2.max_rank= reader.ReadInt ();
		element.ranking_reward2.itemID	= reader.ReadInt ();
		element.ranking_reward2.num		= reader.ReadInt ();
		
		element.ranking_reward3.min_rank= reader.ReadInt ();
		element.ranking_reward3.max_rank= reader.ReadInt ();
		element.ranking_reward3.itemID	= reader.ReadInt ();
		element.ranking_reward3.num		= reader.ReadInt ();
		
		// The fourth ranking reward reads only item and count, so its min_rank and max_rank keep
		// their zero defaults.
		element.ranking_reward4.itemID	= reader.ReadInt ();
		element.ranking_reward4.num		= reader.ReadInt ();
		
		element.reward_rot = reader.ReadFloat();
		// These ten ints after reward_rot are read and discarded so that portal_effect is read
		// from the right position.
		reader.ReadInt();
		reader.ReadInt();
		reader.ReadInt();
		reader.ReadInt();
		reader.ReadInt();
		reader.ReadInt();
		reader.ReadInt();
		reader.ReadInt();
		reader.ReadInt();
		reader.ReadInt();
		
		element.portal_effect = reader.ReadShortString();
		
		element.mob_no2		= reader.ReadInt ();
		element.mob_no3		= reader.ReadInt ();
		
		// Another run of discarded values (twelve ints, a float, an int, a float and five ints)
		// keeps use_chr_reward aligned with the stream.
		reader.ReadInt();
		reader.ReadInt();
		reader.ReadInt();
		reader.ReadInt();
		reader.ReadInt();
		reader.ReadInt();
		reader.ReadInt();
		reader.ReadInt();
		reader.ReadInt();
		reader.ReadInt();
		reader.ReadInt();
		reader.ReadInt();
		reader.ReadFloat();
		reader.ReadInt();
		reader.ReadFloat();
		reader.ReadInt();
		reader.ReadInt();
		reader.ReadInt();
		reader.ReadInt();
		reader.ReadInt();

		element.use_chr_reward.exp	= reader.ReadInt ();
		element.use_chr_reward.jexp	= reader.ReadInt ();
		element.use_chr_reward.money	= reader.ReadInt ();
		element.use_chr_reward.itemID	= reader.ReadInt ();
		element.use_chr_reward.num	= reader.ReadInt ();

		if (StringTable.languageType != LanguageType.Japanese) {
			string data;
			
			// The key uses the plain raid id: for raid_id 12 it is "UserRaids12_1"; if that key is
			// absent, the streamed name stays.
			if (StringTable.XlsDataDictionary.TryGetValue("UserRaids" + element.raid_id + "_1", out data)) {
				element.raid_name = data;
			}
		}
		return element;
	}
	
	public UserRaidElement find (int _raid_id) // const
	{
        // Looks up by the same key that KeyGet extracts, raid_id.
        return FindInternal(_raid_id);
    }
}

public class UserRaidTotalRewardInfo
{
	public int exp;
	public int jexp;
	public int money;
	
	public UserRaidTotalRewardInfo()
	{
		exp=0;jexp=0;money=0;
	}
	
	public override string ToString()
	{
		// For exp 100, jexp 50 and money 10 this gives "100:50:10".
		return string.Format ("{0}:{1}:{2}", exp, jexp, money);
	}
}

public class UserRaidRankingRewardInfo
{
	public int min_rank;
	public int max_rank;
	public int itemID;
	public int num;

	public UserRaidRankingRewardInfo()
	{
		min_rank=0;max_rank=0;itemID=0;num=0;
	}
	
	public override string ToString()
	{
		// For ranks 1 to 3 with item 5001 times 2 this gives "1-3:5001x2".
		return string.Format ("{0}-{1}:{2}x{3}", min_rank, max_rank, itemID, num);
	}
}

public class UserRaidUseCharaRewardInfo
{
	public int exp;
	public int jexp;
	public int money;
	public int itemID;
	public int num;

	public UserRaidUseCharaRewardInfo()
	{
		exp=0;jexp=0;money=0;itemID=0;num=0;
	}
	
	public override string ToString()
	{
		// Item and count are joined by an asterisk, so the zero defaults give "0:0:0:0*0".
		return string.Format ("{0}:{1}:{2}:{3}*{4}", exp, jexp, money, itemID, num);
	}
}

public class UserRaidElement
{
	public int raid_id;	// レイドバトルID
	public string raid_name; //ユーザー生成レイド名
	public int field_no;	// フィールドNo
	
	public int limit_time;	// 制限時間

	public int reward_time;	// 報酬発生時間
	
	public int mob_no;	//	ボスモブNo
	public int mob_no2;	//	ボスモブNo
	public int mob_no3;	//	ボスモブNo

	public Vector3 portal_pos;	//	ぽた位置
	
	public Vector3 reward_pos;	// 報酬発生位置
	public float reward_rot;	// 報酬発生方向
	
	public UserRaidTotalRewardInfo	total_reward;		// 合計報酬
	public UserRaidRankingRewardInfo ranking_reward1;	// 順位報酬1
	public UserRaidRankingRewardInfo ranking_reward2;	// 順位報酬2
	public UserRaidRankingRewardInfo ranking_reward3;	// 順位報酬3
	public UserRaidRankingRewardInfo ranking_reward4;	// 順位報酬4

	public string portal_effect; //エリア出現ポータルエフェクト名
	public UserRaidUseCharaRewardInfo use_chr_reward;	// ユーザーマイソロクリア報酬
	
	/// <summary>
	/// Every nested reward object is created here, so ReadElement can assign their fields directly.
	/// </summary>
	public UserRaidElement()
	{
		raid_id=0;field_no=0;limit_time=0;reward_time=0;mob_no=0;mob_no2=0;mob_no3=0;
		portal_pos = new Vector3 (0.0f, 0.0f, 0.0f);
		reward_pos = new Vector3 (0.0f, 0.0f, 0.0f);
		reward_rot=0.0f;
		
		total_reward = new UserRaidTotalRewardInfo();
		ranking_reward1 = new UserRaidRankingRewardInfo();
		ranking_reward2 = new UserRaidRankingRewardInfo();
		ranking_reward3 = new UserRaidRankingRewardInfo();
		ranking_reward4 = new UserRaidRankingRewardInfo();

		portal_effect = string.Empty;
		use_chr_reward = new UserRaidUseCharaRewardInfo ();
	}
	
	public override string ToString()
	{
		// Placeholders are numbered by argument position, not by where they appear: reward_rot is
		// {12}, portal_effect {13}, mob_no2 {14}, mob_no3 {15} and use_chr_reward {16}. Adding a
		// field therefore means appending an argument with the next index; raid_name is not
		// printed.
		return string.Format ("id:{0} field_no:{1} limit_time:{2} reward_time:{3} mob_no:{4} mob_no:{14} mob_no:{15}\nportal_pos:{5} reward_pos:{6} reward_rot:{12} total_reward:[{7}]\nranking_reward1:[{8}] ranking_reward2:[{9}]\nranking_reward3:[{10}] ranking_reward4:[{11}]\nportal_effect:{13}\nuse_chr_reward:[{16}]\n",
							  raid_id, field_no, limit_time, reward_time, mob_no, portal_pos, reward_pos, total_reward.ToString(),
							  ranking_reward1.ToString(), ranking_reward2.ToString(), ranking_reward3.ToString(), ranking_reward4.ToString(), reward_rot, portal_effect, mob_no2, mob_no3, use_chr_reward.ToString());
	}
}
