/*
 * Runs one item exchange request on the server and turns its outcome into a message for the
 * caller. The exchange id is set first through the write-only property; ExchangeItemStart then
 * sends it and, when the response arrives, looks up the lineup entry for that id and the item that
 * entry gives. The message is chosen by item kind (pet, furniture or other) and by result code. A
 * shared connection counter is raised before the request and lowered as the response is handled.
 * The caller's callback gets the server result unchanged along with the chosen message.
 */
namespace ItemExchange
{
    using UnityEngine;

    public class ItemExchangeManager : IItemExchangeManager
    {
        /// <summary>
        /// Serves both as the request parameter and as the lineup lookup key in the response
        /// handler, so it must be set before ExchangeItemStart is called.
        /// </summary>
        private int m_item_exchange_id;

        public int item_exchange_id
        {
            set
            {
                this.m_item_exchange_id = value;
            }
        }

        /// <summary>
        /// Returns the coroutine from CommonApi.ItemExchangeStart; dst is invoked from inside the
        /// response callback, not before this method returns.
        /// </summary>
        public Coroutine ExchangeItemStart(System.Action<ServerApiResult, string> dst)
        {
            // Paired with MinusCount at the top of the response callback, so the counter goes up
            // by one per request and back down when that response is handled.
            ConnectCounter.GetInstance().PlusCount();
            return CommonApi.ItemExchangeStart((response) =>
            {
                ConnectCounter.GetInstance().MinusCount();
                ServerApiResult result = response.Result;
                // Default text, kept for any result code the switches below do not match, and kept
                // whenever the item cannot be found.
                string message = StringTable.GetStringTable(StringTable.TableData.ITEM_EXCHANGE_AFTER_SHOW_EXECUTE);
                int item_no = 0;
                // The id is read when the response arrives, not when the request is sent. If the
                // lineup entry is missing, item_no stays 0 and the item lookup below runs with 0.
                ItemExchangeLineupElement lineup_element = GlobalResources.instance.itemExchangeLineupData.Find(this.m_item_exchange_id);
                if (null != lineup_element)
                {
                    item_no = lineup_element.item_id;
                }

                ItemElement element = GlobalResources.instance.itemData.find(item_no);

                if (null != element)
                {
                    // Pets and furniture each map OK and Full to their own strings. Other items
                    // also map Abnormal to the failure text. For example, a pet with Abnormal
                    // keeps the default message, while a plain item with Abnormal gets the
                    // failed-or-abnormal text.
                    if (element.isPet)
                    {
                        switch (result)
                        {
                            case ServerApiResult.GAMEAPIRESULT_OK:
                                // The item's jpName fills the placeholder in the success string.
                                message = string.Format(StringTable.GetStringTable(StringTable.TableData.ITEM_EXCHANGE_PET_SUCCESS), element.jpName);
                                break;
                            case ServerApiResult.Full:
                                message = StringTable.GetStringTable(StringTable.TableData.ITEM_EXCHANGE_PET_CAPACITY_ERROR);
                                break;
                        }
                    }
                    else if (element.isFurniture)
                    {
                        switch (result)
                        {
                            case ServerApiResult.GAMEAPIRESULT_OK:
                                message = string.Format(StringTable.GetStringTable(StringTable.TableData.ITEM_EXCHANGE_FURNITURE_SUCCESS), element.jpName);
                                break;
                            case ServerApiResult.Full:
                                message = StringTable.GetStringTable(StringTable.TableData.ITEM_EXCHANGE_FURNITURE_CAPACITY_ERROR);
                                break;
                        }
                    }
                    else
                    {
                        switch (result)
                        {
                            case ServerApiResult.GAMEAPIRESULT_OK:
                                message = string.Format(StringTable.GetStringTable(StringTable.TableData.ITEM_EXCRANGE_ITEM_SUCCESS), element.jpName);
                                break;
                            case ServerApiResult.Full:
                            case ServerApiResult.Abnormal:
                                message = StringTable.GetStringTable(StringTable.TableData.ITEM_EXCRANGE_ITEM_FAILED_OR_ABNORMAL);
                                break;
                        }
                    }
                }

                dst(result, message);
            }, this.m_item_exchange_id);
        }
    }
}
