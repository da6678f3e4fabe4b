/*
 * Supplies felling-specific display strings for the guild room mining text interface, looking each
 * up in StringTable on every property access.
 */
using UnityEngine;

namespace GuildRoomFelling {
    public class TextManager : GuildRoomMining.ITextManager {
        private GuildRoomField.IStatusManager m_status_manager;

        public TextManager( GuildRoomField.IStatusManager status_manager ) {
	        m_status_manager = status_manager;
        }

	override public string mightiness_info {
		// The format entry receives the name prefix as {0} and the status manager's current level
		// as {1}, so the level shown is always read fresh.
		get{ return string.Format( StringTable.GetStringTable( StringTable.TableData.GUILD_ROOM_FELLING_MIGHTINESS_FORMAT ), StringTable.GetStringTable( StringTable.TableData.GUILD_ROOM_NAME_PREFIX ), m_status_manager.level ); }
	}

	override public string action_name {
		get{ return StringTable.GetStringTable(StringTable.TableData.GUILD_ROOM_FELLING_BUTTON); }
	}

	override public string guild_room_material_get_message {
		get{ return StringTable.GetStringTable(StringTable.TableData.GUILD_ROOM_FELLING_MATERIAL_GET_MESSAGE); }
	}
}
}
