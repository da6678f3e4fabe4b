/*
 * Bag view for choosing harvested items, linked to a companion HarvestItemSelectWindow. Setting
 * the factory replaces the inherited result handler, so any result reopens the main window.
 * Closing asks for confirmation only while the select window still holds items. Confirmed or
 * immediate closes go through CloseWindow, which waits for the harvest manager to clear
 * everything, shows a notice, then opens the main window and destroys both windows.
 */
using UnityEngine;

namespace GuildRoomField
{
    public class HarvestItemSelectBagWindow : ChallengeDungeonRewardBagWindow
    {
        private HarvestItemSelectWindow m_harvest_item_select_window;
        private string m_mightiness_name;
        private string m_close_message;
        private IWindowFactory m_factory;
        private IHarvestManager m_harvest_manager;

        public static readonly string kResourcePath = "ui/GuildRoomField/HarvestItemSelectBagWindow";

        public HarvestItemSelectBagWindow() { }

        public HarvestItemSelectWindow harvest_item_select_window
        {
            set{
                m_harvest_item_select_window = value;
                // Both fields must point to the same window, because CloseButtonTask and
                // CloseWindow use the private one to hide and destroy it.
                cd_reward_box = value;
            }
        }
        public string mightiness_name { set { m_mightiness_name = value; } }
        public string close_message { set { m_close_message = value; } }
        public IWindowFactory factory 
        {
            set 
            { 
                m_factory = value; 
                // Overwrites the inherited window_result, so the result value is ignored and the
                // main window is opened every time.
                window_result = delegate(GameConstants.WindowResult result)
                {
                    m_factory.CreateWindow(WindowFactory.WINDOW_MAIN);
                };
            }
        }

        public IHarvestManager harvest_manager { set { m_harvest_manager = value; } }

        protected override void CloseButtonTask()
        {
            // Choosing No in the dialog makes both windows active again, since they are hidden
            // further down.
            if (!m_harvest_item_select_window.is_empty)
            {
                YesNoWindowWithMultiMessage.Create(delegate(bool result)
                {
                    if (result) CloseWindow();
                    else
                    {
                        this.gameObject.SetActive(true);
                        m_harvest_item_select_window.gameObject.SetActive(true);
                    }
                },
                StringTable.GetStringTable(StringTable.TableData.StringTable_0x1310),
                StringTable.GetStringTable(StringTable.TableData.StringTable_0x1311),
                StringTable.GetStringTable(StringTable.TableData.StringTable_0xb),
                StringTable.GetStringTable(StringTable.TableData.StringTable_0x2));
            }
            else
            {
                CloseWindow();
            }
            // This runs right after the dialog or CloseWindow has started, so both windows stay
            // hidden while either is pending.
            this.gameObject.SetActive(false);
            m_harvest_item_select_window.gameObject.SetActive(false);
        }

        public void CloseWindow()
        {
            // The notice is created only after AllDestroy calls back. Its title and body come from
            // mightiness_name and close_message, which must be set beforehand.
            m_harvest_manager.AllDestroy(delegate()
			{
				OKWindowWithMultiMessage.Create(delegate
				{
                    m_factory.CreateWindow(WindowFactory.WINDOW_MAIN);
                    GameObject.Destroy(this.gameObject);
                    GameObject.Destroy(m_harvest_item_select_window.gameObject);
                }, m_mightiness_name, m_close_message );
			});
        }
    }
}
