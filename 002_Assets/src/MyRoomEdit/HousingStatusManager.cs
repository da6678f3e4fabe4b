/*
 * Keeps the player's room housing status. UpdateHousingStatus asks the server for the room base
 * info of the field player's character, copies experience, level and the floor object cap into the
 * one status object, then runs dst.
 */
using System;

using GuildRoom;

namespace MyRoomEdit
{
	/// <summary>
	/// 家具編集ステータス管理マイルーム用実装.
	/// </summary>
	public class HousingStatusManager : IHousingStatusManager
	{
		#region メンバ変数.

		/// <summary>
		/// Created once and updated in place, so anyone holding status sees the new values after
		/// each update.
		/// </summary>
		GuildRoomHouseLevelUpElement	m_status = new GuildRoomHouseLevelUpElement();	//ステータス.
		#endregion
		#region プロパティ.

		/// <summary>
		/// ステータス.
		/// </summary>
		public GuildRoomHouseLevelUpElement status{
			get{
				return m_status;
			}
		}
		#endregion

		#region インターフェイス実装.

		/// <summary>
		/// ハウジングステータスを取得する.
		/// </summary>
		/// <param name="dst">終了コールバック.</param>
		public UnityEngine.Coroutine UpdateHousingStatus(Action dst)
		{
			return CommonApi.GetMyRoomBaseInfo((result, my_room_base_info) => {
				m_status.exp = my_room_base_info.HousingExp;
				m_status.level = my_room_base_info.HousingLevel;
				m_status.floor_obj_max = my_room_base_info.MaxObjCount;
				dst();
			}, PlayerController.inst.fieldPlayer.playerNo);
		}
		#endregion
	}
}
