/*
 * Wraps many server requests as static methods that each return a Coroutine. The requests cover
 * rankings, room creation and listing for several dungeon and quest modes, technical-battle
 * rankings, blacklist, achievements, tower transport, login counters and map radar. Most methods
 * build a request object and hand it, with a lambda, to one of NetManager.inst's ExchangePacket
 * variants; the lambda then unpacks one or more fields of the typed response into the caller's dst
 * delegate. Each call is its own round trip, so a caller that needs several arrays from one
 * response type issues several requests. GetPrelifeBonusStart and SetObjRecieveRadius go through
 * GameCommandApi instead, and the only shared state touched is on PlayerController.inst.
 */
using System;
using UnityEngine;


/// <summary>
/// 通信絡みの共通処理群
/// </summary>
public partial class CommonApi : CommonUtil
{
    /// <summary>
    /// Requests the total ranking for the given course and touNo, and passes the response's infoS
    /// array to dst unchanged; this overload builds the request without a featureNo.
    /// </summary>
    public static Coroutine PvpGetTotalRankingStart(Action<PvpTotalRanking[]> dst, PvpTotalRankingCorse corse, int touNo)
    {
        return NetManager.inst.ExchangePacket<PvpTotalRankingResponsePacket>((PvpTotalRankingResponsePacket obj) =>
        {
            dst.Invoke(obj.infoS);
        }, new PvpTotalRankingRequest(corse, touNo));
    }

    /// <summary>
    /// Same exchange as the overload above, but featureNo is also forwarded into
    /// PvpTotalRankingRequest.
    /// </summary>
    public static Coroutine PvpGetTotalRankingStart(Action<PvpTotalRanking[]> dst, PvpTotalRankingCorse corse, int touNo, int featureNo)
    {
        return NetManager.inst.ExchangePacket<PvpTotalRankingResponsePacket>((PvpTotalRankingResponsePacket obj) =>
        {
            dst.Invoke(obj.infoS);
        }, new PvpTotalRankingRequest(corse, touNo, featureNo));
    }

    /// <summary>
    /// Identical to the featureNo overload of PvpGetTotalRankingStart except for the trailing true
    /// given to the request; the response type and the infoS field handed to dst are the same.
    /// </summary>
    public static Coroutine PvpGetLastWeekTotalRankingStart(Action<PvpTotalRanking[]> dst, PvpTotalRankingCorse corse, int touNo, int featureNo)
    {
        return NetManager.inst.ExchangePacket<PvpTotalRankingResponsePacket>((p) =>
        {
            dst(p.infoS);
        }, new PvpTotalRankingRequest(corse, touNo, featureNo, true));
    }

    /// <summary>
    /// [借金つくりすぎて]検閲ランキング情報の取得
    /// </summary>
    public static Coroutine GetInspectionRankingStart(Action<InspectionRankingBoardOrderResponsePacket.RankingData[]> dst)
    {
        // The request carries no parameters, and dst receives rankingInfo exactly as the response
        // holds it.
        return NetManager.inst.ExchangePacket<InspectionRankingBoardOrderResponsePacket>((InspectionRankingBoardOrderResponsePacket obj) =>
        {
            dst.Invoke(obj.rankingInfo);
        }, new InspectionRankingBoardOrderRequestPacket());
    }


    /// <summary>
    /// [借金つくりすぎて]自分の検閲ランキングの取得
    /// </summary>
    public static Coroutine GetMyInspectionRankingStart(Action<int, string, int> dst, int characterNo)
    {
        // characterNo selects whose rank is requested. dst gets three values in the order rank,
        // characterName, inspection, so the caller's delegate must match (int, string, int) in
        // that order.
        return NetManager.inst.ExchangePacket<InspectionRankingBoardMyRankResponsePacket>((InspectionRankingBoardMyRankResponsePacket obj) =>
        {
            dst.Invoke(obj.rank, obj.characterName, obj.inspection);
        }, new InspectionRankingBoardMyRankRequestPacket(characterNo));
    }

    //------------------------------------------------
    //ミッションダンジョン周り
    #region 


    public static Coroutine MissionMakeRoomStart(Action<ServerApiResult> dst, int map_no, int maximum_jon, int timeLimit_sec, int waitTime_sec, string comment, string password, FieldVsRule rule, int rule_option, int mission_no, int limit_lv_min, int limit_lv_max)
    {
        // The room mode is fixed to PvpRoomMode.Mission, and the trailing constructor arguments
        // are constants (false, TeamType.FREE, false, 0, -1, string.Empty, false, 0). Only map,
        // capacity, timing, comment, password, rule, rule_option, mission_no and the level range
        // come from the caller. The EvolutionDungeon, SpecialDefeatQuest and WorldBossQuest
        // creators send the same constants and differ only in mode.
        return NetManager.inst.ExchangePacket<PvpMakeRoomResponsePacket>((obj) =>
        {
            // Only the ServerApiResult is forwarded; the other fields of PvpMakeRoomResponsePacket
            // are dropped here.
            dst.Invoke(obj.result);

        }, new PvpMakeRoomRequest(map_no, maximum_jon, timeLimit_sec, waitTime_sec, comment, password, rule, rule_option, PvpRoomMode.Mission, mission_no, limit_lv_min, limit_lv_max, false, PvRuleElement.TeamType.FREE, false, 0, -1, string.Empty, false,0));
    }



    /// <summary>
    /// Lists rooms in Mission mode. serch_organize_type is the only filter the caller chooses: team
    /// type is fixed to SEACH_ALL and both boolean flags are false.
    /// </summary>
    public static Coroutine MissionListRoomStart(Action<long, PvpRoomInfo[]> dst, int serch_organize_type)
    {
        return NetManager.inst.ExchangePacket<PvpListRoomResponsePacket>((PvpListRoomResponsePacket obj) =>
        {
            // dst receives reserve_map_uid first, then the room array infoS.
            dst.Invoke(obj.reserve_map_uid, obj.infoS);

        }, new PvpListRequest(false, serch_organize_type, PvpRoomMode.Mission, PvRuleElement.TeamType.SEACH_ALL, false));
    }

    /// <summary>
    /// ミッションのクリアリスト取得
    /// </summary>
    public static Coroutine MissionGetClearListStart(Action<MissionClearInfo[]> dst)
    {
        // Takes no parameters, and infoS is passed to dst as received.
        return NetManager.inst.ExchangePacket<MissionClearListResponsePacket>((MissionClearListResponsePacket obj) =>
        {
           dst.Invoke(obj.infoS);
        }, new MissionClearListRequest());
    }

    /// <summary>
    /// ミッションのシングル用ランキング項目の取得
    /// </summary>
    public static Coroutine MissionGetTotalSingleRankingStart(Action<MissionTotalRankingSingle[]> dst, int mission_no)
    {
        // The single, guild and party variants all send the same
        // MissionTotalRankingRequest(mission_no). Each picks a different array from the response
        // (single_dataS here) and discards the others, so fetching all three costs three round
        // trips.
        return NetManager.inst.ExchangePacket<MissionTotalRankingResponsePacket>((MissionTotalRankingResponsePacket obj) =>
        {
            dst.Invoke(obj.single_dataS);
        }, new MissionTotalRankingRequest(mission_no));
    }

    /// <summary>
    /// ミッションのギルド用ランキング項目の取得
    /// </summary>
    public static Coroutine MissionGetTotalGuildRankingStart(Action<MissionTotalRankingGuild[]> dst, int mission_no)
    {
        // Same request as the single variant; only guild_dataS is forwarded.
        return NetManager.inst.ExchangePacket<MissionTotalRankingResponsePacket>((MissionTotalRankingResponsePacket obj) =>
        {
            dst.Invoke(obj.guild_dataS);
        }, new MissionTotalRankingRequest(mission_no));
    }

    /// <summary>
    /// ミッションのパーティ用ランキング項目の取得
    /// </summary>
    public static Coroutine MissionGetTotalPartyRankingStart(Action<MissionTotalRankingParty[]> dst, int mission_no)
    {
        // Same request again; only party_dataS is forwarded.
        return NetManager.inst.ExchangePacket<MissionTotalRankingResponsePacket>((MissionTotalRankingResponsePacket obj) =>
        {
            dst.Invoke(obj.party_dataS);
        }, new MissionTotalRankingRequest(mission_no));
    }

    /// <summary>
    /// ベストランキングリスト(個人)の取得
    /// </summary>
    public static Coroutine MissionGetBestRankingListSingleStart(Action<MissionBestRankingInfo[]> dst)
    {
        // The three best-ranking methods share one response type and one callback shape. The Mode
        // value given to the request (single here) is the only thing that differs between them.
        return NetManager.inst.ExchangePacket<MissionBestRankingListResponsePacket>((MissionBestRankingListResponsePacket obj) =>
        {
            dst.Invoke(obj.infoS);
        }, new MissionBestRankingListRequest(MissionBestRankingListRequest.Mode.single));
    }

    /// <summary>
    /// ベストランキングリスト(パーティ)の取得
    /// </summary>
    public static Coroutine MissionGetBestRankingListPartyStart(Action<MissionBestRankingInfo[]> dst)
    {
        // Mode.party selects the party list, and infoS is forwarded unchanged.
        return NetManager.inst.ExchangePacket<MissionBestRankingListResponsePacket>((MissionBestRankingListResponsePacket obj) =>
        {
            dst.Invoke(obj.infoS);
        }, new MissionBestRankingListRequest(MissionBestRankingListRequest.Mode.party));
    }

    /// <summary>
    /// ベストランキングリスト(ギルド)の取得
    /// </summary>
    public static Coroutine MissionGetBestRankingListGuildStart(Action<MissionBestRankingInfo[]> dst)
    {
        // Mode.guild selects the guild list, and infoS is forwarded unchanged.
        return NetManager.inst.ExchangePacket<MissionBestRankingListResponsePacket>((MissionBestRankingListResponsePacket obj) =>
        {
            dst.Invoke(obj.infoS);
        }, new MissionBestRankingListRequest(MissionBestRankingListRequest.Mode.guild));
    }

    #endregion
    //ミッションダンジョン周りここまで
    //------------------------------------------------

    //------------------------------------------------
    //進化ダンジョン周り
    #region 

    public static Coroutine EvolutionDungeonMakeRoomStart(Action<ServerApiResult> dst, int map_no, int maximum_jon, int timeLimit_sec, int waitTime_sec, string comment, string password, FieldVsRule rule, int rule_option, int mission_no, int limit_lv_min, int limit_lv_max)
    {
        // Same PvpMakeRoomRequest as MissionMakeRoomStart apart from PvpRoomMode.EvolutionDungeon;
        // mission_no is still forwarded in the same slot.
        return NetManager.inst.ExchangePacket<PvpMakeRoomResponsePacket>((obj) =>
        {
            dst.Invoke(obj.result);

        }, new PvpMakeRoomRequest(map_no, maximum_jon, timeLimit_sec, waitTime_sec, comment, password, rule, rule_option, PvpRoomMode.EvolutionDungeon, mission_no, limit_lv_min, limit_lv_max, false, PvRuleElement.TeamType.FREE, false, 0,-1,string.Empty,false,0));
    }

    /// <summary>
    /// Mirrors MissionListRoomStart with the room mode set to EvolutionDungeon.
    /// </summary>
    public static Coroutine EvolutionDungeonListRoomStart(Action<long, PvpRoomInfo[]> dst, int serch_organize_type)
    {
        return NetManager.inst.ExchangePacket<PvpListRoomResponsePacket>((PvpListRoomResponsePacket obj) =>
        {
            dst.Invoke(obj.reserve_map_uid, obj.infoS);

        }, new PvpListRequest(false, serch_organize_type, PvpRoomMode.EvolutionDungeon, PvRuleElement.TeamType.SEACH_ALL, false));
    }

    /// <summary>
    /// Uses ExchangePacketWithDialog in place of ExchangePacket and passes cancel through to it.
    /// The request, and the way reserve_map_uid and infoS reach dst, are the same as in the plain
    /// variant.
    /// </summary>
    public static Coroutine EvolutionDungeonListRoomStart_WaitDialog(Action<long, PvpRoomInfo[]> dst, Action cancel, int serch_organize_type)
    {
        return NetManager.inst.ExchangePacketWithDialog<PvpListRoomResponsePacket>((PvpListRoomResponsePacket obj) =>
        {
            dst.Invoke(obj.reserve_map_uid, obj.infoS);

        }, cancel, new PvpListRequest(false, serch_organize_type, PvpRoomMode.EvolutionDungeon, PvRuleElement.TeamType.SEACH_ALL, false));
    }
    #endregion
    //進化ダンジョン周りここまで
    //------------------------------------------------

    //------------------------------------------------
    //特殊撃破クエスト周り
    #region 

    public static Coroutine SpecialDefeatQuestMakeRoomStart(Action<ServerApiResult, MapApiResult> dst, int map_no, int maximum_jon, int timeLimit_sec, int waitTime_sec, string comment, string password, FieldVsRule rule, int rule_option, int mission_no, int limit_lv_min, int limit_lv_max)
    {
        // Unlike the Mission and EvolutionDungeon creators, dst takes two values here, so the
        // caller must accept both a ServerApiResult and a MapApiResult.
        return NetManager.inst.ExchangePacket<PvpMakeRoomResponsePacket>((obj) =>
        {
            dst.Invoke(obj.result, obj.result_as_mapapi); //退場API呼びたいのMapApiResultを引数で返してくる

        }, new PvpMakeRoomRequest(map_no, maximum_jon, timeLimit_sec, waitTime_sec, comment, password, rule, rule_option, PvpRoomMode.SpecialDefeatQuest, mission_no, limit_lv_min, limit_lv_max, false, PvRuleElement.TeamType.FREE, false, 0, -1, string.Empty, false, 0));
    }

    /// <summary>
    /// Mirrors the other list-room helpers, with the mode set to SpecialDefeatQuest.
    /// </summary>
    public static Coroutine SpecialDefeatQuestListRoomStart(Action<long, PvpRoomInfo[]> dst, int serch_organize_type)
    {
        return NetManager.inst.ExchangePacket<PvpListRoomResponsePacket>((PvpListRoomResponsePacket obj) =>
        {
            dst.Invoke(obj.reserve_map_uid, obj.infoS);

        }, new PvpListRequest(false, serch_organize_type, PvpRoomMode.SpecialDefeatQuest, PvRuleElement.TeamType.SEACH_ALL, false));
    }
    #endregion
    //特殊撃破クエスト周りここまで
    //------------------------------------------------


    //------------------------------------------------
    //ワールドボス周り
    #region 


    public static Coroutine WorldBossQuestMakeRoomStart(Action<ServerApiResult, MapApiResult> dst, int map_no, int maximum_jon, int timeLimit_sec, int waitTime_sec, string comment, string password, FieldVsRule rule, int rule_option, int mission_no, int limit_lv_min, int limit_lv_max)
    {
        // Builds the same request as SpecialDefeatQuestMakeRoomStart with the mode set to
        // WorldBossQuest, and forwards both result fields in the same order.
        return NetManager.inst.ExchangePacket<PvpMakeRoomResponsePacket>((obj) =>
        {
            dst.Invoke(obj.result, obj.result_as_mapapi); //退場API呼びたいのMapApiResultを引数で返してくる

        }, new PvpMakeRoomRequest(map_no, maximum_jon, timeLimit_sec, waitTime_sec, comment, password, rule, rule_option, PvpRoomMode.WorldBossQuest, mission_no, limit_lv_min, limit_lv_max, false, PvRuleElement.TeamType.FREE, false, 0, -1, string.Empty, false, 0));
    }

    /// <summary>
    /// Mirrors the other list-room helpers, with the mode set to WorldBossQuest.
    /// </summary>
    public static Coroutine WorldBossQuestListRoomStart(Action<long, PvpRoomInfo[]> dst, int serch_organize_type)
    {
        return NetManager.inst.ExchangePacket<PvpListRoomResponsePacket>((PvpListRoomResponsePacket obj) =>
        {
            dst.Invoke(obj.reserve_map_uid, obj.infoS);

        }, new PvpListRequest(false, serch_organize_type, PvpRoomMode.WorldBossQuest, PvRuleElement.TeamType.SEACH_ALL, false));
    }
    #endregion
    //ワールドボス周りここまで
    //------------------------------------------------


    //------------------------------------------------
    //技巧者周り
    #region 



    public static Coroutine TechnicalBattleMakeRoomStart(Action<ServerApiResult> dst, int map_no, int maximum_jon, int timeLimit_sec, int waitTime_sec, string comment, string password, int mission_no, int limit_lv_min, int limit_lv_max, bool partyOnly, bool isGuildOnly, int limit_rein_min, int limit_rein_max,int campaignId)
    {
        // The rule is fixed to FieldVsRule.TechnicalBattle with rule_option 0. The argument slots
        // that the other creators fill with 0, -1, string.Empty, false, 0 carry partyOnly,
        // isGuildOnly, limit_rein_min, limit_rein_max and campaignId instead. Because a bool sits
        // where the others pass an int, this call binds to a different PvpMakeRoomRequest
        // constructor overload.
        return NetManager.inst.ExchangePacket<PvpMakeRoomResponsePacket>((obj) =>
        {
            // Only the result code reaches dst.
            dst.Invoke(obj.result);

        }, new PvpMakeRoomRequest(map_no, maximum_jon, timeLimit_sec, waitTime_sec, comment, password, FieldVsRule.TechnicalBattle,0, PvpRoomMode.TechnicalBattle, mission_no, limit_lv_min, limit_lv_max, false, PvRuleElement.TeamType.FREE, false, partyOnly, isGuildOnly, limit_rein_min, limit_rein_max, campaignId));
    }

    /// <summary>
    /// Mirrors the other list-room helpers, with the mode set to TechnicalBattle.
    /// </summary>
    public static Coroutine TechnicalBattleListRoomStart(Action<long, PvpRoomInfo[]> dst, int serch_organize_type)
    {
        return NetManager.inst.ExchangePacket<PvpListRoomResponsePacket>((PvpListRoomResponsePacket obj) =>
        {
            dst.Invoke(obj.reserve_map_uid, obj.infoS);

        }, new PvpListRequest(false, serch_organize_type, PvpRoomMode.TechnicalBattle, PvRuleElement.TeamType.SEACH_ALL, false));
    }

    /// <summary>
    /// 技巧者のゴール時のクリアリスト（やったことリストではない）取得
    /// </summary>
    public static Coroutine TechnicalBattleGetResultStart(Action<TechnicalBattleResult> dst)
    {
        // Takes no parameters, and dst receives the single info object rather than an array.
        return NetManager.inst.ExchangePacket<TechnicalBattleResultResponsePacket>((TechnicalBattleResultResponsePacket obj) =>
        {
           dst.Invoke(obj.info);
        }, new TechnicalBattleResultRequestPacket());
    }

    /// <summary>
    /// 技巧者のクリアリスト（やったことリスト）取得
    /// </summary>
    public static Coroutine TechnicalBattleClearListStart(Action<TechnicalBattleClearInfo[]> dst)
    {
        // infoS is forwarded unchanged.
        return NetManager.inst.ExchangePacket<TechnicalBattleClearListResponsePacket>((TechnicalBattleClearListResponsePacket obj) =>
        {
           dst.Invoke(obj.infoS);
        }, new TechnicalBattleClearListRequestPacket());
    }

    /// <summary>
    /// 技巧者のシングル用ランキング項目の取得
    /// </summary>
    public static Coroutine TechnicalBattleGetSingleRankingStart(Action<TechnicalBattleRankingSingle[]> dst, int tech_id)
    {
        // Passes false as the second request argument, where
        // TechnicalBattleGetLastWeekSingleRankingStart passes true for the same tech_id.
        // single_dataS is then taken from the shared response type.
        return NetManager.inst.ExchangePacket<TechnicalBattleRankingResponsePacket>((TechnicalBattleRankingResponsePacket obj) =>
        {
            dst.Invoke(obj.single_dataS);
        }, new TechnicalBattleRankingRequestPacket(tech_id, false));
    }

    /// <summary>
    /// 技巧者のマルチ用ランキング項目の取得
    /// </summary>
    public static Coroutine TechnicalBattleGetMultiRankingStart(Action<TechnicalBattleRankingMulti[]> dst, int tech_id)
    {
        // Same request as the single variant, (tech_id, false); only multi_dataS is forwarded.
        return NetManager.inst.ExchangePacket<TechnicalBattleRankingResponsePacket>((TechnicalBattleRankingResponsePacket obj) =>
        {
            dst.Invoke(obj.multi_dataS);
        }, new TechnicalBattleRankingRequestPacket(tech_id, false));
    }

    /// <summary>
    /// 技巧者のギルド用ランキング項目の取得
    /// </summary>
    public static Coroutine TechnicalBattleGetGuildRankingStart(Action<TechnicalBattleRankingGuild[]> dst, int tech_id, bool isLastWeek)
    {
        // Here the caller chooses the flag through isLastWeek, whereas the single and multi
        // variants hard-code it; guild_dataS is forwarded.
        return NetManager.inst.ExchangePacket<TechnicalBattleRankingResponsePacket>((TechnicalBattleRankingResponsePacket obj) =>
        {
            dst.Invoke(obj.guild_dataS);
        }, new TechnicalBattleRankingRequestPacket(tech_id, isLastWeek));
    }

    /// <summary>
    /// 技巧者の最速個人ランキングリストの取得
    /// </summary>
    public static Coroutine TechnicalBattleGetSingleBestRankingListStart(Action<TechnicalBattleBestRankingInfo[]> dst)
    {
        // The Course enum value is cast to int for the request; this variant sends Single with the
        // flag false.
        return NetManager.inst.ExchangePacket<TechnicalBattleBestRankingListResponsePacket>((TechnicalBattleBestRankingListResponsePacket obj) =>
        {
            dst.Invoke(obj.infoS);
        }, new TechnicalBattleBestRankingListRequest((int)TechnicalBattleElement.Course.Single, false));
    }

    /// <summary>
    /// 技巧者の最速マルチランキングリストの取得
    /// </summary>
    public static Coroutine TechnicalBattleGetMultiBestRankingListStart(Action<TechnicalBattleBestRankingInfo[]> dst)
    {
        // Sends the Multi course with the flag false.
        return NetManager.inst.ExchangePacket<TechnicalBattleBestRankingListResponsePacket>((TechnicalBattleBestRankingListResponsePacket obj) =>
        {
            dst.Invoke(obj.infoS);
        }, new TechnicalBattleBestRankingListRequest((int)TechnicalBattleElement.Course.Multi, false));
    }

    /// <summary>
    /// 技巧者の最速ギルドランキングリストの取得
    /// </summary>
    public static Coroutine TechnicalBattleGetGuildBestRankingListStart(Action<TechnicalBattleBestRankingInfo[]> dst, bool isLastWeek)
    {
        // Sends the Guild course and passes isLastWeek through, so this one method covers both
        // periods for guilds. Single and multi each have a separate LastWeek method instead.
        return NetManager.inst.ExchangePacket<TechnicalBattleBestRankingListResponsePacket>((TechnicalBattleBestRankingListResponsePacket obj) =>
        {
            dst.Invoke(obj.infoS);
        }, new TechnicalBattleBestRankingListRequest((int)TechnicalBattleElement.Course.Guild, isLastWeek));
    }

    /// <summary>
    /// 技巧者先週分のシングル用ランキング項目の取得
    /// </summary>
    public static Coroutine TechnicalBattleGetLastWeekSingleRankingStart(Action<TechnicalBattleRankingSingle[]> dst, int tech_id)
    {
        // Same as TechnicalBattleGetSingleRankingStart, but the request flag is true.
        return NetManager.inst.ExchangePacket<TechnicalBattleRankingResponsePacket>((TechnicalBattleRankingResponsePacket obj) =>
        {
            dst.Invoke(obj.single_dataS);
        }, new TechnicalBattleRankingRequestPacket(tech_id, true));
    }

    /// <summary>
    /// 技巧者先週分のマルチ用ランキング項目の取得
    /// </summary>
    public static Coroutine TechnicalBattleGetLastWeekMultiRankingStart(Action<TechnicalBattleRankingMulti[]> dst, int tech_id)
    {
        // Same as TechnicalBattleGetMultiRankingStart, but the request flag is true.
        return NetManager.inst.ExchangePacket<TechnicalBattleRankingResponsePacket>((TechnicalBattleRankingResponsePacket obj) =>
        {
            dst.Invoke(obj.multi_dataS);
        }, new TechnicalBattleRankingRequestPacket(tech_id, true));
    }

    /// <summary>
    /// 技巧者先週分の最速個人ランキングリストの取得
    /// </summary>
    public static Coroutine TechnicalBattleGetLastWeekSingleBestRankingListStart(Action<TechnicalBattleBestRankingInfo[]> dst)
    {
        // Sends the Single course with the flag true.
        return NetManager.inst.ExchangePacket<TechnicalBattleBestRankingListResponsePacket>((TechnicalBattleBestRankingListResponsePacket obj) =>
        {
            dst.Invoke(obj.infoS);
        }, new TechnicalBattleBestRankingListRequest((int)TechnicalBattleElement.Course.Single, true));
    }

    /// <summary>
    /// 技巧者先週分の最速マルチランキングリストの取得
    /// </summary>
    public static Coroutine TechnicalBattleGetLastWeekMultiBestRankingListStart(Action<TechnicalBattleBestRankingInfo[]> dst)
    {
        // Sends the Multi course with the flag true.
        return NetManager.inst.ExchangePacket<TechnicalBattleBestRankingListResponsePacket>((TechnicalBattleBestRankingListResponsePacket obj) =>
        {
            dst.Invoke(obj.infoS);
        }, new TechnicalBattleBestRankingListRequest((int)TechnicalBattleElement.Course.Multi, true));
    }
    /// <summary>
    /// 技巧者のギルドに所属するメンバーリストの取得
    /// </summary>
    public static Coroutine TechnicalBattleGuildMenberListStart(Action<TechnicalBattleGuildMemberListResponsePacket> dst, int tech_id, int guildNo, bool isLastWeek)
    {
        // Hands the whole response packet to dst rather than one field, so the caller reads what
        // it needs from it. tech_id, guildNo and isLastWeek go into the request in that order.
        return NetManager.inst.ExchangePacket<TechnicalBattleGuildMemberListResponsePacket>((TechnicalBattleGuildMemberListResponsePacket obj) =>
        {
            dst.Invoke(obj);
        }, new TechnicalBattleGuildMemberListRequest(tech_id, guildNo, isLastWeek));
    }

    #endregion
    //技巧者周りここまで
    //------------------------------------------------

    /// <summary>
    /// ブラックリスト取得
    /// </summary>
    public static Coroutine BlackListGetStart(Action<BlackListElement[]> dst)
    {
        // infoS is forwarded unchanged.
        return NetManager.inst.ExchangePacket<BlackListGetResponsePacket>((BlackListGetResponsePacket obj) =>
        {
            dst.Invoke(obj.infoS);
        }, new BlackListGetRequest());

    }


    /// <summary>
    /// ブラックリスト取得
    /// </summary>
    public static Coroutine BlackListGetStart_WaitDialog(Action<BlackListElement[]> dst, Action cancel)
    {
        // Sends the same request as BlackListGetStart, but through ExchangePacketWithDialog with
        // cancel passed along.
        return NetManager.inst.ExchangePacketWithDialog<BlackListGetResponsePacket>((BlackListGetResponsePacket obj) =>
        {
            dst.Invoke(obj.infoS);
        }, cancel, new BlackListGetRequest());

    }

    /// <summary>
    /// ブラックリスト変更
    /// </summary>
    public static Coroutine BlackListChangeStart(Action<ServerApiResult> dst, int character_no, bool enable)
    {
        // enable is sent together with character_no, and only the result code comes back to dst.
        return NetManager.inst.ExchangePacket<BlackListChangeResponsePacket>((BlackListChangeResponsePacket obj) =>
        {
            dst.Invoke(obj.result);
        }, new BlackListChangeRequest(character_no, enable));

    }


    /// <summary>
    /// comment and chat_text are sent as given, together with character_no; dst gets only the
    /// result code.
    /// </summary>
    public static Coroutine BlackReportStart(Action<ServerApiResult> dst, int character_no, string comment, string chat_text)
    {
        return NetManager.inst.ExchangePacket<BlackReportResponsePacket>((BlackReportResponsePacket obj) =>
        {
            dst.Invoke(obj.result);
        }, new BlackReportRequest(character_no, comment, chat_text));

    }




    //------------------------------------------------
    //実績周り
    #region 

    /// <summary>
    /// 取得状況リスト取得
    /// </summary>
    public static Coroutine AchieveGetStatusListStart(Action<AchieveStatus[]> dst)
    {
        // dataS is forwarded unchanged.
        return NetManager.inst.ExchangePacket<AchieveStatusListResponsePacket>((AchieveStatusListResponsePacket obj) =>
        {
            dst.Invoke(obj.dataS);
        }, new AchieveStatusListRequest());

    }
    /// <summary>
    /// クリア済み取得リスト取得
    /// </summary>
    public static Coroutine AchieveGetClearListStart(Action<int[]> dst)
    {
        // Shares AchieveClearListRequest and its response with AchieveGetClearInfoListStart, but
        // reduces each AchieveClearInfo to its achive_no.
        return NetManager.inst.ExchangePacket<AchieveClearListResponsePacket>((AchieveClearListResponsePacket obj) =>
        {
            // gain_list matches clear_achieveS in length and order. For example, three entries
            // with achive_no 5, 9 and 12 yield [5, 9, 12].
            var gain_list = new int[obj.clear_achieveS.Length];
            for (int i = 0; i < gain_list.Length; i++)
            {
                gain_list[i] = obj.clear_achieveS[i].achive_no;
            }

            dst.Invoke(gain_list);
        }, new AchieveClearListRequest());

    }

    /// <summary>
    /// クリア済み取得情報リスト取得
    /// </summary>
    public static Coroutine AchieveGetClearInfoListStart(Action<AchieveClearInfo[]> dst)
    {
        // Sends the same request as AchieveGetClearListStart without the projection, so the full
        // clear_achieveS array is forwarded.
        return NetManager.inst.ExchangePacket<AchieveClearListResponsePacket>((AchieveClearListResponsePacket obj) =>
        {
            dst.Invoke(obj.clear_achieveS);
        }, new AchieveClearListRequest());

    }

    /// <summary>
    /// クリア済み取得情報リスト取得(キャラ指定)
    /// </summary>
    public static Coroutine AchieveGetClearInfoListStart(Action<AchieveClearInfo[]> dst, int character_no)
    {
        // character_no is put into AchieveClearListRequest, whereas the parameterless overload
        // builds the request without it.
        return NetManager.inst.ExchangePacket<AchieveClearListResponsePacket>((AchieveClearListResponsePacket obj) =>
        {
            dst.Invoke(obj.clear_achieveS);
        }, new AchieveClearListRequest(character_no));

    }

    /// <summary>
    /// クリア済み取得情報リスト取得(待機ダイアログ表示)
    /// </summary>
    public static Coroutine AchieveGetClearInfoListStart_WaitDialog(Action<AchieveClearInfo[]> dst, Action cancel)
    {
        // Sends the same request as the parameterless AchieveGetClearInfoListStart through
        // ExchangePacketWithDialog, passing cancel along.
        return NetManager.inst.ExchangePacketWithDialog<AchieveClearListResponsePacket>((AchieveClearListResponsePacket obj) =>
        {
            dst.Invoke(obj.clear_achieveS);
        }, cancel, new AchieveClearListRequest());

    }

    /// <summary>
    /// NPC会話実績イベントスタート
    /// </summary>
    public static Coroutine AchieveNpcTalkEventStart(Action<ServerApiResult> dst,int npc_id)
    {
        // The event kind is fixed to AchieveEvent.NPC_TALK, and npc_id is the only payload.
        return NetManager.inst.ExchangePacket<AchieveEventResponsePacket>((AchieveEventResponsePacket obj) =>
        {
            dst(obj.result);
        }, new AchieveEventRequest(AchieveEvent.NPC_TALK,npc_id));

    }

    /// <summary>
    /// 実績解除チャレンジスタート
    /// </summary>
    public static Coroutine AchieveGainStart(Action<AchieveGainResponsePacket> dst, int achieve_id)
    {
        // Builds AchieveGainRequest with to_garage false, so this equals the three-argument
        // overload called with false; the whole response packet goes to dst.
        return NetManager.inst.ExchangePacket<AchieveGainResponsePacket>((AchieveGainResponsePacket obj) =>
        {
            dst.Invoke(obj);
        }, new AchieveGainRequest(achieve_id,false));

    }

    /// <summary>
    /// 実績解除チャレンジスタート(カスタム倉庫指定)
    /// </summary>
    public static Coroutine AchieveGainStart(Action<AchieveGainResponsePacket> dst, int achieve_id, bool to_garage)
    {
        // to_garage is passed straight into the request.
        return NetManager.inst.ExchangePacket<AchieveGainResponsePacket>((AchieveGainResponsePacket obj) =>
        {
            dst.Invoke(obj);
        }, new AchieveGainRequest(achieve_id, to_garage));

    }
    #endregion
    //実績周りここまで
    //------------------------------------------------

    /// <summary>
    /// 大塔刻印使用
    /// </summary>
    public static Coroutine MainTowerTransportStart(Action<ServerApiResult> dst, int transport_id)
    {
        // Sends transport_id through plain ExchangePacket, and only the result code reaches dst.
        return NetManager.inst.ExchangePacket<MainTowerTransportResponsePacket>((MainTowerTransportResponsePacket packet) =>
        {
            dst.Invoke(packet.result);
        }, new MainTowerTransportRequest(transport_id));

    }

    /// <summary>
    /// 大塔刻印使用(別ウィンドウ扱い)
    /// </summary>
    public static Coroutine MainTowerTransportStart(Action<ServerApiResult> dst, int transport_id, MonoBehaviour monoBehaviour)
    {
        // Uses ExchangePacketWithOwner and hands monoBehaviour to it as the last argument. The
        // request and the result handling match the two-argument overload.
        return NetManager.inst.ExchangePacketWithOwner<MainTowerTransportResponsePacket>((MainTowerTransportResponsePacket packet) =>
        {
            dst.Invoke(packet.result);
        }, new MainTowerTransportRequest(transport_id),monoBehaviour);

    }

    /// <summary>
    /// 大塔刻印使用(別ウィンドウ扱い COMLEX_SKILLスキル専用)
    /// </summary>
    public static Coroutine MainTowerTransportStart(Action<ServerApiResult> dst, int transport_id, MonoBehaviour monoBehaviour,long item_uid)
    {
        // Adds item_uid through the two-argument MainTowerTransportRequest constructor; otherwise
        // this matches the owner overload.
        return NetManager.inst.ExchangePacketWithOwner<MainTowerTransportResponsePacket>((MainTowerTransportResponsePacket packet) =>
        {
            dst.Invoke(packet.result);
        }, new MainTowerTransportRequest(transport_id, item_uid), monoBehaviour);

    }

    /// <summary>
    /// dst receives chain_total_gain_count, then chain_total_login_count, both read as plain ints.
    /// </summary>
    public static Coroutine EverydayLoginGetInfoStart(Action<int,int> dst)
    {
        return NetManager.inst.ExchangePacket<EverydayLoginGetInfoResponsePacket>((EverydayLoginGetInfoResponsePacket obj) =>
        {
           dst.Invoke(obj.chain_total_gain_count,obj.chain_total_login_count);
        }, new EverydayLoginGetInfoRequest());

    }

    /// <summary>
    /// Sends the same EverydayLoginGetInfoRequest as EverydayLoginGetInfoStart, but reads the
    /// nullable total_* fields instead of the chain_* ones.
    /// </summary>
    public static Coroutine TotalLoginGetInfoStart(Action<int, int> dst)
    {
        // These locals start at 0 and stay 0 when the matching field has no value. For example,
        // total_login_gain_count null and total_login_count 15 gives dst(0, 15). The lambda
        // captures these locals, so a value set by one run of the callback would remain for a
        // later run that lacks it.
        int gain_count = 0;
        int login_count = 0;
        return NetManager.inst.ExchangePacket<EverydayLoginGetInfoResponsePacket>((EverydayLoginGetInfoResponsePacket obj) =>
        {
            if(obj.total_login_gain_count.HasValue)
            {
                gain_count = obj.total_login_gain_count.Value;
            }
            if (obj.total_login_count.HasValue)
            {
                login_count = obj.total_login_count.Value;
            }
            dst.Invoke(gain_count, login_count);
        }, new EverydayLoginGetInfoRequest());

    }

    /// <summary>
    /// ログインボーナス取得
    /// </summary>
    public static Coroutine LoginBonusGetStart(Action<LoginBonusGetResponsePacket> dst, float timeout_time = 0.0f)
    {
        // Any timeout_time of zero or below, including the default, takes the call without a
        // timeout. For example, 0.0f or -1f go this way, while 5.0f reaches the call below with
        // 5.0f passed through.
        if (timeout_time <= 0.0f)
        {
            return NetManager.inst.ExchangePacket<LoginBonusGetResponsePacket>((LoginBonusGetResponsePacket obj) =>
            {
                dst.Invoke(obj);
            }, new LoginBonusGetRequestPacket());
        }
        // Same callback and request as the branch above, with timeout_time added as the third
        // argument.
        return NetManager.inst.ExchangePacket<LoginBonusGetResponsePacket>((LoginBonusGetResponsePacket obj) =>
        {
            dst.Invoke(obj);
        }, new LoginBonusGetRequestPacket(), timeout_time);
    }

    public static Coroutine CharSpecialBonusInfoStart(Action<CharSpecialBonusInfo> dst)
    { 
        // ExchangePacketWithTrap takes a third delegate that inspects each
        // CharSpecialBonusInfoResponsePacket; only info is forwarded to dst.
        return NetManager.inst.ExchangePacketWithTrap<CharSpecialBonusInfoResponsePacket>((CharSpecialBonusInfoResponsePacket obj) =>
        {
            dst.Invoke(obj.info);
        }, new CharSpecialBonusInfoRequest(), 
        (CharSpecialBonusInfoResponsePacket obj) =>
        {
            // Returns true only when the packet's seat_no equals PlayerController.inst.seatId,
            // with both cast to int before comparing; this ties the response to the local player's
            // seat.
            return (int)obj.seat_no == (int)PlayerController.inst.seatId;
        });
    }

    public static Coroutine GetPrelifeBonusStart(Action<ServerApiResult> dst, string old_uid)
    {
        // Goes through GameCommandApi.CallCommand with the command name "GetPrelifeBonus" and
        // old_uid rather than through NetManager; the reply arrives as a string array.
        return GameCommandApi.CallCommand((string[] res) =>
        {
            // Only res[0] is read. It is parsed as an int and cast to ServerApiResult, so "0"
            // becomes (ServerApiResult)0. int.Parse throws on text that is not a number, and
            // indexing res throws if the array is empty.
            dst.Invoke((ServerApiResult)int.Parse(res[0]));
        }, "GetPrelifeBonus", old_uid);
    }

    //追跡開始する距離の指定API。XXX_DISCOVER_RADIUSまでは伸ばせない距離が設定できてしまうが無視
    public static void SetObjRecieveRadius(float x)
    {
        // When the IgnoreDrawRangeNoticeServerOnPlatform setting is on, neither the stored radius
        // nor the server is touched.
        if (AvabelSetting.Instance.IgnoreDrawRangeNoticeServerOnPlatform)
        {
            return;
        }
        var pc = PlayerController.inst;
        // A margin of 20 is added before storing. For example, x = 100 stores 120, and 120 is the
        // value that gets sent.
        pc.xxxx_recieve_radius = x + 20;
        if (pc.xxxx_recieve_radius != null)
        {
            // Sends the stored value, not x, through RequestCommand. No callback is passed and the
            // method returns nothing, unlike the Coroutine-returning helpers.
            GameCommandApi.RequestCommand("SetObjRecieveRadius", pc.xxxx_recieve_radius.Value);
        }
    }

    /// <summary>
    /// min_radius defaults to 0, and both radii go into MapRadarRequest in the order max, then min;
    /// dataS is forwarded unchanged.
    /// </summary>
    public static Coroutine GetMapRadarStart(Action<MapRadarResponsePacket.MapRadarElement[]> dst, float max_radius, float min_radius = 0.0f)
    {
        return NetManager.inst.ExchangePacket<MapRadarResponsePacket>((MapRadarResponsePacket obj) =>
        {
            dst.Invoke(obj.dataS);
        }, new MapRadarRequest(max_radius, min_radius));
    }
}
