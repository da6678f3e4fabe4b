/*
 * Wraps server requests as static coroutine helpers that feed each reply to a caller-supplied
 * callback. Most methods take one of two routes. NetManager.inst.ExchangePacket sends a typed
 * request packet and hands back a typed response. GameCommandApi.CallCommand sends a command name
 * with arguments and returns a string array that is parsed by position. A few methods use
 * RequestCommand, which sends a command with no callback, and no coroutine is returned.
 * MailLoadListStart_Division and SkillShortcutUpdateInternal chain several exchanges, waiting for
 * each reply before sending the next, and report once at the end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class CommonApi : CommonUtil
{
    // ホームタウンを変更する
    public static Coroutine ChangeHomeStart( System.Action<ServerApiResult> dst, int map_no, int entrance_no)
    {
        // Sends map and entrance numbers as command arguments; the first reply field is parsed and
        // cast to ServerApiResult, so a non-numeric field makes int.Parse throw inside the
        // callback and dst is never reached.
        return GameCommandApi.CallCommand( (string[] res) =>
            {
                dst((ServerApiResult)int.Parse(res[0]));
            },
            "ChangeHome",
            map_no, entrance_no);
    }
    // 現在のホーム情報を取得する
    public static Coroutine GetHomeInfoStart(System.Action<int, int> dst)
    {
        // The reply must carry at least two numeric fields; they are handed to dst in reply order,
        // res[0] then res[1].
        return GameCommandApi.CallCommand((string[] res) =>
        {
            dst(int.Parse(res[0]), int.Parse(res[1]));
        },
            "GetHomeInfo");
    }
    //全インベントリ情報要求
    public static Coroutine ListupInventoryFullStart(System.Action<InventoryFullListResponsePacket> dst, InventoryType inve)
    {
        // The whole response packet is passed through; the request's second constructor argument
        // is fixed at true for every call made through this wrapper.
        return NetManager.inst.ExchangePacket<InventoryFullListResponsePacket>(
            (InventoryFullListResponsePacket obj) =>
            {
                dst(obj);
            },
            new InventoryFullListRequestPacket(inve, true));
    }
    // アイテムをロックする
    public static Coroutine ItemLockStart(System.Action<ServerApiResult> dst, long item_id, bool locked)
    {
        // Only the result code reaches the caller; the item id and lock flag travel in the request
        // and are not read back from the response.
        return NetManager.inst.ExchangePacket<ItemLockResponse>(
            (ItemLockResponse obj) =>
            {
                dst(obj.result);
            },
            new ItemLockRequest(item_id, locked)
        );
    }
    // ギルドチャットに書き込み
    public static Coroutine GuildMessagePostStart(System.Action<ServerApiResult> dst, string text)
    {
        // The text goes into the request as given, and only the result code comes back.
        return NetManager.inst.ExchangePacket<GuildMessagePostResponse>(
            (GuildMessagePostResponse obj) =>
            {
                dst(obj.result);
            },
            new GuildMessagePostRequest(text));
    }

    // ギルドチャットのログを取得
    public static Coroutine GuildMessageListStart(System.Action<GuildMessageElement[]> dst)
    {
        // Sends a request with no paging arguments and forwards only the element array, so any
        // paging flag in the response is not passed on.
        return NetManager.inst.ExchangePacket<GuildMessageListResponse>(
            (GuildMessageListResponse obj) =>
            {
                dst(obj.infoS);
            }, new GuildMessageListRequest());
    }

    // ギルドチャットのログを取得
    public static Coroutine GuildMessageListStart(System.Action<GuildMessageElement[], bool> dst, int limit_start, int row_count)
    {
        // Paging variant: limit_start and row_count go into the request, and obj.isNext is
        // forwarded with the elements so the caller can choose the next start value from it.
        return NetManager.inst.ExchangePacket<GuildMessageListResponse>(
            (GuildMessageListResponse obj) =>
            {
                dst(obj.infoS, obj.isNext);
            }, new GuildMessageListRequest(limit_start, row_count));
    }

    // 初心者冒険データとして再登録する
    public static Coroutine BeginnerStatusResetStart(System.Action<ServerApiResult> dst)
    {
        return GameCommandApi.CallCommand((string[] res) =>
        {
            // The reply's first field is the result code, cast the same way as in the other
            // command wrappers.
            dst((ServerApiResult)int.Parse(res[0]));
        },
            "BeginnerStatusReset");
    }

    // 初心者専用職業変更
    public static Coroutine BeginnerJobChangeStart(System.Action<ServerApiResult, int> dst, int job_no)
    {
        return GameCommandApi.CallCommand((string[] res) =>
        {
            // The reply needs two numeric fields, result code first and an integer second; fewer
            // fields makes the index throw inside the callback.
            dst((ServerApiResult)int.Parse(res[0]), int.Parse(res[1]));
        },
            "BeginnerJobChange", job_no);
    }

    //使用サーバーからの命令　部屋名を取得
    public static Coroutine GetRoomTeamNameStart (System.Action<string> dst, GameConstants.TeamType team_type)
    {
        // The team type is sent as its integer value, and the first reply field is compared
        // against it; on a mismatch dst is not invoked at all, so a caller must not wait on this
        // callback being called.
        return GameCommandApi.CallCommand((string[] res) =>
        {
            //　ID一致チェック
            if (int.Parse(res[0]) == (int)team_type)
            {
                dst(res[1]);
            }
        }, "GetRoomTeamName",(int)team_type);
    }

    // PvPポイント取得
    public static Coroutine GetPvpScoreStart(System.Action<int> dst)
    {
        // A single integer score is read from the first reply field.
        return GameCommandApi.CallCommand((string[] res) =>
        {
            dst(int.Parse(res[0]));
        },"GetPvpScore");
    }

    // ギルドPvPポイント取得
    public static Coroutine GetGuildPvpScoreStart(System.Action<int> dst)
    {
        // Same shape as GetPvpScoreStart, differing only in the command name.
        return GameCommandApi.CallCommand((string[] res) =>
        {
            dst(int.Parse(res[0]));
        }, "GetGuildPvpScore");
    }

    // ギルドスキル使用開始
    public static Coroutine GuildSkillUseStart( System.Action< ServerApiResult > dst, int skill_no )
    {
        // The skill number goes into the request and only the result code is returned.
        return NetManager.inst.ExchangePacket<GuildSkillUseResponse>(
            ( GuildSkillUseResponse obj ) =>
            {
                dst( obj.result );
            },
            new GuildSkillUseRequest( skill_no )
        );
    }

    // ギルドスキル情報取得
    public static Coroutine GuildSkillListStart( System.Action< GuildSkillInfo[] > dst )
    {
        // The info array from the response is forwarded unchanged.
        return NetManager.inst.ExchangePacket<GuildSkillListResponse>(
            ( GuildSkillListResponse obj ) =>
            {
                dst( obj.infoS );
            },
            new GuildSkillListRequest()
        );
    }

    /// <summary>
    /// 近くのキャラクター一覧を取得する
    /// </summary>
    public static Coroutine NearCharacterListStart(System.Action<NearCharacterInfoResponse.NearCharacterInfo[]> dst)
    {
        // Sends a request with no arguments; only infoS of the response reaches dst.
        return NetManager.inst.ExchangePacket<NearCharacterInfoResponse>(
            (NearCharacterInfoResponse obj) =>
            {
                dst(obj.infoS);
            },
            new NearCharacterInfoRequest());
    }

    // ギルドレベルアップ
    public static Coroutine GuildLevelUpStart( System.Action< int > _dst )
    {
        // The first reply field is returned as a plain int rather than cast to ServerApiResult as
        // most other command wrappers here do.
        return GameCommandApi.CallCommand( ( string[] _result ) => {
                _dst( int.Parse( _result[0] ) );
            },
            "GuildLevelUp"
        );
    }

    // ギルドレベルアップ確認
    public static Coroutine GuildLevelUpCheckStart( System.Action< ServerApiResult, GuildLevelUpCheckInfo[] > _dst )
    {
        // Both the result code and the info array are forwarded, so the caller can check the code
        // before reading the array.
        return NetManager.inst.ExchangePacket<GuildLevelUpCheckResponse>(
            ( GuildLevelUpCheckResponse _obj ) =>
            {
                _dst( _obj.result, _obj.infoS );
            },
            new GuildLevelUpCheckRequest()
        );
    }

    // メール情報を受信する
    public static Coroutine MailLoadListStart(System.Action<MailInfo[]> dst,MailGroup group)
    {
        // This overload forwards only infoS; the response's isRestExist flag is dropped.
        return NetManager.inst.ExchangePacket<MailLoadResponse>((MailLoadResponse obj) =>
        {
            dst(obj.infoS);
        }, new MailLoadRequest(group));
    }
    // メール情報を受信する
    public static Coroutine MailLoadListStart(System.Action<MailInfo[], bool> dst, MailGroup group)
    {
        // Same request as the one-argument overload, but isRestExist is also passed so the caller
        // can tell whether more mail remains.
        return NetManager.inst.ExchangePacket<MailLoadResponse>((MailLoadResponse obj) =>
        {
            dst(obj.infoS, obj.isRestExist);
        }, new MailLoadRequest(group));
    }

    /// <summary>
    /// メールを分割して受信する
    /// </summary>
    /// <param name="dst">結果を返すコールバック</param>
    /// <param name="group">メールグループ</param>
    /// <param name="receiveCountPerPacket">1回の受信数</param>
    /// <param name="receiveCountMax">全てのメールを受信した後の配列に格納する最大数</param>
    public static IEnumerator MailLoadListStart_Division(System.Action<List<MailInfo>> dst, MailGroup group, short receiveCountPerPacket, int receiveCountMax)
    {
        // Collects every page received; it is what dst finally gets.
        List<MailInfo> mailList = new List<MailInfo>();
        // Written by the callback and read by the loop test, so it carries the size of the last
        // page out of the lambda.
        int receiveLength = 0;
        // The loop repeats only while a page came back full; a page shorter than
        // receiveCountPerPacket is taken to be the last.
        do
        {
            // Reset on each pass so that, if an exchange finishes without calling back (for
            // example when the internal method returns null for an unhandled group and the yield
            // waits one frame), the value stays 0 and the loop ends instead of repeating.
            receiveLength = 0;
            // Caps each request at the room left under receiveCountMax: with 20 per packet and a
            // maximum of 50, the requests ask for 20, 20, then 10, and the short third page ends
            // the loop.
            int reqestCount = Mathf.Min(receiveCountMax - mailList.Count, receiveCountPerPacket);
            // The start index is the number already held, so each page begins where the last
            // ended; both values are cast to short, so counts above short.MaxValue would wrap.
            yield return MailLoadListStartInternal(
                (dest) => 
                { 
                    receiveLength = dest.Count;  
                    mailList.AddRange(dest);},
                group,
                (short)mailList.Count,
                (short)reqestCount
                );
        } while (receiveLength >= receiveCountPerPacket);
        // Called once after the loop, with an empty list if nothing arrived.
        dst(mailList);
    }
    /// <summary>
    /// MailLoadRequestをメールグループ別に処理する
    /// </summary>
    private static Coroutine MailLoadListStartInternal(System.Action<List<MailInfo>> dst, MailGroup group, short startIndex, short count)
    {
        // Picks the request and response packet pair for the group; each response's MailInfos list
        // is passed straight to dst.
        switch (group)
        {
            case MailGroup.Friend:
                return NetManager.inst.ExchangePacket<FriendMailResponsePacket>((FriendMailResponsePacket obj) => { dst(obj.MailInfos); },
                    new FriendMailRequestPacket(startIndex, count));
            case MailGroup.Guild:
                return NetManager.inst.ExchangePacket<GuildMailResponsePacket>((GuildMailResponsePacket obj) => { dst(obj.MailInfos); },
                    new GuildMailRequestPacket(startIndex, count));
            case MailGroup.SelfSend:
                return NetManager.inst.ExchangePacket<FriendSendMailResponsePacket>((FriendSendMailResponsePacket obj) => { dst(obj.MailInfos); },
                    new FriendSendMailRequestPacket(startIndex, count));
            case MailGroup.SelfSendGuild:
                return NetManager.inst.ExchangePacket<GuildSendMailResponsePacket>((GuildSendMailResponsePacket obj) => { dst(obj.MailInfos); },
                    new GuildSendMailRequestPacket(startIndex, count));
            default:
                // Any other group gets null, so nothing is sent and a caller yielding on it
                // resumes after one frame without its callback running.
                return null;
        }
    }
    /// <summary>
    /// メールを送信する
    /// </summary>
    public static Coroutine MailPostStart(System.Action<ServerApiResult> dst,MailGroup group, int tgt_no,string title,string message,long item_uid,int item_count)
    {
        // All arguments go into one request, and only the result code comes back.
        return NetManager.inst.ExchangePacket<MailPostResponse>((MailPostResponse obj) =>
        {
            dst(obj.result);
        }, new MailPostRequest( group,tgt_no, title, message, item_uid, item_count));
    }
    /// <summary>
    /// 指定したIDのメールを削除する
    /// </summary>
    /// <param name="id">削除するメールのID</param>
    public static Coroutine MailDeleteStart(System.Action<ServerApiResult> dst,MailGroup group, long id)
    {
        // The two sent-mail groups use their own delete packets, each taking an int array with one
        // element; the long id is narrowed to int there, so only ids within int range keep their
        // value.
        switch (group)
        {
            case MailGroup.SelfSend:
                return NetManager.inst.ExchangePacket<DeleteSendFriendMailResponsePacket>((DeleteSendFriendMailResponsePacket obj) =>
                {
                    dst(obj.Result);
                }, new DeleteSendFriendMailRequestPacket(new int[] { (int)id }));
            case MailGroup.SelfSendGuild:
                return NetManager.inst.ExchangePacket<DeleteSendGuildMailResponsePacket>((DeleteSendGuildMailResponsePacket obj) =>
                {
                    dst(obj.Result);
                }, new DeleteSendGuildMailRequestPacket(new int[] { (int)id }));
            default:
                // Every other group goes through the generic delete request, which takes the group
                // and the full long id.
                return NetManager.inst.ExchangePacket<MailDeleteResponse>((MailDeleteResponse obj) =>
                {
                    dst(obj.result);
                }, new MailDeleteRequest(group, id));
        }
    }
    /// <summary>
    /// メールに付加されたアイテムを受け取る
    /// </summary>
    /// <param name="id">アイテムを受け取るメールのID</param>
    public static Coroutine MailGainItemStart(System.Action<ServerApiResult> dst,MailGroup group,long id)
    {
        // Sends amount 0 and to_garage false.
        return NetManager.inst.ExchangePacket<MailGainItemResponse>((MailGainItemResponse obj) =>
        {
            dst(obj.result);
        }, new MailGainItemRequest(group, id,0, false));
    }
    /// <summary>
    /// メールに付加されたアイテムを受け取る
    /// </summary>
    /// <param name="id">アイテムを受け取るメールのID</param>
    /// <param name="to_garage">トレジャーBOXに受け取るか</param>
    public static Coroutine MailGainItemStart(System.Action<ServerApiResult> dst,MailGroup group, long id,bool to_garage)
    {
        // Same as the three-argument form, but the caller chooses to_garage; amount stays 0.
        return NetManager.inst.ExchangePacket<MailGainItemResponse>((MailGainItemResponse obj) =>
        {
            dst(obj.result);
        }, new MailGainItemRequest(group, id, 0, to_garage));
    }

    //メールに付加されたアイテムを受け取る(ギルドメール用個数指定オーバーロード)
    public static Coroutine MailGainItemStart(System.Action<ServerApiResult> dst, MailGroup group, long id, int amount)
    {
        // The caller sets amount, and to_garage is sent as false.
        return NetManager.inst.ExchangePacket<MailGainItemResponse>((MailGainItemResponse obj) =>
        {
            dst(obj.result);
        }, new MailGainItemRequest(group, id, amount, false));
    }
    /// <summary>
    /// メールに付加されたアイテムを受け取る(ギルドメール用個数指定オーバーロード)
    /// </summary>
    /// <param name="id">アイテムを受け取るメールのID</param>
    ///<param name="amount">借り受ける個数</param>
    /// <param name="to_garage">トレジャーBOXに受け取るか</param>
    public static Coroutine MailGainItemStart(System.Action<ServerApiResult> dst, MailGroup group, long id,int amount, bool to_garage)
    {
        // Every request field is supplied by the caller.
        return NetManager.inst.ExchangePacket<MailGainItemResponse>((MailGainItemResponse obj) =>
        {
            dst(obj.result);
        }, new MailGainItemRequest(group, id, amount, to_garage));
    }
    // メールを修正する
    public static Coroutine MailGainItemStart(System.Action<ServerApiResult> dst, MailGroup group, long id, bool? protected_flg, bool? already_flg)
    {
        // Despite the shared name, this overload sends a mail modify request carrying two nullable
        // flags; overload resolution picks it by its two bool? parameters.
        return NetManager.inst.ExchangePacket<MailModifyResponse>((MailModifyResponse obj) =>
        {
            dst(obj.result);
        }, new MailModifyRequest(group, id, protected_flg, already_flg));
    }

    // ギルドスタイル使用開始
    public static Coroutine GuildStyleUseStart(System.Action<GuildStyleUseResponse> dst, int _style_no, int _day=1)
	{
		// The whole response is passed to dst; _day defaults to 1 when omitted.
		return NetManager.inst.ExchangePacket<GuildStyleUseResponse>(
			(GuildStyleUseResponse _response) =>
			{
				dst(_response);
			},
			new GuildStyleUseRequest(_style_no, _day)
		);
	}

	// ギルドスタイル情報一覧取得
	public static Coroutine GuildStyleListStart(System.Action<GuildStyleListResponse> dst)
	{
		// The whole response object is forwarded.
		return NetManager.inst.ExchangePacket<GuildStyleListResponse>(
			(GuildStyleListResponse _response) =>
			{
				dst(_response);
			},
			new GuildStyleListRequest()
		);
	}

	// ギルドスタイルを取り消す
	public static Coroutine GuildStyleCancelStart(System.Action<int> _dst, int _style_no)
	{
		// The first reply field is returned as a plain int.
		return GameCommandApi.CallCommand(
			(string[] _result) =>
			{
				_dst(int.Parse(_result[0]));
			},
			"GuildStyleCancel",
			_style_no
		);
	}

	// ギルドスタイル効果適用可能チェック
	public static Coroutine GuildStyleUseCheckStart(System.Action<int, int, float, float> _dst,int _style_effect)
    {
		return GameCommandApi.CallCommand(
			(string[] _result) =>
			{
				// Fields 0 and 1 are required integers; fields 2 and 3 are optional and scaled by
				// 1/1000, so "1500" becomes 1.5f, and a missing field gives 0.
				_dst(int.Parse(_result[0]), int.Parse(_result[1]),_result.Length>2? int.Parse(_result[2])/1000f : 0,_result.Length> 3? int.Parse(_result[3]) / 1000f:0);
			},
			"GuildStyleUseCheck",
			_style_effect
		);
    }

	// ランダムマップチェンジ
	public static void MapchangeRandomPos(int map_no)
	{
		// Fire-and-forget: no callback is taken and no coroutine is returned.
		GameCommandApi.RequestCommand ("mapchange_rpos", map_no);
	}

	// シークレット対応ランダムマップチェンジ
	public static void MapchangeRandomPos(int map_no, Vector3 pos)
	{
		// The position is split into three separate x, y, z arguments after the map number.
		GameCommandApi.RequestCommand ("mapchange_rpos", map_no, pos.x, pos.y, pos.z);
	}

    //ショップコース効果実行
    public static Coroutine ShopCourseAffectStart(System.Action<ServerApiResult> dst)
    {
        // Sends a request with no arguments; only the result code is returned.
        return NetManager.inst.ExchangePacket<ShopCourseAffectResponse>(
            (ShopCourseAffectResponse obj) =>
            {
                dst(obj.result);
            },
            new ShopCourseAffectRequest());
    }
	// クエストを受注する
	public static Coroutine QuestAcceptStart(System.Action<int> _dst, int _quest_id, bool _cache_upate = true)
	{
		// The cache flag is sent as 1 or 0; it defaults to true, which sends 1.
		return GameCommandApi.CallCommand(
			(string[] _result) => {
				int _ans = int.Parse(_result[0]);
				_dst(_ans);
			},
			"QuestOrderAccept", _quest_id,_cache_upate==true?1:0
		);
	}
	// クエストを受注予約する
	public static Coroutine QuestAcceptReserveStart(System.Action<int> _dst, int _quest_id, bool _cache_upate)
	{
		// Unlike the accept and stop wrappers, the cache flag has no default here, so every caller
		// must choose it.
		return GameCommandApi.CallCommand(
			(string[] _result) => {
				_dst(int.Parse(_result[0]));
			},
			"QuestOrderAcceptReserve", _quest_id, _cache_upate == true ? 1 : 0
		);
	}

	// クエストを中止する
	public static Coroutine QuestStopStart(System.Action<int> _dst, int _quest_id, bool _cache_upate = true)
	{
		// Same argument layout as QuestAcceptStart: quest id, then the cache flag as 1 or 0.
		return GameCommandApi.CallCommand(
			(string[] _result) => {
				int _ans = int.Parse(_result[0]);
				_dst(_ans);
			},
			"QuestOrderStop", _quest_id, _cache_upate == true ? 1 : 0
		);
	}

    /// <summary>
    /// ランダムクエスト受注
    /// </summary>
    /// <param name="dst">受注結果を受け取るコールバック</param>
    /// <param name="trigger_quest_id">起動元クエストID</param>
    public static Coroutine QuestRandomAutoAcceptStart(System.Action<QuestRandomAutoAcceptResponse> dst, int trigger_quest_id, bool cache_update)
    {
        // The whole response object is passed to dst.
        return NetManager.inst.ExchangePacket<QuestRandomAutoAcceptResponse>((QuestRandomAutoAcceptResponse response) =>
        {
            dst(response);
        }
        , new QuestRandomAutoAcceptRequest(trigger_quest_id, cache_update)
        );
    }

	// クエストを完了する
	public static Coroutine QuestFinishStart(System.Action<QuestFinishResponse> _dst,int _quest_id,long[] _finishItemSelect,bool _useOpenItem, int campaignId)
	{
		// All four values go into one request, and the whole response is returned.
		return NetManager.inst.ExchangePacket<QuestFinishResponse>(
			(QuestFinishResponse _response) =>
			{
                _dst(_response);
			},
			new QuestFinishRequest(_quest_id, _finishItemSelect, _useOpenItem, campaignId)
		);
	}

    // クエスト受注予約をキャンセルする
    public static Coroutine QuestClearReserveStart(System.Action<QuestClearReserveResponse> _dst, int _quest_id)
	{
		// Only the quest id is sent.
		return NetManager.inst.ExchangePacket<QuestClearReserveResponse>(
			(QuestClearReserveResponse _response) =>
			{
                _dst(_response);
			},
			new QuestClearReserveRequest(_quest_id)
		);
	}


	// ワールドアイテム納品
	public static Coroutine QuestWorldItemSendStart(System.Action<QuestWorldItemSendResponse> _dst,int _quest_id, QuestUtilInfo.WorldItemSendInfo[] _sendInfo)
	{
		// The quest id and the send-info array go into one request.
		return NetManager.inst.ExchangePacket<QuestWorldItemSendResponse>(
			(QuestWorldItemSendResponse _response) =>
			{
				_dst(_response);
			},
            new QuestWorldItemSendRequest( _quest_id,_sendInfo)
		);
	}

	// 受注済クエスト一覧取得
	public static Coroutine QuestAcceptListStart(System.Action<QuestAcceptListResponse> _dst)
	{
		// Sends a request with no arguments; the full response is forwarded.
		return NetManager.inst.ExchangePacket<QuestAcceptListResponse>(
			(QuestAcceptListResponse _response) =>
			{
				_dst(_response);
			},
			new QuestAcceptListRequest()
		);
	}

	// クリア済クエスト一覧取得
	public static Coroutine QuestClearListStart(System.Action<QuestClearListResponse> _dst)
	{
		// Sends a request with no arguments; see the _WaitDialog variant for the form that takes a
		// cancel action.
		return NetManager.inst.ExchangePacket<QuestClearListResponse>(
			(QuestClearListResponse _response) =>
			{
				_dst(_response);
			},
			new QuestClearListRequest()
		);
	}

	// クリア済クエスト一覧取得
	public static Coroutine QuestClearListStart_WaitDialog(System.Action<QuestClearListResponse> _dst,  System.Action cancel)
	{
		// Same request as QuestClearListStart, but the cancel action is handed to
		// ExchangePacketWithDialog; when it runs is decided there.
		return NetManager.inst.ExchangePacketWithDialog<QuestClearListResponse>(
			(QuestClearListResponse _obj) =>
			{
				_dst(_obj);
			},
			cancel,
			new QuestClearListRequest()
		);

	}

	// クエストをクリアしたか確認する(ビット演算を使わないタイプ)
	public static Coroutine QuestClearCheckStart(System.Action<int> _dst, int _quest_id)
	{
		// A single quest id is sent, and one integer comes back.
		return GameCommandApi.CallCommand(
			(string[] _result) => {
				_dst(int.Parse(_result[0]));
			},
			"QuestClearCheck",_quest_id
		);
	}

	// クエストをクリアしたか確認する(ビット演算を使うタイプ)
	public static Coroutine QuestClearCheckStart(System.Action<int> _dst, int _quest_id1,int _quest_id2)
	{
		// Two quest ids are sent under the same command name; the reply is still one integer.
		return GameCommandApi.CallCommand(
			(string[] _result) => {
				_dst(int.Parse(_result[0]));
			},
			"QuestClearCheck", _quest_id1,_quest_id2
		);
	}

	// アカウントアチーブ進捗情報取得
	public static Coroutine AchiveAccountListGetStart(System.Action<AchieveClearInfo[], AchieveStatus[]> _dst)
	{
		// Both arrays are forwarded in the response's order, clear list first and status list
		// second.
		return NetManager.inst.ExchangePacket<AchiveAccountListResponse>(
			(AchiveAccountListResponse _response) =>
			{
				_dst(_response.clearS, _response.statusS);
			},
			new AchiveAccountListRequest()
		);
	}

    // 直近の最後に追加されたメールのインデックスを取得する
    public static Coroutine GetRecentAppendedSendMail(System.Action<int> dst)
    {
        // The first reply field is returned as an integer index.
        return GameCommandApi.CallCommand((string[] res) =>
        {
            dst(int.Parse(res[0]));
        },
            "GetRecentAppendedSendMail");
    }


    // AP回復
    public static Coroutine HealAdventurePoint( System.Action< ServerApiResult > dst, int cost_item_no, int cost_item_amount )
	{
		// This overload sends two arguments; the server receives no lock flag at all.
		return GameCommandApi.CallCommand
		(
			( string[] res ) => 
			{
				dst( (ServerApiResult)int.Parse( res[0] ) );
			}, 
			"HealAdventurePoint", cost_item_no, cost_item_amount
		);
	}

	/// <summary>
	/// Same command with a third argument, the flag sent as 1 or 0.
	/// </summary>
	public static Coroutine HealAdventurePoint(System.Action<ServerApiResult> dst, int cost_item_no, int cost_item_amount, bool ignore_lock )
	{
		int ignore_lock_int = ignore_lock ? 1 : 0;
		return GameCommandApi.CallCommand
		(
			( string[] res ) => 
			{
				dst( (ServerApiResult)int.Parse( res[0] ) );
			}, 
			"HealAdventurePoint", cost_item_no, cost_item_amount, ignore_lock_int
		);
	}

	// 引継ぎを実行
	public static Coroutine MigrationStart(System.Action<ServerApiResult> dst,string migration_code,string src_garnorex_id)
	{
		// Both strings go into the request; only the result code is returned.
		return NetManager.inst.ExchangePacket<MigrationResponse>((MigrationResponse obj) =>
		{
			dst(obj.result);
		}, new MigrationRequest(migration_code, src_garnorex_id));
	}

	/// <summary>
	/// Returns an IEnumerator, not a Coroutine, so the caller must pass it to StartCoroutine or
	/// yield it from another coroutine; it waits for the exchange and then ends.
	/// </summary>
	public static IEnumerator GetServerVersionInfo(System.Action<string> callback)
	{
		yield return NetManager.inst.ExchangePacket<ServerDebug.ServerDebugResponsePacket>((ServerDebug.ServerDebugResponsePacket obj) =>
		{
			callback(obj.ServerVersion);
		}, new ServerDebug.ServerDebugRequestPacket());
	}

	// サーバタイム取得
	public static Coroutine GetServerTime(System.Action<System.DateTime> dst)
	{
		return GameCommandApi.CallCommand((string[] res) =>
		{
			// The first field is parsed as a long timestamp and converted with
			// UnixTimeStampToDateTime, which this class inherits or declares elsewhere.
			dst(UnixTimeStampToDateTime(long.Parse(res[0])));
		},
		"GetSrvTime");
	}

	// サーバタイム取得(ロケールが日本以外の場合は日本時間で返す)
	public static Coroutine GetServerTimeOnLocale(System.Action<System.DateTime> dst)
	{
		return GameCommandApi.CallCommand((string[] res) =>
		{
			// Same conversion as GetServerTime, then passed through GetTimeOnLocale before
			// reaching dst.
			dst(GetTimeOnLocale(UnixTimeStampToDateTime(long.Parse(res[0]) )));
		},
		"GetSrvTime");
	}

	// セッション時間を指定
	public static void SetServerSessionTimeOut(int time)
	{
		// The time is converted to a string before sending, unlike other command calls here, which
		// pass numbers directly.
		GameCommandApi.RequestCommand("SetSesTimeout", time.ToString());
	}

	// 戦闘中かどうかを判断するのに戦闘中マークを出す
	public static void XigncodeEnable()
	{
		// Sends the command with no arguments and takes no reply.
		GameCommandApi.RequestCommand("XigncodeEnable");
	}

	// ジョブ変更
	public static Coroutine ModifyJobStrageInfo(System.Action<ServerApiResult> dst, int job_no , int master_skillitem_no)
	{
		// Job number and item number go into one request; only the result code returns.
		return NetManager.inst.ExchangePacket<JobModifyResponse>((JobModifyResponse obj) =>
		{
			dst(obj.result);
		}, new JobModifyRequest(job_no, master_skillitem_no));
	}

	// ジョブ情報取得
	public static Coroutine GetJobStrageList(System.Action<JobStrageRespons.JobStrageInfo[]> dst)
	{
		// The info array of the response is forwarded.
		return NetManager.inst.ExchangePacket<JobStrageRespons>((JobStrageRespons obj) =>
		{
			dst(obj.infoS);
		}, new JobStrageRequest());
	}

	// ダンジョンクリア済ボス情報
	public static Coroutine DungeonGetClearListStart(System.Action<DungeonClearInfo[]> dst)
	{
		// Only infoS from the response reaches dst.
		return NetManager.inst.ExchangePacket<DungeonClearListResponsePacket>((DungeonClearListResponsePacket obj) =>
		{
			dst(obj.infoS);
		}, new DungeonClearListRequest());
	}
	
	// ダンジョンクリア済ボス情報(キャンセルコールバック付き)
	public static Coroutine DungeonGetClearListStart_WaitDialog(System.Action<DungeonClearInfo[]> dst,System.Action cancel)
	{
		// Same request as DungeonGetClearListStart, routed through the dialog exchange with a
		// caller-supplied cancel action.
		return NetManager.inst.ExchangePacketWithDialog<DungeonClearListResponsePacket>((DungeonClearListResponsePacket obj) =>
			{
				dst(obj.infoS);
			}, cancel,
			new DungeonClearListRequest());
		
	}

	// ジョブ解放
	public static Coroutine LiberationJobStart(System.Action<ServerApiResult> dst, int job_no)
	{
		// Differs from LiberationJobStoneStart only in the command name.
		return GameCommandApi.CallCommand((string[] res) =>
		{
			dst((ServerApiResult)int.Parse(res[0]));
		},
		"LiberationJob", job_no);
	}

	// ジョブ解放（ジョブストーン版）
	public static Coroutine LiberationJobStoneStart(System.Action<ServerApiResult> dst, int job_no)
	{
		// Same argument and reply layout as LiberationJobStart.
		return GameCommandApi.CallCommand((string[] res) =>
		{
			dst((ServerApiResult)int.Parse(res[0]));
		},
		"LiberationJob_stone", job_no);
	}

	// 名前変更
	public static Coroutine RenameSelfStart(System.Action<ServerApiResult> dst,int player_no, string new_name)
	{
		// The player number and new name are sent as given; the reply's first field is the result
		// code.
		return GameCommandApi.CallCommand((string[] res) =>
		{
			dst((ServerApiResult)int.Parse(res[0]));
		},
		"RenameSelf", player_no , new_name);
	}

	// スキルブースト中一覧取得
	public static Coroutine SkillBoostGetListStart(System.Action<SkillBoostInfo[]> dst)
	{
		// The response's SkillBoostArray is forwarded.
		return NetManager.inst.ExchangePacket<SkillBoostListResponsePacket>((SkillBoostListResponsePacket obj) =>
		{
			dst(obj.SkillBoostArray);
		}, new SkillBoostListRequestPacket());
	}

	// スキルブーストを使用する
	public static Coroutine SkillBoostUseStart(System.Action< SkillBoostUseResponsePacket > dst, int skillItemNo )
	{
		// The whole response packet is forwarded.
		return NetManager.inst.ExchangePacket<SkillBoostUseResponsePacket>((SkillBoostUseResponsePacket obj) =>
		{
			dst(obj);
		}, new SkillBoostUseRequestPacket(skillItemNo));
	}

	// ショートカット一覧取得
	public static Coroutine SkillShortcutList(System.Action<SkillShortcutListResponse> dest)
	{
		// The lambda's parameter type comes from the generic argument, so the full response is
		// passed on.
		return NetManager.inst.ExchangePacket<SkillShortcutListResponse>((res) => {
			dest(res);
		}, new SkillShortcutListRequest());
	}

	// ショートカットの登録
	public static Coroutine SkillShortcutAdd(System.Action<SkillShortcutAddResponse> dest, short set_no, short page_no, short shortcut_no, short category, long id)
	{
		// Set, page and slot positions travel as shorts, with a short category and a long id.
		return NetManager.inst.ExchangePacket<SkillShortcutAddResponse>((res) => {
			dest(res);
		}, new SkillShortcutAddRequest(set_no, page_no, shortcut_no, category, id));
	}

	// ショートカットの削除
	public static Coroutine SkillShortcutRemove(System.Action<SkillShortcutRemoveResponse> dest, short set_no, short page_no, short shortcut_no)
	{
		// Needs only the position, with no category or id.
		return NetManager.inst.ExchangePacket<SkillShortcutRemoveResponse>((res) => {
			dest(res);
		}, new SkillShortcutRemoveRequest(set_no, page_no, shortcut_no));
	}

	// ショートカットを登録、削除
	public static Coroutine SkillShortcutUpdate(System.Action<bool> dest, short saveSetNo, short pageCount, short slotCount, PairValue<ShortcutKind, long>[] shortcuts)
	{
		// Runs the internal coroutine on NetManager.inst and returns the Coroutine so callers can
		// yield until every slot has been sent.
		return NetManager.inst.StartCoroutine(SkillShortcutUpdateInternal(dest,saveSetNo,pageCount,slotCount,shortcuts));
	}

	/// <summary>
	///  ショートカットを登録、削除
	/// </summary>
	/// <param name="dest">結果を返すコールバック</param>
	/// <param name="saveSetNo">保存先のセット</param>
	/// <param name="pageCount">ページ数</param>
	/// <param name="slotCount">スロット数</param>
	/// <param name="shortcuts">保存する値（ショートカット種別、ID）が1セット</param>
	static IEnumerator SkillShortcutUpdateInternal(System.Action<bool> dest, short saveSetNo, short pageCount, short slotCount, PairValue<ShortcutKind, long>[] shortcuts)
	{
		//成功した場合true
		bool result = true;
		//サーバー負荷低減のためにワンパケット1つずつ保存
		int maxSlot = pageCount * slotCount;
		// Stops at the shorter of the array and pageCount * slotCount; with 3 pages of 10 slots,
		// entries past index 29 are ignored, and a slotCount of 0 gives a bound of 0 so the
		// divisions below never run.
		for (int index = 0;  index < shortcuts.Length && index <maxSlot; index++ )
		{
			// Index 23 with 10 slots per page maps to page 2, slot 3.
			var shortcut = shortcuts[index];
			//ページ数
			short targetPage = (short)(index / slotCount);
			//スロット数
			short targetSlot = (short)(index%slotCount);
			//サーバー側の返答結果
			ServerApiResult resAPIResult = ServerApiResult.GAMEAPIRESULT_OK;
			//種別がなかった場合は削除
			if (shortcut.value1 == ShortcutKind.Non)
			{
				// A Non kind clears the slot; the wait finishes before the next slot is sent, so
				// requests go out one at a time.
				yield return CommonApi.SkillShortcutRemove((SkillShortcutRemoveResponse res)=> { resAPIResult = res.result; }, saveSetNo, targetPage,targetSlot);
			}
			else
			{
				// The kind is sent as its short value for the category, with value2 as the id.
				yield return CommonApi.SkillShortcutAdd((SkillShortcutAddResponse res)=> { resAPIResult = res.result; }, saveSetNo, targetPage, targetSlot,(short)shortcut.value1,shortcut.value2);
			}
			// resAPIResult starts at OK on each pass, so a slot whose callback never ran counts as
			// success; a failure only clears the overall flag, and the remaining slots are still
			// sent.
			if (resAPIResult != ServerApiResult.GAMEAPIRESULT_OK)
			{
				result = false;
			}

		}
		// One bool for the whole batch: false if any slot failed.
		dest(result);
		yield break;
	}

	//----------------------------
	// トレード

	public static Coroutine TradeFirstUploadStart(System.Action<ServerApiResult> dst, int limit_player_no, bool from_garage, int pay_money, MinimumItemInfo[] pay_itemS)
	{
		// Forwards to the six-parameter overload, passing null as its last argument.
		return TradeFirstUploadStart(dst, limit_player_no, from_garage, pay_money, pay_itemS, null);
	}



}
