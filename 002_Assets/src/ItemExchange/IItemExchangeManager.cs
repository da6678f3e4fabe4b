namespace ItemExchange
{
    using UnityEngine;

    public interface IItemExchangeManager
    {
        int item_exchange_id { set; }

        Coroutine ExchangeItemStart(System.Action<ServerApiResult, string> dst);
    }
}
