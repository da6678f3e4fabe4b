/*
 * Client-side wrappers that send trading, official PvP and GvG tournament, siege alliance, guild
 * guardian, weapon slot and appearance requests, then hand the server's reply to a callback the
 * caller supplies. Most methods follow one shape. They wrap the caller's delegate in a lambda
 * typed for the matching response class, pick one or two fields out of that response, and pass the
 * lambda with a new request to NetManager.inst.ExchangePacket, returning the Coroutine it gives
 * back. A few go through GameCommandApi.CallCommand with a command name instead, and parse the
 * reply strings themselves with int.Parse. OPvPTask is the one routine with a loop: it fetches
 * room details repeatedly, ten seconds apart, until it can report an outcome.
 */
using System.Collections;
using UnityEngine;

public partial class CommonApi : CommonUtil
{
    /// <summary>
    /// Starts a new trade offer. The request gets 0 in its first slot and limit_player_no in its
    /// second, the reverse of TradeResponseUploadStart, so the one TradeUploadRequest type serves
    /// both the opening upload and the reply upload.
    /// </summary>
    public static Coroutine TradeFirstUploadStart(
        System.Action<ServerApiResult> dst, 
        int limit_player_no, bool from_garage, int pay_money, MinimumItemInfo []  pay_itemS, long [] pay_premium_uidS)
    {
        // Only the result code reaches the caller, and the other response fields are dropped. dst
        // is invoked without a null check, so a null callback throws when it is called.
        System.Action<TradeUploadResponse> dst_1 = (obj => { dst(obj.result); });

        return NetManager.inst.ExchangePacket(dst_1, new TradeUploadRequest(0, limit_player_no, from_garage, pay_money, pay_itemS, pay_premium_uidS));
    }

    public static Coroutine TradeResponseUploadStart(
        System.Action<ServerApiResult> dst,
        long target_display_no, bool from_garage, int pay_money, MinimumItemInfo[] pay_itemS)
    {
        // Overload for replies with no premium items: it forwards null as pay_premium_uidS to the
        // full overload.
        return TradeResponseUploadStart(dst, target_display_no, from_garage, pay_money, pay_itemS, null);
    }

    public static Coroutine TradeResponseUploadStart(
        System.Action<ServerApiResult> dst,
        long target_display_no, bool from_garage, int pay_money, MinimumItemInfo[] pay_itemS, long [] pay_premium_uidS)
    {
        System.Action<TradeUploadResponse> dst_1 = (obj => { dst(obj.result); });

        // target_display_no fills the first slot and the limit slot is 0, the mirror image of
        // TradeFirstUploadStart.
        return NetManager.inst.ExchangePacket(dst_1, new TradeUploadRequest(target_display_no, 0, from_garage, pay_money, pay_itemS, pay_premium_uidS));
    }

    public static Coroutine TradeDownloaddStart(
        System.Action<ServerApiResult> dst,
        long display_no, long exchange_display_no, bool to_garage)
    {
        System.Action<TradeDownloadResponse> dst_1 = (obj => { dst(obj.result); });

        // display_no, exchange_display_no and to_garage go into the request unchanged, and only
        // the result comes back.
        return NetManager.inst.ExchangePacket(dst_1, new TradeDownloadRequest(display_no, exchange_display_no, to_garage));
    }

    public static Coroutine TradeExchangeStart(
        System.Action<ServerApiResult> dst,
        long display_no, long exchange_display_no)
    {
        System.Action<TradeExchangeResponse> dst_1 = (obj => { dst(obj.result); });

        return NetManager.inst.ExchangePacket(dst_1, new TradeExchangeRequest(display_no, exchange_display_no));
    }
    /// <summary>
    /// Lists trade displays of the given type. The callback receives the display array together
    /// with the response's exist_repeat flag.
    /// </summary>
    public static Coroutine TradeListStart(
        System.Action<TradeListResponse.TradeDisplayInfo[], bool> dst, TradeListRequest.ListType type, long[] option_display_noS)
    {
        System.Action<TradeListResponse> dst_1 = (obj => { dst(obj.infoS, obj.exist_repeat); });
        // The first two constructor arguments are fixed at 0 and 100 here, so callers cannot
        // change them. option_display_noS is passed through as given.
        return NetManager.inst.ExchangePacket(dst_1, new TradeListRequest(0, 100, type, option_display_noS));
    }

    public static Coroutine TradeGetDailyUpCountStart(
        System.Action<int, int> dst)
    {
        // Uses the text command channel rather than a typed packet. The reply is a string array,
        // and its first two entries are parsed into the two integers handed to dst, in that order.
        return GameCommandApi.CallCommand(
            (string[] res) =>
            {
                // int.Parse throws on text that is not a number. A reply with fewer than two
                // entries throws IndexOutOfRangeException before dst is called.
                dst(int.Parse(res[0]), int.Parse(res[1]));
            }, 
            "GetTradeDailyUpCnt");
    }

    public static Coroutine TradeRefuseStart(
        System.Action<ServerApiResult> dst,
        long display_no)
    {
        System.Action<TradeExchangeResponse> dst_1 = (obj => { dst(obj.result); });

        // Refusal reuses the exchange request with display_no in both positions. It differs from a
        // TradeExchangeStart call only in that the two numbers are equal.
        return NetManager.inst.ExchangePacket(dst_1, new TradeExchangeRequest(display_no, display_no));
    }

    public static Coroutine GetCreationBonusStart(System.Action<int, int> dst)
    {
        // Same reply shape as TradeGetDailyUpCountStart: two integers read from res[0] and res[1].
        return GameCommandApi.CallCommand(
            (string[] res) =>
            {
                dst(int.Parse(res[0]), int.Parse(res[1]));
            },
            "GetCreationBonus");
    }

    /// <summary>
    /// クリエーションボーナスのタイマーがついているレシピと残り時間をキャッシュ用にほしい
    /// </summary>
    public static Coroutine GetCreationBonusListStart(System.Action<CreationBonusInfo[]> dst)
    {
        return GameCommandApi.CallCommand(
            (string[] res) =>
            {
                // The reply is a count followed by that many pairs of recipe number and remaining
                // seconds. For example, res = {"2","10","60","11","3600"} gives recipe 10 with 60
                // s left and recipe 11 with one hour left. A count of 0 yields an empty array,
                // which is still passed to dst.
                CreationBonusInfo[] info = new CreationBonusInfo[int.Parse(res[0])];
                for (int i = 0; i < info.Length; i++)
                {
                    // Pair i sits at indexes 1+2i and 2+2i, so for i = 1 these are res[3] and
                    // res[4]. Fields are set directly on the array slot, which requires each slot
                    // to exist right after allocation, as it does for a value type.
                    info[i].recipe_no = int.Parse(res[1 + 2 * i]);
                    // Seconds are turned into a TimeSpan. If the count claims more pairs than the
                    // reply holds, indexing throws IndexOutOfRangeException and dst is never
                    // reached.
                    info[i].rest_time = System.TimeSpan.FromSeconds(int.Parse(res[1 + 2 * i + 1]));
                }

                dst(info);
            },
            "GetCreationBonusL");
    }

    public static Coroutine GetCreationBonusListStart_WaitDialog(
        System.Action<CreationBonusInfo[]> dst,
        System.Action cancel)
    {
        // Parses exactly like GetCreationBonusListStart but goes through CallCommand_WaitDialog,
        // which also receives cancel. Any change to the reply layout has to be made in both copies
        // of the parsing lambda.
        return GameCommandApi.CallCommand_WaitDialog(
            (string[] res) =>
            {
                CreationBonusInfo[] info = new CreationBonusInfo[int.Parse(res[0])];
                for (int i = 0; i < info.Length; i++)
                {
                    info[i].recipe_no = int.Parse(res[1 + 2 * i]);
                    info[i].rest_time = System.TimeSpan.FromSeconds(int.Parse(res[1 + 2 * i + 1]));
                }

                dst(info);
            },
            cancel,
            "GetCreationBonusL");
    }


    public static Coroutine MakeOfficialPvPTeam(
        System.Action<ServerApiResult> dst,
        string name, int tounNo)
    {
        System.Action<OffisialPvPMakeTeamResponse> dst_1 = (obj => { dst(obj.result); });

        // The team name and tournament number are sent as given. The response type spelled
        // OffisialPvPMakeTeamResponse pairs with OfficialPvPTeamEntryRequestPacket, and a rename
        // must keep both in step.
        return NetManager.inst.ExchangePacket(dst_1, new OfficialPvPTeamEntryRequestPacket(name, tounNo));
    }

    /// <summary>
    /// 大会への参加フラグを立てるAPI
    /// </summary>
    public static Coroutine OPvPRecruitFlgOnOff(
        System.Action<ServerApiResult> dst, int tounNo)
    {
        System.Action<OffisialPvPRecuitFlgOnOffResponse> dst_1 = (obj => { dst(obj.result); });
        return NetManager.inst.ExchangePacket(dst_1, new OfficialPvPRecruitOnOffRequestPacket(tounNo));
    }
    /// <summary>
    /// チーム情報取得
    /// </summary>
    public static Coroutine OPvPGetTeamInfo(
        System.Action<OfficialPvpTeamdata> dst, int tounNo, int teamNo)
    {
        System.Action<OffisialPvPGetTeaminfoResponse> dst_1 = (obj => { dst(obj.infoS); });
        return NetManager.inst.ExchangePacket(dst_1, new OPvPGetTeamInfoRequest(tounNo, teamNo));
    }



    /// <summary>
    /// Delivers the team array from the response's infoS for tournament tounNo.
    /// </summary>
    public static Coroutine OPvPGetCallForJob(System.Action<OfficialPvpTeamdata[]> dst, int tounNo)
    {
        System.Action<OPvPGetCallForJobListResponse> dst_1 = (obj => { dst(obj.infoS); });

        return NetManager.inst.ExchangePacket(dst_1, new OPvPGetCallForJobRequest(tounNo));
    }


    public static Coroutine OPvPApplication(System.Action<
        ServerApiResult> dst, int teamNo, int tounNo)
    {
        System.Action<OPvPAppResponse> dst_1 = (obj => { dst(obj.result); });

        // The request takes teamNo before tounNo, matching this method's parameters but the
        // reverse of OPvPGetTeamInfo's argument order.
        return NetManager.inst.ExchangePacket(dst_1, new OPvPAppRequest(teamNo, tounNo));
    }


    public static Coroutine OPvPRecApplist(System.Action<OfficialPvpAppData[]> dst, int tounNo)
    {
        // Returns the application entries as OfficialPvpAppData, a different element type from the
        // team lists above.
        System.Action<OPvPappListResponse> dst_1 = (obj => { dst(obj.infoS); });
        return NetManager.inst.ExchangePacket(dst_1, new OPvPGetAppListRequest(tounNo));
    }


    public static Coroutine OPvPAppResSend(System.Action<
        ServerApiResult> dst, int charNo, int res, int tounNo)
    {
        System.Action<OPvPAppResSendResponse> dst_1 = (obj => { dst(obj.result); });

        // charNo, res and tounNo are passed to the request unchanged and in parameter order, and
        // only the result is returned.
        return NetManager.inst.ExchangePacket(dst_1, new OPvPAnsAppResultSendRequest(charNo, res, tounNo));
    }



    public static Coroutine OPvPRecAppAns(System.Action<OfficialPvPAppRecData> dst, int tounNo)
    {
        // Delivers the single info object rather than an array, unlike the list calls around it.
        System.Action<OPvPRecAppResponse> dst_1 = (obj => { dst(obj.info); });

        return NetManager.inst.ExchangePacket(dst_1, new OfficialPvPRecAppAnsRequest(tounNo));
    }


    public static Coroutine OPvPGetMemberinfo(System.Action<OfficialPvPteamMemberData[]> dst, int tounNo)
    {
        System.Action<OPvPTeamMemberInfoResponse> dst_1 = (obj => { dst(obj.infoS); });
        // Both OPvPGetMemberinfo overloads share the response type. This one sends only the
        // tournament number, while the next also puts teamNo into the request.
        return NetManager.inst.ExchangePacket(dst_1, new OPvPTeamMemberRequest(tounNo));
    }



    public static Coroutine OPvPGetMemberinfo(System.Action<OfficialPvPteamMemberData[]> dst, int tounNo, int teamNo)
    {
        System.Action<OPvPTeamMemberInfoResponse> dst_1 = (obj => { dst(obj.infoS); });
        return NetManager.inst.ExchangePacket(dst_1, new OPvPTeamMemberRequest(tounNo, teamNo));
    }



    public static Coroutine OPvPSecession(System.Action<
        ServerApiResult> dst, string teamName, int tounNo)
    {
        System.Action<OPvPSecessionResponse> dst_1 = (obj => { dst(obj.result); });
        // Leaving sends the team name with the tournament number, and only the result comes back.
        return NetManager.inst.ExchangePacket(dst_1, new OPvPSecessionRequest(teamName, tounNo));
    }


    public static Coroutine OPvPForcedSecession(System.Action<
        ServerApiResult> dst, string teamName, int char_no, string charName, int tounNo)
    {
        System.Action<OPvPForcedSecessionResponse> dst_1 = (obj => { dst(obj.result); });
        // Forced removal sends both char_no and charName along with the team name and tournament
        // number.
        return NetManager.inst.ExchangePacket(dst_1, new OPvPForcedSecessionRequest(teamName, char_no, charName, tounNo));
    }


    public static Coroutine OPvPGetAffTable(System.Action<OPvPGetAffTableData> dst, int tounNo)
    {
        // Delivers the response's single info object of type OPvPGetAffTableData.
        System.Action<OPvPGetAffTableResponse> dst_1 = (obj => { dst(obj.info); });
        return NetManager.inst.ExchangePacket(dst_1, new OPvPGetAffTableRequest(tounNo));
    }



    public static Coroutine OPvPFinalFirst(System.Action<
       ServerApiResult> dst, int tounNo)
    {
        System.Action<OPvPFinalFirstResponse> dst_1 = (obj => { dst(obj.result); });

        return NetManager.inst.ExchangePacket(dst_1, new OPvPFinalFirstRequest(tounNo));
    }




    /// <summary>
    /// Starts OPvPTask as a coroutine and returns its handle, so the caller can stop it. When the
    /// task ends by itself it has called dst once with the outcome.
    /// </summary>
    public static Coroutine OPvPOvservStart(System.Action<bool> dst, long room_uid, int team_no)
    {
        return StartCoroutine(OPvPTask(dst, room_uid, team_no));
    }


    /// <summary>
    /// Repeats a room-detail fetch, waiting ten seconds between rounds, until one of the two exits
    /// below fires.
    /// </summary>
    public static IEnumerator OPvPTask(System.Action<bool> dst, long room_uid, int team_no)
    {
        while(true)
        {
            // Reset to null every round so that a detail from an earlier round is never reused.
            PvpRoomDetailInfo? foundRoomDetil = null;
            // The lambda only records the detail in the captured local, and all decisions are made
            // after the call.
            PvpGetRoomDetailStart((roomdetil) =>
            {
                foundRoomDetil = roomdetil;
            }, room_uid);

            // With no stored detail, the task reports false and stops.
            if (foundRoomDetil == null)
            {
                dst(false);
                yield break;
            }


            // Looks for any team whose guild_no differs from team_no and whose team_type is
            // non-zero. Example: with team_no 5 and teams (guild 5, type 1) and (guild 8, type 0),
            // nothing matches and the loop waits; once guild 8 shows type 2 the task reports true.
            for(int i=0; i < foundRoomDetil.Value.teamInfoS.Length; i++)
            {
                if((team_no != foundRoomDetil.Value.teamInfoS[i].guild_no)
                   && (foundRoomDetil.Value.teamInfoS[i].team_type != 0))
                {
                    dst(true);
                    yield break;
                }
            }

            // Nothing matched, so the task waits ten seconds before fetching the detail again. The
            // loop has no other way out than the two exits above.
            yield return new WaitForSeconds(10.0f);
        }
    }


    public static Coroutine OPvPFriendTeaminfo(System.Action<OfficialPvpTeamdata[]> dst, int tounNo)
    {
        System.Action<OPvPFriendTeamInfoResponse> dst_1 = (obj => { dst(obj.infoS); });

        // Returns a team array of the same element type as OPvPGetCallForJob, built from this
        // response's infoS.
        return NetManager.inst.ExchangePacket(dst_1, new OPvPFriendTeamInfoRequest(tounNo));
    }



    public static Coroutine OGvGMake(System.Action<
        ServerApiResult> dst, int tounNo)
    {
        System.Action<OGvGMakeResponse> dst_1 = (obj => { dst(obj.result); });

        // Sends OGvGMakeRequest for tounNo and returns only the result.
        return NetManager.inst.ExchangePacket(dst_1, new OGvGMakeRequest(tounNo));
    }


    public static Coroutine OGvGGetAffTable(System.Action<OGvGGetAffTableData> dst, int tounNo)
    {
        System.Action<OGvGGetAffTableResponse> dst_1 = (obj => { dst(obj.info); });
        return NetManager.inst.ExchangePacket(dst_1, new OGvGGetAffTableRequest(tounNo));
    }


    /// <summary>
    /// The callback receives the same OfficialPvpTeamdata type as OPvPGetTeamInfo, taken from the
    /// response's info field.
    /// </summary>
    public static Coroutine OGvGGetGuild(System.Action<OfficialPvpTeamdata> dst, int tounNo)
    {
        System.Action<OGvGGetGuildResponse> dst_1 = (obj => { dst(obj.info); });
        return NetManager.inst.ExchangePacket(dst_1, new OGvGGetGuildRequest(tounNo));
    }

    public static Coroutine OTPvPGetNextBattleInfo(System.Action<TournamentData> dst, int tounNo,int team_no)
    {
        System.Action<OTPvPGetNextBattleInfoResponse> dst_2 = (obj => { dst(obj.info); });
        // Takes both the tournament and team number and delivers one TournamentData.
        return NetManager.inst.ExchangePacket(dst_2, new OTPvPGetNextBattleInfoRequest(tounNo,team_no));
    }

    /// <summary>
    /// Unlike OTPvPGetNextBattleInfo, this variant takes no team number and delivers the response's
    /// battleInfoList array.
    /// </summary>
    public static Coroutine OTPvPGetNextBattleInfoOutSide(System.Action<OTPvPGetBattleInfoListResponse.BattleInfo[]> dst, int tounNo)
    {
        System.Action<OTPvPGetBattleInfoListResponse> dst_2 = (obj => { dst(obj.battleInfoList); });
        return NetManager.inst.ExchangePacket(dst_2, new OTPvPGetNextBattleInfoRequestTeamOutside(tounNo));
    }




    public static Coroutine WeaponSlotInstalling(
        System.Action<ServerApiResult> dst,
        long weapon_uid, int insitem_no, int removeitem_no, int remove_slotitem_no)
    {
        System.Action<WeaponSlotInstallingResponse> dst_1 = (obj => { dst(obj.result); });

        // All four values are passed to the request in the same order as the parameters, and only
        // the result comes back.
        return NetManager.inst.ExchangePacket(dst_1, new WeaponSlotInstallingRequest(weapon_uid, insitem_no, removeitem_no, remove_slotitem_no));
    }


    public static Coroutine WeaponSlotLockRelease(
        System.Action<ServerApiResult> dst,
        long weapon_uid, int slot_unlock_item_no)
    {
        System.Action<WeaponSlotLockReleaseResponse> dst_1 = (obj => { dst(obj.result); });

        // weapon_uid and slot_unlock_item_no are sent as given.
        return NetManager.inst.ExchangePacket(dst_1, new WeaponSlotLockReleaseRequest(weapon_uid, slot_unlock_item_no));
    }


    public static Coroutine WeaponElementAdd(
        System.Action<ServerApiResult> dst,
        long weapon_uid, int insitem_no)
    {
        System.Action<WeaponElementAddResponse> dst_1 = (obj => { dst(obj.result); });

        return NetManager.inst.ExchangePacket(dst_1, new WeaponElementAddRequest(weapon_uid, insitem_no));
    }


    public static Coroutine WeaponElementStr(
        System.Action<ServerApiResult> dst,
        long weapon_uid, int insitem_no)
    {
        System.Action<WeaponElementStrResponse> dst_1 = (obj => { dst(obj.result); });

        return NetManager.inst.ExchangePacket(dst_1, new WeaponElementStrRequest(weapon_uid, insitem_no));
    }

    public static Coroutine ReleaseEquipingLevelStart(
        System.Action<ServerApiResult> dst,
        long item_uid)
    {
        // Command replies carry the result code as text in str[0], which is parsed to int and cast
        // to ServerApiResult. A number with no matching enum member still casts without error.
        return GameCommandApi.CallCommand(
            (string[] str) =>
            {
                dst((ServerApiResult)int.Parse(str[0]));
            },
            "ReleaseItemLv",
            item_uid);
    }
    public static Coroutine ReleaseEquipingLevelStart(
        System.Action<ServerApiResult> dst,
        long item_uid, int cost_item_no)
    {
        // Same command name as the one-argument overload, with cost_item_no appended as a second
        // command argument.
        return GameCommandApi.CallCommand(
            (string[] str) =>
            {
                dst((ServerApiResult)int.Parse(str[0]));
            },
            "ReleaseItemLv",
            item_uid, cost_item_no);
    }

    public static Coroutine ChangeUnevenTypeStart(
        System.Action<ServerApiResult> dst,
        long item_uid, UnevenType new_type)
    {
        // The new type is sent as its underlying int value after item_uid.
        return GameCommandApi.CallCommand(
            (string[] str) =>
            {
                dst((ServerApiResult)int.Parse(str[0]));
            },
            "ChangeUnevenType",
            item_uid, (int)new_type);
    }

    //公開戦 連合

    public static Coroutine SiegeMakeAlliance(
        System.Action<ServerApiResult> dst)
    {
        System.Action<SiegeMakeAllianceResponse> dst_1 = (obj => { dst(obj.result); });
        // The request carries no parameters, and only the result is returned.
        return NetManager.inst.ExchangePacket(dst_1, new SiegeMakeAllianceRequest());
    }

    public static Coroutine SiegeRecuitFlgOnOff(
        System.Action<ServerApiResult> dst)
    {
        System.Action<SiegeRecuitFlgOnOffResponse> dst_1 = (obj => { dst(obj.result); });
        return NetManager.inst.ExchangePacket(dst_1, new SiegeRecuitFlgOnOffRequest());
    }

    public static Coroutine SiegeGetCallForJobList(System.Action<AllianceData[]> dst)
    {
        System.Action<SiegeGetCallForJobListResponse> dst_1 = (obj => { dst(obj.infoS); });
        return NetManager.inst.ExchangePacket(dst_1, new SiegeGetCallForJobListRequest());
    }

    public static Coroutine SiegeGetCallForJobListFromName(System.Action<AllianceData[]> dst,string guild_name)
    {
        System.Action<SiegeGetCallForJobListFromNameResponse> dst_1 = (obj => { dst(obj.infoS); });
        return NetManager.inst.ExchangePacket(dst_1, new SiegeGetCallForJobListFromNameRequest(guild_name));
    }
    /// <summary>
    /// alli_no defaults to 0, and that 0 is sent as-is when the caller leaves it out.
    /// </summary>
    public static Coroutine SiegeGetAllianceInfo(System.Action<AllianceData> dst,int alli_no = 0)
    {
        System.Action<SiegeGetAllianceInfoResponse> dst_1 = (obj => { dst(obj.info); });
        return NetManager.inst.ExchangePacket(dst_1, new SiegeGetAllianceInfoRequest(alli_no));
    }
    public static Coroutine SiegeSendApp(System.Action<
        ServerApiResult> dst, int alliance_no)
    {
        System.Action<SiegeSendAppResponse> dst_1 = (obj => { dst(obj.result); });
        return NetManager.inst.ExchangePacket(dst_1, new SiegeSendAppRequest(alliance_no));
    }
    public static Coroutine SiegeGetAppList(System.Action<AllianceData[]> dst)
    {
        System.Action<SiegeGetAppListResponse> dst_1 = (obj => { dst(obj.infoS); });
        return NetManager.inst.ExchangePacket(dst_1, new SiegeGetAppListRequest());
    }
    /// <summary>
    /// ans comes before to_guild_no in both the parameter list and the request constructor.
    /// </summary>
    public static Coroutine SiegeAnsAppRes(System.Action<
        ServerApiResult> dst,int ans,int to_guild_no)
    {
        System.Action<SiegeAnsAppResResponse> dst_1 = (obj => { dst(obj.result); });
        return NetManager.inst.ExchangePacket(dst_1, new SiegeAnsAppResRequest(ans,to_guild_no));
    }
    public static Coroutine SiegeRecAppAns(System.Action<AllianceApp> dst)
    {
        System.Action<SiegeRecAppAnsResponse> dst_1 = (obj => { dst(obj.info); });
        // Delivers a single AllianceApp from the response's info field.
        return NetManager.inst.ExchangePacket(dst_1, new SiegeRecAppAnsRequest());
    }
    public static Coroutine SiegeGetAllianceGuild(System.Action<AllianceData[]> dst,int alli_no)
    {
        System.Action<SiegeGetAllianceGuildResponse> dst_1 = (obj => { dst(obj.infoS); });
        return NetManager.inst.ExchangePacket(dst_1, new SiegeGetAllianceGuildRequest(alli_no));
    }

    public static Coroutine SiegeAllianceRelease(System.Action<
        ServerApiResult> dst, int guild_no, int alli_no)
    {
        System.Action<SiegeAllianceReleaseResponse> dst_1 = (obj => { dst(obj.result); });
        // guild_no and alli_no are sent in parameter order.
        return NetManager.inst.ExchangePacket(dst_1, new SiegeAllianceReleaseRequest(guild_no,alli_no));
    }



    // ギルドガーディアン

    public static Coroutine GuildGuardianDelive(System.Action<
        ServerApiResult> dst, int item_no, int amout ,int guardian_no)
    {
        // amout and guardian_no follow item_no in the same order as the parameters.
        System.Action<GuildGuardianDeliveResponse> dst_1 = (obj => { dst(obj.result); });
        return NetManager.inst.ExchangePacket(dst_1, new GuildGuardianDeliveRequest(item_no, amout,guardian_no));
    }


    public static Coroutine GuildGuardianGetDelive(System.Action<GuardianDeliveData[]> dst)
    {
        System.Action<GuildGuardianGetDeliveResponse> dst_1 = (obj => { dst(obj.infoS); });
        return NetManager.inst.ExchangePacket(dst_1, new GuildGuardianGetDeliveRequest());
    }


    public static Coroutine GuildGuardianGet(System.Action<GuardianGetData> dst ,int guardian_no)
    {
        // This response exposes its payload as Info, capitalised unlike the other responses' info.
        System.Action<GuildGuardianGetResponse> dst_1 = (obj => { dst(obj.Info); });
        return NetManager.inst.ExchangePacket(dst_1, new GuildGuardianGetRequest(guardian_no));
    }

    public static Coroutine GuildGuardianGetInfo(System.Action<GuardianData[]> dst)
    {
        System.Action<GuildGuardianGetInfoResponse> dst_1 = (obj => { dst(obj.infoS); });
        return NetManager.inst.ExchangePacket(dst_1, new GuildGuardianGetInfoRequest());
    }


    public static Coroutine GuildGuardianLvUp(System.Action<
        ServerApiResult> dst, long uid)
    {
        System.Action<GuildGuardianLvUpResponse> dst_1 = (obj => { dst(obj.result); });
        return NetManager.inst.ExchangePacket(dst_1, new GuildGuardianLvUpRequest(uid));
    }

    public static Coroutine GuildGuardianStUp(System.Action<
        ServerApiResult> dst, long uid, int mhp, int atk, int matk, int def, int mdef, int cri)
    {
        System.Action<GuildGuardianStUpResponse> dst_1 = (obj => { dst(obj.result); });
        // Sends the uid with six stat values in a fixed order; GuildGuardianStUpConfirmRequest
        // takes the same order.
        return NetManager.inst.ExchangePacket(dst_1, new GuildGuardianStUpRequest(uid, mhp, atk, matk, def, mdef, cri));
    }


    public static Coroutine GuildGuardianStUpConfirm(System.Action<
        ServerApiResult,string> dst, long uid, int mhp, int atk, int matk, int def, int mdef, int cri)
    {
        // Unlike GuildGuardianStUp, the caller also receives proxy_text from the response, next to
        // the result.
        System.Action<GuildGuardianStUpConfirmResponse> dst_1 = (obj => { dst(obj.result,obj.proxy_text); });
        return NetManager.inst.ExchangePacket(dst_1, new GuildGuardianStUpConfirmRequest(uid, mhp, atk, matk, def, mdef, cri));
    }


    public static Coroutine GuildGuardianFacilityUp(System.Action<
        ServerApiResult> dst, int[] item_no, int[] amout)
    {
        System.Action<GuildGuardianFacilityUpResponse> dst_1 = (obj => { dst(obj.result); });
        // limit is the length of item_no. A null item_no throws NullReferenceException before any
        // request is built.
        int limit = item_no.Length;
        return NetManager.inst.ExchangePacket(dst_1, new GuildGuardianFacilityUpRequest(limit, item_no, amout));
    }

    public static Coroutine GuildGuardianFacilityUp(System.Action<
        ServerApiResult> dst, int[] item_no, int[] amout,int [] type)
    {
        System.Action<GuildGuardianFacilityUpResponse> dst_1 = (obj => { dst(obj.result); });

        // Same count rule as the two-array overload, with the type array passed as an extra
        // argument.
        int limit = item_no.Length;
        return NetManager.inst.ExchangePacket(dst_1, new GuildGuardianFacilityUpRequest(limit, item_no, amout,type));
    }

    public static Coroutine GuildGuardianGetFacilityInfo(System.Action<FacilityData[]> dst)
    {
        System.Action<GuildGuardianGetFacilityInfoResponse> dst_1 = (obj => { dst(obj.infoS); });
        return NetManager.inst.ExchangePacket(dst_1, new GuildGuardianGetFacilityInfoRequest());
    }

    public static Coroutine GuildGuardianChange(System.Action<
        ServerApiResult> dst, long uid)
    {
        System.Action<GuildGuardianChangeResponse> dst_1 = (obj => { dst(obj.result); });
        return NetManager.inst.ExchangePacket(dst_1, new GuildGuardianChangeRequest(uid));
    }

    public static Coroutine GuildGuardianRelease(System.Action<
        ServerApiResult> dst, long uid)
    {
        System.Action<GuildGuardianReleaseResponse> dst_1 = (obj => { dst(obj.result); });
        return NetManager.inst.ExchangePacket(dst_1, new GuildGuardianReleaseRequest(uid));
    }


    public static Coroutine GuildGuardianRebirth (System.Action<
        ServerApiResult> dst, long uid,int obj_id)
    {
        System.Action<GuildGuardianRebirthResponse> dst_1 = (obj => { dst(obj.result); });
        // obj_id is sent together with the guardian uid.
        return NetManager.inst.ExchangePacket(dst_1, new GuildGuardianRebirthRequest(uid, obj_id));
    }

    public static Coroutine GuildGuardianGetInfoLAlli(System.Action<GuardianData[]> dst,int alliance_no)
    {
        // Fetches guardian data for the given alliance_no. The method below sends no number at
        // all.
        System.Action<GuildGuardianGetInfoLAlliResponse> dst_1 = (obj => { dst(obj.infoS); });
        return NetManager.inst.ExchangePacket(dst_1, new GuildGuardianGetInfoLAlliRequest(alliance_no));
    }

    public static Coroutine GuildGuardianGetInfoLAllAlli(System.Action<GuardianData[]> dst)
    {
        System.Action<GuildGuardianGetInfoLAllAllianceResponse> dst_1 = (obj => { dst(obj.infoS); });
        return NetManager.inst.ExchangePacket(dst_1, new GuildGuardianGetInfoLAllAllianceRequest());
    }



    // 個性の館
    public static Coroutine HairSalonStart(System.Action<HairSalonStartResponse.Lineup> dst)
    {
        return null;
    }

    public static Coroutine HairSalonModify(System.Action<
        ServerApiResult> dst, ushort hairType, byte hairColor, byte skinColor, short faceType)
    {
        System.Action<HairSalonModifyResponse> dst_1 = (obj => { dst(obj.result); });

        // The fifth request argument is fixed at false for every call made through this method.
        return NetManager.inst.ExchangePacket(dst_1, new HairSalonModifyRequest(hairType, hairColor, skinColor, faceType, false));
    }

}
