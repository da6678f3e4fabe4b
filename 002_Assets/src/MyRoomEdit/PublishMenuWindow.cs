/*
 * Reuses the guild room publish menu for the personal room and replaces its main message text with
 * a string table entry.
 */
using GuildRoomEdit;
using UGUI;

namespace MyRoomEdit
{ 
    public class PublishMenuWindow : GuildRoomEdit.PublishMenuWindow
    {
        public static readonly string kResourcePath = "ui/MyRoomEdit/PublishMenuWindow"; 

        public PublishMenuWindow()
        {

        }

        protected override void Awake()
        {
            base.Awake();

			// This is assigned after base.Awake, so it is the value left once Awake returns.
			main_message_label_text = StringTable.GetStringTable((StringTable.TableData)5332);
        }
    }
}
