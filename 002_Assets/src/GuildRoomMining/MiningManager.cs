/*
 * Handles the guild room's stone and wood harvests by passing most calls to a
 * GuildRoomField.HarvestManager built in the constructor, so both objects share the same selected
 * frame, request item and request amount. AcceptGuildRoomMaterial reads the current stone and wood
 * stock from the server and refreshes the housing status to get each cap. It then runs a recursive
 * task for stone and then for wood. Each pass moves as much as fits under the cap into storage and
 * sends any amount still listed to GuildRoomFarmPlantHarvestGain as a discard. Successful moves
 * and discards are collected in two lists, which UpdateAcceptItems clears. MiningWindow shows the
 * screen that goes with this.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace GuildRoomMining {
	/// <summary>
	/// 鉱山マネージャ
	/// </summary>
	public class MiningManager : IMiningManager, GuildRoomField.IHarvestManager {

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="behaviour">コルーチンを動かすターゲット</param>
		/// <param name="status_manager">状態管理マネージャ</param>
		/// <param name="housing_status_manager">施設状態管理マネージャ</param>
		public MiningManager(MonoBehaviour behaviour, GuildRoomField.IStatusManager status_manager, GuildRoom.IHousingStatusManager housing_status_manager)
		{
			// All accepting, status and frame data come from this object, and the forwarding
			// properties below read and write its state directly.
			m_harvest_manager = new GuildRoomField.HarvestManager(behaviour, status_manager);

			// If a constant is missing, its id stays 0. int.Parse throws if the first value is not
			// an integer.
			var const_data = GlobalResources.instance.constData.Find("StoneItemID");
			if (const_data != null) {
				m_stone_id = int.Parse(const_data.value[0]);
			}
			const_data = GlobalResources.instance.constData.Find("WoodItemID");
			if (const_data != null) {
				m_wood_id = int.Parse(const_data.value[0]);
			}
			m_housing_status_manager = housing_status_manager;
		}

		/// <summary>
		/// 選択枠状態管理マネージャ取得/設定
		/// </summary>
		public GuildRoomField.ISelectFrameManager select_frame_manager {
			get {
				return m_harvest_manager.select_frame_manager;
			}
			set {
				m_harvest_manager.select_frame_manager = value;
			}
		}

		/// <summary>
		/// 取得できるアイテム一覧を取得
		/// </summary>
		public CatalogItemInfo[] accept_items {
			get {
				return m_harvest_manager.accept_items;
			}
		}

		/// <summary>
		/// 取得リクエストアイテムの取得/設定
		/// </summary>
		public CatalogItemInfo accept_request_item {
			get {
				return m_harvest_manager.accept_request_item;
			}
			set {
				m_harvest_manager.accept_request_item = value;
			}
		}

		/// <summary>
		/// 取得リクエスト数の取得/設定
		/// </summary>
		public int accept_request_amount {
			get {
				return m_harvest_manager.accept_request_amount;
			}
			set {
				m_harvest_manager.accept_request_amount = value;
			}
		}

		/// <summary>
		/// 取得できるアイテムを更新
		/// </summary>
		/// <param name="dst">コールバック</param>
		public Coroutine UpdateAcceptItems(System.Action<ServerApiResult> dst)
		{
			// Clearing only here means the success and failure lists gather results from every
			// AcceptGuildRoomMaterial run until the acceptable items are refreshed again.
			m_success_guild_room_materials.Clear();
			m_failure_guild_room_materials.Clear();
			return m_harvest_manager.UpdateAcceptItems(dst);
		}

		/// <summary>
		/// 収穫を実行
		/// </summary>
		/// <param name="dst">コールバック</param>
		/// <param name="to_garage">true:倉庫に直接入れる false:収穫結果はアイテムバッグに入る</param>
		/// <returns>コルーチン</returns>
		public Coroutine Accept(System.Action<ServerApiResult> dst, bool to_garage)
		{
			return m_harvest_manager.Accept(dst, to_garage);
		}

		/// <summary>
		/// 全て取得する
		/// </summary>
		/// <param name="dst">コールバック</param>
		/// <returns>コルーチン</returns>
		public Coroutine AcceptAll(System.Action<CatalogItemInfo[], CatalogItemInfo[]> dst)
		{
			return m_harvest_manager.AcceptAll(dst);
		}

		/// <summary>
		/// 全て破棄する
		/// </summary>
		/// <param name="dst">コールバック関数</param>
		/// <returns>コルーチン</returns>
		public Coroutine AllDestroy(System.Action dst)
		{
			return m_harvest_manager.AllDestroy(dst);
		}

		/// <summary>
		/// 施設の資材を取得する
		/// </summary>
		/// <param name="dst">コールバック関数</param>
		/// <returns>コルーチン</returns>
		public Coroutine AcceptGuildRoomMaterial(System.Action dst)
		{
			return m_harvest_manager.behaviour.StartCoroutine(AcceptGuildRoomMaterialTask(dst));
		}

		public IEnumerator AcceptGuildRoomMaterialTask(System.Action dst)
		{
			// PlusCount is paired with MinusCount at the end. If any step throws, MinusCount and
			// dst are never reached.
			ConnectCounter.GetInstance().PlusCount();
			int stone_amount = 0;
			int wood_amount = 0;
			// When an id is missing from the reply, its amount stays 0, so the whole cap counts as
			// free space.
			yield return CommonApi.GuildRoomMaterialInfoGet((infos) => {
				// 石
				int index = System.Array.FindIndex(infos, info => {
					return (info.item_id == m_stone_id);
				});
				if (index >= 0) {
					stone_amount = infos[index].item_count;
				}
				// 木
				index = System.Array.FindIndex(infos, info => {
					return (info.item_id == m_wood_id);
				});
				if (index >= 0) {
					wood_amount = infos[index].item_count;
				}
			});
			// The housing status is refreshed before stone_max and wood_max are read below, so the
			// caps reflect the server's current values.
			yield return m_housing_status_manager.UpdateHousingStatus(()=>{});
			// Each nested coroutine is awaited, so stone is fully handled, discard included,
			// before wood starts.
			yield return m_harvest_manager.behaviour.StartCoroutine(AcceptGuildRoomMaterialTask(m_stone_id, stone_amount, m_housing_status_manager.status.stone_max));
			yield return m_harvest_manager.behaviour.StartCoroutine(AcceptGuildRoomMaterialTask(m_wood_id, wood_amount, m_housing_status_manager.status.wood_max));
			ConnectCounter.GetInstance().MinusCount();
			dst();
		}

		/// <summary>
		/// Recursive step for one material. It does nothing when the item is not in accept_items,
		/// which is what ends the recursion.
		/// </summary>
		public IEnumerator AcceptGuildRoomMaterialTask(int item_no, int now_amount, int max_amount)
		{
			var accept_items = m_harvest_manager.accept_items;
			int index = System.Array.FindIndex(accept_items, item => {
				return (item.item_no == item_no);
			});

			if (index >= 0) {
				m_harvest_manager.accept_request_item = accept_items[index];
				// Free space is capped by what is on offer. For example, max 100, now 70 and
				// item_amount 50 gives a request of 30.
				int request_amount = max_amount - now_amount;
				if (request_amount > m_harvest_manager.accept_request_item.item_amount) {
					request_amount = m_harvest_manager.accept_request_item.item_amount;
				}
				m_harvest_manager.accept_request_amount = request_amount;
				// The default of ERROR skips the success branch when the request is 0 or less, for
				// example once now_amount has reached max_amount.
				ServerApiResult result = ServerApiResult.ERROR;
				if (request_amount > 0) {
					yield return m_harvest_manager.Accept((accept_result) => {
						result = accept_result;
					}, true);
				}
				// 取得成功
				if (result == ServerApiResult.GAMEAPIRESULT_OK) {
					var harvest_info = new GuildRoomField.HarvestInfo();
					harvest_info.item_id = item_no;
					harvest_info.amount = m_harvest_manager.accept_request_amount;
					harvest_info.harvest_index = m_harvest_manager.accept_request_item.build_lv;
					m_success_guild_room_materials.Add(harvest_info);
					// The recursion runs with the raised stock. In the example it gets now 100,
					// requests 0, and goes straight to the discard check.
					yield return m_harvest_manager.behaviour.StartCoroutine(AcceptGuildRoomMaterialTask(item_no, now_amount + harvest_info.amount, max_amount));
				}

				// 取りきれなかった素材は破棄
				accept_items = m_harvest_manager.accept_items;
				index = System.Array.FindIndex(accept_items, item => {
					return (item.item_no == item_no);
				});
				if (index >= 0) {
					int harvest_index = accept_items[index].build_lv;
					int amount = accept_items[index].item_amount;
					yield return CommonApi.GuildRoomFarmPlantHarvestGain(destroy_result => {
						result = destroy_result;
					}, m_harvest_manager.status_manager.facility_id, m_harvest_manager.status_manager.kind,
					m_harvest_manager.select_frame_manager.situation.id, harvest_index, false, false, amount);
					// 破棄成功
					if (result == ServerApiResult.GAMEAPIRESULT_OK) {
						var harvest_info = new GuildRoomField.HarvestInfo();
						harvest_info.item_id = item_no;
						harvest_info.amount = amount;
						harvest_info.harvest_index = harvest_index;
						m_failure_guild_room_materials.Add(harvest_info);
						// Only the first harvest_items entry with this item id is removed from the
						// selected frame's situation.
						index = m_harvest_manager.select_frame_manager.situation.harvest_items.FindIndex(item => { 
							return (item.item_id == harvest_info.item_id);
						});
						if (index >= 0) {
							m_harvest_manager.select_frame_manager.situation.harvest_items.RemoveAt(index);
						}
						// The recursion runs with the same now_amount, so the item is checked
						// again. It ends when the item is gone from accept_items or a discard call
						// does not return OK.
						yield return m_harvest_manager.behaviour.StartCoroutine(AcceptGuildRoomMaterialTask(item_no, now_amount, max_amount));
					}
				}
			}
		}

		/// <summary>
		/// 取得成功した施設の素材リストを取得
		/// </summary>
		public GuildRoomField.HarvestInfo[] success_guild_room_materials {
			get {
				// ToArray returns a copy, so callers cannot change the internal list.
				return m_success_guild_room_materials.ToArray();
			}
		}

		/// <summary>
		/// 取得失敗した施設の素材リストを取得
		/// </summary>
		public GuildRoomField.HarvestInfo[] failure_guild_room_materials {
			get {
				return m_failure_guild_room_materials.ToArray();
			}
		}

		// 素材「石」のアイテムID
		private int m_stone_id;
		// 素材「木材」のアイテムID
		private int m_wood_id;
		// 収穫マネージャ
		private GuildRoomField.HarvestManager m_harvest_manager;
		// 取得成功した施設の素材リスト
		private List<GuildRoomField.HarvestInfo> m_success_guild_room_materials = new List<GuildRoomField.HarvestInfo>();
		// 取得失敗した施設の素材リスト
		private List<GuildRoomField.HarvestInfo> m_failure_guild_room_materials = new List<GuildRoomField.HarvestInfo>();
		// 施設状態管理マネージャ
		private GuildRoom.IHousingStatusManager m_housing_status_manager;
	}
}
