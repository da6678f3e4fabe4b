using System;

//----------------------------
//
// AchievementElement : 実績
//
//----------------------------
public class AchievementElement
{
	public const int VALUE_MAX = 2;          // 達成条件値の数
	public const int REWARD_ITEM_MAX = 3;    // 報酬アイテムの数

	/// <summary>
	/// 報酬アイテム
	/// </summary>
	public class RewardItemInfo
	{
		public int item_no;                  // アイテムNO
		public int item_num;                 // 個数
	}

	public int achive_no;                    // 実績NO
	public string categoryName;              // 分類名
	public string name;                      // 実績名
	public string description;               // 説明文
	public byte kind;                        // 種類 (AchieveType)
	public string[] value;                   // 達成条件値
	public byte hide;                        // 0:表示 1:達成まで非表示 2:非表示
	public int reward_exp;                   // 報酬経験値
	public int reward_jexp;                  // 報酬生活経験値
	public int reward_money;                 // 報酬金額
	public int kp;                           // 報酬ポイント
	public int reward_gacha_ticket;          // 報酬ガチャチケット
	public int reward_shop_coin;             // 報酬ショップコイン
	public RewardItemInfo[] rewardItems;     // 報酬アイテム
	public QuestRewardOthersInfo rewardOthers; // 報酬その他 (種別, ID)
	public string buff;                      // 実績バフ
	public string permitLangCSV;             // 表示を許可する言語(csv)
	public DateTime startDate;               // 表示開始日時
	public DateTime endDate;                 // 表示終了日時

	public AchievementElement()
	{
		categoryName = string.Empty;
		name = string.Empty;
		description = string.Empty;
		value = new string[VALUE_MAX];
		rewardItems = new RewardItemInfo[REWARD_ITEM_MAX];
		rewardOthers = new QuestRewardOthersInfo();
		buff = string.Empty;
		permitLangCSV = string.Empty;
		startDate = DateTime.MinValue;
		endDate = DateTime.MaxValue;
	}

	public bool isPermitLocale
	{
		get { return CommonUtilBase.CheckPermitLocale(permitLangCSV); }
	}

	/// <summary>
	/// 表示期間内か
	/// </summary>
	public bool isDuringPeriod(DateTime time)
	{
		return startDate <= time && time <= endDate;
	}
}
