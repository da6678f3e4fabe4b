/*
 * Bar command for the seed list that stores the chosen seed's id and item uid on the plant manager
 * and points the decision button at the next window.
 */
namespace GuildRoomField
{
    public class SeedBarCommand : IBarCommand
    {
        private IPlantManager m_plant_manager;
        private ChangeWindowComponent m_decision_command;

        public SeedBarCommand(IPlantManager plant_manager, ChangeWindowComponent decision_command)
        {
            m_plant_manager = plant_manager;
            m_decision_command = decision_command;
        }

        public void Execute(BarBase bar){
            SeedBar.BarMetaData meta_data = (SeedBar.BarMetaData)bar.MetaData;
            m_plant_manager.item_id = meta_data.seed_info.seed_id;
            m_plant_manager.item_uid = meta_data.seed_info.item_uid;
            // A seed with an amount of 1 or more leads to the confirm window, and an amount of 0
            // leads to the buy window.
            if (meta_data.seed_info.amount > 0)
            {
                m_decision_command.next_window_type = WindowFactory.WINDOW_ITEM_CONFIRM;
            }
            else
            {
                m_decision_command.next_window_type = WindowFactory.WINDOW_ITEM_BUY_WINDOW;
            }
        }
    }
}
