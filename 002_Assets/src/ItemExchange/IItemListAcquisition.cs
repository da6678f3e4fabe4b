namespace ItemExchange
{
    using UnityEngine;

    public interface IItemListAcquisition
    {
        LineupBar.BarMetaData[] items { get; }

        Coroutine Initialize(System.Action dst);

        void FilteringCategory(int category_id);

        Coroutine UpdateStart(System.Action dst);
    }
}
