/*
 * Runs a gacha window: the left list holds the gacha entries for shop number 0, and the right list
 * shows the paged lineup of the selected entry. Most of the flow hangs on m_select_gasha_bar.
 * Awake picks the first bar, then starts coroutines that load that entry's lineup, add up how many
 * of its cost item the player holds, and check whether the pet box is full. Selecting another
 * entry reloads the lineup and the cost count. Named button clicks pass through one guarded
 * dispatcher. The run button checks the cost count and the pet box, then asks the manager for a
 * confirm, OK or result window.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class CopperCoinGashaWindow : UiPanelControl
{
    [SerializeField] private UILabel m_title_label_left;
    [SerializeField] private UILabel m_copper_coin_label;
    [SerializeField] private UILabel m_copper_coin_num_label;
    [SerializeField] private UILabel m_shop_button_label;
    [SerializeField] private UILabel m_close_button_label;
    [SerializeField] private ScrollBarPanel_lambda m_scroll_bar_panel_left;
    [SerializeField] private UIScrollBar m_scroll_bar_left;
    [SerializeField] private UILabel m_titel_label_right;
    [SerializeField] private UILabel m_lineup_label;
    [SerializeField] private UILabel m_run_button_label;
    [SerializeField] private UILabel m_countinuity_run_button_label;
    [SerializeField] private ScrollBarPanel_lambda m_scroll_bar_panel_right;
    [SerializeField] private BarPageControl m_bar_page_control;
    /// <summary>
    /// Lineup bars per page. It also caps how many lineup bars are created, since one set of bars
    /// is reused for every page.
    /// </summary>
    [SerializeField] private int m_page_bar_max;

    private CopperCoinGashaManager m_window_manager;
    private List<CopperCoinGashaGashaBar> m_gasha_bar_list;
    private List<CopperCoinGashaLineupBar> m_lineup_bar_list;
    private CopperCoinGashaGashaBar m_select_gasha_bar;
    private CopperCoinGashaLineupBar m_select_lineup_bar;
    /// <summary>
    /// Maps a clicked GameObject's name to the coroutine that handles it. Names not found here are
    /// ignored by OnChildClick.
    /// </summary>
    private CompactDictionary<string, ClickTask> m_click_task;
    /// <summary>
    /// Busy flags. Each stops a second copy of the same task from starting, and the run logic
    /// refuses to run while a load or cost check is in progress.
    /// </summary>
    private bool m_is_doing_button_click_task;
    private bool m_is_loading_lineup_data;
    private bool m_is_checking_cost_item;
    private CompactDictionary<LineupBarKind, CopperCoinGashaLineupBarInitializer> m_lineup_bar_initializer;
    /// <summary>
    /// Total count of the selected entry's cost item, summed over unlocked stacks in the bag and
    /// the garage.
    /// </summary>
    private int m_cost_item_posession_count;
    private bool m_is_pet_box_fully;
    private UIFocusableComponent m_focus;
    /// <summary>
    /// The full lineup of the selected entry. UpdateLineupBar shows one page-sized slice of it on
    /// the existing bars.
    /// </summary>
    private GameGachaListLineupResponse.LineupData[] m_lineup;
    private List<GameGachasElement> m_GachaElementList;
    /// <summary>
    /// Turned off while a run dialog flow is open, so the back key cannot close the window in the
    /// middle of it.
    /// </summary>
    private bool m_isBackKeyEnable = true;

    protected override void Awake()
    {
        base.Awake();

        m_title_label_left.text = StringTable.GetStringTable(StringTable.TableData.GachaWindowTitle);
        m_shop_button_label.text = StringTable.GetStringTable(StringTable.TableData.GachaWindowShopButton);
        m_close_button_label.text = StringTable.GetStringTable(StringTable.TableData.CLOSE);
        m_lineup_label.text = StringTable.GetStringTable(StringTable.TableData.GachaWindowLineupTitle);

        // The handler is attached to each label's parent, so the names checked in OnChildClick are
        // the parent objects' names, such as "ShopButton".
        m_shop_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
        m_close_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
        m_run_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
        m_countinuity_run_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;

        m_scroll_bar_panel_left.BarClickFunc = (GameObject bar) =>
        {
            var t = bar.GetComponent<CopperCoinGashaGashaBar>();
            ClickGashaBar(t);
        };
        m_scroll_bar_panel_right.BarClickFunc = (GameObject bar) =>
        {
            var t = bar.GetComponent<CopperCoinGashaLineupBar>();
            ClickLineupBar(t);
        };
        // A page change does not create bars. It only refills the existing bars from the slice for
        // the new page.
        m_bar_page_control.UpdateFunc = (int page) =>
        {
            UpdateLineupBar();
        };

        // The manager is expected on the parent GameObject. Closing the window and every dialog go
        // through it.
        m_window_manager = transform.parent.gameObject.GetComponent<CopperCoinGashaManager>();
        m_gasha_bar_list = new List<CopperCoinGashaGashaBar>();
        m_lineup_bar_list = new List<CopperCoinGashaLineupBar>();
        m_click_task = new CompactDictionary<string, ClickTask>();
        m_click_task.Add("ShopButton", ClickTaskShopButton);
        m_click_task.Add("CloseButton", ClickTaskCloseButton);
        m_click_task.Add("RunButton", ClickTaskRunButton);
        m_click_task.Add("CountinuityRunButton", ClickTaskCountinuityRunButton);
        m_is_doing_button_click_task = false;
        m_is_loading_lineup_data = false;
        m_is_checking_cost_item = false;
        m_GachaElementList = GlobalResources.instance.gameGachasData.FindShopNoElements(0);
        m_lineup_bar_initializer = new CompactDictionary<LineupBarKind, CopperCoinGashaLineupBarInitializer>();
        m_lineup_bar_initializer.Add(LineupBarKind.USE_ITEM, new CopperCoinGashaUseItemBarInitializer());
        m_lineup_bar_initializer.Add(LineupBarKind.WAPON_ARMOR, new CopperCoinGashaWeaponArmorBarInitializer());
        m_lineup_bar_initializer.Add(LineupBarKind.AVATER, new CopperCoinGashaAvatarBarInitializer());
        m_lineup_bar_initializer.Add(LineupBarKind.PET, new CopperCoinGashaPetBarInitializer());

        // CreateGashaBar must run first: the three coroutines read m_select_gasha_bar.element,
        // which it sets.
        CreateGashaBar();
        StartCoroutine(CreateLineupBar());
        StartCoroutine(UpdateCostItem());
        StartCoroutine(CheckPetBox());

        m_countinuity_run_button_label.transform.parent.gameObject.SetActive(false);
        if (AvabelSetting.Instance.GetDataOnPlatform().IgnoreACShop)
        {
            m_shop_button_label.transform.parent.gameObject.SetActive(false);
        }
    }

    private void CreateGashaBar()
    {
        // The second callback keeps the created bars. The loop below indexes them by element
        // position, so it expects one bar per element.
        m_scroll_bar_panel_left.CreateAndSetBar<CopperCoinGashaGashaBar>((CopperCoinGashaGashaBar bar, int idx) =>
        {
        }, (List<CopperCoinGashaGashaBar> list) =>
        {
            m_gasha_bar_list = list;
        }, m_GachaElementList.Count, CopperCoinGashaGashaBar.BAR_RES_PATH);

        for (int i = 0; i < m_GachaElementList.Count; ++i)
        {
            m_gasha_bar_list[i].element = m_GachaElementList[i];
        }

        // Preselects the first non-null bar and copies its label into the right-hand title.
        foreach (var bar in m_gasha_bar_list)
        {
            if (bar == null)
            {
                continue;
            }
            bar.ChangeColor(true);
            m_select_gasha_bar = bar;
            m_titel_label_right.text = m_select_gasha_bar.label.text;
            break;
        }
        m_scroll_bar_panel_left.GetComponentInChildren<UIPanel>().clipRange = new Vector4(0, 0, 350, 350);
        // With exactly one entry there is nothing to scroll, so the left scrollbar is hidden.
        if (m_gasha_bar_list.Count == 1)
        {
            m_scroll_bar_left.gameObject.SetActive(false);
        }
    }

    private System.Collections.IEnumerator CreateLineupBar()
    {
        if (m_is_loading_lineup_data)
        {
            yield break;
        }
        m_is_loading_lineup_data = true;

        CommonUtilBase.CreateConnectDialog();
        // The yield waits for the request. m_lineup is set only inside the callback, and the
        // paging below reads it.
        yield return CommonApi.GameGachaListLineupStart_New((GameGachaListLineupResponse.LineupData[] items) =>
        {
            m_lineup = items;
        }, m_select_gasha_bar.element.id);

        //ラインナップ BAR作成
        m_bar_page_control.MaxPage = m_lineup.Length / m_page_bar_max + (m_lineup.Length % m_page_bar_max == 0 ? 0 : 1);
        m_scroll_bar_panel_right.AllBarDestroy();
        // Creates min(lineup length, per-page count) bars. For example, 23 items at 10 per page
        // gives 10 bars that all pages reuse.
        m_scroll_bar_panel_right.CreateAndSetBar<CopperCoinGashaLineupBar>((CopperCoinGashaLineupBar bar, int idx) =>
        {
        }, (List<CopperCoinGashaLineupBar> list) =>
        {
            m_lineup_bar_list = list;
        }, m_lineup.Length > m_page_bar_max ? m_page_bar_max : m_lineup.Length, 
        CopperCoinGashaLineupBar.BAR_RES_PATH);
        UpdateLineupBar();

        // Focus is rebuilt here because the lineup bars have just been destroyed and recreated.
        SetFocus();

        m_is_loading_lineup_data = false;
        CommonUtilBase.DeleteConnectDialog();
    }

    private void UpdateLineupBar()
    {
        for (int i = 0; i < m_lineup_bar_list.Count; ++i)
        {
            // Maps bar slot to lineup index. For example, page index 2 with 10 per page uses
            // indices 20–29; with 23 items, slots 0–2 show items 20–22 and slots 3–9 are hidden.
            int idx = m_bar_page_control.NowPageAsIdx * m_page_bar_max + i;
            if (idx < m_lineup.Length)
            {
                m_lineup_bar_list[i].gameObject.SetActive(true);
                ItemElement item = GlobalResources.instance.itemData.find(m_lineup[idx].item_no);
                CopperCoinGashaLineupBarInitializer initializer = null;
                // The first match wins. An item flagged both as an avatar weapon and as a weapon
                // gets the avatar initializer.
                if (item.isPet)
                {
                    initializer = m_lineup_bar_initializer[LineupBarKind.PET];
                }
                else if (item.isAvatarWeapon || item.isAvatarArmor)
                {
                    initializer = m_lineup_bar_initializer[LineupBarKind.AVATER];
                }
                else if (item.isWeapon || item.isArmor)
                {
                    initializer = m_lineup_bar_initializer[LineupBarKind.WAPON_ARMOR];
                }
                else
                {
                    initializer = m_lineup_bar_initializer[LineupBarKind.USE_ITEM];
                }
                initializer.InitializeBar(m_lineup_bar_list[i], item);
                m_lineup_bar_list[i].is_new = m_lineup[idx].new_flg;
            }
            else
            {
                m_lineup_bar_list[i].gameObject.SetActive(false);
            }
            m_lineup_bar_list[i].ChangeColor(false);
        }
        // Selection resets to the first bar on every refresh, including page changes.
        m_select_lineup_bar = null;
        foreach (var bar in m_lineup_bar_list)
        {
            if (bar == null)
            {
                continue;
            }
            bar.ChangeColor(true);
            m_select_lineup_bar = bar;
            break;
        }
        m_scroll_bar_panel_right.ScrollReset();
    }

    private System.Collections.IEnumerator UpdateCostItem()
    {
        if (m_is_checking_cost_item)
        {
            yield break;
        }
        m_is_checking_cost_item = true;

        CommonUtilBase.CreateConnectDialog();
        // Reset before the two requests add up, so the count does not pile up across reloads.
        m_cost_item_posession_count = 0;
        // Adds unlocked bag stacks of the cost item. For example, 3 in the bag plus 5 in the
        // garage below gives 8.
        yield return CommonApi.GetInventoryItemListStart((obj =>
        {
            foreach (var bag in obj.inBag)
            {
                if (bag.itemNo == m_select_gasha_bar.element.cost_item && bag.locked == false)
                {
                    m_cost_item_posession_count += bag.itemCount;
                }
            }
        }));

        yield return CommonApi.ListupGarageStart((obj, num) =>
        {
            foreach (var bag in obj)
            {
                if (bag.itemNo == m_select_gasha_bar.element.cost_item && bag.locked == false)
                {
                    m_cost_item_posession_count += bag.itemCount;
                }
            }
        });

        m_copper_coin_num_label.text = m_cost_item_posession_count.ToString();
        {
            var cost_item = GlobalResources.instance.itemData.find(m_select_gasha_bar.element.cost_item);
            if (cost_item != null)
            {
                m_copper_coin_label.text = cost_item.jpName;
                // The same format is used for both buttons, with a pull count of 1 or 11 and the
                // per-pull cost amount.
                m_run_button_label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.GachaWindowRunButton), 1, cost_item.jpName, m_select_gasha_bar.element.cost_amount);
                m_countinuity_run_button_label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.GachaWindowRunButton), 11, cost_item.jpName, m_select_gasha_bar.element.cost_amount);
            }
        }

        m_is_checking_cost_item = false;
        CommonUtilBase.DeleteConnectDialog();
    }

    private System.Collections.IEnumerator CheckPetBox()
    {
        CommonUtilBase.CreateConnectDialog();
        yield return CommonApi.PetGetBoxAmountStart(((num, max) =>
        {
            // Full when no free slots remain. For example, num 50 and max 50 gives 0, so it is
            // full.
            m_is_pet_box_fully = (max - num) <= 0;
        }));
        CommonUtilBase.DeleteConnectDialog();
    }

    private void ClickGashaBar(CopperCoinGashaGashaBar bar)
    {
        // Re-clicking the current entry, or clicking during a load or cost check, is ignored, so
        // overlapping reloads cannot swap m_lineup or the count.
        if (bar == m_select_gasha_bar ||
            m_is_loading_lineup_data ||
            m_is_checking_cost_item)
        {
            return;
        }

        if (m_select_gasha_bar != null)
        {
            m_select_gasha_bar.ChangeColor(false);
        }
        m_select_gasha_bar = bar;
        m_select_gasha_bar.ChangeColor(true);
        m_titel_label_right.text = m_select_gasha_bar.label.text;
        StartCoroutine(CreateLineupBar());
        StartCoroutine(UpdateCostItem());
    }

    private void ClickLineupBar(CopperCoinGashaLineupBar bar)
    {
        if (m_select_lineup_bar != null)
        {
            m_select_lineup_bar.ChangeColor(false);
        }
        m_select_lineup_bar = bar;
        m_select_lineup_bar.ChangeColor(true);
        // Opens the manager's status window for the clicked lineup item.
        m_window_manager.ShowStatusWindow(this.gameObject, m_select_lineup_bar.element.itemNo);
    }

    public override void OnChildClick(GameObject component)
    {
        // Only one button task runs at a time. Each task must clear m_is_doing_button_click_task
        // on every exit path.
        if (m_is_doing_button_click_task ||
            !m_click_task.ContainsKey(component.name))
        {
            return;
        }
        m_is_doing_button_click_task = true;
        StartCoroutine(m_click_task[component.name]());
    }

    private System.Collections.IEnumerator ClickTaskShopButton()
    {
        // The window hides itself while the shop is open. The shop's callback shows it again and
        // resets the main UI and game-play flags.
        PaidShop.PaidShopManager.Create((res) =>
        {
            this.gameObject.SetActive(true);
            UIManager.MainUIVisible = false;
            SceneManager.invalidGamePlay = true;
        }, PaidShop.PaidShopCategory.Other, null);
        this.gameObject.SetActive(false);
        m_is_doing_button_click_task = false;
        yield break;
    }

    private System.Collections.IEnumerator ClickTaskCloseButton()
    {
        m_window_manager.CloseUI();
        m_is_doing_button_click_task = false;
        yield break;
    }

    private System.Collections.IEnumerator ClickTaskRunButton()
    {
        if (m_select_gasha_bar == null)
        {
            m_is_doing_button_click_task = false;
            yield break;
        }
        if (m_is_loading_lineup_data ||
            m_is_checking_cost_item)
        {
            m_is_doing_button_click_task = false;
            yield break;
        }
        // Disabled before any dialog opens. Each dialog path turns it back on only in its own
        // callback.
        m_isBackKeyEnable = false;

        // Checks run in order: a cost shortfall first, then a full pet box, and only then the
        // confirmation.
        if (m_cost_item_posession_count < m_select_gasha_bar.element.cost_amount)
        {
            m_window_manager.ShowOKWindow(this.gameObject,
                StringTable.GetStringTable(StringTable.TableData.GachaWindowResultTitle),
                string.Format(StringTable.GetStringTable(StringTable.TableData.GachaWindowShortfallMessage), m_copper_coin_label.text),
                () =>
                {
                    m_isBackKeyEnable = true;
                });
        }
        else if (m_is_pet_box_fully)
        {
            m_window_manager.ShowOKWindow(this.gameObject,
                StringTable.GetStringTable(StringTable.TableData.GachaWindowResultTitle),
                StringTable.GetStringTable(StringTable.TableData.GachaWindowFullPetBox),
                () =>
                {
                    m_isBackKeyEnable = true;
                });
        }
        else
        {
            m_window_manager.ShowYesNoWindow(this.gameObject,
                StringTable.GetStringTable(StringTable.TableData.GachaWindowConfirmationTitle),
                string.Format(StringTable.GetStringTable(StringTable.TableData.GachaWindowConfirmationMessage), m_copper_coin_label.text, m_select_gasha_bar.element.cost_amount, 1),
                -9.0f,
                res =>
                {
                    if (res == true)
                    {
                        StartCoroutine(GameGashaDoStart());
                    }
                    else
                    {
                        m_isBackKeyEnable = true;
                    }
                });
        }
        // The click guard is released as soon as the dialog is requested, not when the dialog
        // closes.
        m_is_doing_button_click_task = false;
        yield break;
    }

    private System.Collections.IEnumerator ClickTaskCountinuityRunButton()
    {
        m_is_doing_button_click_task = false;
        yield break;
    }


    private System.Collections.IEnumerator GameGashaDoStart()
    {
        CommonUtilBase.CreateConnectDialog();
        // After the result window closes, the back key comes back, the cost count is refreshed,
        // and unread mail is checked.
        yield return CommonApi.GameGachaDoStart((GameGachaDoResponse res) =>
        {
            CommonUtilBase.DeleteConnectDialog();
            m_window_manager.ShowResultWindow(this.gameObject, res, () =>
            {
                m_isBackKeyEnable = true;
                StartCoroutine(UpdateCostItem());
                StartCoroutine(MailMenuWindow.GetNotYetReadMail());
            });
        }, m_select_gasha_bar.element.id, false);
        CommonUtilBase.DeleteConnectDialog();
    }

    private void SetFocus()
    {
        var list = new List<GameObject>();
        foreach (var bar in m_gasha_bar_list)
        {
            list.Add(bar.gameObject);
        }
        list.Add(m_shop_button_label.transform.parent.gameObject);
        list.Add(m_close_button_label.transform.parent.gameObject);
        foreach (var bar in m_lineup_bar_list)
        {
            list.Add(bar.gameObject);
        }
        list.Add(m_run_button_label.transform.parent.gameObject);
        list.Add(m_countinuity_run_button_label.transform.parent.gameObject);

        // The old focus object is destroyed before a new one is built over the current bars and
        // buttons.
        if (m_focus != null)
        {
            Destroy(m_focus.gameObject);
        }
        m_focus = UIFocusableComponent.CreateAndSetFocus(list.ToArray(), UIFocusableComponent.OperationMode.Cursor, this.gameObject);
        // The cancel key only moves the cursor to the close button. It does not close the window.
        m_focus.onCancelKeyAction = () =>
        {
            m_focus.SelectObject(m_close_button_label.transform.parent.gameObject, false);
        };
        // Initial focus goes to the selected gasha bar, which CreateGashaBar sets.
        m_focus.SelectObject(m_select_gasha_bar.gameObject, false);
    }

    public override void OnBackKey()
    {
        // The back key runs the same close task as the close button, unless a run dialog flow is
        // open.
        if (m_isBackKeyEnable)
        {
            StartCoroutine(ClickTaskCloseButton());
        }
    }

    private delegate System.Collections.IEnumerator ClickTask();
    /// <summary>
    /// Keys into m_lineup_bar_initializer, one per bar layout chosen in UpdateLineupBar.
    /// </summary>
    public enum LineupBarKind : int
    {
        USE_ITEM = 0,
        WAPON_ARMOR = 1,
        AVATER = 2,
        PET = 3
    }
}
