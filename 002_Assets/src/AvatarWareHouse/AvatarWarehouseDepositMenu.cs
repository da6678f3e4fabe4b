/*
 * Runs a two-pane screen for choosing avatar items to move between the bag and the warehouse. The
 * left pane pages through itemList ten bars at a time and skips items already chosen. itemList
 * holds the bag or warehouse entries, as listType says, optionally filtered. Clicking an eligible
 * left bar adds the item to selectedBagList or selectedWarehouseList and copies it into the right
 * pane, and clicking a right-pane bar removes it again. After each change the page count, visible
 * bars, selected-count colour, OK button and focus list are recomputed. The isTask flag drops
 * input while a click is handled, and the OK, filter and detail paths hide this panel while other
 * work runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace AvatarWareHouse
{
    public class AvatarWarehouseDepositMenu : UiPanelControl
    {
        [SerializeField] UILabel leftTitleLable;
        [SerializeField] UILabel rightTitleLabel;
        [SerializeField] UILabel confirmTextLabel;
        [SerializeField] UILabel listChangeTextLabel;
        [SerializeField] UILabel listChangeButtonLabel;
        [SerializeField] UILabel filterTextLabel;
        [SerializeField] UILabel filterButtonLabel;
        [SerializeField] UILabel detailOpenTextLabel;
        [SerializeField] UILabel selectNumTextLabel;
        [SerializeField] UILabel selectNumLabel;
        [SerializeField] UILabel avatarWarehouseCapacityTextLabel;
        [SerializeField] UILabel avatarWarehouseCapacityLabel;
        [SerializeField] UILabel okButtonLabel;
        [SerializeField] UILabel closeButtonLabel;

        [SerializeField] GameObject closeButton;
        [SerializeField] GameObject okButton;
        [SerializeField] GameObject checkBoxButton;
        [SerializeField] GameObject listChangeButton;
        [SerializeField] GameObject filterBbutton;

        [SerializeField] ScrollBarPanel_lambda scroll_bar_Panel_Left;
        [SerializeField] ScrollBarPanel_lambda scroll_bar_Panel_Right;

        [SerializeField] BarPageControl barPage_control;

        [SerializeField] GameObject leftArrow;
        [SerializeField] GameObject rightArrow;

        private UIFocusableComponent focus;

        /// <summary>
        /// Number of reusable left-pane bars, and the page size passed to CalcMaxPage.
        /// </summary>
        private static readonly int MAX_BAR = 10;
        /// <summary>
        /// While true, OnChildClick, OnBackKey and both bar click handlers ignore input.
        /// </summary>
        private bool isTask;
        private static readonly string BarPrefabPath = "ui/Common/ItemBarBase";
        private AvatarWarehouseManager.FilterData filterData;
        private AvatarWarehouseManager.AvatarListType listType;

        /// <summary>
        /// Every entry for the current listType and filter, selected ones included. UpdateBarList
        /// and UnselectedBarNum skip the selected entries.
        /// </summary>
        private InventoryListResponsePacket.Bag[] itemList;
        /// <summary>
        /// Items picked while the bag list was shown, sent as the first array to
        /// DepositAvatarWarehouse.
        /// </summary>
        private List<InventoryListResponsePacket.Bag> selectedBagList;
        /// <summary>
        /// Items picked while the warehouse list was shown, sent as the second array.
        /// </summary>
        private List<InventoryListResponsePacket.Bag> selectedWarehouseList;

        private List<ItemBarBase> BarList;
        private List<ItemBarBase> selectedBarList;

        /// <summary>
        /// When true, a left-bar click first opens AvatarWarehouseDetailMenu and selects the item
        /// only if that window answers OK.
        /// </summary>
        private bool isDetailOpen;
        [SerializeField] UISprite checkBoxMark;

        public static GameObject Create()
        {
            return CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/AvatarWarehouse/AvatarWarehouseDepositMenu");
        }

        private void Start()
        {
            filterData = new AvatarWarehouseManager.FilterData();

            // InitBarLists must run before anything else here, because UnselectedBarNum, UpdateBar
            // and the text updates all read the lists it creates.
            InitBarLists();
            filterData = new AvatarWarehouseManager.FilterData();
            listType = AvatarWarehouseManager.AvatarListType.Bag;
            itemList = AvatarWarehouseManager.Instance.GetAvatarList(listType);
            
            barPage_control.NowPage = 1;
            // The page count is based only on unselected items, with MAX_BAR as the page size.
            barPage_control.CalcMaxPage(UnselectedBarNum(), MAX_BAR);
            UpdateBar();
            // The paging arrows call back here and redraw only the left pane for the new NowPage.
            barPage_control.UpdateFunc = (arg) => { UpdateBarList(); };
            UpdateListChangeText();
            SetText();
            isDetailOpen = false;
            checkBoxMark.enabled = !isDetailOpen;
            
            CheckDispDrawerButton();
            SetFocus();
        }

        private void SetText()
        {
            listChangeTextLabel.text = StringTable.GetStringTable(StringTable.TableData.AvatarWarehouseListChange);
            filterTextLabel.text = StringTable.GetStringTable(StringTable.TableData.AvatarWarehouseFilter);
            detailOpenTextLabel.text = StringTable.GetStringTable(StringTable.TableData.AvatarWarehouseDetailOpen);
            leftTitleLable.text = StringTable.GetStringTable(StringTable.TableData.AvatarWarehouseLeftTitle);
            rightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.AvatarWarehouseRightTitle);
            okButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.AvatarWarehouseOK);
            closeButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.AvatarWarehouseClose);
            selectNumTextLabel.text = StringTable.GetStringTable(StringTable.TableData.AvatarWarehouseSelectNum);
            avatarWarehouseCapacityTextLabel.text = StringTable.GetStringTable(StringTable.TableData.AvatarWarehouseCapacity);
            confirmTextLabel.text = StringTable.GetStringTable(StringTable.TableData.AvatarWarehouseConfirm);

            UpdateListChangeText();
            UpdateFilterButtonText();
            UpdateSelectedAvatarNumText();
            UpdateAvatarWarehouseFramaStatus();
        }

        private void UpdateListChangeText()
        {
            listChangeButtonLabel.text = listType == AvatarWarehouseManager.AvatarListType.Bag
                ? StringTable.GetStringTable(StringTable.TableData.AvatarWarehouseListBag) : StringTable.GetStringTable(StringTable.TableData.AvatarWarehouseListWarehouse);
        }

        private void UpdateFilterButtonText()
        {
            filterButtonLabel.text = filterData.IsFiler ? StringTable.GetStringTable(StringTable.TableData.AvatarWarehouseFilterOn) : StringTable.GetStringTable(StringTable.TableData.AvatarWarehouseFilterOff);
        }

        private void UpdateSelectedAvatarNumText()
        {
            // Both selected lists count toward the total. The count turns red when the warehouse's
            // used frames plus the selection exceed the maximum. For example, 45 used of 50 with 6
            // selected gives 51 and is red, while 5 selected gives 50 and stays white.
            int selectedCnt = selectedBagList.Count + selectedWarehouseList.Count;
            selectNumLabel.text = selectedCnt.ToString();
            if (AvatarWarehouseManager.Instance.AvatarWarehouseUseFrame + selectedCnt >
                AvatarWarehouseManager.Instance.AvatarWarehouseMaxFrame)
            {
                selectNumLabel.color = Color.red;
                selectNumTextLabel.color = Color.red;
            }
            else
            {
                selectNumLabel.color = Color.white;
                selectNumTextLabel.color = Color.white;
            }
            
        }

        private void UpdateAvatarWarehouseFramaStatus()
        {
            // Shown as used/max, for example 45/50.
            avatarWarehouseCapacityLabel.text = AvatarWarehouseManager.Instance.AvatarWarehouseUseFrame.ToString() + "/" +
                                                AvatarWarehouseManager.Instance.AvatarWarehouseMaxFrame.ToString();
        }

        private void CheckDispDrawerButton()
        {
            // OK is offered only when at least one item is selected in either list.
            okButton.SetActive(selectedBagList.Count + selectedWarehouseList.Count > 0);
        }

        private void InitBarLists()
        {
            BarList = new List<ItemBarBase>();
            selectedBarList = new List<ItemBarBase>();
            selectedBagList = new List<InventoryListResponsePacket.Bag>();
            selectedWarehouseList = new List<InventoryListResponsePacket.Bag>();

            CreateBarList();
            
            scroll_bar_Panel_Left.BarClickFunc = (bar) =>
            {
                if (!isTask)
                {
                    ItemBarBase targetBar = bar.GetComponent<ItemBarBase>();
                    // Bars showing the equip mark or the lock key, and items whose isDeposit is 0,
                    // are ignored. These are the same conditions UpdateBarList uses to darken a
                    // bar.
                    if (targetBar == null || targetBar.Emark.enabled || targetBar.KeySprite.enabled ||
                        targetBar.ItemInfo.itemElement.isDeposit == 0)
                    {
                        return;
                    }
                    isTask = true;
                    // Runs on the manager because ClickBar deactivates this panel's GameObject
                    // while the detail window is open, and Unity stops coroutines started on a
                    // deactivated object.
                    AvatarWarehouseManager.Instance.StartCoroutine(ClickBar(targetBar));
                    isTask = false;
                }
            };
            scroll_bar_Panel_Right.BarClickFunc = (bar) =>
            {
                if (!isTask)
                {
                    ItemBarBase targetBar = bar.GetComponent<ItemBarBase>();
                    if (targetBar == null)
                    {
                        return;
                    }
                    isTask = true;
                    ClickSelectedBar(targetBar);
                    isTask = false;
                }
            };
        }

        private void CreateBarList()
        {
            // Creates MAX_BAR bars once, and every page reuses them by changing only their
            // contents and visibility. Each bar gets a UIDragPanelContents bound to the left
            // draggable panel, so dragging on a bar scrolls the list.
            scroll_bar_Panel_Left.CreateAndSetBar<ItemBarBase>((ItemBarBase bar, int idx) =>
            {
                UIDragPanelContents dPanel = bar.gameObject.AddComponent<UIDragPanelContents>();
                dPanel.draggablePanel = scroll_bar_Panel_Left.draggablePanel;
            }, (list) =>
            {
                // Replaces the empty list from InitBarLists with the bars actually created.
                BarList = list;
            }, MAX_BAR, BarPrefabPath);
        }

        private ItemBarBase CreateSelectedBar()
        {
            ItemBarBase selectedBar = 
                CommonApiBase.CreateUi(scroll_bar_Panel_Right.BarRoot.gameObject, null, "ui/Common/ItemBarBase", true).GetComponent<ItemBarBase>();
            return selectedBar;
        }

        private IEnumerator ClickBar(ItemBarBase bar)
        {
            if (isDetailOpen)
            {
                gameObject.SetActive(false);
                bool isOK = false;
                AvatarWarehouseDetailMenu wnd = AvatarWarehouseDetailMenu.Create();
                wnd.SetItemInfo(bar.ItemInfo, (res) =>
                {
                    isOK = res;
                });
                // Polls each frame until the detail window destroys itself. A destroyed Unity
                // object compares equal to null, which ends the loop.
                while (wnd != null)
                {
                    yield return null;
                }

                gameObject.SetActive(true);
                // Closing the detail window without OK leaves the selection unchanged.
                if (!isOK)
                {
                    isTask = false;
                    yield break;
                }
            }

            // The item goes into the list that matches the list shown now, so one selection can
            // mix bag and warehouse items while keeping them apart for the deposit call. Clicking
            // an item that is already selected does nothing.
            var selectList = listType == AvatarWarehouseManager.AvatarListType.Bag ? selectedBagList : selectedWarehouseList;
            if (selectList.Contains(bar.ItemInfo))
            {
                yield break;
            }
            selectList.Add(bar.ItemInfo);
            
            ItemBarBase selectedBar = CreateSelectedBar();
            selectedBar.SetItem(bar.ItemInfo);
            selectedBar.Emark.enabled = false;
            UIDragPanelContents dPanel = selectedBar.gameObject.AddComponent<UIDragPanelContents>();
            dPanel.draggablePanel = scroll_bar_Panel_Right.draggablePanel;
            scroll_bar_Panel_Right.AddBar(selectedBar.gameObject);
            var calc = selectedBar.gameObject.transform.localPosition;
            calc.z = 0.00f;
            selectedBar.gameObject.transform.localPosition = calc;
            
            // Selecting an item shrinks the unselected count. If that removes the last page,
            // NowPage is pulled back to MaxPage so the left pane does not stay on a page past the
            // end.
            barPage_control.CalcMaxPage(UnselectedBarNum(), MAX_BAR);
            if (barPage_control.MaxPage < barPage_control.NowPage)
            {
                barPage_control.NowPage = barPage_control.MaxPage;
            }
            UpdateBar();
            UpdateSelectedAvatarNumText();
            CheckDispDrawerButton();
            UpdateFocusObj();
        }

        private void ClickSelectedBar(ItemBarBase selectedBar)
        {
            // Removes the item from whichever selected list holds it, since Remove on the other
            // list changes nothing. The item reappears in the left pane on the following redraw.
            selectedBagList.Remove(selectedBar.ItemInfo);
            selectedWarehouseList.Remove(selectedBar.ItemInfo);
            selectedBarList.Remove(selectedBar);
            scroll_bar_Panel_Right.DestroyBar(selectedBar.gameObject);
            barPage_control.CalcMaxPage(UnselectedBarNum(), MAX_BAR);
            UpdateBar();
            UpdateSelectedAvatarNumText();
            CheckDispDrawerButton();
            UpdateFocusObj();
        }

        /// <summary>
        /// Used after a deposit, once the selections have been sent, to empty every list and
        /// destroy every right-pane bar.
        /// </summary>
        private void ResetSelectedBarList()
        {
            selectedBagList.Clear();
            selectedWarehouseList.Clear();
            selectedBarList.Clear();
            scroll_bar_Panel_Right.AllBarDestroy();
            CheckDispDrawerButton();
        }
        
        private void UpdateBar()
        {
            UpdateBarList();
            UpdateSelectedBarList();
        }
        
        /// <summary>
        /// Fills the reusable bars for the current page by walking itemList with barCnt while idx
        /// counts bars filled. Selected items are skipped and counted in coutUp. Unselected items
        /// are also skipped until barCnt - coutUp reaches startIdx. Each skip decrements idx so the
        /// same bar is tried with the next item. Example: with startIdx 10 and item 3 selected,
        /// items 0 to 10 are passed over and bar 0 shows item 11.
        /// </summary>
        private void UpdateBarList()
        {
            // An empty list shows a single no-item bar and hides the rest.
            if (itemList.Length <= 0)
            {
                BarList[0].gameObject.SetActive(true);
                BarList[0].NoItemMode();
                for (int idx = 1; idx < BarList.Count; idx++)
                {
                    BarList[idx].gameObject.SetActive(false);
                }
                return;
            }
            
            int startIdx = barPage_control.NowPageAsIdx * MAX_BAR;
            int barCnt = 0;
            int coutUp = 0;
            for (int idx = 0; idx < BarList.Count; ++idx)
            {
                // Bars left over once the items run out are hidden. For example, 23 items with
                // startIdx 20 fill three bars and hide seven.
                if (barCnt >= itemList.Length)
                {
                    BarList[idx].gameObject.SetActive(false);
                    continue;
                }
                // Selection is matched by itemUniqueNo here.
                if (selectedBagList.Exists((bag) => bag.itemUniqueNo == itemList[barCnt].itemUniqueNo))
                {
                    ++barCnt;
                    ++coutUp;
                    --idx;
                    continue;
                }
                if (selectedWarehouseList.Exists((bag) => bag.itemUniqueNo == itemList[barCnt].itemUniqueNo))
                {
                    ++barCnt;
                    ++coutUp;
                    --idx;
                    continue;
                }
                if (startIdx > barCnt - coutUp)
                {
                    ++barCnt;
                    --idx;
                    continue;
                }
                ItemBarBase bar = BarList[idx];
                bar.gameObject.SetActive(true);
                bar.SetItem(itemList[barCnt]);
                bar.IsNoneBar = false;
                bool isLocked = itemList[barCnt].locked;
                bool isEquip = AvatarWarehouseManager.Instance.CheckEquip(itemList[barCnt].itemUniqueNo);
                bar.Emark.enabled = isEquip;
                bar.KeySprite.enabled = isLocked;
                bar.NormalMode();
                // Locked, equipped or non-depositable items are drawn dark, which mirrors the
                // cases the left click handler refuses.
                if (isLocked || isEquip || itemList[barCnt].itemElement.isDeposit == 0)
                {
                    bar.ChangeDark();
                }
                else
                {
                    bar.ChangeNormal();
                }
                ++barCnt;
            }

            scroll_bar_Panel_Left.ScrollReset();
        }

        private void UpdateSelectedBarList()
        {
            scroll_bar_Panel_Right.ScrollReset();
            // More than four selections scroll the right pane to its end with scrollValue 1.0,
            // while four or fewer leave it at the reset position.
            if (selectedBagList.Count + selectedWarehouseList.Count > 4)
            {
                scroll_bar_Panel_Right.ScrollBar.scrollValue = 1.0f;
            }
        }

        /// <summary>
        /// This count drives the page count, so it has to exclude the same items that UpdateBarList
        /// skips.
        /// </summary>
        private int UnselectedBarNum()
        {
            int num = 0;
            for (int idx = 0; idx < itemList.Length; ++idx)
            {
                if (!selectedBagList.Contains(itemList[idx]) && !selectedWarehouseList.Contains(itemList[idx]))
                {
                    ++num;
                }
            }

            return num;
        }
        
        /// <summary>
        /// Buttons are told apart by GameObject name in ClickTask, and a click that arrives while
        /// isTask is set is dropped.
        /// </summary>
        public override void OnChildClick(GameObject component)
        {
            if (!isTask)
            {
                isTask = true;
                StartCoroutine(ClickTask(component));
            }
        }
        
        private IEnumerator ClickTask(GameObject component)
        {
            var name = component.name;
            // The list-change and check-box branches clear isTask directly, OK and filter clear it
            // in their callbacks, and close destroys the panel.
            switch (name)
            {
                case "CloseButton":
                    ClickCloseButton();
                    break;
                case "OKButton":
                    yield return AvatarWarehouseManager.Instance.StartCoroutine(ClickOKButton());
                    break;
                case "FilterButton":
                    yield return AvatarWarehouseManager.Instance.StartCoroutine(ClickFilterButton());
                    break;
                case "ListChangeButton":
                    ClickListChangeButton();
                    break;
                case "CheckBoxButton":
                    ClickCheckBox();
                    break;
            }

            yield break;
        }

        private void ClickCloseButton()
        {
            Destroy(gameObject);
        }

        /// <summary>
        /// Hides the panel during the deposit. The callback reloads the list with the current
        /// filter, clears the selections, recomputes pages, refreshes the count and capacity, then
        /// clears isTask. The two arrays are copied from the selected lists when the call is built,
        /// before the callback clears those lists.
        /// </summary>
        private IEnumerator ClickOKButton()
        {
            gameObject.SetActive(false);
            yield return AvatarWarehouseManager.Instance.StartCoroutine(AvatarWarehouseManager.Instance.DepositAvatarWarehouse(
                () =>
                {
                    gameObject.SetActive(true);
                    itemList = null;
                    itemList = AvatarWarehouseManager.Instance.GetAvatarList(listType, filterData);
                    ResetSelectedBarList();
                    barPage_control.CalcMaxPage(UnselectedBarNum(), MAX_BAR);
                    UpdateBar();
                    UpdateSelectedAvatarNumText();
                    UpdateAvatarWarehouseFramaStatus();
                    isTask = false;
                }, selectedBagList.ToArray(), selectedWarehouseList.ToArray()));

            yield break;
        }

        /// <summary>
        /// Opens the filter menu with the current filter. Cancelling only restores the panel and
        /// isTask. Confirming stores the new filter, reloads the list and returns to page 1.
        /// </summary>
        private IEnumerator ClickFilterButton()
        {
            gameObject.SetActive(false);
            yield return AvatarWarehouseManager.Instance.StartCoroutine(AvatarWarehouseManager.Instance.FilterMenuTask(
                (filterData, res) =>
                {
                    if (!res)
                    {
                        gameObject.SetActive(true);
                        isTask = false;
                        return;
                    }
                    gameObject.SetActive(true);
                    isTask = false;
                    // The lambda parameter has the same name as the field, hence the this.
                    // qualifier.
                    this.filterData = filterData;
                    itemList = AvatarWarehouseManager.Instance.GetAvatarList(listType, filterData);
                    barPage_control.NowPage = 1;
                    barPage_control.CalcMaxPage(UnselectedBarNum(), MAX_BAR);
                    UpdateBarList();
                    UpdateListChangeText();
                    UpdateFilterButtonText();
                }, this.filterData
            ));

            yield break;
        }

        private void ClickListChangeButton()
        {
            // Switching lists keeps the filter and the selections. Items chosen from the other
            // list stay selected and still count toward the total.
            listType = listType == AvatarWarehouseManager.AvatarListType.Bag
                ? AvatarWarehouseManager.AvatarListType.Warehouse
                : AvatarWarehouseManager.AvatarListType.Bag;

            itemList = AvatarWarehouseManager.Instance.GetAvatarList(listType, filterData);
            
            barPage_control.NowPage = 1;
            barPage_control.CalcMaxPage(UnselectedBarNum(), MAX_BAR);
            UpdateBarList();
            UpdateListChangeText();
            isTask = false;
        }

        private void ClickCheckBox()
        {
            isDetailOpen = !isDetailOpen;
            // The mark is shown when the detail step is off.
            checkBoxMark.enabled = !isDetailOpen;
            isTask = false;
        }
        
        public override void OnBackKey()
        {
            if (!isTask)
            {
                isTask = true;
                ClickCloseButton();
                isTask = false;
            }
        }

        private void SetFocus()
        {
            // Called last in Start, once the left bars exist, so they are included.
            focus =
                UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(),
                    UIFocusableComponent.OperationMode.Cursor, gameObject);
        }
        private void UpdateFocusObj()
        {
            // Rebuilt after each selection change because right-pane bars are added and destroyed.
            focus.SetParts(GetFocusObjList(), true);
        }

        private List<GameObject> GetFocusObjList()
        {
            // 操作マネージャに登録する部品のリストを作成
            var list = new List<GameObject>();
            // Parts are listed in this order: top buttons, left bars, page arrows, right-pane
            // bars, then OK and close.
            list.Add(listChangeButton);
            list.Add(filterBbutton);
            list.Add(checkBoxButton);
            for (int num = 0; num < BarList.Count; ++num)
            {
                list.Add(BarList[num].gameObject);
            }
            list.Add(barPage_control.LeftArrowObject);
            list.Add(barPage_control.RightArrowObject);

            var barList = scroll_bar_Panel_Right.BarList;
            for (var idx = 0; idx < barList.Count; ++idx)
            {
                list.Add(barList[idx].gameObject);
            }

            list.Add(okButton);
            list.Add(closeButton);

            return list;
        }

    }
}
