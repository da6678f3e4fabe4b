/*
 * Supplies the mining room's display texts from the string table, taking the current level from
 * the status manager passed in at construction.
 */
using UnityEngine;

namespace GuildRoomMining {
	/// <summary>
	/// テキストマネージャ
	/// </summary>
	public class TextManager : ITextManager {

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="status_manager">状態管理マネージャ</param>
		public TextManager(GuildRoomField.IStatusManager status_manager)
		{
			m_status_manager = status_manager;
		}

		/// <summary>
		/// 威力情報のテキストを取得
		/// </summary>
		public override string mightiness_info {
			get {
				// The format string gets the mining name as argument 0 and the status manager's
				// level as argument 1, and the level is read again on each get.
				return string.Format(StringTable.GetStringTable(StringTable.TableData.GuildRoomFarm_mightiness_info), StringTable.GetStringTable(StringTable.TableData.NameTable_Mining), m_status_manager.level);
			}
		}

		/// <summary>
		/// アクション名を取得
		/// </summary>
		public override string action_name {
			get {
				return StringTable.GetStringTable(StringTable.TableData.GuildRoomFarm_action_name);
			}
		}

		/// <summary>
		/// 取得できる施設の素材テキストを取得
		/// </summary>
		public override string guild_room_material_get_message {
			get {
				return StringTable.GetStringTable(StringTable.TableData.GuildRoomFarm_guild_room_material_get_message);
			}
		}

		// 状態管理マネージャ
		private GuildRoomField.IStatusManager m_status_manager;
	}
}
