/*
 * Nests plain value structs that carry event results and live scores, with no methods or shared
 * state of their own. Per-player entries hold rank and kill count; the guild battle score holds
 * the leading guild plus an array of per-guild entries; team entries key a name, Color32 colour
 * and score by GameConstants.TeamType.
 */
using UnityEngine;

public static class EventPacketDefine
{
    public struct Event201509ResultInfo
    {
        public int rank;
        public int kill_cnt;
        public string name;
        public int level;
    }

    public struct Event201509ScoreInfo
    {
        public int rank;
        public int kill_cnt;
        public int rest_player_num;
        public int now_phase;
        public bool is_final_phase;
        public bool is_invincible;
    }

    public struct AsfGuildBattleGuildInfo
    {
        public int guildNo;
        public string guildName;
        public int coreKillCount;
    }

    public struct AsfGuildBattleScoreInfo
    {
        public int rank;
        public int leaderGuildNo;
        public string leaderGuildName;
        public int totalCoreKillCount;
        /// <summary>
        /// An array reference, so it is null until assigned, and every copy of the enclosing struct
        /// shares the same array.
        /// </summary>
        public AsfGuildBattleGuildInfo[] guildData;
    }

    public struct NicoTeamDetailInfo
    {
        /// <summary> 所属陣営. </summary>
        public GameConstants.TeamType TeamType;
        /// <summary> チーム名称. </summary>
        public string Name;
        /// <summary> チームの色. </summary>
        public Color32 Color;
        /// <summary> 累計スコア. </summary>
        public int Score;
        /// <summary> アイコンサムネイルへのUrLパス </summary>
        public string ViewIconPath;
        public string PlayerIconPath;
    }

    public struct NicoTeamScoreInfo
    {
        /// <summary> 所属陣営. </summary>
        public GameConstants.TeamType TeamType;
        /// <summary> スコア. </summary>
        public int Score;
    }
}
