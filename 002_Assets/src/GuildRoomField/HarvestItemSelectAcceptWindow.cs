/*
 * Handles the accept step for chosen harvest items. Create builds the window from its UI prefab,
 * passes in the harvest manager and initialises it with the catalog item. AcceptTask writes the
 * current count to the manager as the requested amount and waits on the manager's Accept coroutine
 * behind a connection dialog. On success it reports OK and destroys the window; on failure it
 * hides the window and shows a message whose close does the same.
 */
using System;
using System.Collections;
using UnityEngine;

namespace GuildRoomField
{
    public class HarvestItemSelectAcceptWindow : ChallengeDungeonRewardAcceptWindow
    {
        private IHarvestManager m_harvest_manager;

        public HarvestItemSelectAcceptWindow() { }

        public static HarvestItemSelectAcceptWindow Create(System.Action<GameConstants.WindowResult> callback, CatalogItemInfo in_item, IHarvestManager harvest_manager, GameObject parent)
        {
            HarvestItemSelectAcceptWindow window = CommonApiBase.CreateUi(parent, GameConstants.UI_ROOT_PATH, "ui/GuildRoomField/HarvestItemSelectAcceptWindow", false).GetComponent<HarvestItemSelectAcceptWindow>();
            // The manager is set before Init runs, and AcceptTask later reads it without a null
            // check.
            window.harvest_manager = harvest_manager;
            window.Init(callback, in_item, 0);
            return window;
        }
        public IHarvestManager harvest_manager { set { m_harvest_manager = value; } }

        protected override IEnumerator AcceptTask(bool to_garage)
        {
            // isExecuting stops a second accept from starting while one is still in flight, such
            // as after a double tap.
            if (isExecuting) yield break;
            isExecuting = true;
            m_harvest_manager.accept_request_amount = now_count;
            // Starts as an error code, so if Accept finishes without calling back, the failure
            // branch runs.
            ServerApiResult accept_result = ServerApiResult.GrandcrossUnknownError;
            CommonUtilBase.CreateConnectDialog();
            yield return m_harvest_manager.Accept((ServerApiResult result) =>{
                accept_result = result;
            }, to_garage);
            CommonUtilBase.DeleteConnectDialog();

            if (accept_result == ServerApiResult.GAMEAPIRESULT_OK)
            {
                window_result.Invoke(GameConstants.WindowResult.OK);
                Destroy(this.gameObject);
            }
            else
            {
                string message = StringTable.GetStringTable(StringTable.TableData.StringTable_0x1312);
                // Storage-limit errors replace the generic message, and a garage-specific text is
                // used when the items were headed for the garage.
                if (accept_result == ServerApiResult.GrandCrossStorageCountOver ||
                    accept_result == ServerApiResult.GrandCrossHeirloomStockNumOver)
                {
                    message = StringTable.GetStringTable(StringTable.TableData.StringTable_0x10FB);
                    if (to_garage) message = StringTable.GetStringTable(StringTable.TableData.StringTable_0x10FC);
                }
                OKWindowWithMultiMessage.Create(delegate
                {
                    window_result.Invoke(GameConstants.WindowResult.OK);
                    Destroy(this.gameObject);
                }, StringTable.GetStringTable(StringTable.TableData.StringTable_0x1310), message);
                // Only hidden, not destroyed, because the dialog's callback still needs this
                // object to report the result and destroy it.
                this.gameObject.SetActive(false);
            }
        }
    }
}
