/*
 * Wraps client-to-server exchanges for auctions, the inspection display flag, mob fields, job and
 * stat changes, learned skills, tutorial commands and PvP rooms, plus resource download and an
 * on-device asset cache. Nearly every Start method builds one request packet, hands it with a
 * callback to NetManager.inst, and returns the Coroutine that runs the exchange. When the reply
 * arrives, the callback picks the fields the caller wants out of the response and passes them to
 * dst. NetManager.inst must already exist for these calls; only SendClientLogBetaStart checks it
 * for null. WriteCacheInStorage, ConversionFileName and ReadCacheInStorage share one storage
 * folder under persistentDataPath, and PlayerPrefs keeps cache versions keyed by resource path.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;

using UnityEngine;
using ICSharpCode;
using ICSharpCode.SharpZipLib.Zip;

public partial class CommonApi : CommonUtil {
    /// <summary>
    /// Hands the whole InspectionDisplayResponsePacket to dst, so the caller reads whatever result
    /// fields it needs; isEnabled is the only value sent.
    /// </summary>
    public static Coroutine ChangeInspectionDisplayEnabledStart(Action<InspectionDisplayResponsePacket> dst, bool isEnabled) {
        return NetManager.inst.ExchangePacket<InspectionDisplayResponsePacket>(delegate(InspectionDisplayResponsePacket obj) {
            dst(obj);
        }, new InspectionDisplayRequestPacket(isEnabled));
    }

    /// <summary>
    /// Sends a request with no arguments and passes only the IsRelease flag of the reply to dst,
    /// not the packet.
    /// </summary>
    public static Coroutine GetInspectionDisplayStart(Action<bool> dst) {
        return NetManager.inst.ExchangePacket<InspectionDisplayFlagResponsePacket>(delegate(InspectionDisplayFlagResponsePacket packet) {
            dst(packet.IsRelease);
        }, new InspectionDisplayFlagRequestPacket());
    }
    /// <summary>
    /// This overload takes a nullable premium_uid and no buyer flag; the other overload takes a
    /// non-null premium_uid plus is_premium_buyer. Either way dst receives only the server result
    /// code.
    /// </summary>
    public static Coroutine AuctionUploadStart(Action<ServerApiResult> dst, bool from_garage, long item_uid, int amount, int unitprice, int? limit_guild_no, int? limit_chara_no, string password, long? premium_uid) {
        return NetManager.inst.ExchangePacket<AuctionUploadRespons>(delegate(AuctionUploadRespons obj)
        {
            dst(obj.result);
        }, new AuctionUploadRequest(from_garage, item_uid, amount, unitprice, limit_guild_no, limit_chara_no, password, premium_uid));
    }
    /// <summary>
    /// The premium_uid and is_premium_buyer values go into the request as given; the reply handling
    /// matches the nullable overload.
    /// </summary>
    public static Coroutine AuctionUploadStart(Action<ServerApiResult> dst, bool from_garage, long item_uid, int amount, int unitprice, int? limit_guild_no, int? limit_chara_no, string password, long premium_uid, bool is_premium_buyer)
    {
        return NetManager.inst.ExchangePacket<AuctionUploadRespons>(delegate (AuctionUploadRespons obj)
        {
            dst(obj.result);
        }, new AuctionUploadRequest(from_garage, item_uid, amount, unitprice, limit_guild_no, limit_chara_no, password, premium_uid, is_premium_buyer));
    }

    /// <summary>
    /// Buying sends an AuctionDownloadRequest and reports only obj.result; the gain_money field of
    /// the same response type is ignored here.
    /// </summary>
    public static Coroutine AuctionBuyStart(Action<ServerApiResult> dst, AuctionDisplayNo auction_display_no, int amount, bool to_garage, string password) {
        return NetManager.inst.ExchangePacket<AuctionDownloadRespons>(delegate(AuctionDownloadRespons obj) {
            dst(obj.result);
        }, new AuctionDownloadRequest(auction_display_no, amount, to_garage, password));
    }

    /// <summary>
    /// Same as the overload above, with the premium ticket uid added to the request.
    /// </summary>
    public static Coroutine AuctionBuyStart(Action<ServerApiResult> dst, AuctionDisplayNo auction_display_no, int amount, bool to_garage, string password, long premiumticket_uid)
    {
        return NetManager.inst.ExchangePacket<AuctionDownloadRespons>(delegate (AuctionDownloadRespons obj) {
            dst(obj.result);
        }, new AuctionDownloadRequest(auction_display_no, amount, to_garage, password, premiumticket_uid));
    }

    /// <summary>
    /// Withdrawal reuses the buy request type with amount -1 and a null password, and also passes
    /// gain_money from the reply along with the result.
    /// </summary>
    public static Coroutine AuctionWithdrawalStart(Action<ServerApiResult, int> dst, AuctionDisplayNo auction_display_no, bool to_garage) {
        return NetManager.inst.ExchangePacket<AuctionDownloadRespons>(delegate(AuctionDownloadRespons obj) {
            dst(obj.result, obj.gain_money);
        }, new AuctionDownloadRequest(auction_display_no, -1, to_garage, null));
    }

    /// <summary>
    /// Lists the player's own listings; the parameterless AuctionDisplayListRequest constructor
    /// selects them, and only infoS is forwarded.
    /// </summary>
    public static Coroutine AuctionDisplayListByOwnStart(Action<AuctionDisplayInfo[]> dst) {
        return NetManager.inst.ExchangePacket<AuctionDisplayListRespons>(delegate(AuctionDisplayListRespons obj) {
            dst(obj.infoS);
        }, new AuctionDisplayListRequest());
    }
    /// <summary>
    /// Same request as AuctionDisplayListByOwnStart, but sent through ExchangePacketWithDialog,
    /// which also takes the caller's cancel action.
    /// </summary>
    public static Coroutine AuctionDisplayListByOwnStart_WaitDialog(Action<AuctionDisplayInfo[]> dst, Action cancel) {
        return NetManager.inst.ExchangePacketWithDialog<AuctionDisplayListRespons>(delegate (AuctionDisplayListRespons obj) {
            dst(obj.infoS);
        }, cancel, new AuctionDisplayListRequest());
    }

    /// <summary>
    /// recnt_count is passed as both of the first two constructor arguments. dst receives the
    /// listings and exist_repeat, which callers can use to decide whether to page on from a later
    /// order_start_index.
    /// </summary>
    public static Coroutine AuctionDisplayListRecentStart(Action<AuctionDisplayInfo[], bool> dst, byte recnt_count, int order_start_index, int min_money, int max_money, bool isIgnoreTicket, bool isIgnorePasswordProduct) {
        return NetManager.inst.ExchangePacket<AuctionDisplayListRespons>(delegate(AuctionDisplayListRespons obj) {
            dst(obj.infoS, obj.exist_repeat);
        }, new AuctionDisplayListRequest(recnt_count, recnt_count, order_start_index, min_money, max_money, isIgnoreTicket, isIgnorePasswordProduct));
    }

    /// <summary>
    /// Searches for listings whose item numbers appear in item_noS, with price bounds and the two
    /// ignore flags passed straight through.
    /// </summary>
    public static Coroutine AuctionDisplayListByItemNoStart(Action<AuctionDisplayInfo[], bool> dst, byte limit, int[] item_noS, AuctionOrder order, int order_start_index, int min_money, int max_money, bool isIgnoreTicket, bool isIgnorePasswordProduct) {
        return NetManager.inst.ExchangePacket<AuctionDisplayListRespons>(delegate(AuctionDisplayListRespons obj) {
            dst(obj.infoS, obj.exist_repeat);
        }, new AuctionDisplayListRequest(limit, item_noS, order, order_start_index, min_money, max_money, isIgnoreTicket, isIgnorePasswordProduct));
    }

    /// <summary>
    /// The category becomes an item-number range of 1000 numbers: for category 3 the request covers
    /// 3000 through 3999. The ushort casts keep only the low 16 bits, so a category value of 66 or
    /// more would wrap.
    /// </summary>
    public static Coroutine AuctionDisplayListByItemCategoryStart(Action<AuctionDisplayInfo[], bool> dst, byte limit, ItemElementBase.NewItemKind category, AuctionOrder order, int order_start_index, int min_money, int max_money, bool isIgnoreTicket, bool isIgnorePasswordProduct) {
        return NetManager.inst.ExchangePacket<AuctionDisplayListRespons>(delegate(AuctionDisplayListRespons obj) {
            dst(obj.infoS, obj.exist_repeat);
        }, new AuctionDisplayListRequest(limit, (ushort)((int)category * 1000), (ushort)(((int)category + 1) * 1000 - 1), order, order_start_index, min_money, max_money, isIgnoreTicket, isIgnorePasswordProduct));
    }

    /// <summary>
    /// With a subcategory the range shrinks to a single number, category*1000 + subcategory, used
    /// as both bounds; category 3 with subcategory 5 gives 3005 to 3005.
    /// </summary>
    public static Coroutine AuctionDisplayListByItemCategoryStart(Action<AuctionDisplayInfo[], bool> dst, byte limit, ItemElementBase.NewItemKind category, ItemElementBase.NewItemSubKind subcategory, AuctionOrder order, int order_start_index, int min_money, int max_money, bool isIgnoreTicket, bool isIgnorePasswordProduct) {
        return NetManager.inst.ExchangePacket<AuctionDisplayListRespons>(delegate(AuctionDisplayListRespons obj) {
            dst(obj.infoS, obj.exist_repeat);
        }, new AuctionDisplayListRequest(limit, (ushort)((int)category * 1000 + (int)subcategory), (ushort)((int)category * 1000 + (int)subcategory), order, order_start_index, min_money, max_money, isIgnoreTicket, isIgnorePasswordProduct));
    }

    /// <summary>
    /// Passing zero for the last four request arguments leaves item, owner and display-number
    /// filters unset, so paging depends only on limit and start_bid_no.
    /// </summary>
    public static Coroutine AuctionBidListAllStart(Action<AuctionBidInfo[], bool> dst, byte limit, AuctionBidNo start_bid_no) {
        return NetManager.inst.ExchangePacket<AuctionBidListRespons>(delegate(AuctionBidListRespons obj) {
            dst(obj.infoS, obj.exist_repeat);
        }, new AuctionBidListRequest(limit, start_bid_no, 0, 0, 0, 0));
    }

    /// <summary>
    /// Filters the bid list by owner type 0 and the local player's number.
    /// </summary>
    public static Coroutine AuctionBidListByOwnSelStart(Action<AuctionBidInfo[], bool> dst, byte limit, AuctionBidNo start_bid_no) {
        int owner_type = 0;
        // The player number is read when this method is called, before the request is built, so
        // fieldPlayer must already be set.
        int player_no = PlayerController.inst.fieldPlayer.playerNo;
        return NetManager.inst.ExchangePacket<AuctionBidListRespons>(delegate(AuctionBidListRespons obj) {
            dst(obj.infoS, obj.exist_repeat);
        }, new AuctionBidListRequest(limit, start_bid_no, 0, owner_type, player_no, 0));
    }

    /// <summary>
    /// Sends the same owner type 0 and player-number filter as the method above.
    /// </summary>
    public static Coroutine AuctionBidListByOwnBuyStart(Action<AuctionBidInfo[], bool> dst, byte limit, AuctionBidNo start_bid_no) {
        int owner_type = 0;
        int player_no = PlayerController.inst.fieldPlayer.playerNo;
        return NetManager.inst.ExchangePacket<AuctionBidListRespons>(delegate(AuctionBidListRespons obj) {
            dst(obj.infoS, obj.exist_repeat);
        }, new AuctionBidListRequest(limit, start_bid_no, 0, owner_type, player_no, 0));
    }

    /// <summary>
    /// Only the target item number is set as a filter; owner fields stay zero.
    /// </summary>
    public static Coroutine AuctionBidListByItemStart(Action<AuctionBidInfo[], bool> dst, byte limit, AuctionBidNo start_bid_no, int target_item_no) {
        return NetManager.inst.ExchangePacket<AuctionBidListRespons>(delegate(AuctionBidListRespons obj) {
            dst(obj.infoS, obj.exist_repeat);
        }, new AuctionBidListRequest(limit, start_bid_no, target_item_no, 0, 0, 0));
    }

    /// <summary>
    /// Asks for at most one record filtered by display number. dst gets the first record, or null
    /// when infoS is empty.
    /// </summary>
    public static Coroutine AuctionBidListByDisplayNo(Action<AuctionBidInfo?> dst, AuctionDisplayNo display_no) {
        return NetManager.inst.ExchangePacket<AuctionBidListRespons>(delegate(AuctionBidListRespons obj) {
            dst(obj.infoS.Length > 0 ? obj.infoS[0] : null);
        }, new AuctionBidListRequest(1, 0, 0, 0, 0, display_no));
    }

    /// <summary>
    /// Requests item details and accepts a reply of any ResponsePacket type; the trap predicate
    /// below picks which incoming packet counts as the answer.
    /// </summary>
    public static Coroutine AuctionItemGetDatailStart(Action<ResponsePacket> dst, long item_uid) {
        return NetManager.inst.ExchangePacketWithTrap<ResponsePacket>(delegate(ResponsePacket obj) {
            dst(obj);
        }, new AuctionItemDetailRequest(item_uid), delegate(ResponsePacket obj) {
            // A packet matches only if it is one of the three item-info response types and its
            // inUniqueNo equals the requested item_uid; any other packet fails this test.
            return (obj is ItemInfoWeaponResponsePacket && (obj as ItemInfoWeaponResponsePacket).inUniqueNo == item_uid)
                || (obj is ItemInfoClothingResponsePacket && (obj as ItemInfoClothingResponsePacket).inUniqueNo == item_uid)
                || (obj is ItemInfoUnkownResponsePacket && (obj as ItemInfoUnkownResponsePacket).inUniqueNo == item_uid);
        });
    }

    /// <summary>
    /// force_entrance goes to the server unchanged; dst gets only the result code.
    /// </summary>
    public static Coroutine DoDeadReturnStart(Action<ServerApiResult> dst, bool force_entrance) {
        return NetManager.inst.ExchangePacket<MobfieldDeadReturnResponse>(delegate(MobfieldDeadReturnResponse obj) {
            dst(obj.result);
        }, new MobfieldDeadReturnRequest(force_entrance));
    }

    /// <summary>
    /// Returns the mob field info array for the given field number straight from the reply.
    /// </summary>
    public static Coroutine GetMobfieldInfoStart(Action<MobfieldInfo[]> dst, int field_no) {
        return NetManager.inst.ExchangePacket<MobfieldInfoRespons>(delegate(MobfieldInfoRespons obj) {
            dst(obj.infoS);
        }, new MobfieldInfoRequest(field_no));
    }

    /// <summary>
    /// Sends the text as a "clientlog" game command right away, with no check that the connection
    /// is authenticated.
    /// </summary>
    public static void SendClientLog(string text) {
        GameCommandApi.RequestCommand("clientlog", text);
    }

    /// <summary>
    /// Private; it is reached only through SendClientLogBetaTask, which makes sure authentication
    /// is in place first.
    /// </summary>
    private static void SendClientLogBeta(string text) {
        GameCommandApi.RequestCommand("clientlog2", text);
    }

    /// <summary>
    /// Returns null without sending anything when NetManager.inst does not exist. Otherwise the
    /// task runs on NetManager's coroutine host.
    /// </summary>
    public static Coroutine SendClientLogBetaStart(string text) {
        if (NetManager.inst != null)
            return NetManager.inst.StartCoroutine(SendClientLogBetaTask(text));

        return null;
    }

    /// <summary>
    /// When the client is not yet logged in, it first waits for StartAuth, then sends the log, then
    /// calls EndAuth. needLogin is captured once at the start, so EndAuth is called only for an
    /// authentication this task started itself.
    /// </summary>
    static IEnumerator SendClientLogBetaTask(string text) {
        bool needLogin = (NetManager.inst.isAuthLogin == false);
        if (needLogin)
            yield return NetManager.inst.StartAuth();

        SendClientLogBeta(text);

        if (needLogin)
            NetManager.inst.EndAuth();
    }

    /// <summary>
    /// dst receives the result code and the takeOff value from the reply.
    /// </summary>
    public static Coroutine JobChangeStart(Action<ServerApiResult, int> dst, int job_no) {
        return NetManager.inst.ExchangePacket<JobChangeRespons>(delegate(JobChangeRespons obj) {
            dst(obj.result, obj.takeOff);
        }, new JobChangeRequest(job_no));
    }

    /// <summary>
    /// Asks the server to compute status for the given five stat values; wvw_mode defaults to
    /// false. Both the result and the computed status packet are forwarded.
    /// </summary>
    public static Coroutine CalcChangeStatusStart(Action<StatusApplyResponsepPacket.Result, ChrStatResponsePacket> dst, short in_DEX, short in_STR, short in_INT, short in_MEN, short in_VIT, bool wvw_mode = false) {
        return NetManager.inst.ExchangePacket<ChrStatCalcResponsePacket>(delegate(ChrStatCalcResponsePacket obj) {
            dst(obj.result, obj.status);
        }, new ChrStatCalcRequestPacket(in_DEX, in_STR, in_INT, in_MEN, in_VIT, wvw_mode));
    }


    /// <summary>
    /// Requests the learned-skill list with both request flags false and forwards only the skill
    /// item numbers.
    /// </summary>
    public static Coroutine LerningSkillLoadListStart(Action<int[]> dst) {
        return NetManager.inst.ExchangePacketWithTrap<LerningSkillLoadResponsePacket>(delegate(LerningSkillLoadResponsePacket obj) {
            dst(obj.skillitem_noS);
        }, new LerningSkillLoadRequest(false, false), delegate(LerningSkillLoadResponsePacket obj) {
            // The trap accepts a reply whose player_no is 0 or the local player's number; replies
            // for other players are not treated as the answer.
            return obj.player_no == 0 || obj.player_no == PlayerController.inst.fieldPlayer.playerNo;
        });
    }

    /// <summary>
    /// Same as the overload above, except the caller chooses the first request flag.
    /// </summary>
    public static Coroutine LerningSkillLoadListStart(Action<int[]> dst, bool request_all) {
        return NetManager.inst.ExchangePacketWithTrap<LerningSkillLoadResponsePacket>(delegate (LerningSkillLoadResponsePacket obj) {
            dst(obj.skillitem_noS);
        }, new LerningSkillLoadRequest(request_all, false), delegate (LerningSkillLoadResponsePacket obj) {
            return obj.player_no == 0 || obj.player_no == PlayerController.inst.fieldPlayer.playerNo;
        });
    }

    /// <summary>
    /// Forwards the detailed infoS array instead of the plain number list; both request flags come
    /// from the caller.
    /// </summary>
    public static Coroutine LerningSkillLoadListStart(Action<LerningSkillLoadResponsePacket.LerningSkillInfo[]> dst, bool request_all, bool request_gage)
    {
        return NetManager.inst.ExchangePacketWithTrap<LerningSkillLoadResponsePacket>(delegate (LerningSkillLoadResponsePacket obj) {
            dst(obj.infoS);
        }, new LerningSkillLoadRequest(request_all, request_gage), delegate (LerningSkillLoadResponsePacket obj) {
            return obj.player_no == 0 || obj.player_no == PlayerController.inst.fieldPlayer.playerNo;
        });
    }

    /// <summary>
    /// Forwards three arrays from one reply: learned skill numbers, slot skill numbers and
    /// reincarnation bonus skill numbers.
    /// </summary>
    public static Coroutine LerningSkillLoadListStart(Action<int[], int[], int[]> dst, bool request_all, bool request_gage)
    {
        return NetManager.inst.ExchangePacketWithTrap<LerningSkillLoadResponsePacket>(delegate (LerningSkillLoadResponsePacket obj) {
            dst(obj.skillitem_noS, obj.slot_skillitem_noS, obj.reincarnation_bonus_skillitem_noS);
        }, new LerningSkillLoadRequest(request_all, request_gage), delegate (LerningSkillLoadResponsePacket obj) {
            return obj.player_no == 0 || obj.player_no == PlayerController.inst.fieldPlayer.playerNo;
        });
    }

    /// <summary>
    /// Hands the whole response to dst; the request is fixed to request_all true and request_gage
    /// false.
    /// </summary>
    public static Coroutine LerningSkillLoadListStart(Action<LerningSkillLoadResponsePacket> dst)
    {
        return NetManager.inst.ExchangePacketWithTrap<LerningSkillLoadResponsePacket>(delegate (LerningSkillLoadResponsePacket obj) {
            dst(obj);
        }, new LerningSkillLoadRequest(true, false), delegate (LerningSkillLoadResponsePacket obj) {
            return obj.player_no == 0 || obj.player_no == PlayerController.inst.fieldPlayer.playerNo;
        });
    }

    /// <summary>
    /// Combines the detailed infoS array with the slot and reincarnation bonus number arrays from
    /// the same reply.
    /// </summary>
    public static Coroutine LerningSkillLoadListStart(Action<LerningSkillLoadResponsePacket.LerningSkillInfo[], int[], int[]> dst, bool request_all, bool request_gage)
    {
        return NetManager.inst.ExchangePacketWithTrap<LerningSkillLoadResponsePacket>(delegate (LerningSkillLoadResponsePacket obj) {
            dst(obj.infoS, obj.slot_skillitem_noS, obj.reincarnation_bonus_skillitem_noS);
        }, new LerningSkillLoadRequest(request_all, request_gage), delegate (LerningSkillLoadResponsePacket obj) {
            return obj.player_no == 0 || obj.player_no == PlayerController.inst.fieldPlayer.playerNo;
        });
    }


    /// <summary>
    /// Sends a reset request with no arguments and reports only the result code.
    /// </summary>
    public static Coroutine LerningSkillResetStart(Action<ServerApiResult> dst) {
        return NetManager.inst.ExchangePacket<LerningSkillResetResponsePacket>(delegate(LerningSkillResetResponsePacket obj) {
            dst(obj.result);
        }, new LerningSkillResetRequest());
    }

    /// <summary>
    /// Sends one skill item number; dst gets the result code.
    /// </summary>
    public static Coroutine LerningSkillLernStart(Action<ServerApiResult> dst, int skillitem_no) {
        return NetManager.inst.ExchangePacket<LerningSkillLernResponsePacket>(delegate(LerningSkillLernResponsePacket obj) {
            dst(obj.result);
        }, new LerningSkillLernRequest(skillitem_no));
    }

    /// <summary>
    /// enable is sent with the skill item number; only the result code comes back.
    /// </summary>
    public static Coroutine LerningSkillUseStart(Action<ServerApiResult> dst, int skillitem_no, bool enable) {
        return NetManager.inst.ExchangePacket<LerningSkillUseResponse>(delegate(LerningSkillUseResponse obj) {
            dst(obj.result);
        }, new LerningSkillUseRequest(skillitem_no, enable));
    }

    /// <summary>
    /// Tutorial requests carry a command name and a space-separated argument string: item 100 with
    /// amount 3 becomes "100 3".
    /// </summary>
    public static Coroutine CallTutorialSpecialGetItemStart(Action<ServerApiResult> dst, int item_no, int amount) {
        return NetManager.inst.ExchangePacket<TutorialSpecialResponsePacket>(delegate(TutorialSpecialResponsePacket obj) {
            dst(obj.result);
        }, new TutorialSpecialRequest("GetItem", string.Format("{0} {1}", item_no, amount)));
    }

    /// <summary>
    /// The position's x, y and z follow the mob number and level in one string; string.Format
    /// writes the floats using the current culture's number format.
    /// </summary>
    public static Coroutine CallTutorialSpecialPopMobStart(Action<ServerApiResult> dst, int mob_no, int mob_lv, Vector3 pos) {
        return NetManager.inst.ExchangePacket<TutorialSpecialResponsePacket>(delegate(TutorialSpecialResponsePacket obj) {
            dst(obj.result);
        }, new TutorialSpecialRequest("PopMob", string.Format("{0} {1} {2} {3} {4}", mob_no, mob_lv, pos.x, pos.y, pos.z)));        
    }

    /// <summary>
    /// The command needs no arguments, so an empty argument string is sent.
    /// </summary>
    public static Coroutine CallTutorialSpecialRemMobAllStart(Action<ServerApiResult> dst) {
        return NetManager.inst.ExchangePacket<TutorialSpecialResponsePacket>(delegate(TutorialSpecialResponsePacket obj) {
            dst(obj.result);
        }, new TutorialSpecialRequest("RemMobAll", string.Empty));
    }
    
    /// <summary>
    /// Joins the current resource server URL with resourcePath. Giving a one-byte body makes
    /// Unity's WWW send a POST, and the Cache-Control header asks that the response not come from a
    /// cache.
    /// </summary>
    public static WWW LoadWWWResource(string resourcePath) {
        return new WWW(ServerInfo.currentServerInfo.ResourceServerUrl + resourcePath, new byte[1], new Dictionary<string, string>{{"Cache-Control", "no-cache"}});
    }

    /// <summary>
    /// Encodes the name, without any ".unity3d" text, into characters from alphatable, five bits
    /// per character. A null fileName throws in Replace.
    /// </summary>
    public static string ConversionFileName(string fileName)
    {
        // Encoding.Default depends on the platform, so the same name may give different bytes, and
        // so different output, on different systems.
        byte[] src = System.Text.Encoding.Default.GetBytes(fileName.Replace(".unity3d", string.Empty));
        int totalBit = src.Length * 8;
        // One slot per five bits, plus one: two bytes give 16 bits and 4 slots. When the bit count
        // is a multiple of 5, the final slot stays 0. An empty name gives one slot holding 0.
        byte[] tempTable = new byte[totalBit / 5 + 1];

        for (int i = 0; i < totalBit; i++) {
            // Copies bit i, counting from the high bit of each byte, into slot i/5 from the high
            // end. For the single byte 10110011 this gives slot 0 = 10110 (22) and slot 1 = 01100
            // (12).
            tempTable[i / 5] |= (byte)(((src[i / 8] >> (7 - i % 8)) & 1) << (4 - i % 5));
        }

        char[] filename = new char[tempTable.Length];
        for (int i = 0; i < tempTable.Length; i++) {
            // Each slot holds 0 to 31, so alphatable needs at least 32 entries.
            filename[i] = alphatable[tempTable[i]];
        }

        return new string(filename);
    }

    /// <summary>
    /// Writes the downloaded bytes only when the stored version differs from version or the file is
    /// missing. PlayerPrefs.GetInt returns 0 for an unknown key, so version 0 with an existing file
    /// skips the write.
    /// </summary>
    public static void WriteCacheInStorage(WWW obj, string resourcePath, int version) {
        string saveFileName = ConversionFileName(resourcePath);
        string saveFileFullPath = Application.persistentDataPath + ASSET_SAVE_PATH + saveFileName;
        if (PlayerPrefs.GetInt(resourcePath) != version || !File.Exists(saveFileFullPath)) {
            string savePath = Path.GetDirectoryName(saveFileFullPath);
            // Creates the target folder before writing, because File.WriteAllBytes does not create
            // folders.
            if (!Directory.Exists(savePath)) {
                DirectoryInfo info = Directory.CreateDirectory(savePath);
            }
            
            try
            {
                // The version is recorded only after the write succeeds, so if the write throws,
                // the stored version stays old and the next call tries again. Any exception here
                // is swallowed.
                File.WriteAllBytes(saveFileFullPath, obj.bytes);
                PlayerPrefs.SetInt(resourcePath, version);
            }
            catch (Exception)
            {
                // ignore
            }
        }
    }

    public static WWW ReadCacheInStorage(string resourcePath)
    {
        // Builds a file URL from the same folder but appends resourcePath unchanged. To reach a
        // file written by WriteCacheInStorage, the argument must be the name ConversionFileName
        // produced.
        string path = "file:///" + Application.persistentDataPath + ASSET_SAVE_PATH + resourcePath;
        return new WWW(path);
    }

    /// <summary> プレイヤーが使う手出し用↓ </summary>
    public static Coroutine PvpMakeRoomStart(Action<ServerApiResult> dst, int map_no, int maximum_jon, int timeLimit_sec, int waitTime_sec, string comment, string password, FieldVsRule rule, int rule_option, int id, int limit_lv_min, int limit_lv_max, bool inspection_ok, PvRuleElement.TeamType teamType, bool countMode, int limit_rein_min, int limit_rein_max, string roomName) {
        // Player-made rooms always use PvpRoomMode.Pvp, and the last two request arguments are
        // fixed at false and 0.
        return NetManager.inst.ExchangePacket<PvpMakeRoomResponsePacket>(delegate(PvpMakeRoomResponsePacket obj)
        {
            dst(obj.result);
        }, new PvpMakeRoomRequest(map_no, maximum_jon, timeLimit_sec, waitTime_sec, comment, password, rule, rule_option, PvpRoomMode.Pvp, id, limit_lv_min, limit_lv_max, inspection_ok, teamType, countMode, limit_rein_min, limit_rein_max, roomName, false, 0));
    }

    /// <summary>
    /// Official rooms pass the tournament number where player rooms pass an id. They also fix
    /// inspection on, team type SEACH_INVALID, count mode off, the reincarnation bounds at 0 and
    /// -1, and an empty room name.
    /// </summary>
    public static Coroutine OfficialPvpMakeRoomStart(Action<ServerApiResult> dst, int map_no, int maximum_jon, int timeLimit_sec, int waitTime_sec, string comment, string password, FieldVsRule rule, int rule_option, int tournament_no, int limit_lv_min, int limit_lv_max) {
        return NetManager.inst.ExchangePacket<PvpMakeRoomResponsePacket>(delegate (PvpMakeRoomResponsePacket obj)
        {
            dst(obj.result);
        }, new PvpMakeRoomRequest(map_no, maximum_jon, timeLimit_sec, waitTime_sec, comment, password, rule, rule_option, PvpRoomMode.Officialpvp, tournament_no, limit_lv_min, limit_lv_max, true, PvRuleElement.TeamType.SEACH_INVALID, false, 0, -1, string.Empty, false, 0));
    }

    /// <summary>
    /// Lists ordinary PvP rooms without inspection; the caller chooses the organize type, team type
    /// and count mode.
    /// </summary>
    public static Coroutine PvpListRoomStart(Action<PvpListRoomResponsePacket> dst, int serch_organize_type, PvRuleElement.TeamType search_teamType, bool is_count_mode) {
        return NetManager.inst.ExchangePacket<PvpListRoomResponsePacket>(delegate(PvpListRoomResponsePacket obj)
        {
            dst(obj);
        }, new PvpListRequest(false, serch_organize_type, PvpRoomMode.Pvp, search_teamType, is_count_mode));
    }

    /// <summary>
    /// Same list with no filters: organize type 0, team type SEACH_INVALID and count mode off.
    /// </summary>
    public static Coroutine PvpListRoomStart(Action<PvpListRoomResponsePacket> dst) {
        return NetManager.inst.ExchangePacket<PvpListRoomResponsePacket>(delegate(PvpListRoomResponsePacket obj)
        {
            dst(obj);
        }, new PvpListRequest(false, 0, PvpRoomMode.Pvp, PvRuleElement.TeamType.SEACH_INVALID, false));
    }

    /// <summary>
    /// Lists official rooms for a tournament number with is_inspection false.
    /// </summary>
    public static Coroutine OfficialPvpListRoomStart(Action<PvpListRoomResponsePacket> dst, int serch_organize_type, int touNo) {
        return NetManager.inst.ExchangePacket<PvpListRoomResponsePacket>(delegate (PvpListRoomResponsePacket obj)
        {
            dst(obj);
        }, new PvpListRequest(false, serch_organize_type,PvpRoomMode.Officialpvp, touNo));
    }

    /// <summary>
    /// As above, but the caller chooses the inspection flag.
    /// </summary>
    public static Coroutine OfficialPvpListRoomStart(Action<PvpListRoomResponsePacket> dst, bool is_inspection, int serch_organize_type, int touNo) {
        return NetManager.inst.ExchangePacket<PvpListRoomResponsePacket>(delegate (PvpListRoomResponsePacket obj)
        {
            dst(obj);
        }, new PvpListRequest(is_inspection, serch_organize_type, PvpRoomMode.Officialpvp, touNo));
    }

    /// <summary>
    /// dst receives the nullable detail info exactly as it comes in the reply.
    /// </summary>
    public static Coroutine PvpGetRoomDetailStart(Action<PvpRoomDetailInfo?> dst, long room_uid) {
        return NetManager.inst.ExchangePacket<PvpRoomDetailResponsePacket>(delegate(PvpRoomDetailResponsePacket obj)
        {
            dst(obj.info);
        }, new PvpRoomDetailRequest(room_uid));
    }

    /// <summary>
    /// Sends room uid 0 instead of a caller-given uid.
    /// </summary>
    public static Coroutine PvpGetRoomDetailStart(Action<PvpRoomDetailInfo?> dst) 
    {
        return NetManager.inst.ExchangePacket<PvpRoomDetailResponsePacket>(delegate(PvpRoomDetailResponsePacket obj)
        {
            dst(obj.info);
        }, new PvpRoomDetailRequest(0));
    }

    /// <summary>
    /// Reports only the result code of the reservation.
    /// </summary>
    public static Coroutine PvpReserveStart(Action<ServerApiResult> dst, long room_uid) {
        return NetManager.inst.ExchangePacket<PvpReserveResponsePacket>(delegate(PvpReserveResponsePacket obj)
        {
            dst(obj.result);
        }, new PvpReserveRequest(room_uid));
    }

    /// <summary>
    /// Same request, but hands over the whole response packet for callers that need more than the
    /// result code.
    /// </summary>
    public static Coroutine PvpReserveStart(Action<PvpReserveResponsePacket> dst, long room_uid) {
        return NetManager.inst.ExchangePacket<PvpReserveResponsePacket>(delegate(PvpReserveResponsePacket obj)
        {
            dst(obj);
        }, new PvpReserveRequest(room_uid));
    }

    /// <summary>
    /// Requests player details with argument 0 and forwards the infoS array.
    /// </summary>
    public static Coroutine PvpGetRoomPlayerDetailStart(Action<PvpRoomPalyerInfo[]> dst) {
        return NetManager.inst.ExchangePacket<PvpRoomPlayerDetailResponsePacket>(delegate(PvpRoomPlayerDetailResponsePacket obj)
        {
            dst(obj.infoS);
        }, new PvpRoomPlayerDetailRequest(0));
    }

    /// <summary>
    /// Cancels a reservation by room uid using PvpReserveCancelRequest; dst gets only the result
    /// code.
    /// </summary>
    public static Coroutine PvpCancelStart(Action<ServerApiResult> dst, long room_uid) {
        return NetManager.inst.ExchangePacket<PvpCancelResponsePacket>(delegate(PvpCancelResponsePacket obj)
        {
            dst(obj.result);
        }, new PvpReserveCancelRequest(room_uid));
    }

    public static void PvpEnterMap(long room_uid) {
        // The map number sent is 2100000000 plus the room uid cast to int; room uid 5 gives
        // 2100000005.
        GameCommandApi.RequestCommand("mapchange", 2100000000 + (int)room_uid);
    }

    /// <summary>
    /// Sends the force-start request with argument 0 and reports the result code.
    /// </summary>
    public static Coroutine PvpForceStart(Action<ServerApiResult> dst) {
        return NetManager.inst.ExchangePacket<PvpForceStartResponsePacket>(delegate(PvpForceStartResponsePacket obj)
        {
            dst(obj.result);
        }, new PvpForceStartRequest(0));
    }

    /// <summary>
    /// Fetches the total ranking for the chosen course and forwards the infoS array as received.
    /// </summary>
    public static Coroutine PvpGetTotalRankingStart(Action<PvpTotalRanking[]> dst, PvpTotalRankingCorse corse) 
    {
        return NetManager.inst.ExchangePacket<PvpTotalRankingResponsePacket>(delegate (PvpTotalRankingResponsePacket obj)
        {
            dst(obj.infoS);
        }, new PvpTotalRankingRequest(corse));
    }
}
