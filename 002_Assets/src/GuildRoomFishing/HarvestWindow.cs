/*
 * The fishing harvest window takes its title from the seed data entry for the frame's seed_id.
 * Start replaces the message and button texts with fishing strings after the base setup, and only
 * the harvest button is offered for focus.
 */
using UnityEngine;

namespace GuildRoomFishing
{
    public class HarvestWindow : GuildRoomField.HarvestWindow
    {
        public override void SetFrameSituation(GuildRoomField.FrameSituation situation)
        {
            GuildRoomSeedItemElement element = GlobalResources.instance.guildRoomSeedItemData.Find(situation.seed_id);
            // With no matching seed entry the title keeps its previous text, and the base
            // SetFrameSituation is never called.
            if (element != null)
            {
                title_text = element.name;
            }
        }
		
		protected override void Start()
		{
			base.Start();
            message_text = StringTable.GetStringTable(StringTable.TableData.FISHING_GET_MESSAGE);
            harvest_button_label.text = StringTable.GetStringTable(StringTable.TableData.FISHING_GET_BUTTON);
		}

		public override GameObject[] GetFocusObjects()
		{
			GameObject[] objects = {
				harvest_button_label.transform.parent.gameObject,
			};
			return objects;
		}	
    }
}
