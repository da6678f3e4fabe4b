/*
 * Wraps client-to-server requests for a guild room, a personal room, login bonus checks, event and
 * guild battle score queries and push notification settings, plus a screenshot helper and two map
 * transfers. Most methods build a request packet from their arguments and pass it to
 * NetManager.inst.ExchangePacket with a typed response, then return that call's Coroutine so the
 * caller can yield on it. When the response arrives, a lambda forwards either the whole packet or
 * selected fields to the caller's dst callback. ComeBackChecks instead repeats that exchange and
 * collects responses until the server stops answering OK. Several entry points send named commands
 * through GameCommandApi.RequestCommand and return nothing. StartScreenshot blocks overlapping
 * captures with a flag on PlayerController.inst that is set before the capture and cleared in its
 * completion callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

/// <summary>
/// 処理をまとめたユーティリティ関数
/// </summary>
public partial class CommonApi : CommonUtil
{
	/// <summary>
	/// 帰還復帰特別ログインボーナス確認
	/// </summary>
	/// <param name="dst">終了時に呼ばれるアクション</param>
	/// <returns>アクセス中はnullを返す</returns>
	public static Coroutine ComeBackCheck(Action<ComeBackCheckResponsePacket> dst)
	{
		// The generic argument tells ExchangePacket which response type to produce. dst gets the
		// packet unchanged, including its result code, so the caller must check res.result itself.
		// dst is called with no null check, so a null dst would throw inside the callback rather
		// than here.
		return NetManager.inst.ExchangePacket<ComeBackCheckResponsePacket>((res) =>
		{
			dst(res);
		}, new ComeBackCheckRequestPacket());
	}

	/// <summary>
	/// 帰還復帰特別ログインボーナス確認(複数対応版)
	/// </summary>
	/// <param name="dst">終了時に呼ばれるアクション</param>
	/// <returns>アクセス中はnullを返す</returns>
	public static IEnumerator ComeBackChecks(Action<ComeBackCheckResponsePacket[]> dst)
	{
		// The response lambda captures isEnd and comeBackList, so each exchange's callback changes
		// them and the loop condition reads the updated flag.
		bool isEnd = false;

		List<ComeBackCheckResponsePacket> comeBackList = new List<ComeBackCheckResponsePacket>();

		// The request is sent at least once. Each OK response is appended and another identical
		// request follows, stopping at the first non-OK result. For example, OK, OK and then a
		// failure code give a two-element array, while a failure on the first call gives an empty
		// array. The non-OK response is never included.
		do
		{
			yield return NetManager.inst.ExchangePacket<ComeBackCheckResponsePacket>((res) =>
			{
				if (res.result == ServerApiResult.GAMEAPIRESULT_OK) 
                {
					comeBackList.Add(res);
				}
				else 
                {
					isEnd = true;
				}
			}, new ComeBackCheckRequestPacket());
		} while (isEnd == false);

		// dst is called once, after the loop, with the OK responses in arrival order. Because this
		// method is an iterator, calling it alone sends nothing: it must be started with
		// StartCoroutine or yielded from another coroutine.
		dst(comeBackList.ToArray());
	}

	/// <summary>
	/// 帰還特別ログインボーナス確認
	/// </summary>
	/// <param name="dst">終了時に呼ばれるアクション</param>
	/// <param name="timeout_time">タイムアウト[s]蓄積時間がこの値を超えたらキャンセル.</param>
	/// <returns>アクセス中はnullを返す</returns>
	public static Coroutine ExtraLoginBonusCheck(Action<ExtraLoginBonusResponsePacket> dst, float timeout_time)
	{
		// timeout_time is passed as ExchangePacket's third argument, so this exchange can be
		// cancelled on time, unlike the two-argument calls elsewhere here.
		return NetManager.inst.ExchangePacket<ExtraLoginBonusResponsePacket>((obj) =>
		{
			dst(obj);
		}, new ExtraLoginBonusRequestPacket(), timeout_time);
	}

	/// <summary>
	/// ギルドルームに入る
	/// </summary>
	public static void GuildRoomEntry()
	{
		// The move is handed to MapChangeInConstElement with the constant key "GuildRoomMapNo" and
		// 0; there is no callback and no result.
		MapChangeInConstElement("GuildRoomMapNo", 0);
	}

	/// <summary>
	/// ギルドルームで設備を使う入り口
	/// </summary>
	/// <param name="dst">任意の操作を追加</param>
	/// <param name="facility_index">設備インデックス</param>
	/// <returns>アクセス中はnullを返す</returns>
	public static Coroutine GuildRoomFacilityEntry(Action<ServerApiResult, long, GuildRoomFacilityInfo[], GuildRoomSectionInfo> dst, int facility_index)
	{
		// Four response fields go to dst in this order: result, room_uid, the facility info array
		// and section_info. The request's second constructor argument is always false in this
		// wrapper.
		return NetManager.inst.ExchangePacket<GuildRoomFacilityEntryResponsePacket>((obj) =>
		{
			dst(obj.result, obj.room_uid, obj.info, obj.section_info);
		}, new GuildRoomFacilityEntryRequestPacket(facility_index, false));
	}

	/// <summary>
	/// ギルドを使用する
	/// </summary>
	/// <param name="dst">任意の操作を追加</param>
	/// <param name="facility_index">設備インデックス</param>
	/// <param name="facility_type">設備種別</param>
	/// <param name="rental_date">レンタル日数</param>
	/// <param name="bNewRental">新規使用かどうか</param>
	/// <returns>アクセス中はnullを返す</returns>
	public static Coroutine GuildRoomFacilityRental(Action<ServerApiResult> dst, int facility_index, int facility_type, int rental_date, bool bNewRental)
	{
		// The four arguments go to the request in parameter order; dst gets only the result code.
		return NetManager.inst.ExchangePacket<GuildRoomFacilityRentalResponsePacket>((obj) =>
		{
			dst(obj.result);
		}, new GuildRoomFacilityRentalRequestPacket(facility_index, facility_type, rental_date, bNewRental));
	}

	/// <summary>
	/// ギルドファームで植える
	/// </summary>
	/// <param name="dst">任意の操作を追加</param>
	/// <param name="facility_type">設備タイプ</param>
	/// <param name="farm_kind">ファームの土か水の指定</param>
	/// <param name="farm_index">植えるマス位置</param>
	/// <param name="item_id">植えるアイテム名</param>
	/// <param name="item_unique_id">植えるアイテムのユニークID名</param>
	/// <returns>アクセス中はnullを返す</returns>
	public static Coroutine GuildRoomFarmPlantSeed(Action<ServerApiResult> dst, int facility_type, int farm_kind, int farm_index, int item_id, long item_unique_id)
	{
		// The request class is GuildRoomFarmPlantSeedPacket, so search for that name rather than
		// one ending in RequestPacket. Only the result code reaches dst.
		return NetManager.inst.ExchangePacket<GuildRoomFarmPlantSeedResponsePacket>((obj) =>
		{
			dst(obj.result);
		}, new GuildRoomFarmPlantSeedPacket(facility_type, farm_kind, farm_index, item_id, item_unique_id));
	}

	/// <summary>
	/// ファームの土か水の栽培の収穫
	/// </summary>
	/// <param name="dst">任意の操作を追加</param>
	/// <param name="facility_type">設備タイプ</param>
	/// <param name="farm_kind">ファームの土か水の指定</param>
	/// <param name="farm_index">収穫するマス位置</param>
	/// <returns>アクセス中はnullを返す</returns>
	public static Coroutine GuildRoomFarmPlantHarvest(Action<GuildRoomFarmHarvestResponsePacket> dst, int facility_type, int farm_kind, int farm_index)
	{
		// Unlike GuildRoomFarmPlantHarvestGain, this forwards the whole harvest response, so the
		// caller can read any fields beyond the result.
		return NetManager.inst.ExchangePacket<GuildRoomFarmHarvestResponsePacket>((obj) =>
		{
			dst(obj);
		}, new GuildRoomFarmHarvestRequestPacket(facility_type, farm_kind, farm_index));
	}

	/// <summary>
	/// ファームの土か水の栽培の収穫
	/// </summary>
	/// <param name="dst">任意の操作を追加</param>
	/// <param name="facility_type">設備タイプ</param>
	/// <param name="farm_kind">ファームの土か水の指定</param>
	/// <param name="farm_index">収穫するマス位置</param>
	/// <param name="harvest_index">収穫リスト位置</param>
	/// <param name="is_gain">獲得するかどうか</param>
	/// <param name="gain_count">獲得数</param>
	/// <returns>アクセス中はnullを返す</returns>
	public static Coroutine GuildRoomFarmPlantHarvestGain(Action<ServerApiResult> dst, int facility_type, int farm_kind, int farm_index, int harvest_index, bool is_gain, bool is_bag, int gain_count = 0)
	{
		// is_bag has no doc entry but is sent between is_gain and gain_count. gain_count is 0 when
		// the caller omits it, and that 0 is sent as is.
		return NetManager.inst.ExchangePacket<GuildRoomFarmHarvestGainResponsePacket>((obj) =>
		{
			dst(obj.result);
		}, new GuildRoomFarmHarvestGainRequestPacket(facility_type, farm_kind, farm_index, harvest_index, is_gain, is_bag, gain_count));
	}

	/// <summary>
	/// 家具を選択
	/// </summary>
	/// <param name="dst">任意の操作を追加</param>
	/// <param name="item_no">設置するアイテム</param>
	/// <returns>アクセス中はnullを返す</returns>
	public static Coroutine GuildRoomFirnitureSel(Action<ServerApiResult> dst, long item_no)
	{
		// item_no goes straight into the request. The method and request names spell Firniture
		// while the response type spells Furniture, which matters when searching for them.
		return NetManager.inst.ExchangePacket<GuildRoomFurnitureSelResponsePacket>((obj) =>
		{
			dst(obj.result);
		}, new GuildRoomFirnitureSelRequestPacket(item_no));
	}

	/// <summary>
	/// ギルドルーム開始
	/// </summary>
	public static void GuildRoomOpenStart()
	{
		// Fire-and-forget: GameCommandApi receives the command name with an empty argument array,
		// so nothing here reports completion or failure.
		GameCommandApi.RequestCommand("GuildRoomOpen", new object[0]);
	}

	/// <summary>
	/// ギルドルーム開始確認
	/// </summary>
	public static void GuildRoomOpenCheck()
	{
		// Same pattern as GuildRoomOpenStart with a different command name; any outcome must be
		// observed elsewhere.
		GameCommandApi.RequestCommand("GuildRoomOpenCheck", new object[0]);
	}

	/// <summary>
	/// ユーザーのキャラクター削除カウントを更新
	/// </summary>
	public static void AccountCharacterDeleteCount()
	{
		// Sends the "AccountDeleteCount" command with no arguments and returns no count;
		// AccountCharacterTodayDeleteCount fetches the count over the network.
		GameCommandApi.RequestCommand("AccountDeleteCount", new object[0]);
	}

	/// <summary>
	/// ユーザーの本日のキャラクター削除カウントを取得
	/// </summary>
	/// <param name="dst">任意の操作を追加</param>
	public static Coroutine AccountCharacterTodayDeleteCount(Action<int> dst)
	{
		// dst gets only obj.count; no other field of the response, including its result, is passed
		// on.
		return NetManager.inst.ExchangePacket<AccountDailyCharacterDeleteCountResponsePacket>((obj) =>
		{
			dst(obj.count);
		}, new AccountDailyCharacterDeleteCountRequestPacket());
	}

	/// <summary>
	/// ギルド住居の貸出し情報を取得
	/// </summary>
	/// <param name="dst">任意の操作を追加</param>
	/// <returns>アクセス中はnullを返す</returns>
	public static Coroutine GuildRoomRentalInfoGet(Action<GuildRoomRentalInfoResponsePacket> dst)
	{
		// The whole rental info packet is forwarded, so result checks are left to the caller.
		return NetManager.inst.ExchangePacket<GuildRoomRentalInfoResponsePacket>((obj) =>
		{
			dst(obj);
		}, new GuildRoomRentalInfoRequestPacket());
	}

	/// <summary>
	/// ギルド住居スロットのロックを設定
	/// </summary>
	/// <param name="dst">任意の操作を追加</param>
	/// <param name="slot_index">スロットのインデックス</param>
	/// <param name="lock_start">ロックを開始するかどうか</param>
	/// <returns>アクセス中はnullを返す</returns>
	public static Coroutine GuildRoomHouseSlotLock(Action<ServerApiResult> dst, int slot_index, bool lock_start)
	{
		// One request type covers both directions of the lock, chosen by lock_start; dst gets only
		// the result code.
		return NetManager.inst.ExchangePacket<GuildRoomHouseSlotLockResponsePacket>((obj) =>
		{
			dst(obj.result);
		}, new GuildRoomHouseSlotLockRequestPacket(slot_index, lock_start));
	}

	/// <summary>
	/// ギルド住居素材数を取得
	/// </summary>
	/// <param name="dst">任意の操作を追加</param>
	/// <returns>アクセス中はnullを返す</returns>
	public static Coroutine GuildRoomMaterialInfoGet(Action<GuildRoomMaterialInfo[]> dst)
	{
		// dst gets obj.info alone, with no result code beside it.
		return NetManager.inst.ExchangePacket< GuildRoomMaterialInfoResponsePacket>((obj) =>
		{
			dst(obj.info);
		}, new GuildRoomMaterialInfoRequestPacket());
	}

	/// <summary>
	/// ギルド住居を作成
	/// </summary>
	/// <param name="dst">任意の操作を追加</param>
	/// <param name="slot_index">スロットインデックス</param>
	/// <param name="category">カテゴリ</param>
	/// <param name="use_guild_point">使用するギルドポイント</param>
	/// <param name="use_key_item">使用する鍵のID</param>
	/// <param name="use_key_from_bag">使用するキーがバッグにあったかどうか</param>
	/// <returns>アクセス中はnullを返す</returns>
	public static Coroutine GuildRoomHouseCreate(Action<ServerApiResult> dst, int slot_index, int category, int use_guild_point, int use_key_item, bool use_key_from_bag)
	{
		// The five creation arguments go to the request in declared order; dst gets only the
		// result code.
		return NetManager.inst.ExchangePacket<GuildRoomHouseCreateResponsePacket>((obj) =>
		{
			dst(obj.result);
		}, new GuildRoomHouseCreateRequestPacket(slot_index, category, use_guild_point, use_key_item, use_key_from_bag));
	}

	/// <summary>
	/// 使用可能な家具種別を取得
	/// </summary>
	public static Coroutine GuildRoomFacilityEnableRental(Action<int[], int[]> dst)
	{
		// dst gets two int arrays taken from the response as they are, facility_type first and
		// facility_exp second.
		return NetManager.inst.ExchangePacket<GuildRoomFacilityEnableRentalResponsePacket>((obj) =>
		{
			dst(obj.facility_type, obj.facility_exp);
		}, new GuildRoomFacilityEnableRentalRequestPacket());
	}

	/// <summary>
	/// ギルド住居スロット情報を取得
	/// </summary>
	/// <param name="dst">任意の操作を追加</param>
	/// <returns>アクセス中はnullを返す</returns>
	public static Coroutine GuildRoomHouseSlotInfoGet(Action<GuildRoomHouseSlotInfo[]> dst)
	{
		// Only the slot info array is forwarded; the response result does not reach dst.
		return NetManager.inst.ExchangePacket<GuildRoomHouseSlotInfoResponsePacket>((obj) =>
		{
			dst(obj.info);
		}, new GuildRoomHouseSlotInfoRequestPacket());
	}

	/// <summary>
	/// ギルド住居の家具を取り出す
	/// </summary>
	/// <param name="slot_no">スロット番号</param>
	public static void GuildRoomTakeFurniture(int slot_no)
	{
		// slot_no is boxed as the command's single argument; there is no callback to await.
		GameCommandApi.RequestCommand("GuildRoomTakeFurniture", new object[] { slot_no });
	}

	/// <summary>
	/// ギルド住居レイアウト位置を変更
	/// </summary>
	/// <param name="dst">任意の操作を追加</param>
	/// <param name="item_no">アイテムのユニークID</param>
	/// <param name="change_type">変更種別</param>
	/// <param name="pos">相対位置</param>
	/// <param name="direction">アイテムの向き</param>
	/// <param name="parent_item_no">くっ付かせる親の家具のユニークID</param>
	/// <param name="attach_point">親の家具のどの拡張ポイントか</param>
	/// <returns>アクセス中はnullを返す</returns>
	public static Coroutine GuildRoomHouseLayoutChange(Action<ServerApiResult> dst, long item_no, GuildRoomLayoutChangeType change_type, Vector3 pos, int direction, long parent_item_no, int attach_point, int position_1 = 0, int position_2 = 0)
	{
		// change_type is cast to its int value for the request. position_1 and position_2 are 0
		// when omitted and are always sent.
		return NetManager.inst.ExchangePacket<GuildRoomHouseLayoutChangeResponsePacket>((obj) =>
		{
			dst(obj.result);
		}, new GuildRoomHouseLayoutChangeRequestPacket(item_no, (int)change_type, pos, direction, parent_item_no, attach_point, position_1, position_2));
	}

	/// <summary>
	/// ギルド住居レイアウトのガレージを取得する
	/// </summary>
	/// <param name="dst">任意の操作をつける</param>
	/// <returns>アクセス中はnullを返す</returns>
	public static Coroutine GuildRoomHouseGarageGet(Action<GuildRoomHouseGarageGetResponsePacket> dst)
	{
		// The whole garage packet is forwarded; the request takes no arguments.
		return NetManager.inst.ExchangePacket<GuildRoomHouseGarageGetResponsePacket>(
			(packet) => { dst(packet); }, new GuildRoomHouseGarageGetRequestPacket());
	}

	/// <summary>
	/// ギルド住居レイアウトの情報を取得する
	/// </summary>
	/// <param name="dst">任意の操作をつける</param>
	/// <returns>アクセス中はnullを返す</returns>
	public static Coroutine GuildRoomHouseLayoutGet(Action<GuildRoomHouseLayoutGetResponsePacket> dst)
	{
		// The whole layout packet is forwarded, so the caller reads both the result and the layout
		// data from it.
		return NetManager.inst.ExchangePacket<GuildRoomHouseLayoutGetResponsePacket>(
			(packet) => { dst(packet); }, new GuildRoomHouseLayoutGetRequestPacket());
	}

	/// <summary>
	/// ギルド住居で作成可能なカテゴリ情報を取得する
	/// </summary>
	/// <param name="dst">任意の操作をつける</param>
	/// <returns>アクセス中はnullを返す</returns>
	public static Coroutine GuildRoomHouseCreateCategoryGet(Action<GuildRoomHouseCreateCategoryGetResponsePacket> dst)
	{
		// The whole category packet is forwarded; the request takes no arguments.
		return NetManager.inst.ExchangePacket<GuildRoomHouseCreateCategoryGetResponsePacket>(
			(packet) => { dst(packet); }, new GuildRoomHouseCreateCategoryGetRequestPacket());
	}

	/// <summary>
	/// ギルド住居で区画を購入する
	/// </summary>
	/// <param name="dst">任意の操作をつける</param>
	/// <param name="section_no">区画番号</param>
	/// <returns>アクセス中はnullを返す</returns>
	public static Coroutine GuildRoomRentalSectionOpen(Action<ServerApiResult> dst, int section_no)
	{
		// section_no is sent unchanged; dst gets only the result code.
		return NetManager.inst.ExchangePacket<GuildRoomRentalSectionOpenResponsePacket>(
			(packet) => { dst(packet.result); }, new GuildRoomRentalSectionOpenRequestPacket(section_no));
	}

	/// <summary>
	/// ギルド住居レイアウト編集開始
	/// </summary>
	/// <param name="dst">任意の操作をつける</param>
	/// <param name="bStart">開始か</param>
	/// <returns>アクセス中はnullを返す</returns>
	public static Coroutine GuildRoomHouseLayoutStart(Action<ServerApiResult> dst, bool bStart)
	{
		// The same request serves both values of bStart; dst gets only the result code.
		return NetManager.inst.ExchangePacket<GuildRoomHouseLayoutStartResponsePacket>(
			(packet) => { dst(packet.result); }, new GuildRoomHouseLayoutStartRequestPacket(bStart));
	}

	/// <summary>
	/// ギルド住居で拠点拡張スロットを開放する
	/// </summary>
	/// <param name="dst">任意の操作をつける</param>
	/// <param name="slot_id">スロットID</param>
	/// <returns>アクセス中はnullを返す</returns>
	public static Coroutine GuildRoomHouseSlotOpen(Action<ServerApiResult> dst, int slot_id)
	{
		// slot_id is sent unchanged; dst gets only the result code.
		return NetManager.inst.ExchangePacket<GuildRoomHouseSlotOpenResponsePacket>(
			(packet) => { dst(packet.result); }, new GuildRoomHouseSlotOpenRequestPacket(slot_id));
	}

	/// <summary>
	/// ギルド住居ファーム播種時間短縮
	/// </summary>
	/// <param name="dst">任意の操作を追加</param>
	/// <param name="facility_type">設備タイプ</param>
	/// <param name="farm_kind">ファームの土か水の指定</param>
	/// <param name="farm_index">植えるマス位置</param>
	/// <param name="item_unique_id">砂時計アイテムのユニークID名</param>
	/// <returns>アクセス中はnullを返す</returns>
	public static Coroutine GuildRoomFarmTimeItem(Action<ServerApiResult> dst, int facility_type, int farm_kind, int farm_index, long item_unique_id)
	{
		// The farm cell is named by facility_type, farm_kind and farm_index, the same three values
		// the plant and harvest calls use. item_unique_id names the item the request applies.
		return NetManager.inst.ExchangePacket<GuildRoomFarmTimeItemResponsePacket>((packet) =>
		{
			dst(packet.result);
		}, new GuildRoomFarmTimeItemRequestPacket(facility_type, farm_kind, farm_index, item_unique_id));
	}

	/// <summary>
	/// ギルド住居拠点拡張促進時間短縮
	/// </summary>
	/// <param name="dst">任意の操作を追加</param>
	/// <param name="slot_id">スロットID</param>
	/// <param name="item_unique_id">砂時計アイテムのユニークID名</param>
	/// <returns>アクセス中はnullを返す</returns>
	public static Coroutine GuildRoomHouseTimeItem(Action<ServerApiResult> dst, int slot_id, long item_unique_id)
	{
		// slot_id and item_unique_id go to the request in that order; dst gets only the result
		// code.
		return NetManager.inst.ExchangePacket<GuildRoomHouseTimeItemResponsePacket>((packet) =>
		{
			dst(packet.result);
		}, new GuildRoomHouseTimeItemRequestPacket(slot_id, item_unique_id));
	}

	/// <summary>
	/// ギルド住居ファーム一つの取得する
	/// </summary>
	/// <param name="dst">任意の操作を追加</param>
	/// <param name="facility_type">設備種別</param>
	/// <param name="farm_kind">ファームの土か水の指定</param>
	/// <param name="farm_index">植えるマス位置</param>
	/// <returns>アクセス中はnullを返す</returns>
	public static Coroutine GuildRoomFarmSingleGet(Action<GuildRoomFarmSingleGetResponsePacket> dst, int facility_type, int farm_kind, int farm_index)
	{
		// The cell is addressed as in the plant and harvest calls; the whole single-cell packet is
		// forwarded.
		return NetManager.inst.ExchangePacket<GuildRoomFarmSingleGetResponsePacket>((packet) =>
		{
			dst(packet);
		}, new GuildRoomFarmSingleGetRequestPacket(facility_type, farm_kind, farm_index));
	}

	/// <summary>
	/// ギルド住居拠点拡張レベル取得
	/// </summary>
	/// <param name="dst">任意の操作を追加</param>
	/// <returns>アクセス中はnullを返す</returns>
	public static Coroutine GuildRoomHouseLevelGet(Action<GuildRoomHouseLevelGetResponsePacket> dst)
	{
		// The whole level packet is forwarded; the request takes no arguments.
		return NetManager.inst.ExchangePacket<GuildRoomHouseLevelGetResponsePacket>((packet) =>
		{
			dst(packet);
		}, new GuildRoomHouseLevelGetRequestPacket());
	}

	/// <summary>
	/// ギルドルームファームで収穫後のクリア
	/// </summary>
	/// <param name="dst">任意の操作を追加</param>
	/// <param name="facility_type">設備タイプ</param>
	/// <param name="farm_kind">ファームの土か水の指定</param>
	/// <param name="farm_index">収穫するマス位置</param>
	/// <returns>アクセス中はnullを返す</returns>
	public static Coroutine GuildRoomFarmHarvestClear(Action<ServerApiResult> dst, int facility_type, int farm_kind, int farm_index)
	{
		// Uses the same cell address as GuildRoomFarmPlantHarvest; dst gets only the result code.
		return NetManager.inst.ExchangePacket<GuildRoomFarmHarvestClearResponsePacket>((packet) =>
		{
			dst(packet.result);
		}, new GuildRoomFarmHarvestClearRequestPacket(facility_type, farm_kind, farm_index));
	}

	/// <summary>
	/// 夏イベント取得処理
	/// </summary>
	public static Coroutine Event201509GetScoreStart(Action<Event201509GetScoreResponse> dst)
	{
		// The request takes no arguments and the whole score response is forwarded.
		return NetManager.inst.ExchangePacket<Event201509GetScoreResponse>((obj) => {
			dst(obj);
		}, new Event201509GetScoreRequest());
	}

	/// <summary>
	/// 夏イベント終了処理
	/// </summary>
	public static Coroutine Event201509GetResultStart(Action<Event201509GetResultResponse> dst)
	{
		// The request takes no arguments and the whole result response is forwarded.
		return NetManager.inst.ExchangePacket<Event201509GetResultResponse>((obj) => {
			dst(obj);
		}, new Event201509GetResultRequest());
	}

	/// <summary>
	/// ギルドバトル（ASF）スコア・順位取得処理
	/// </summary>
	public static Coroutine AsfGuildBattleGetScoreStart(Action<AsfGuildBattleGetScoreResponsePacket> dst)
	{
		// The request takes no arguments and the whole score packet is forwarded.
		return NetManager.inst.ExchangePacket<AsfGuildBattleGetScoreResponsePacket>((obj) => {
			dst(obj);
		}, new AsfGuildBattleGetScoreRequest());
	}

	/// <summary>
	/// ギルドバトル（ASF）結果取得処理
	/// </summary>
	public static Coroutine AsfGuildBattleGetResultStart(Action<AsfGuildBattleGetResultResponsePacket> dst)
	{
		// The request takes no arguments and the whole result packet is forwarded.
		return NetManager.inst.ExchangePacket<AsfGuildBattleGetResultResponsePacket>((obj) => {
			dst(obj);
		}, new AsfGuildBattleGetResultRequest());
	}

	/// <summary>
	/// 夏イベント取得処理 Icon情報
	/// </summary>
	public static Coroutine Event201509GetRewardIconStart(Action<Event201509GetRewardIconResponse> dst, int character_no)
	{
		// character_no is the only request argument; the whole icon response is forwarded.
		return NetManager.inst.ExchangePacket<Event201509GetRewardIconResponse>((obj) => {
			dst(obj);
		}, new Event201509GetRewardIconRequest(character_no));
	}

	/// <summary>
	/// プッシュ通知用のトークンを登録＆受信設定を更新
	/// </summary>
	/// <param name="token">通知に使う端末固有のトークン</param>
	/// <param name="recvMode">受信設定</param>
	/// <returns>結果</returns>
	public static Coroutine SetupPushNotificatinos(Action<PushNotificationSetupResponsePacket> dst, string token, short recvMode)
	{
		// token and recvMode, a short, go to the request together, so registering the token and
		// changing the reception mode happen in one exchange.
		return NetManager.inst.ExchangePacket<PushNotificationSetupResponsePacket>((response) =>
		{
			dst(response);
		}, new PushNotificationSetupRequestPacket(token, recvMode));
	}

	/// <summary>
	/// キャラクターIDのリストを指定してプッシュ通知を送信
	/// </summary>
	/// <param name="message">送信するメッセージ</param>
	/// <param name="character_ids">通知を送信するキャラクターのIDリスト</param>
	/// <param name="title">通知タイトル(空文字ならデフォルトのタイトルを使用)</param>
	/// <returns>結果</returns>
	public static Coroutine SendPushNotificationsToFriends(Action<PushNotificationMessageResponsePacket> dst, string message, int[] character_ids, string title)
	{
		// character_ids and title are passed to the request as given; the whole response is
		// forwarded.
		return NetManager.inst.ExchangePacket<PushNotificationMessageResponsePacket>((response) =>
		{
			dst(response);
		}, new PushNotificationMessageRequestPacket(message, character_ids, title));
	}

	/// <summary>
	/// ギルドIDを指定してプッシュ通知を送信
	/// </summary>
	/// <param name="message">送信するメッセージ</param>
	/// <param name="guild_id">通知を送信するギルドのID</param>
	/// <param name="title">通知タイトル(空文字ならデフォルトのタイトルを使用)</param>
	/// <returns>結果</returns>
	public static Coroutine SendPushNotificationsToGuilds(Action<PushNotificationGuildMessageResponsePacket> dst, string message, int guild_id, string title)
	{
		// A single guild_id replaces the character ID list used by SendPushNotificationsToFriends;
		// otherwise the flow is the same.
		return NetManager.inst.ExchangePacket<PushNotificationGuildMessageResponsePacket>((response) =>
		{
			dst(response);
		}, new PushNotificationGuildMessageRequestPacket(message, guild_id, title));
	}

	/// <summary>
	/// プッシュ通知の受信設定を更新
	/// </summary>
	/// <param name="recvMode">受信設定</param>
	/// <returns>結果</returns>
	public static Coroutine SetReceptionModePushNotifications(Action<PushNotificationModeResponsePacket> dst, short recvMode)
	{
		// Only recvMode is sent, with no token, unlike SetupPushNotificatinos.
		return NetManager.inst.ExchangePacket<PushNotificationModeResponsePacket>((response) =>
		{
			dst(response);
		}, new PushNotificationModeRequestPacket(recvMode));
	}

	/// <summary>
	/// スクリーンショットを撮影してアルバムに保存
	/// </summary>
	/// <param name="dst">終了時に呼ばれるアクション</param>
	public static Coroutine StartScreenshot(Action dst)
	{
		// Re-entry guard: while a capture is running, a second call starts nothing and returns
		// null, so a caller yielding on the result just continues.
		if (PlayerController.inst.is_taking_screenshot)
		{
			return null;
		}
		// The flag is set before the capture starts, so any call made during the capture hits the
		// guard above.
		PlayerController.inst.is_taking_screenshot = true;
		// Each call creates a new GameFieldScreenshot, and its StartScreenshot coroutine is what
		// this method returns.
		GameFieldScreenshot fieldShot = new GameFieldScreenshot();
		return fieldShot.StartScreenshot((result, text) => 
		{
			// The flag is cleared first in the callback, so a new capture can start even if the
			// sound or message steps below throw.
			PlayerController.inst.is_taking_screenshot = false;

			// The shutter sound plays only on success and only when etcConfig.enableScreenshotSE
			// is on.
			if (result && SceneManager.inst.etcConfig.enableScreenshotSE)
			{
				string sound_name = string.Empty;
				// The sound name is the first value of the constant "ScreenshotShutterSound". A
				// missing constant leaves the name empty, and then no sound is added.
				ConstElement elem = GlobalResources.instance.constData.Find("ScreenshotShutterSound");
				if (elem != null)
				{
					sound_name = elem.value[0];
				}
				// The sound is placed at the player's current position. The empty completion
				// lambda means nothing is done with the created sound afterwards.
				if (!string.IsNullOrEmpty(sound_name))
				{
					//SOUNDを作り出して移動に対応する
					SoundManager.inst.AddSound(sound_controller => { }, sound_name, PlayerController.inst.transform.position, 0);
				}
			}

			// The message is chosen in three ways. On success, the success template is formatted
			// with text. On failure with empty text, the plain failure message is used. On failure
			// with non-empty text, the deny template is formatted with that text.
			string message = string.Empty;
			if (result)
			{
				message = string.Format(StringTable.GetStringTable(StringTable.TableData.ST_MESSAGE_SCREENSHOT_SUCCESS), text);
			}
			else
			{
				if (string.IsNullOrEmpty(text))
				{
					message = StringTable.GetStringTable(StringTable.TableData.ST_MESSAGE_SCREENSHOT_FAILURE);
				}
				else
				{
					message = string.Format(StringTable.GetStringTable(StringTable.TableData.ST_MESSAGE_SCREENSHOT_DENY), text);
				}
			}

			// Success messages reach chat only when enableScreenshotLog is on; every failure
			// message is posted whatever that setting is.
			if ((result && SceneManager.inst.etcConfig.enableScreenshotLog) || (!result))
			{
				Chat.AddSystemMessage(message);
			}
		});
	}

	/// <summary>
	/// マイルーム情報を取得
	/// </summary>
	/// <param name="dst">終了時に呼ばれるアクション</param>
	/// <param name="character_no">情報を取得したいキャラクターの番号</param>
	public static Coroutine GetMyRoomBaseInfo(Action<ServerApiResult, MyRoomBaseInfo> dst, int character_no)
	{
		// These room packets expose Result and Info in PascalCase, unlike the lower-case result
		// fields of the guild room packets above.
		return NetManager.inst.ExchangePacket<MyRoomGetBaseInfoResponsePacket>((obj) =>
		{
			dst(obj.Result, obj.Info);
		}, new MyRoomGetBaseInfoRequestPacket(character_no));
	}

	/// <summary>
	/// マイルームをオープンにし、ルームタイプを設定
	/// </summary>
	/// <param name="dst">終了時に呼ばれるアクション</param>
	/// <param name="myroom_type">マイルームのタイプ番号</param>
	public static Coroutine OpenMyRoom(Action<ServerApiResult> dst, int myroom_type)
	{
		// myroom_type is sent unchanged; dst gets only obj.Result.
		return NetManager.inst.ExchangePacket<MyRoomOpenRoomResponsePacket>((obj) =>
		{
			dst(obj.Result);
		}, new MyRoomOpenRoomRequestPacket(myroom_type));
	}

	/// <summary>
	/// マイルームへと移動する
	/// </summary>
	/// <param name="room_character_no">移動先のマイルームを持つキャラ番号</param>
	public static void MapChangeCharactorRoom(int room_character_no)
	{
		// A missing "TransferMyRoomId" constant ends the method quietly, with no command and no
		// message.
		ConstElement elem = GlobalResources.instance.constData.Find("TransferMyRoomId");
		if (elem == null)
		{
			return;
		}
		//マップNoを文字列から変換
		int mapid = 0;
		// The first constant value must parse as an integer map number. A value such as "abc"
		// makes TryParse false, and nothing is requested.
		if (int.TryParse(elem.value[0], out mapid))
		{
			// The entrance is looked up with the map number and 0. If it is found, its position
			// and angle go into the command.
			FieldEntranceElement fieldEntrance = GlobalResources.instance.fieldEntranceData.find(mapid, 0);
			if (fieldEntrance != null)
			{
				GameCommandApi.RequestCommand(
					"mapchange",
					new object[] {
					mapid,
					fieldEntrance.position_x, fieldEntrance.position_y, fieldEntrance.position_z, fieldEntrance.angle,
					room_character_no });
			}
			else
			{
				// If no entrance matches, the command is still sent, with zero position and angle.
				// The last argument is always the room owner's character number.
				GameCommandApi.RequestCommand(
					"mapchange",
					new object[] {
					mapid,
					0, 0, 0, 0,
					room_character_no });
			}
		}
	}
	/// <summary>
	/// 編集用マイルームへと移動する(自キャラ)
	/// </summary>
	public static void MapChangeCharactorEditRoom()
	{
		// Same flow as MapChangeCharactorRoom but reads "TransferEditMyRoomId"; a missing constant
		// sends nothing.
		ConstElement elem = GlobalResources.instance.constData.Find("TransferEditMyRoomId");
		if (elem == null)
		{
			return;
		}
		//マップNoを文字列から変換
		int mapid = 0;
		// A non-integer first value skips the transfer quietly.
		if (int.TryParse(elem.value[0], out mapid))
		{
			// The entrance is looked up with the map number and 0; its position and angle are used
			// when it is found.
			FieldEntranceElement fieldEntrance = GlobalResources.instance.fieldEntranceData.find(mapid, 0);
			if (fieldEntrance != null)
			{
				GameCommandApi.RequestCommand(
					"mapchange",
					new object[] {
					mapid,
					fieldEntrance.position_x, fieldEntrance.position_y, fieldEntrance.position_z, fieldEntrance.angle,
					PlayerController.inst.playerStatus.charaNo });
			}
			else
			{
				// Zero position and angle are the fallback. The room owner is always the player's
				// own charaNo, read when the command is built.
				GameCommandApi.RequestCommand(
					"mapchange",
					new object[] {
					mapid,
					0, 0, 0, 0,
					PlayerController.inst.playerStatus.charaNo });
			}
		}
	}

	/// <summary>
	/// 使用可能なマイルームのパターン一覧を取得
	/// </summary>
	/// <param name="dst">終了時に呼ばれるアクション</param>
	public static Coroutine GetSelectableMyRoomTypes(Action<ServerApiResult, int[]> dst)
	{
		// dst gets the result code and the TypeIds array taken straight from the response.
		return NetManager.inst.ExchangePacket<MyRoomGetSelectableTypeResponsePacket>((obj) =>
		{
			dst(obj.Result, obj.TypeIds);
		}, new MyRoomGetSelectableTypeRequestPacket());
	}

	/// <summary>
	/// マイルームの描画対象のパターンを変更
	/// </summary>
	/// <param name="dst">終了時に呼ばれるアクション</param>
	/// <param name="myroomType">マイルームのタイプ番号</param>
	public static Coroutine ChangeMyRoomType(Action<ServerApiResult> dst, int myroomType)
	{
		// myroomType is sent unchanged; dst gets only obj.Result.
		return NetManager.inst.ExchangePacket<MyRoomChangeTypeResponsePacket>((obj) =>
		{
			dst(obj.Result);
		}, new MyRoomChangeTypeRequestPacket(myroomType));
	}

	/// <summary>
	/// マイルームのレイアウト情報を取得
	/// </summary>
	/// <param name="dst">終了時に呼ばれるアクション</param>
	/// <param name="character_no">情報を取得したいキャラクターの番号</param>
	public static Coroutine GetMyRoomLayoutInfos(Action<ServerApiResult, MyRoomLayoutInfo[]> dst, int character_no)
	{
		// character_no picks whose layout is fetched; dst gets Result and the Infos array.
		return NetManager.inst.ExchangePacket<MyRoomGetLayoutInfoResponsePacket>((obj) =>
		{
			dst(obj.Result, obj.Infos);
		}, new MyRoomGetLayoutInfoRequestPacket(character_no));
	}

	/// <summary>
	/// マイルームの家具レイアウトを変更
	/// </summary>
	/// <param name="dst">終了時に呼ばれるアクション</param>
	/// <param name="changeType">座標の設定方式</param>
	/// <param name="layoutInfo">設定する変更情報</param>
	public static Coroutine ChangeMyRoomLayout(Action<ServerApiResult> dst, int changeType, MyRoomLayoutInfo layoutInfo)
	{
		// changeType and the whole layoutInfo object go to the request; dst gets only the result
		// code.
		return NetManager.inst.ExchangePacket<MyRoomChangeLayoutResponsePacket>((obj) =>
		{
			dst(obj.Result);
		}, new MyRoomChangeLayoutRequestPacket(changeType, layoutInfo));
	}

	/// <summary>
	/// マイルーム家具の移動を終了
	/// </summary>
	/// <param name="dst">終了時に呼ばれるアクション</param>
	public static Coroutine FinishMyRoomLayoutChange(Action<ServerApiResult> dst)
	{
		// The request takes no arguments; dst gets only the result code.
		return NetManager.inst.ExchangePacket<MyRoomFinishLayoutChangeResponsePacket>((obj) =>
		{
			dst(obj.Result);
		}, new MyRoomFinishLayoutChangeRequestPacket());
	}

	/// <summary>
	/// マイルームのガレージ情報を取得する
	/// </summary>
	/// <param name="dst">任意の操作をつける</param>
	/// <returns>アクセス中はnullを返す</returns>
	public static Coroutine GetMyRoomGarage(Action<MyRoomGetHouseGarageResponsePacket> dst)
	{
		// The whole garage packet is forwarded; the request takes no arguments.
		return NetManager.inst.ExchangePacket<MyRoomGetHouseGarageResponsePacket>(
			(packet) => { dst(packet); }, new MyRoomGetHouseGarageRequestPacket());
	}

	#region New Mail 購入と売却

	/// <summary>
	/// 家具の購入
	/// </summary>
	/// <param name="dst">終了時に呼ばれるアクション</param>
	/// <param name="product_id">購入する商品ID</param>
	/// <param name="item_count">購入する個数</param>
	public static Coroutine PurchaseMyRoomItem(Action<MyRoomPurchaseFurniureResponsePacket> dst, int product_id, int item_count)
	{
		// product_id and item_count go to the request; the whole purchase response is forwarded.
		return NetManager.inst.ExchangePacket<MyRoomPurchaseFurniureResponsePacket>(
			(packet) => { dst(packet); }, new MyRoomPurchaseFurniureRequestPacket(product_id, item_count));
	}

	/// <summary>
	/// 家具の売却
	/// </summary>
	/// <param name="dst">終了時に呼ばれるアクション</param>
	/// <param name="item_unique_no">売却する家具のユニークID</param>
	public static Coroutine SellMyRoomItem(Action<MyRoomSellFurniureResponsePacket> dst, long item_unique_no)
	{
		// item_unique_no names the item to sell; the whole sell response is forwarded.
		return NetManager.inst.ExchangePacket<MyRoomSellFurniureResponsePacket>(
			(packet) => { dst(packet); }, new MyRoomSellFurniureRequestPacket(item_unique_no));
	}

	#endregion

	#region Freind 開放と進入と交友

	/// <summary>
	/// 移動フレンドマイルームの開放状態を変更
	/// </summary>
	/// <param name="open_flg">開放するかどうか</param>
	public static Coroutine ChangeMyRoomFriendOpen(Action<ServerApiResult> dst, bool open_flg)
	{
		// open_flg is sent unchanged; dst gets only the result code.
		return NetManager.inst.ExchangePacket<MyRoomChangeOpenStatusResponsePacket>((obj) =>
		{
			dst(obj.Result);
		}, new MyRoomChangeOpenStatusRequestPacket(open_flg));
	}

	/// <summary>
	/// マイルームに進入できるかを確認
	/// </summary>
	/// <param name="dst">終了時に呼ばれるアクション</param>
	/// <param name="character_no">入ろうとしている先のキャラクターの番号</param>
	public static Coroutine CheckMyRoomEnter(Action<ServerApiResult> dst, int character_no)
	{
		// character_no is the owner of the target room; dst gets only the result code.
		return NetManager.inst.ExchangePacket<MyRoomCheckEnterResponsePacket>((obj) =>
		{
			dst(obj.Result);
		}, new MyRoomCheckEnterRequestPacket(character_no));
	}

	/// <summary>
	/// マイルーム友達の情報を取得
	/// </summary>
	/// <param name="dst">終了時に呼ばれるアクション</param>
	public static Coroutine GetMyRoomFriendInfo(Action<ServerApiResult,MyRoomFriendInfo[]> dst)
	{
		// The request takes no arguments; dst gets Result and the Infos array.
		return NetManager.inst.ExchangePacket<MyRoomGetFriendResponsePacket>((obj) =>
		{
			dst(obj.Result,obj.Infos);
		}, new MyRoomGetFriendRequestPacket());
	}

	/// <summary>
	/// 移動可能なマイルーム情報を取得
	/// </summary>
	/// <param name="dst">終了時に呼ばれるアクション</param>
	public static Coroutine GetMyRoomEnableRooms(Action<ServerApiResult, MyRoomFriendInfo[]> dst)
	{
		// The response fills dst with the same MyRoomFriendInfo type as GetMyRoomFriendInfo, but
		// from a different request.
		return NetManager.inst.ExchangePacket<MyRoomGetEnableRoomsResponsePacket>((obj) =>
		{
			dst(obj.Result, obj.Infos);
		}, new MyRoomGetEnableRoomsRequestPacket());
	}

	/// <summary>
	/// 指定したキャラクターに対してマイルームの友達申請
	/// </summary>
	/// <param name="dst">終了時に呼ばれるアクション</param>
	/// <param name="friend_character_no">対象キャラクターの番号</param>
	public static Coroutine AddMyRoomFriend(Action<ServerApiResult> dst, int friend_character_no)
	{
		// One target character number per call; dst gets only the result code.
		return NetManager.inst.ExchangePacket<MyRoomAddFriendResponsePacket>((obj) =>
		{
			dst(obj.Result);
		}, new MyRoomAddFriendRequestPacket(friend_character_no));
	}

	/// <summary>
	/// 指定したキャラクターとのマイルームの友達関係の解消
	/// </summary>
	/// <param name="dst">終了時に呼ばれるアクション</param>
	/// <param name="friend_character_no">対象キャラクターの番号</param>
	public static Coroutine RemoveMyRoomFriend(Action<ServerApiResult> dst, int friend_character_no)
	{
		// One target character number per call; dst gets only the result code.
		return NetManager.inst.ExchangePacket<MyRoomRemoveFriendResponsePacket>((obj) =>
		{
			dst(obj.Result);
		}, new MyRoomRemoveFriendRequestPacket(friend_character_no));
	}

	/// <summary>
	/// 指定したキャラクターに対してマイルームの友達申請(複数指定版)
	/// </summary>
	/// <param name="dst">終了時に呼ばれるアクション</param>
	/// <param name="friend_character_nos">対象キャラクターの番号</param>
	public static Coroutine AddMyRoomFriends(Action<ServerApiResult> dst, params int[] friend_character_nos)
	{
		// friend_character_nos is a params array, so calling with only dst sends an empty array;
		// dst gets a single result for the whole batch.
		return NetManager.inst.ExchangePacket<MyRoomAddFriendsResponsePacket>((obj) =>
		{
			dst(obj.Result);
		}, new MyRoomAddFriendsRequestPacket(friend_character_nos));
	}

	/// <summary>
	/// 指定したキャラクターとのマイルームの友達関係の解消(複数指定版)
	/// </summary>
	/// <param name="dst">終了時に呼ばれるアクション</param>
	/// <param name="friend_character_nos">対象キャラクターの番号</param>
	public static Coroutine RemoveMyRoomFriends(Action<ServerApiResult> dst, params int[] friend_character_nos)
	{
		// As in AddMyRoomFriends, no numbers after dst means an empty array is sent, and one
		// result covers the whole batch.
		return NetManager.inst.ExchangePacket<MyRoomRemoveFriendsResponsePacket>((obj) =>
		{
			dst(obj.Result);
		}, new MyRoomRemoveFriendsRequestPacket(friend_character_nos));
	}
	#endregion
}
