/*
 * Lists the items the harvest manager reports as acceptable and lets the player accept one of them
 * or all of them, reusing the reward-box window's paging and list display. Both setters must be
 * called before the window runs, because InfoUpdate and every click path use the manager and the
 * bag window without null checks. Accepting a single item hides this window and the bag window and
 * opens an accept window. When that window closes, both windows are shown again, and an OK result
 * reloads their contents. Accepting all passes success and failure arrays to a callback, which
 * shows either a failure message or a result window.
 */
using UnityEngine;

namespace GuildRoomField
{
    public class HarvestItemSelectWindow : ChallengeDungeonRewardBoxWindow
    {
        private HarvestItemSelectBagWindow m_harvest_item_select_bag_window;
        private IHarvestManager m_harvest_manager;

        public static readonly string kResourcePath = "ui/GuildRoomField/HarvestItemSelectWindow";

        public HarvestItemSelectWindow() { }

        /// <summary>
        /// Keeps the bag window for the later show, hide and Init calls, and also hands it to the
        /// base class as cd_reward_bag, so base behaviour and this class act on the same instance.
        /// </summary>
        public HarvestItemSelectBagWindow harvest_item_select_bag_window
        {
            set { 
                m_harvest_item_select_bag_window = value;
                cd_reward_bag = value;
            }
        }
        public IHarvestManager harvest_manager { set { m_harvest_manager = value; } }

        /// <summary>
        /// True when the item array is null or has zero elements.
        /// </summary>
        public bool is_empty
        {
            get 
            {
                if (box_items == null) return true;
                else return box_items.Length == 0;
            }
        }

        protected override void Awake()
        {
            base.Awake();

            title_text = StringTable.GetStringTable(StringTable.TableData.StringTable_0x121b);
        }

        protected override System.Collections.IEnumerator InfoUpdate()
        {
            // Reads the list from the manager on every run, so restarting this coroutine after an
            // accept shows the current items. The maximum page is recalculated before the current
            // page is drawn because the list length may have changed.
            box_items = m_harvest_manager.accept_items;
            UpdateMaxPage();
            UpdateBar(bar_page_control.NowPage);
            yield break;
        }

        protected override void SelectExec(CatalogItemInfo in_item)
        {
            // Entries with an item number of zero or less are ignored.
            if (in_item.item_no <= 0) return;
            m_harvest_manager.accept_request_item = in_item;
            m_harvest_item_select_bag_window.gameObject.SetActive(false);
            this.gameObject.SetActive(false);
            HarvestItemSelectAcceptWindow.Create(delegate(GameConstants.WindowResult res)
            {
                // Both windows reappear whatever the result, but only OK reloads this list and
                // reinitialises the bag window.
                m_harvest_item_select_bag_window.gameObject.SetActive(true);
                this.gameObject.SetActive(true);
                if (res == GameConstants.WindowResult.OK)
                {
                    StartCoroutine(InfoUpdate());
                    StartCoroutine(m_harvest_item_select_bag_window.Init());
                }
            }, in_item, m_harvest_manager, this.transform.parent.gameObject);
        }

        public override void OnChildClick(GameObject component)
        {
            switch (component.name)
            {
                // Only the accept button is handled; clicks on other children do nothing.
                case "AcceptButton":
                    AcceptAllTask();
                    break;
            }
        }

        private void AcceptAllTask()
        {
            m_harvest_manager.AcceptAll(delegate(CatalogItemInfo[] success_items, CatalogItemInfo[] failure_items){
                // If even one item failed, only a message is shown, and closing it restores and
                // reloads both windows.
                if (failure_items.Length > 0)
                {
                    OKWindowWithMultiMessage.Create(delegate(){
                        m_harvest_item_select_bag_window.gameObject.SetActive(true);
                        this.gameObject.SetActive(true);
                        StartCoroutine(InfoUpdate());
                        StartCoroutine(m_harvest_item_select_bag_window.Init());
                    }, 
                    StringTable.GetStringTable(StringTable.TableData.StringTable_0x1315), 
                    StringTable.GetStringTable(StringTable.TableData.StringTable_0x10FB));
                }
                else
                {
                    // Every item succeeded, so the result window is created under this window's
                    // parent rather than under this window, which is about to be hidden.
                    HarvestResultWindow window = CommonApiBase.CreateUi(this.transform.parent.gameObject, GameConstants.UI_ROOT_PATH, HarvestResultWindow.kResourcePath, false).GetComponent<HarvestResultWindow>();
                    HarvestInfo[] infos = new HarvestInfo[success_items.Length];
                    for (int i = infos.Length - 1; i >= 0; --i)
                    {
                        // Each success item is converted to a harvest entry and reported to quest
                        // progress. The loop runs backwards, but the indexes match, so infos keeps
                        // the order of success_items.
                        infos[i] = new HarvestInfo{
                            item_id = success_items[i].item_no,
                            amount = success_items[i].item_amount
                        };
                        SceneManager.questProgressManager.SetTargetItemInfo(infos[i].item_id, infos[i].amount);
                    }
                    window.SetHarvestResult(infos);
                    // Closing the result window closes the bag window instead of showing these
                    // windows again.
                    window.callback = delegate()
                    {
                        m_harvest_item_select_bag_window.CloseWindow();
                    };
                }
                // Runs after either branch has created its window, so both windows stay hidden
                // while the follow-up window is open.
                m_harvest_item_select_bag_window.gameObject.SetActive(false);
                this.gameObject.SetActive(false);
            });
        }
    }
}
