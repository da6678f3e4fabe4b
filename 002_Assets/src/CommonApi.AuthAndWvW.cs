/*
 * Static wrappers around the network layer: most methods build one request packet, send it through
 * NetManager.inst.ExchangePacket (or the dialog variant, or GameCommandApi) and pass the response,
 * or chosen fields of it, to the caller's callback, returning a Coroutine or YieldInstruction the
 * caller can yield on. A few methods do more. One gathers a character list plus the avatar packets
 * that arrive through the receive event, one pages through the mob book until the server reports
 * no more, and one builds the server mapping with fallbacks. The login task loops over hosts,
 * retrying on I/O failure and on result codes 4 and 5, then hands the final response and socket to
 * its callback and records isLastAuthGm.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using System.Security;

/// <summary>
/// 便利wrapper関数置き場、無駄に泥泥色々な所に置かないのでこちらにおくこと
/// </summary>
public partial class CommonApi : CommonUtil
{
	#region キャラクターステータス
	public static Coroutine GetCharaStatusStart(Action<ChrStatResponsePacket> dst)
	{
		// The whole response packet is forwarded, and the returned Coroutine ends when the
		// exchange does.
		return NetManager.inst.ExchangePacket((ChrStatResponsePacket obj) => dst(obj), new ChrStatRequestPacket());
	}

	public static Coroutine GetCharaStatusStart_WaitDialog(Action<ChrStatResponsePacket> dst, Action cancel)
	{
		// Same request as GetCharaStatusStart, sent through ExchangePacketWithDialog, with cancel
		// passed through unchanged.
		return NetManager.inst.ExchangePacketWithDialog((ChrStatResponsePacket obj) => dst(obj), cancel, new ChrStatRequestPacket());
	}
	#endregion

	#region キャラクターリアバタ表示
	public static Coroutine GetMyCharaDetailList(Action<PlayerInfo[]> dst)
	{
		// Runs the iterator below as a coroutine, so callers can yield on the returned Coroutine
		// until dst has been called.
		return StartCoroutine(GetMyCharaDetailListInternal(dst));
	}
	private static IEnumerator GetMyCharaDetailListInternal(Action<PlayerInfo[]> dst)
	{
		var chrAvatar2Packets = new List<ChrAvatar2ResponsePacket>();
		// Collects every CHRAVATAR2 packet the network layer raises, in arrival order, and ignores
		// all other packet types.
		PacketRecieveHandler chrAvatar2Handler = (paketType, packet) =>
		{
			if (paketType == PacketType.PACKET_TYPE_CHRAVATAR2)
			{
				chrAvatar2Packets.Add(packet as ChrAvatar2ResponsePacket);
			}
		};
		// Subscribed before the list request is sent, so avatar packets that arrive during or
		// right after the exchange are still collected.
		NetManager.inst.packetRecieveEvent += chrAvatar2Handler;
		ChrListResponsePacket chrListPacket = null;
		yield return NetManager.inst.ExchangePacket((ChrListResponsePacket obj) => chrListPacket = obj, new ChrListRequestPacket());
		var chrCnt = chrListPacket.inChrNum;
		var playerInfos = new PlayerInfo[chrCnt];
		// With a count of zero, the fill and the wait are skipped and dst receives an empty array.
		if (chrCnt > 0)
		{
			for (int i = 0; i < chrCnt; i++)
			{
				playerInfos[i].SetInfo(chrListPacket.inCharaInfo[i]);
			}
			// Polls once per frame until at least as many avatar packets as characters have
			// arrived, with no time limit. The i-th received packet is then applied to the i-th
			// list entry, so the pairing depends on arrival order.
			while (chrAvatar2Packets.Count < chrCnt)
			{
				yield return null;
			}
			for (int i = 0; i < chrCnt; i++)
			{
				playerInfos[i].SetInfo(chrAvatar2Packets[i]);
			}
		}
		// Unsubscribed before dst runs, so no further packets are added to the local list.
		NetManager.inst.packetRecieveEvent -= chrAvatar2Handler;
		dst(playerInfos);
	}
	#endregion

	#region 合同参加関連
	public static Coroutine AreaPartyGetMyAcceptParty(Action<PartyAcceptInfo> dst)
	{
		// Only AcceptInfo is passed on, not the whole response.
		return NetManager.inst.ExchangePacket((AreaPartyGetMyAcceptPartyResponse obj) => dst(obj.AcceptInfo), new AreaPartyGetMyAcceptPartyRequest());
	}
	#endregion

	#region Guild Master Change System
	public static Coroutine GuildChangeMasterAsk(Action<ServerApiResult> dst, int charNo)
	{
		// This method and the two after it return only the result code, and pass their int
		// arguments straight into the request constructors.
		return NetManager.inst.ExchangePacket((GuildChangeMasterAskResponse obj) => dst(obj.result), new GuildChangeMasterAskRequest(charNo));
	}
	public static Coroutine GuildChangeMasterAns(Action<ServerApiResult> dst, int ans)
	{
		return NetManager.inst.ExchangePacket((GuildChangeMasterAnsResponse obj) => dst(obj.result), new GuildChangeMasterAnsRequest(ans));
	}
	public static Coroutine GuildSetSubLeader(Action<ServerApiResult> dst, int subLeaderNo, int flg)
	{
		return NetManager.inst.ExchangePacket((GuildSetSubLeaderResponse obj) => dst(obj.result), new GuildSetSubLeaderRequest(subLeaderNo, flg));
	}
	#endregion

	#region Wvw
	public static Coroutine WvWGetforceInfo(Action<WvWForceInfo[]> dst)
	{
		return NetManager.inst.ExchangePacket((WvWGetforceInfoResponse obj) => dst(obj.infoS), new WvWGetforceInfoRequest());
	}
	/// <summary>
	/// Overload that sends force_no. The parameterless version above uses the request's default
	/// constructor.
	/// </summary>
	public static Coroutine WvWGetforceInfo(Action<WvWForceInfo[]> dst, int force_no)
	{
		return NetManager.inst.ExchangePacket((WvWGetforceInfoResponse obj) => dst(obj.infoS), new WvWGetforceInfoRequest(force_no));
	}
	public static Coroutine WvWGetAreaInfo(Action<WvWAreaInfo[]> dst)
	{
		return NetManager.inst.ExchangePacket((WvWGetAreaInfoResponse obj) => dst(obj.infoS), new WvWGetAreaInfoRequest());
	}
	public static Coroutine WvWGetFieldInfo(Action<WvWFieldInfo[], WvWFieldOBj[]> dst)
	{
		// Field infos and field objects from one response are delivered together in a single
		// callback.
		return NetManager.inst.ExchangePacket((WvWGetFieldInfoResponse obj) => dst(obj.infoS, obj.objinfoS), new WvWGetFieldInfoRequest());
	}
	public static Coroutine WvWObjectHealStart(Action<ServerApiResult> dst, int wvw_ctrl_object_id, int use_crystal)
	{
		return NetManager.inst.ExchangePacket((WvWObjectHealResponsePacket obj) => dst(obj.result), new WvWObjectHealRequest(wvw_ctrl_object_id, use_crystal));
	}
	public static Coroutine WvWObjectAddMhpStart(Action<ServerApiResult> dst, int wvw_ctrl_object_id, int add_crystal)
	{
		// Both this request and the AddStatus2 requests below take a trailing bool, which is false
		// here and true there.
		return NetManager.inst.ExchangePacket((WvWObjectAddStatusResponsePacket obj) => dst(obj.result), new WvWObjectAddStatusRequest(wvw_ctrl_object_id, add_crystal, false));
	}
	public static Coroutine WvWPassFieldStart(Action<ServerApiResult> dst)
	{
		return NetManager.inst.ExchangePacket((WvWPassFieldResponsePacket obj) => dst(obj.result), new WvWPassFieldRequest());
	}
	public static Coroutine WvWTransportFieldStart(Action<ServerApiResult> dst, int trans_field_no)
	{
		return NetManager.inst.ExchangePacket((WvWTransportFieldResponsePacket obj) => dst(obj.result), new WvWTransportFieldRequest(trans_field_no));
	}
	public static Coroutine WvWChargeStart(Action<WvWChargeResponsePacket> dst, int wvw_ctrl_object_id)
	{
		return NetManager.inst.ExchangePacket((WvWChargeResponsePacket obj) => dst(obj), new WvWChargeRequest(wvw_ctrl_object_id));
	}
	public static Coroutine WvWSpecialSummonLv1Start(Action<ServerApiResult> dst, int wvw_ctrl_object_id, int add_crystal)
	{
		// The three SpecialSummon variants differ only in the last constructor argument: 1, 2 or
		// 3.
		return NetManager.inst.ExchangePacket((WvWSpecialSummonResponsePacket obj) => dst(obj.result), new WvWSpecialSummonRequest(wvw_ctrl_object_id, add_crystal, 1));
	}
	public static Coroutine WvWSpecialSummonLv2Start(Action<ServerApiResult> dst, int wvw_ctrl_object_id, int add_crystal)
	{
		return NetManager.inst.ExchangePacket((WvWSpecialSummonResponsePacket obj) => dst(obj.result), new WvWSpecialSummonRequest(wvw_ctrl_object_id, add_crystal, 2));
	}
	public static Coroutine WvWSpecialSummonLv3Start(Action<ServerApiResult> dst, int wvw_ctrl_object_id, int add_crystal)
	{
		return NetManager.inst.ExchangePacket((WvWSpecialSummonResponsePacket obj) => dst(obj.result), new WvWSpecialSummonRequest(wvw_ctrl_object_id, add_crystal, 3));
	}
	public static Coroutine WvWObjectMenuInfoGetStart(Action<WvWObjectMenuInfoGetResponsePacket> dst)
	{
		return NetManager.inst.ExchangePacket((WvWObjectMenuInfoGetResponsePacket obj) => dst(obj), new WvWObjectMenuInfoGetRequest());
	}
	public static Coroutine WvWReturnLobbyStart(Action<ServerApiResult> dst)
	{
		return NetManager.inst.ExchangePacket((WvWReturnLobbyResponsePacket obj) => dst(obj.result), new WvWReturnLobbyRequest());
	}
	public static Coroutine WvWObjectAddDefMdefLv1Start(Action<ServerApiResult> dst, int wvw_ctrl_object_id, int add_crystal)
	{
		// The three AddDefMdef variants differ only in the level argument 1, 2 or 3 passed to
		// AddStatus2.
		return NetManager.inst.ExchangePacket((WvWObjectAddStatus2ResponsePacket obj) => dst(obj.result), new WvWObjectAddStatus2Request(wvw_ctrl_object_id, add_crystal, 1, true));
	}
	public static Coroutine WvWObjectAddDefMdefLv2Start(Action<ServerApiResult> dst, int wvw_ctrl_object_id, int add_crystal)
	{
		return NetManager.inst.ExchangePacket((WvWObjectAddStatus2ResponsePacket obj) => dst(obj.result), new WvWObjectAddStatus2Request(wvw_ctrl_object_id, add_crystal, 2, true));
	}
	public static Coroutine WvWObjectAddDefMdefLv3Start(Action<ServerApiResult> dst, int wvw_ctrl_object_id, int add_crystal)
	{
		return NetManager.inst.ExchangePacket((WvWObjectAddStatus2ResponsePacket obj) => dst(obj.result), new WvWObjectAddStatus2Request(wvw_ctrl_object_id, add_crystal, 3, true));
	}
	#endregion

	#region MobBook
	/// <summary>
	/// Fetches one page: by default from offset 0, ascending, up to 300 entries.
	/// </summary>
	public static Coroutine MobBookListGet(Action<ServerApiResult, MobBookListGetResponse.MobBookListData> dst, int offset = 0, bool ascending = true, int limit = 300)
	{
		return NetManager.inst.ExchangePacket((MobBookListGetResponse obj) => dst(obj.result, obj.data), new MobBookListGetRequest(offset, ascending, limit));
	}

	/// <summary>
	/// Returns a bare IEnumerator, so it must be run with StartCoroutine or yielded from another
	/// coroutine. It loops page by page, appending each page to ret. The next offset comes from the
	/// server's response and is not computed locally. Example: page one brings 300 entries with
	/// hasNext true, page two brings 120 with hasNext false, and dst gets 420 entries.
	/// </summary>
	public static IEnumerator MobBookListGetAll(Action<ServerApiResult, MobBookListGetResponse.MobInfo[]> dst)
	{
		bool next = true;
		var offset = 0;
		// NG is only an initial value, because the loop body always runs at least once and sets
		// result.
		var result = ServerApiResult.NG;
		var ret = new MobBookListGetResponse.MobInfo[0];
		while (next)
		{
			// Yielding on the exchange lets the callback update next and offset before the while
			// condition is checked again.
			yield return MobBookListGet((arg1, arg2) =>
			{
				result = arg1;
				if (result != ServerApiResult.GAMEAPIRESULT_OK)
				{
					// On a non-OK result paging stops, and dst receives that result together with
					// the entries gathered so far.
					next = false;
				}
				else
				{
					var newret = new MobBookListGetResponse.MobInfo[ret.Length + arg2.mobInfoS.Length];
					ret.CopyTo(newret, 0);
					arg2.mobInfoS.CopyTo(newret, ret.Length);
					ret = newret;
					next = arg2.hasNext;
					offset = arg2.offset;
				}
			}, offset);
		}
		dst(result, ret);
	}
	#endregion

	/// <summary>
	/// Picks the mapping entries that match the current serverGroupNo. It tries GlobalResources
	/// first, then OptionalServerMapping, and finally builds a single entry from the current host
	/// and port, so the stored list is never empty. The work is synchronous, and yield break only
	/// lets it run as a coroutine task.
	/// </summary>
	public static IEnumerator UpdateServerMappingTask()
	{
		var mapping = GlobalResources.instance.serverMappingInfoList;
		var list = mapping.FindAll(obj => obj.serverGroupNo == ServerInfo.currentServerInfo.serverGroupNo);
		if (0 == list.Count)
		{
			// try search from OptionalServerMapping
			list = new List<ServerMappingInfo>(GameSystemBase.OptionalServerMapping.FindAll(obj => obj.serverGroupNo == ServerInfo.currentServerInfo.serverGroupNo));
			if (0 == list.Count)
			{
				// last resort, current HostAndPort
				list.Add(new ServerMappingInfo(ServerInfo.currentServerInfo.serverGroupNo, ServerInfo.currentServerInfo.host, ServerInfo.currentServerInfo.port, false));
			}
		}

		// The result replaces any mapping list that was on the current ServerInfo before.
		ServerInfo.currentServerInfo.serverMappingInfoList = new ServerMappingInfoList(list);
		yield break;
	}

	/// <summary>
	/// Empty task that ends at once, for places that require an IEnumerator when there is nothing
	/// to do.
	/// </summary>
	public static IEnumerator NopTask()
	{
		yield break;
	}

	/// <summary>
	/// 最後に認証した時に通信を遅く認証した場合はtrue
	/// </summary>
	static public bool isLastAuthGm { get; set; }

	/// <summary>
	/// 認証
	/// </summary>
	public static IEnumerator AuthLoginTask(Action<AuthResponse, TcpSocketWrapper> dst, AccountInfo accinfo,
		HostAndPort[] trying_hostS, float eachTimeout, MonoBehaviour corutineHolder)
	{
		// Reset first, so a run that ends without any response leaves the flag false.
		isLastAuthGm = false;
		AuthResponse authResult = null;
		TcpSocketWrapper socket = null;
		float all_start_unity_time = Time.time;
		{
			// Minimum number of I/O failures before giving up: 2 with one host, 3 with two or
			// more. trying_hostS must be non-empty, because the index below takes a modulo by its
			// length.
			int io_retry_count_min_limit = Math.Min(3, trying_hostS.Length * 2);
			int io_retry_count = 0;

			int token_retry_count = 0;
			int badtiming_retry_count = 0;

			// Keeps the original timeout, because eachTimeout grows by 3 s after each I/O failure,
			// while the overall give-up check uses the starting value.
			float minTimeout = eachTimeout;
			while (true)
			{
				// An empty unique_id ends the task at once, and dst receives a null result and a
				// null socket.
				if (string.IsNullOrEmpty(accinfo.unique_id))
				{
					break;
				}
				// Hosts are tried round-robin, advancing only on I/O failures, so retries for
				// codes 4 and 5 go to the same host again.
				HostAndPort connectTo = trying_hostS[io_retry_count % trying_hostS.Length];
				if (socket != null)
				{
					// Any socket left from the previous attempt is closed before a new one is
					// opened.
					socket.closeSocket();
				}
				socket = new TcpSocketWrapper();

				// A setup failure waits, then counts as an I/O failure below, because authResult
				// stays null.
				if (!socket.setupSocket(connectTo.host, connectTo.port))
				{
					socket = null;
					// 開発サーバーは全体的にネットが遅いのでコネクションFailしても時間かかる仕様
					yield return new WaitForSeconds(GameSystemBase.isDevelopServer ? 10 : 1);
				}

				authResult = null;
				if (socket != null)
				{
					// The exchange runs on corutineHolder. The callback stores whatever response
					// arrived, and the wait is limited by the current eachTimeout.
					yield return corutineHolder.StartCoroutine(socket.exchangePaketTask<AuthResponse>((obj, e) =>
					{
						authResult = obj;
					}, new AuthRequest(accinfo, ServerInfo.currentServerInfo.proxyWebSiteCode), eachTimeout));

					// 認証が1回でも通った場合は(gmであっても)回線状況判定対象外にする
					// ログインできなかった場合は認証が通っただけと判断 
					if (authResult == null || authResult.inResult != 16)
					{
						// gm(通常回線以下限定通信可能)で無い場合はコネクションを落とす
						if (authResult == null || authResult.inResult != 3 || !authResult.gmFlag)
						{
							socket.closeSocket();
							socket = null;
						}
					}
				}

				// Gives up only when both the minimum failure count is reached and the total time
				// since start is at least the original timeout. Example: one host with eachTimeout
				// 5. The first failure retries with 8 s; after the second, the task stops if 5 s
				// have passed, otherwise it retries with 11 s.
				if (authResult == null) // undefined result or io error or timeout
				{
					io_retry_count++;
					// 毎回コネクション失敗した場合でも、最低3回は失敗させる。1回では瞬間的な通信状況悪化で失敗してしまい中断処理されてしまう
					if (io_retry_count >= io_retry_count_min_limit
						&& Time.time - all_start_unity_time >= minTimeout)
					{
						break;
					}
					else
					{
						eachTimeout += 3.0f;
						// An I/O failure resets the code-4 counter, so each new connection gets
						// five more code-4 retries.
						badtiming_retry_count = 0;
						continue;
					}
				}
				else
				{
					// Code 4 retries immediately, up to 5 times in a row. The socket was already
					// closed above, so a fresh connection is made.
					if (authResult != null && authResult.inResult == 4
						&& badtiming_retry_count < 5)
					{
						badtiming_retry_count++;
						continue;
					}
					else if (authResult != null && authResult.inResult == 5
						&& token_retry_count < 5)
					{
						// Code 5 refreshes the token, up to 5 times. accinfo.token is reloaded
						// from the default even when the refresh fails, and then keeps the
						// previous default value.
						yield return Avabel.Context.AsbAuthService.RefreshToken(res =>
						{
							if (res)
							{
								AccountInfo.default_garnorex_token = Avabel.Context.AsbAuthService.garnorexToken;
							}
						});
						accinfo.token = AccountInfo.default_garnorex_token;

						token_retry_count++;
						continue;
					}
					// Any other code, or codes 4 or 5 once their limits are reached, ends the loop
					// with that response kept.
					break;
				}
			}
		}

		if (authResult != null)
		{
			// Reflects gmFlag of the final response only, whatever its result code.
			isLastAuthGm = authResult.gmFlag;
		}

		if (dst != null)
		{
			// dst is optional. authResult is null when every attempt failed, and socket is
			// non-null only when the close condition above kept it.
			dst(authResult, socket);
		}
	}

	public static YieldInstruction AchieveGainAllStart(Action<AchieveGainAllResponsePacket> dst, bool to_garage)
	{
		// Coroutine derives from YieldInstruction, so this and the methods below can still be
		// yielded on.
		return NetManager.inst.ExchangePacket((AchieveGainAllResponsePacket obj) => dst(obj), new AchieveGainAllRequest(to_garage));
	}

	public static void ConfirmNewSale()
    {
		// Sends the command without waiting for it and without reporting any result.
		GameCommandApi.RequestCommand("ConfirｍSale");
	}

	public static YieldInstruction PetSellStart(Action<ServerApiResult> dst, long pet_uid)
	{
		// Wraps the single uid in a one-element array and drops sum_price from the callback.
		return PetSellStart((ServerApiResult result, int sum_price) => dst(result), new long[] { pet_uid });
	}
	public static YieldInstruction PetSellStart(Action<ServerApiResult, int> dst, long[] pet_uidS)
	{
		return NetManager.inst.ExchangePacket((PetSellResponse obj) => dst(obj.result, obj.sum_price), new PetSellRequest(pet_uidS));
	}
	public static YieldInstruction PetChangeTakingStart(Action<ServerApiResult> dst, long pet_uid, bool state)
	{
		// Taking and Lock send the same request type. Taking sets only the third argument (1 or 0)
		// and Lock only the second, with null for the other.
		return NetManager.inst.ExchangePacket((PetChangeStateResponse obj) => dst(obj.result), new PetChangeStateRequest(pet_uid, null, state ? 1 : 0));
	}
	public static YieldInstruction PetChangeLockStart(Action<ServerApiResult> dst, long pet_uid, bool state)
	{
		return NetManager.inst.ExchangePacket((PetChangeStateResponse obj) => dst(obj.result), new PetChangeStateRequest(pet_uid, state, null));
	}
	public static YieldInstruction PetListingStart(Action<PetData[]> dst)
	{
		return NetManager.inst.ExchangePacket((PetListingResponse obj) => dst(obj.infoS), new PetListingRequest());
	}
	public static YieldInstruction PetDrawAllFromShopStart(Action<ServerApiResult> dst)
	{
		return NetManager.inst.ExchangePacket((PetDrawAllFromShopResponse obj) => dst(obj.result), new PetDrawAllFromShopRequest());
	}
	public static YieldInstruction PetGetStatusEffectStart(Action<PetGetStatusEffectResponse.Info?> dst, long pet_uid)
	{
		// Query by uid with pet_no and level set to 0. The next overload sends uid 0 with pet_no
		// and level instead.
		return NetManager.inst.ExchangePacket((PetGetStatusEffectResponse obj) => dst(obj.info), new PetGetStatusEffectRequest(pet_uid, 0, 0));
	}
	public static YieldInstruction PetGetStatusEffectStart(Action<PetGetStatusEffectResponse.Info?> dst, int pet_no, int pet_lv)
	{
		return NetManager.inst.ExchangePacket((PetGetStatusEffectResponse obj) => dst(obj.info), new PetGetStatusEffectRequest(0, pet_no, pet_lv));
	}
	public static YieldInstruction PetFeedStart(Action<ServerApiResult> dst, long pet_uid, MinimumItemInfo[] cost_itemS)
	{
		return NetManager.inst.ExchangePacket((PetFeedResponse obj) => dst(obj.result), new PetFeedRequest(pet_uid, cost_itemS));
	}
	public static YieldInstruction PetMixStart(Action<ServerApiResult, bool> dst, long pet_uid, long[] cost_pet_uidS)
	{
		// Mix and MixCalc send the same request and differ only in the final flag. Mix reports
		// critical_suc, while Calc reports level, gained exp and cost.
		return NetManager.inst.ExchangePacket((PetMixResponse obj) => dst(obj.result, obj.critical_suc), new PetMixRequest(pet_uid, cost_pet_uidS, false));
	}
	public static YieldInstruction PetMixCalcStart(Action<ServerApiResult, int, int, int> dst, long pet_uid, long[] cost_pet_uidS)
	{
		return NetManager.inst.ExchangePacket((PetMixResponse obj) => dst(obj.result, obj.after_lv, obj.gain_exp, obj.cost_money), new PetMixRequest(pet_uid, cost_pet_uidS, true));
	}
	public static YieldInstruction PetEvolveStart(Action<ServerApiResult> dst, long pet_uid)
	{
		return NetManager.inst.ExchangePacket((PetEvolveResponse obj) => dst(obj.result), new PetEvolveRequest(pet_uid));
	}
	public static YieldInstruction PetCollectionListingStart(Action<PetCollectionData[]> dst)
	{
		return NetManager.inst.ExchangePacket((PetCollectionListingResponse obj) => dst(obj.infoS), new PetCollectionListingRequest());
	}
	public static YieldInstruction PetDrawFromSpecialEventStart(Action<ServerApiResult> dst, int pet_no)
	{
		return NetManager.inst.ExchangePacket((PetDrawSpecialEventResponse obj) => dst(obj.result), new PetDrawSpecialEventRequest(pet_no));
	}
	public static YieldInstruction PetGetBoxLimitStart(Action<int> dst)
	{
		// Parses the first string of the command reply, and int.Parse throws if it is not an
		// integer.
		return GameCommandApi.CallCommand(res => dst(int.Parse(res[0])), "GetPetLimit");
	}
	public static YieldInstruction PetGetBoxAmountStart(Action<int, int> dst)
	{
		// The first two reply strings are parsed and passed in order.
		return GameCommandApi.CallCommand(res => dst(int.Parse(res[0]), int.Parse(res[1])), "GetPetAmount");
	}

	public static YieldInstruction WorldOverCharacterCopyStart(Action<ServerApiResult> dst, MinimumItemInfo[] take_itemS)
	{
		// Overload that sends a send_money of 0.
		return NetManager.inst.ExchangePacket((WorldOverCopyResponse obj) => dst(obj.result), new WorldOverCopyRequest(take_itemS, 0));
	}
	public static YieldInstruction WorldOverCharacterCopyStart(Action<ServerApiResult> dst, MinimumItemInfo[] take_itemS, int send_money)
	{
		return NetManager.inst.ExchangePacket((WorldOverCopyResponse obj) => dst(obj.result), new WorldOverCopyRequest(take_itemS, send_money));
	}
	public static YieldInstruction WorldOverCharacterCopy2Start(Action<ServerApiResult> dst)
	{
		return NetManager.inst.ExchangePacket((WorldOverCopy2Response obj) => dst(obj.result), new WorldOverCopy2Request());
	}
	public static YieldInstruction WorldOverCharacterInfoGetStart(Action<ServerApiResult, WvwSimpleCopyCharacterInfo?> dst)
	{
		return NetManager.inst.ExchangePacket((WorldOverInfoGetResponse obj) => dst(obj.result, obj.info), new WorldOverInfoGetRequest());
	}
	public static YieldInstruction WorldOverCharacterInfoSetStart(Action<ServerApiResult> dst, int? team_no, int? field_no)
	{
		// Nullable team_no and field_no are passed to the request unchanged.
		return NetManager.inst.ExchangePacket((WorldOverInfoSetResponse obj) => dst(obj.result), new WorldOverInfoSetRequest(team_no, field_no));
	}
	public static Coroutine UserRaidGetStartUID(Action<UserRaidStartUIDResponsePacket> dst)
	{
		return NetManager.inst.ExchangePacket((UserRaidStartUIDResponsePacket obj) => dst(obj), new UserRaidStartUIDRequestPacket());
	}
	public static Coroutine UserRaidMakeRoomStart(Action<ServerApiResult, MapApiResult> dst, int map_no, int maximum_jon, int timeLimit_sec, int waitTime_sec, string comment, string password, FieldVsRule rule, int rule_option, int mission_no, int limit_lv_min, int limit_lv_max)
	{
		// User raid rooms are always created as non-random, with mode UserRaid and fixed values
		// for the remaining options.
		var is_random_room = false; 
		return NetManager.inst.ExchangePacket((PvpMakeRoomResponsePacket obj) => dst(obj.result, obj.result_as_mapapi),
			new PvpMakeRoomRequest(map_no, maximum_jon, timeLimit_sec, waitTime_sec, comment, password, rule, rule_option, PvpRoomMode.UserRaid, mission_no,
			limit_lv_min, limit_lv_max, false, PvRuleElement.TeamType.FREE, false, 0, -1, string.Empty, is_random_room, 0)
		);
	}
	public static Coroutine UserRaidListRoomStart(Action<long, PvpRoomInfo[]> dst, int serch_organize_type)
	{
		// Lists UserRaid rooms with team type SEACH_ALL, and passes reserve_map_uid along with the
		// rooms.
		return NetManager.inst.ExchangePacket((PvpListRoomResponsePacket obj) => dst(obj.reserve_map_uid, obj.infoS),
			new PvpListRequest(false, serch_organize_type, PvpRoomMode.UserRaid, PvRuleElement.TeamType.SEACH_ALL, false)
		);
	}
	public static Coroutine UserRaidRewardStart(Action<UserRaidRewardResponsePacket> dst, int raid_uid)
	{
		// This method and the next both forward the whole response packet for the given raid_uid.
		return NetManager.inst.ExchangePacket((UserRaidRewardResponsePacket obj) => dst(obj), new UserRaidRewardRequestPacket(raid_uid));
	}
	public static Coroutine UserRaidAcceptStart(Action<UserRaidAcceptResponsePacket> dst, int raid_uid)
	{
		return NetManager.inst.ExchangePacket((UserRaidAcceptResponsePacket obj) => dst(obj), new UserRaidAcceptRequestPacket(raid_uid));
	}
}
