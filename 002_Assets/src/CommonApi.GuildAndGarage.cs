/*
 * Wraps the guild, garage, inventory and profile server calls as static helpers that each send a
 * request through NetManager.inst, return the Coroutine that drives the exchange, and hand
 * selected response fields to the caller's callback. Most helpers unpack a single response. The
 * bag and garage listings instead run a paged coroutine: it fetches page 0, reads the page count
 * and capacity from it, requests the remaining pages, and then merges all pages into one
 * list-style packet. Each paged listing has a static busy flag, so a second call waits until the
 * first has delivered its result.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public partial class CommonApi : CommonUtil {
	/// <summary>
	/// Like most helpers here, only the response's result code reaches the caller. The paged
	/// listings below yield an ExchangePacket Coroutine and then read what its callback stored, so
	/// yielding the returned Coroutine is how callers wait for the reply.
	/// </summary>
	public static Coroutine DeleteGuildStart(Action<ServerApiResult> dst) {
		return NetManager.inst.ExchangePacket<GuildDeleteRespons>(
			obj => {
				dst.Invoke(obj.result);
			},
			new GuildDeleteRequest()
		);
	}

	/// <summary>
	/// Only the message slot is filled and the other three constructor arguments are null. The same
	/// GuildInfoSetRequest type also carries the leader change below.
	/// </summary>
	public static Coroutine SetGuildMessageStart(Action<ServerApiResult> dst, string message) {
		return NetManager.inst.ExchangePacket<GuildInfoSetRespons>(
			obj => {
				dst.Invoke(obj.result);
			},
			new GuildInfoSetRequest(null, null, null, message)
		);
	}

	/// <summary>
	/// Uses the same request type as SetGuildMessageStart, but only the second slot is filled, with
	/// leader_no.
	/// </summary>
	public static Coroutine SetGuildLeaderStart(Action<ServerApiResult> dst, int leader_no) {
		return NetManager.inst.ExchangePacket<GuildInfoSetRespons>(
			obj => {
				dst.Invoke(obj.result);
			},
			new GuildInfoSetRequest(null, leader_no, null, null)
		);
	}

	/// <summary>
	/// Shortcut that sends guild_no 0 with members included and the login and ability flags off.
	/// </summary>
	public static Coroutine GetGuildInfoStart(Action<GuildInfo, GuildMemberInfo[]> dst) {
		return GetGuildInfoStart(dst, 0, true);
	}

	public static Coroutine GetGuildInfoStart(Action<GuildInfo, GuildMemberInfo[]> dst, int guild_no, bool include_member) {
		return GetGuildInfoStart(dst, guild_no, include_member, false, false);
	}

	/// <summary>
	/// Full form; the callback receives the guild info and the member array taken from the same
	/// response.
	/// </summary>
	public static Coroutine GetGuildInfoStart(Action<GuildInfo, GuildMemberInfo[]> dst, int guild_no, bool include_member, bool request_login, bool request_ability) {
		return NetManager.inst.ExchangePacket<GuildInfoGetRespons>(
			obj => {
				dst.Invoke(obj.info, obj.member_infoS);
			},
			new GuildInfoGetRequest(guild_no, include_member, request_login, request_ability)
		);
	}

	/// <summary>
	/// The guild slot is null here; AddGuildMemberDebugStart sends an explicit guild number in that
	/// slot.
	/// </summary>
	public static Coroutine AddGuildMemberStart(Action<ServerApiResult> dst, int charactor_no) {
		return NetManager.inst.ExchangePacket<GuildMemberAddRespons>(
			obj => {
				dst.Invoke(obj.result);
			},
			new GuildMemberAddRequest(null, charactor_no)
		);
	}

	/// <summary>
	/// The comment is forwarded as given, whereas the debug variant always sends string.Empty.
	/// </summary>
	public static Coroutine RemoveGuildMemberStart(Action<ServerApiResult> dst, int charactor_no, string comment) {
		return NetManager.inst.ExchangePacket<GuildMemberRemoveRespons>(
			obj => {
				dst.Invoke(obj.result);
			},
			new GuildMemberRemoveRequest(null, charactor_no, comment)
		);
	}

	/// <summary>
	/// The callback receives the guild number, the scout permission and the garage permission, in
	/// that order, for the given character.
	/// </summary>
	public static Coroutine GetGuildPermmisionStart(Action<int, bool, bool> dst, int charactor_no) {
		return NetManager.inst.ExchangePacket<GuildPermissionGetRespons>(
			obj => {
				dst.Invoke(obj.guild_no, obj.permission_scout, obj.permission_garage);
			},
			new GuildPermissionGetRequest(charactor_no)
		);
	}

	public static Coroutine SetGuildPermmisionStart(Action<ServerApiResult> dst, int charactor_no, bool scout_permission, bool garage_permission) {
		return NetManager.inst.ExchangePacket<GuildPermissionSetRespons>(
			obj => {
				dst.Invoke(obj.result);
			},
			new GuildPermissionSetRequest(charactor_no, scout_permission, garage_permission)
		);
	}

	/// <summary>
	/// last_result is a nullable bool forwarded unchanged, so callbacks must handle null.
	/// </summary>
	public static Coroutine GetGuildApplicationStart(Action<bool, int, bool?> dst) {
		return NetManager.inst.ExchangePacket<GuildApplicationGetRespons>(
			obj => {
				dst.Invoke(obj.enable, obj.guild_no, obj.last_result);
			},
			new GuildApplicationGetRequest(null)
		);
	}

	/// <summary>
	/// The enable flag is derived from guild_no. For example, 12 sends enable true with guild 12,
	/// while 0 sends enable false with guild 0. The character and last-result slots stay null.
	/// </summary>
	public static Coroutine SetGuildApplicationStart(Action<ServerApiResult> dst, int guild_no) {
		return NetManager.inst.ExchangePacket<GuildApplicationSetRespons>(
			obj => {
				dst.Invoke(obj.result);
			},
			new GuildApplicationSetRequest(null, guild_no != 0, guild_no, null)
		);
	}

	/// <summary>
	/// Cancelling is just the guild_no 0 case above, which sends enable false.
	/// </summary>
	public static Coroutine CancelGuildApplicationStart(Action<ServerApiResult> dst) {
		return SetGuildApplicationStart(dst, 0);
	}

	public static Coroutine ListGuildApplicationStart(Action<GuildApplicationListRespons.GuildApplicationInfo[]> dst) {
		return NetManager.inst.ExchangePacket<GuildApplicationListRespons>(
			obj => {
				dst.Invoke(obj.infoS);
			},
			new GuildApplicationListRequest(null)
		);
	}

	/// <summary>
	/// The guild slot is null and policy is forwarded as a nullable value; the debug variant fills
	/// the guild slot.
	/// </summary>
	public static Coroutine SetGuildRecruitStart(Action<ServerApiResult> dst, byte amount, short lv_min, short lv_max, string message, int? policy) {
		return NetManager.inst.ExchangePacket<GuildRecruitSetRespons>(
			obj => {
				dst.Invoke(obj.result);
			},
			new GuildRecruitSetRequest(null, amount, lv_min, lv_max, message, policy)
		);
	}

	/// <summary>
	/// Cancels by sending amount 0, both level bounds 0, an empty message and policy 0 through the
	/// same set request.
	/// </summary>
	public static Coroutine CancelGuildRecruitStart(Action<ServerApiResult> dst) {
		return SetGuildRecruitStart(dst, 0, 0, 0, string.Empty, 0);
	}

	public static Coroutine RefuseGuildApplicationStart(Action<ServerApiResult> dst, int charactor_no) {
		return NetManager.inst.ExchangePacket<GuildApplicationRefuseRespons>(
			obj => {
				dst.Invoke(obj.result);
			},
			new GuildApplicationRefuseRequest(null, charactor_no)
		);
	}

	/// <summary>
	/// Packs five response fields into a RecruitData in the order amount, lv_min, lv_max, message,
	/// policy. The debug getter returns the first four separately and drops policy.
	/// </summary>
	public static Coroutine GetGuildRecruitStart(Action<GuildAsyncRecruitExec.RecruitData> dst) {
		return NetManager.inst.ExchangePacket<GuildRecruitGetRespons>(
			obj => {
				dst.Invoke(new GuildAsyncRecruitExec.RecruitData(obj.amount, obj.lv_min, obj.lv_max, obj.message, obj.policy));
			},
			new GuildRecruitGetRequest(null)
		);
	}

	/// <summary>
	/// exist_next is forwarded so the caller can decide whether to page on; the start value for the
	/// next call is chosen by the caller.
	/// </summary>
	public static Coroutine ListGuildRecruitStart(Action<GuildRecruitListRespons.GuildRecruitInfo[], bool> dst, int start_guild_no) {
		return NetManager.inst.ExchangePacket<GuildRecruitListRespons>(
			obj => {
				dst.Invoke(obj.infoS, obj.exist_next);
			},
			new GuildRecruitListRequest(start_guild_no)
		);
	}

	/// <summary>
	/// Reads the same response type as ListGuildRecruitStart, but builds the ordered request from a
	/// start index and a level-check flag.
	/// </summary>
	public static Coroutine ListGuildOrderRecruittStart(Action<GuildRecruitListRespons.GuildRecruitInfo[], bool> dst, int start_index, bool is_levele_check) {
		return NetManager.inst.ExchangePacket<GuildRecruitListRespons>(
			obj => {
				dst.Invoke(obj.infoS, obj.exist_next);
			},
			new GuildRecruitListRequestOrder(start_index, is_levele_check)
		);
	}

	/// <summary>
	/// Shorthand for the overload below with is_garage set to false.
	/// </summary>
	public static Coroutine PaymentGuildStart(Action<ServerApiResult> dst, long item_uid, int amount) {
		return NetManager.inst.ExchangePacket<GuildPaymentRespons>(
			obj => {
				dst.Invoke(obj.result);
			},
			new GuildPaymentRequest(item_uid, amount, false)
		);
	}

	public static Coroutine PaymentGuildStart(Action<ServerApiResult> dst, long item_uid, int amount, bool is_garage) {
		return NetManager.inst.ExchangePacket<GuildPaymentRespons>(
			obj => {
				dst.Invoke(obj.result);
			},
			new GuildPaymentRequest(item_uid, amount, is_garage)
		);
	}

	/// <summary>
	/// Sends the whole ListInfo array in one request and reports a single result for all entries.
	/// </summary>
	public static Coroutine PaymentListGuildStart(Action<ServerApiResult> dst, GuildPaymentListRequest.ListInfo[] infoS) {
		return NetManager.inst.ExchangePacket<GuildPaymentListRespons>(
			obj => {
				dst.Invoke(obj.result);
			},
			new GuildPaymentListRequest(infoS)
		);
	}

	public static Coroutine LerningGuildSkillStart(Action<ServerApiResult> dst, int skill_no) {
		return NetManager.inst.ExchangePacket<LerningGuildSkillRespons>(
			obj => {
				dst.Invoke(obj.result);
			},
			new LerningGuildSkillRequest(skill_no)
		);
	}

	/// <summary>
	/// The debug helpers from here down to SetGuildRecruitDebugStart mirror the regular calls. They
	/// fill the guild or character slot that the regular ones leave null.
	/// </summary>
	public static Coroutine AddGuildMemberDebugStart(Action<ServerApiResult> dst, int? guild_no, int charactor_no) {
		return NetManager.inst.ExchangePacket<GuildMemberAddRespons>(
			obj => {
				dst.Invoke(obj.result);
			},
			new GuildMemberAddRequest(guild_no, charactor_no)
		);
	}

	public static Coroutine RemoveGuildMemberDebugStart(Action<ServerApiResult> dst, int? guild_no, int charactor_no) {
		return NetManager.inst.ExchangePacket<GuildMemberRemoveRespons>(
			obj => {
				dst.Invoke(obj.result);
			},
			new GuildMemberRemoveRequest(guild_no, charactor_no, string.Empty)
		);
	}

	/// <summary>
	/// Unlike SetGuildApplicationStart, enable and guild_no are set independently, and last_result
	/// can be supplied.
	/// </summary>
	public static Coroutine SetGuildApplicationDebugStart(Action<ServerApiResult> dst, int? charactor_no, bool enable, int guild_no, bool? last_result) {
		return NetManager.inst.ExchangePacket<GuildApplicationSetRespons>(
			obj => {
				dst.Invoke(obj.result);
			},
			new GuildApplicationSetRequest(charactor_no, enable, guild_no, last_result)
		);
	}

	public static Coroutine ListGuildApplicationDebugStart(Action<GuildApplicationListRespons.GuildApplicationInfo[]> dst, int? guild_no) {
		return NetManager.inst.ExchangePacket<GuildApplicationListRespons>(
			obj => {
				dst.Invoke(obj.infoS);
			},
			new GuildApplicationListRequest(guild_no)
		);
	}

	public static Coroutine RefuseGuildApplicationDebugStart(Action<ServerApiResult> dst, int? guild_no, int charactor_no) {
		return NetManager.inst.ExchangePacket<GuildApplicationRefuseRespons>(
			obj => {
				dst.Invoke(obj.result);
			},
			new GuildApplicationRefuseRequest(guild_no, charactor_no)
		);
	}

	public static Coroutine GetGuildRecruitDebugStart(Action<byte, short, short, string> dst, int? guild_no) {
		return NetManager.inst.ExchangePacket<GuildRecruitGetRespons>(
			obj => {
				dst.Invoke(obj.amount, obj.lv_min, obj.lv_max, obj.message);
			},
			new GuildRecruitGetRequest(guild_no)
		);
	}

	public static Coroutine SetGuildRecruitDebugStart(Action<ServerApiResult> dst, int? guild_no, byte amount, short lv_min, short lv_max, string message, int? policy) {
		return NetManager.inst.ExchangePacket<GuildRecruitSetRespons>(
			obj => {
				dst.Invoke(obj.result);
			},
			new GuildRecruitSetRequest(guild_no, amount, lv_min, lv_max, message, policy)
		);
	}

	/// <summary>
	/// Sends a GARAGE-to-BAG request with the amount unchanged. MoveToGarageStart sends the
	/// identical request with the amount negated: amount 3 sends 3 here and -3 there, so the two
	/// calls differ only in that sign.
	/// </summary>
	public static Coroutine MoveFromGarageStart(Action<ServerApiResult> dst, long item_uid, int amount) {
		return NetManager.inst.ExchangePacket<GarageMovetoBagRespons>(
			obj => {
				dst.Invoke(obj.result);
			},
			new GarageMovetoBagRequest(InventoryType.GARAGE, item_uid, amount, InventoryType.BAG)
		);
	}

	public static Coroutine MoveToGarageStart(Action<ServerApiResult> dst, long item_uid, int amount) {
		return NetManager.inst.ExchangePacket<GarageMovetoBagRespons>(
			obj => {
				dst.Invoke(obj.result);
			},
			new GarageMovetoBagRequest(InventoryType.GARAGE, item_uid, -amount, InventoryType.BAG)
		);
	}

	/// <summary>
	/// Runs the full paged bag fetch and passes on only the merged items and the bag frame count.
	/// </summary>
	public static Coroutine ListupBagStart(Action<InventoryListResponsePacket.Bag[], int> dst) {
		return GetInventoryItemListStart(res => {
			dst.Invoke(res.inBag, res.inBagFrameCount);
		});
	}

	// ====　バッグリスト取得 ===============================================================================
	public static Coroutine GetInventoryItemListStart(Action<InventoryListResponsePacket> dst) {
		// Returns the Coroutine of the whole paged fetch, so a caller that yields on it resumes
		// only after every page has been merged and dst has run.
		return StartCoroutine(GetInventryItemListByPageStart(dst));
	}

	/// <summary>
	/// Busy flag that is true while a paged bag fetch runs and makes later calls queue. Its setter
	/// is public, so other code can change it too.
	/// </summary>
	static public bool isGetInventryItemListByPageStart { get; set; }

	// ページ化対応のリスト取得
	static System.Collections.IEnumerator GetInventryItemListByPageStart(
		Action<InventoryListResponsePacket> dst
	) {
		// Waits until any earlier bag fetch has cleared the flag and then claims it, so
		// overlapping calls run one after another.
		yield return new WaitWhile(() => isGetInventryItemListByPageStart);
		isGetInventryItemListByPageStart = true;
		int maxPage = 0;
		int capacity = 0;
		var responsetList = new List<InventoryListByPageResponsePacket>();
		// Page 0 is fetched and awaited first, because its maxSplit and capacity decide how many
		// more pages are requested.
		yield return NetManager.inst.ExchangePacket<InventoryListByPageResponsePacket>(
			res => {
				maxPage = res.maxSplit;
				capacity = res.capacity;
				responsetList.Add(res);
			},
			new InventoryListByPageRequest(InventoryType.BAG, 0)
		);
		// Example: with maxSplit 3, pages 1 and 2 are requested here and the loop stops when the
		// index reaches 3. With maxSplit 0 or 1 the loop is skipped.
		int getPageIndex = 1;
		while (getPageIndex < maxPage) {
			// A per-iteration copy is needed because the lambda would otherwise capture
			// getPageIndex, which has already advanced by the time the reply is checked.
			var targetIndex = getPageIndex;
			// This call is not yielded, so page requests go out without waiting for replies. The
			// predicate accepts only a response whose splitIdx equals the page that was requested.
			NetManager.inst.ExchangePacketWithTrap<InventoryListByPageResponsePacket>(
				res => {
					responsetList.Add(res);
				},
				new InventoryListByPageRequest(InventoryType.BAG, getPageIndex),
				res => res.splitIdx == targetIndex
			);
			++getPageIndex;
			// Three frames pass between successive page requests.
			yield return null;
			yield return null;
			yield return null;
		}
		// 取得完了のレスポンスがレスポンスリストの数と合致する
		yield return new WaitWhile(() => responsetList.Count < maxPage);
		// Items are concatenated in the order their responses were added to the list.
		var itemList = new List<InventoryListResponsePacket.Bag>();
		foreach (var responset in responsetList) {
			itemList.AddRange(responset.dataS);
		}
		// Item count is set to the merged length and frame count to the capacity from page 0.
		var packetInventoryListResponsePacket = new InventoryListResponsePacket();
		packetInventoryListResponsePacket.inBagFrameCount = capacity;
		packetInventoryListResponsePacket.inBag = itemList.ToArray();
		packetInventoryListResponsePacket.inBagItemCount = itemList.Count;
		dst(packetInventoryListResponsePacket);
		// The flag is cleared only after dst returns, which lets the next queued fetch proceed.
		isGetInventryItemListByPageStart = false;
	}

	/// <summary>
	/// Fills equipment details into bag entries. For each entry whose item data has
	/// isEquipUniqueInfo, it starts a weapon-info fetch if isWeapon, or otherwise a clothing fetch
	/// if isArmor, and stores each reply keyed by unique number.
	/// </summary>
	static System.Collections.IEnumerator Old_UniqueInfoGet(List<InventoryListResponsePacket.Bag> bagList) {
		var weaponDic = new CompactDictionary<long, ItemInfoWeaponResponsePacket>();
		var clothDic = new CompactDictionary<long, ItemInfoClothingResponsePacket>();
		var coroList = new List<Coroutine>();

		for (int i = 0; i < bagList.Count; ++i) {
			var item = GlobalResources.instance.itemData.find(bagList[i].itemNo);
			if(!item.isEquipUniqueInfo) continue;

			if (item.isWeapon) {
				coroList.Add(StartCoroutine(GetWeaponUniqueInfo(bagList[i].itemUniqueNo, (long uniqueId, ItemInfoWeaponResponsePacket dst) => {
					weaponDic.Add(uniqueId, dst);
				})));
			} else if (item.isArmor) {
				coroList.Add(StartCoroutine(GetClothUniqueInfo(bagList[i].itemUniqueNo, (long uniqueId, ItemInfoClothingResponsePacket dst) => {
					clothDic.Add(uniqueId, dst);
				})));
			}
		}
		// All fetches are started before any is awaited, so they run concurrently; this loop then
		// waits on each in turn.
		for (var i = 0; i < coroList.Count; i++) yield return coroList[i];

		// Weapon matches receive attack, magic attack and weapon type; clothing matches receive
		// defense and magic defense. Both receive upgrade count, adjusted exp, element, slot data
		// and exp. Entries without a reply are left unchanged.
		for(int i=0; i<bagList.Count; ++i) {
			if(weaponDic.ContainsKey(bagList[i].itemUniqueNo)) {
				// The element is read out, updated and assigned back to bagList[i]; that
				// assignment is what stores the changes in the list.
				var target = bagList[i];
				target.upgrade_count = weaponDic[target.itemUniqueNo].inUpgradeCount;
				target.min_atk = weaponDic[target.itemUniqueNo].inMinATK;
				target.max_atk = weaponDic[target.itemUniqueNo].inMaxATK;
				target.min_magatk = weaponDic[target.itemUniqueNo].inMinMATK;
				target.max_magatk = weaponDic[target.itemUniqueNo].inMaxMATK;
				target.adjusted_exp = weaponDic[target.itemUniqueNo].adjusted_exp;
				target.element = weaponDic[target.itemUniqueNo].element_no;
				target.slot_cap = weaponDic[target.itemUniqueNo].slot_cap;
				target.slot_item_no = weaponDic[target.itemUniqueNo].slot_item_no;
				target.slot_cnt = weaponDic[target.itemUniqueNo].slot_cnt;
                target.weapon_type = weaponDic[target.itemUniqueNo].weapon_type;
                target.exp = weaponDic[target.itemUniqueNo].Exp;
                bagList[i] = target;
			} else if(clothDic.ContainsKey(bagList[i].itemUniqueNo)) {
				var target = bagList[i];
				target.upgrade_count = clothDic[bagList[i].itemUniqueNo].inUpgradeCount;
				target.def = clothDic[bagList[i].itemUniqueNo].inDEF;
				target.magdef = clothDic[bagList[i].itemUniqueNo].inMDEF;
				target.adjusted_exp = clothDic[bagList[i].itemUniqueNo].adjusted_exp;
				target.element = clothDic[bagList[i].itemUniqueNo].element_no;
				target.slot_cap = clothDic[bagList[i].itemUniqueNo].slot_cap;
				target.slot_item_no = clothDic[bagList[i].itemUniqueNo].slot_item_no;
				target.slot_cnt = clothDic[bagList[i].itemUniqueNo].slot_cnt;
                target.exp = clothDic[bagList[i].itemUniqueNo].Exp;
                bagList[i] = target;
			}
		}
	}

	/// <summary>
	/// Adapter over the full-packet overload that passes on only the merged items and the capacity.
	/// </summary>
	public static Coroutine ListupGarageStart(Action<InventoryListResponsePacket.Bag[], int> dst) {
		return ListupGarageStart(response => {
			dst(response.dataS, response.capacity);
		});
	}

	public static Coroutine ListupGarageStart(Action<GarageListResponsePacket> dst) {
		// Started through NetManager.inst.StartCoroutine, unlike the bag fetch, which calls
		// StartCoroutine directly.
		return NetManager.inst.StartCoroutine(ListupGarageStartByPage(dst));
	}

	public static Coroutine ListupSyvoDexItemGarageStart(Action<GarageListResponsePacket> dst) {
		// Runs the same paged garage fetch with request version 6 instead of the default 3.
		return NetManager.inst.StartCoroutine(ListupGarageStartByPage(dst, 6));
	}

	/// <summary>
	/// Separate from the bag flag, so a garage fetch and a bag fetch can run at the same time.
	/// </summary>
	static public bool isListupGarageStartByPage { get; set; }

	// バージョンによってリスト取得を切り替える
	static System.Collections.IEnumerator ListupGarageStartByPage(Action<GarageListResponsePacket> dst, short version = 3) {
		// Uses the same queueing, paging and merge scheme as the bag fetch, with version passed
		// into every page request.
		yield return new WaitWhile(() => isListupGarageStartByPage);
		isListupGarageStartByPage = true;
		int maxPage = 0;
		int capacity = 0;
		var responsetList = new List<GarageListByPageResponsePacket>();
		yield return NetManager.inst.ExchangePacket<GarageListByPageResponsePacket>(
			res => {
				maxPage = res.maxSplit;
				capacity = res.capacity;
				responsetList.Add(res);
			},
			new GarageListByPageRequest(InventoryType.GARAGE, 0, version)
		);
		int getPageIndex = 1;
		while (getPageIndex < maxPage) {
			var targetIndex = getPageIndex;
			NetManager.inst.ExchangePacketWithTrap<GarageListByPageResponsePacket>(
				res => {
					responsetList.Add(res);
				},
				new GarageListByPageRequest(InventoryType.GARAGE, getPageIndex, version),
				res => res.splitIdx == targetIndex
			);
			++getPageIndex;
			yield return null;
			yield return null;
			yield return null;
		}
		// 取得完了のレスポンスがレスポンスリストの数と合致する
		yield return new WaitWhile(() => responsetList.Count < maxPage);
		var itemList = new List<InventoryListResponsePacket.Bag>();
		foreach (var responset in responsetList) {
			itemList.AddRange(responset.dataS);
		}
		// The result carries only capacity and the merged items; its other fields keep their
		// defaults.
		var packetGarageListResponsePacket = new GarageListResponsePacket();
		packetGarageListResponsePacket.capacity = capacity;
		packetGarageListResponsePacket.dataS = itemList.ToArray();
		dst(packetGarageListResponsePacket);
		isListupGarageStartByPage = false;
	}

	/// <summary>
	/// The amount is sent unchanged; the caller picks the source inventory and the destination is
	/// BAG.
	/// </summary>
	public static Coroutine MoveFromGarageStart(Action<ServerApiResult> dst, InventoryType type, long item_uid, int amount) {
		return NetManager.inst.ExchangePacket<GarageMovetoBagRespons>(
			obj => {
				dst.Invoke(obj.result);
			},
			new GarageMovetoBagRequest(type, item_uid, amount, InventoryType.BAG)
		);
	}

	/// <summary>
	/// Unlike the overload without type, the amount is not negated here. The destination defaults
	/// to BAG but can be overridden.
	/// </summary>
	public static Coroutine MoveToGarageStart(Action<ServerApiResult> dst, InventoryType type, long item_uid, int amount, InventoryType to_type = InventoryType.BAG) {
		return NetManager.inst.ExchangePacket<GarageMovetoBagRespons>(
			obj => {
				dst.Invoke(obj.result);
			},
			
           new GarageMovetoBagRequest(type, item_uid, amount, to_type)
		);
	}

	/// <summary>
	/// The callback receives the dump response's own Result type rather than a ServerApiResult.
	/// </summary>
	public static Coroutine InventoryItemDump(Action<InventoryItemDumpResponsePacket.Result> dst, long item_uid, int item_count, InventoryType type) {
		return NetManager.inst.ExchangePacket<InventoryItemDumpResponsePacket>(
			obj => {
				dst.Invoke(obj.result);
			},
			new InventoryItemDumpRequestPacket(item_uid, item_count, type)
		);
	}

	/// <summary>
	/// Uses a single non-paged GarageListRequest for the given inventory type.
	/// </summary>
	public static Coroutine ListupSubBagStart(Action<InventoryListResponsePacket.Bag[], int> dst, InventoryType type) {
		return NetManager.inst.ExchangePacket<GarageListResponsePacket>(
			obj => {
				dst.Invoke(obj.dataS, obj.capacity);
			},
			new GarageListRequest(type)
		);
	}

	/// <summary>
	/// Single non-paged request; cancel is forwarded to ExchangePacketWithDialog.
	/// </summary>
	public static Coroutine ListupGarageStart_WaitDialog(Action<InventoryListResponsePacket.Bag[], int> dst, Action cancel, InventoryType type) {
		return NetManager.inst.ExchangePacketWithDialog<GarageListResponsePacket>(
			res => {
				dst.Invoke(res.dataS, res.capacity);
			},
			cancel,
			new GarageListRequest(type)
		);
	}

	public static Coroutine ListupGarageStart_WaitDialog(Action<GarageListResponsePacket> dst, Action cancel, InventoryType type) {
		return NetManager.inst.ExchangePacketWithDialog<GarageListResponsePacket>(
			res => {
				dst(res);
			},
			cancel,
			new GarageListRequest(type)
		);
	}

	/// <summary>
	/// The guild garage pair follows the same sign scheme: this call sends amount, and
	/// MoveToGuildGarageStart sends -amount.
	/// </summary>
	public static Coroutine MoveFromGuildGarageStart(Action<ServerApiResult> dst, long item_uid, int amount) {
		return NetManager.inst.ExchangePacket<GuildGarageMovetoBagRespons>(
			obj => {
				dst.Invoke(obj.result);
			},
			new GuildGarageMovetoBagRequest(item_uid, amount)
		);
	}

	public static Coroutine MoveToGuildGarageStart(Action<ServerApiResult> dst, long item_uid, int amount) {
		return NetManager.inst.ExchangePacket<GuildGarageMovetoBagRespons>(
			obj => {
				dst.Invoke(obj.result);
			},
			new GuildGarageMovetoBagRequest(item_uid, -amount)
		);
	}

	public static Coroutine ListupGuildGarageStart(Action<InventoryListResponsePacket.Bag[], int> dst) {
		return NetManager.inst.ExchangePacket<GuildGarageListResponsePacket>(
			obj => {
				dst.Invoke(obj.dataS, obj.capacity);
			},
			new GuildGarageListRequest()
		);
	}

	/// <summary>
	/// Avatar garage items and capacity come from the AvatarGarage response's GarageItems and
	/// Capacity fields.
	/// </summary>
	public static Coroutine ListupAvatarGarageStart(Action<InventoryListResponsePacket.Bag[], int> dst) {
		return NetManager.inst.ExchangePacket<AvatarGarage.AvatarGarageGetInfoResponsePacket>(
			obj => {
				dst.Invoke(obj.GarageItems, obj.Capacity);
			},
			new AvatarGarage.AvatarGarageGetInfoRequestPacket()
		);
	}

	// プロフィール
	public static Coroutine SetCharacterProfileStart(Action<ServerApiResult> dst, string message) {
		// The character slot is null and only the message is sent.
		return NetManager.inst.ExchangePacket<SetCharacterProfileRespons>(
			obj => dst(obj.result),
			new SetCharacterProfileRequest(null, message)
		);
	}

	/// <summary>
	/// The trap predicate matches only a response whose info.character_no equals the requested
	/// number.
	/// </summary>
	public static Coroutine GetCharacterProfileStart(Action<GetCharacterProfileRespons.CharacterProfileInfo> dst, int character_no) {
		return NetManager.inst.ExchangePacketWithTrap<GetCharacterProfileRespons>(
			obj => {
				dst(obj.info);
			},
			new GetCharacterProfileRequest(character_no),
			res => res.info.character_no == character_no);
	}


	/// <summary>
	/// Applies the same character-number filter as above, with a dialog and a cancel callback
	/// added.
	/// </summary>
	public static Coroutine GetCharacterProfileStart_WaitDialog(Action<GetCharacterProfileRespons.CharacterProfileInfo> dst, Action cancel, int character_no) {
		return NetManager.inst.ExchangePacketWithTrapAndDialog<GetCharacterProfileRespons>(
			obj => {
				dst(obj.info);
			},
			cancel,
			new GetCharacterProfileRequest(character_no),
			res => res.info.character_no == character_no
		);
	}

	// カメラ監視ロック
	public static void ActionInspectionNotifyStart() {
		// No response callback is registered here; the second argument true is passed as-is.
		NetManager.inst.SendPacket(new InspectionNotifyRequestPacket(), true);
	}
}
