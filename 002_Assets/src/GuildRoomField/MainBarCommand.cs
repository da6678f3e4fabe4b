/*
 * Runs when a frame bar in the main list is selected. It records the frame's situation on the
 * select-frame manager and shows at most one of the three panels, chosen by the frame state and
 * filled from the situation. The windows come in through the constructor, and MainWindow sets both
 * managers afterwards.
 */
using UnityEngine;

namespace GuildRoomField
{
    public class MainBarCommand : IBarCommand
    {
        private HarvestWindow m_harvest_window;
        private DetailWindow m_detail_window;
        private EmptyWindow m_empty_window;

        private ISelectFrameManager m_select_frame_manager;
        private IHarvestManager m_harvest_manager;

        public MainBarCommand(HarvestWindow harvest_window, DetailWindow detail_window, EmptyWindow empty_window)
        {
            m_harvest_window = harvest_window;
            m_detail_window = detail_window;
            m_empty_window = empty_window;
        }

        public ISelectFrameManager select_frame_manager { set { m_select_frame_manager = value; } }

        public IHarvestManager harvest_manager { set { m_harvest_manager = value; } }

        public void Execute(BarBase bar){
            MainBar.BarMetaData meta_data = (MainBar.BarMetaData)bar.MetaData;
            m_select_frame_manager.situation = meta_data.situation;
            bool is_harvest = false, is_detail = false, is_empty =false;
            // A state that matches none of the cases leaves all three flags false, so every panel
            // is hidden.
            switch (meta_data.situation.state)
            {
                case (int)GuildRoomFarmEffectData.State.kEmpty:
                    is_empty = true;
                    break;
                case (int)GuildRoomFarmEffectData.State.kInSeed:
                    is_detail = true;
                    m_detail_window.SetFrameSituation(meta_data.situation);
                    break;
                case (int)GuildRoomFarmEffectData.State.kHarvest:
                    is_harvest = true;
                    if (m_harvest_manager != null)
                    {
                        // With no harvest list yet, the manager fetches the accept items first and
                        // the panel is filled in its callback, whatever the result. The panel is
                        // still activated at once below, before that callback runs.
                        if (meta_data.situation.harvest_items.Count == 0)
                        {
                            m_harvest_manager.UpdateAcceptItems(delegate(ServerApiResult result){
                                m_harvest_window.SetFrameSituation(meta_data.situation);
                            });
                        }
                        else
                        {
                            m_harvest_window.SetFrameSituation(meta_data.situation);
                        }
                    }                    
                    else
                    {
                        // Without a harvest manager, the panel is filled straight from the
                        // situation.
                        m_harvest_window.SetFrameSituation(meta_data.situation);
                    }
                    break;
            }
            m_harvest_window.gameObject.SetActive(is_harvest);
            m_detail_window.gameObject.SetActive(is_detail);
            m_empty_window.gameObject.SetActive(is_empty);
        }   
    }
}
