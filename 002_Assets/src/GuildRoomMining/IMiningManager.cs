using UnityEngine;

namespace GuildRoomMining {
	/// <summary>
	/// 鉱山マネージャインターフェース
	/// </summary>
	public interface IMiningManager {

		/// <summary>
		/// 選択枠状態管理マネージャ設定
		/// </summary>
		GuildRoomField.ISelectFrameManager select_frame_manager { set; }

		/// <summary>
		/// 取得できるアイテム一覧を取得
		/// </summary>
		CatalogItemInfo[] accept_items { get; }

		/// <summary>
		/// 取得成功した施設の素材リストを取得
		/// </summary>
		GuildRoomField.HarvestInfo[] success_guild_room_materials { get; }

		/// <summary>
		/// 取得失敗した施設の素材リストを取得
		/// </summary>
		GuildRoomField.HarvestInfo[] failure_guild_room_materials { get; }

		/// <summary>
		/// 取得できるアイテムを更新
		/// </summary>
		Coroutine UpdateAcceptItems(System.Action<ServerApiResult> dst);

		/// <summary>
		/// 施設の資材を取得する
		/// </summary>
		Coroutine AcceptGuildRoomMaterial(System.Action dst);

		/// <summary>
		/// 全て破棄する
		/// </summary>
		Coroutine AllDestroy(System.Action dst);
	}
}
