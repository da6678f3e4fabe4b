public enum AchieveType : short
{
    OverallSubjugate = 1,	/// <summary> 累计讨伐：引数1=讨伐对象 </summary>
    SpecificSubjugate = 2,	/// <summary> 特定讨伐：引数1=地图NO、引数2=讨伐对象 </summary>
    MapArrival = 3,	/// <summary>  地图到达：引数1=地图NO </summary>
    NpcTalk = 5,	/// <summary>  NPC対話：引数1=NPC(会话).NPC_NO </summary>
    ItemBuy = 6,	/// <summary>  道具购入：引数1=道具NO, 引数2=一度购入的个数合计 </summary>
    LevelArrival = 7,	/// <summary>  LV達成：引数1=达成对象的LV </summary>
    ItemUse = 8,	/// <summary>  道具使用：引数1=道具NO </summary>
    Money = 9,	/// <summary>  输送：引数1=持有Gold </summary>
    PvpSubjugate = 10,	/// <summary>  PVP击退：引数1=0、引数2=击退的周回数(PVP使用到) </summary>
    PvpDead = 11,	/// <summary>  PVP死亡：引数1=0、引数2=死亡数 </summary>
    PvpWin = 12,	/// <summary>  PVP胜利：引数1=0 </summary>
    PvpLose = 13,	/// <summary>  PVP败北：引数1=0 </summary>
    OverallDead = 14,	/// <summary>  累计死亡：引数1=0、引数2=死亡数 </summary>
    EmotionPlay = 15,	/// <summary>  扩展按钮：引数1=扩展按钮的ID </summary>
    RoginTime = 16,	/// <summary>  游戏时间：引数1=游戏时间(单位：秒) </summary>
    FriendCount = 17,	/// <summary>  友情数：引数1=0,引数2=友情数(没有的场合->-1) </summary>
    MultipleTypesAchieve = 18,  /// <summary>  复合炼成：引数1=未使用(=0)、引数2=炼成的复合回数 </summary>
    GuildMemberCount = 19,	/// <summary>  人脉数：引数1=0,引数2=人脉数(没有的场合->-1) </summary>
    OverallAchive = 20, /// <summary>  累计炼成回数：引数1=0、引数2=炼成回数 </summary>
    PartyMemberCount = 21,/// <summary>  队伍：引数1=0,引数2=队伍人数(1~3)  </summary>
    CollectBook = 28,/// <summary>  收集图鉴：引数1=图鉴收集需要的道具 </summary>
    SubjugatePoint = 48,				//领域讨伐：引数1=调律点, 引数2=阵营
    SubjugateJoin = 61,					//领域讨伐参加：引数1=调律点, 引数2=阵营
    GmKill = 62,						//Gm杀怪：引数1=对象
    MAX_CHARA_LV = 63,					//最大キャラクターレベル：引数1=レベル
    MAX_JOB_LV = 64,					//最大ジョブレベル：引数2=レベル
    FIND_CORREC_JOB = 65,				//転職コレクションの発見
    FIND_CORREC_SKILL = 66,				//スキルコレクションの発見
    TOTAL_DAMAGE = 67,					//与ダメージの累計：引数1=ダメージ
    TOTAL_DEFFENCE = 68,				//被ダメージの累計：引数2=ダメージ
    TOTAL_RECOVERY = 69,				//回復量の累計：引数2=回復量
    NAP_TIMES = 70,						//寝た回数：引数1=回数
    TOTAL_LOGIN_DAYS = 71,				//ログイン累計日数：引数1=日数
    TOTAL_OF_DEFEATED_ENEMIES_MULTI = 72,	//複数の敵の討伐数：引数2=討伐数
    COMBO_COUNT_LIMIT = 73,				//コンボ数：引数2=コンボ数
    VISIT_AREXIRU = 74,					//アレクシール街へ到達
    CANGA_CHALLENGE = 75,				//キャンガルーへの挑戦
    VISIT_GATHERING = 76,				//ギャザリングアイランドへ到達
    VISIT_MIDLERAS = 77,				//ミドラーシュレイクスへ到達
    HERO_BEAT = 78,						//撃破数：引数1=撃破数
    FIRST_GET_ITEM = 79,				//初獲得アイテム：引数2=個数
    LATEST_MAP = 80,					//引き継ぎIDでの発見
}

public struct AchieveStatus
{
    public int achive_no;
    public long value_a;
    public long value_b;
}
public struct AchieveClearInfo
{
    public int achive_no;
    public bool gained;
}

public enum AchieveEvent
{
    NPC_TALK = 3,
}
