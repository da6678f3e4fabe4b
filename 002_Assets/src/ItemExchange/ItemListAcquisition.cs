/*
 * Holds the lineup bars of the chosen category and the fetched item stacks used to fill their
 * owned counts. Initialize fetches the stacks asynchronously, FilteringCategory builds bars from
 * them, and UpdateStart refetches and rewrites the counts on the existing bars. Each fetch raises
 * the shared connect counter before the request and lowers it in the callback.
 */
namespace ItemExchange
{
    using UnityEngine;

    public class ItemListAcquisition : IItemListAcquisition
    {
        private LineupBar.BarMetaData[] m_itmes = new LineupBar.BarMetaData[0];
        private CompactDictionary<int, int> m_item_stacks = new CompactDictionary<int, int>();

        public LineupBar.BarMetaData[] items
        {
            get
            {
                return this.m_itmes;
            }
        }

        public Coroutine Initialize(System.Action dst)
        {
            // Clearing first leaves items empty until a category is filtered against the fresh
            // stacks.
            this.m_itmes = new LineupBar.BarMetaData[0];
            ConnectCounter.GetInstance().PlusCount();
            return CommonApi.GetItemStacksStart((arg1) =>
            {
                ConnectCounter.GetInstance().MinusCount();
                this.m_item_stacks = arg1;
                dst();
            });
        }

        public void FilteringCategory(int category_id)
        {
            // This reads whatever stacks were last fetched, so it belongs after Initialize's
            // callback has run.
            ItemExchangeLineupElement[] elements = GlobalResources.instance.itemExchangeLineupData.FindAll(category_id);
            int count = elements.Length;
            this.m_itmes = new LineupBar.BarMetaData[count];
            for (int i = 0; i < count; i++)
            {
                ItemExchangeLineupElement element = elements[i];
                int possession_count = 0;
                this.m_item_stacks.TryGetValue(element.cost_item_id, out possession_count);
                this.m_itmes[i] = new LineupBar.BarMetaData(element, possession_count);               
            }
        }

        public Coroutine UpdateStart(System.Action dst)
        {
            ConnectCounter.GetInstance().PlusCount();
            return CommonApi.GetItemStacksStart((arg1) =>
            {
                ConnectCounter.GetInstance().MinusCount();
                this.m_item_stacks = arg1;
                // The same BarMetaData objects are changed in place, not rebuilt, so anything
                // holding them sees the new counts when it reads them again.
                foreach (LineupBar.BarMetaData data in m_itmes)
                {
                    int possession_count = 0;
                    this.m_item_stacks.TryGetValue(data.cost_item_no, out possession_count);
                    data.cost_item_possession_count = possession_count;
                }

                dst();
            });
        }
    }
}
