/*
 * When executed on a bar, this command passes the bar's seed id to the seed-set target it was
 * given at construction.
 */
namespace GuildRoomField
{
    public class SeedBuyBarCommand : IBarCommand
    {
        private ISelectSeedSet m_seed_set;

        public SeedBuyBarCommand(ISelectSeedSet seed_set)
        {
            m_seed_set = seed_set;
        }

        public void Execute(BarBase bar){
            // The bar must carry SeedBuyBar.BarMetaData; otherwise this cast throws.
            SeedBuyBar.BarMetaData meta_data = (SeedBuyBar.BarMetaData)bar.MetaData;
            m_seed_set.SetSeedInfo(meta_data.seed_id);
        }
    }
}
