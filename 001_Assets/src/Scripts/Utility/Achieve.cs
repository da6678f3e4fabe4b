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
