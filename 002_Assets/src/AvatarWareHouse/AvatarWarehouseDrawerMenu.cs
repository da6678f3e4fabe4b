/*
 * Shows a paged list of avatar items from the avatar warehouse and moves the selected item out to
 * the bag or to the garage inventory type. Start builds ten reusable bars, fetches the filtered
 * warehouse list and calls UpdateBar, which fills the bars for the current page and selects the
 * first one. Selecting a bar fills the item display, the description text and, in preview mode,
 * the 3D preview. Button clicks come in through OnChildClick, which sets the shared isTask flag
 * and runs ClickTask, and each handler clears the flag when it finishes. Filtering and withdrawing
 * hide this panel, run a coroutine on the warehouse manager and rebuild the list in its callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace AvatarWareHouse
{
    public class AvatarWarehouseDrawerMenu : UiPanelControl
    {
        /// <summary>
        /// Number of bar objects created and number of items per page, so the page at zero-based
        /// index N starts at item N * 10.
        /// </summary>
        private static readonly int MAX_BAR = 10;
        private static readonly string BarPrefabPath = "ui/Common/ItemBarBase";

        [SerializeField] private UILabel leftTitleLabel = null;
        [SerializeField] private UILabel rightTitleLable = null;
        [SerializeField] private UILabel filterButtonLabel = null;
        [SerializeField] private UILabel filterTextLabel = null;
        [SerializeField] private UILabel detailButtonLabel = null;
        [SerializeField] private UILabel previewButtonLabel = null;
        [SerializeField] private UILabel dstChangeButtonLabel = null;
        [SerializeField] private UILabel dstChangeTextLable = null;
        [SerializeField] private UILabel drawerButtonLabel = null;
        [SerializeField] private UILabel closeButtonLabel = null;
        [SerializeField] private UILabel weightTextLable = null;
        [SerializeField] private UILabel weightNumLabel = null;
        [SerializeField] private UILabel bagFrameTextLabel = null;
        [SerializeField] private UILabel bagFrameNumLabel = null;
        [SerializeField] private UILabel warehouseFrameTextLabel = null;
        [SerializeField] private UILabel warehouseFrameNum = null;

        [SerializeField] private GameObject filterButton = null;
        [SerializeField] private GameObject detailButton = null;
        [SerializeField] private GameObject previewButton = null;
        [SerializeField] private GameObject dstDrawerChangeButton = null;
        [SerializeField] private GameObject closeButton = null;
        [SerializeField] private GameObject okButton = null;

        [SerializeField] private GameObject bagCapacityArea = null;
        [SerializeField] private GameObject warehouseCapacityArea = null;
        [SerializeField] private GameObject descArea = null;
        [SerializeField] private GameObject previewArea = null;

        [SerializeField] private ItemDescPanel descPanel = null;

        [SerializeField] private DispItemBarBase dispItemBar = null;
        [SerializeField] private ScrollBarPanel_lambda scroll_bar_Panel = null;
        [SerializeField] private BarPageControl barPage_control = null;

        /// <summary>
        /// Destination for a withdrawn item: Bag sends InventoryType.BAG and anything else sends
        /// GARAGE in ClickDrawerButton, and ClickDstDrawerChangeButton toggles it.
        /// </summary>
        private AvatarWarehouseManager.AvatarListType dstListType;
        /// <summary>
        /// Holds the whole filtered warehouse list for every page, not just the visible page; it is
        /// fetched again after filtering and after each withdrawal.
        /// </summary>
        private InventoryListResponsePacket.Bag[] itemList;
        /// <summary>
        /// Reusable bar objects; CreateBarList replaces this list with the one handed back by
        /// CreateAndSetBar.
        /// </summary>
        private List<ItemBarBase> BarList;
        /// <summary>
        /// Currently highlighted bar; ClickBar returns early when this same bar is clicked again.
        /// </summary>
        private ItemBarBase selectedBar;
        private UIFocusableComponent focusComponent;
        private AvatarWarehouseManager.FilterData filterData;

        /// <summary>
        /// Busy flag shared by bar clicks, button clicks and the back key; while it is true all
        /// input is ignored, so every click handler must clear it.
        /// </summary>
        private bool isTask;
        /// <summary>
        /// True while the preview area is shown instead of the description; it decides whether the
        /// preview object is shown again after the panel is hidden and whether ClickBar restarts
        /// the preview.
        /// </summary>
        private bool isDispPreview;

        [SerializeField]
        private GameObject m_AvatarPreviewObject = null;

        [SerializeField]
        private AvatarPreview m_AvatarPreview = null;

        [SerializeField]
        private Camera m_PrevCamera = null;

        [SerializeField]
        private GameObject previewBack = null;

        private readonly Rect viewPort = new Rect(0.531f, 0.17f, 0.34f, 0.59f);

        public static GameObject Create()
        {
            return CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/AvatarWarehouse/AvatarWarehouseDrawerMenu");
        }
        /// <summary>
        /// InitBarList must run before UpdateBar because UpdateBar indexes BarList, and CalcMaxPage
        /// must run before it so the current page index is bounded; UpdateFunc is set afterwards so
        /// later page changes redraw the bars, and SetFocus runs last because it reads BarList.
        /// </summary>
        private void Start()
        {
            descArea.gameObject.SetActive(true);
            previewArea.gameObject.SetActive(false);

            filterData = new AvatarWarehouseManager.FilterData();
            InitBarList();
            dstListType = AvatarWarehouseManager.AvatarListType.Bag;
            itemList = AvatarWarehouseManager.Instance.GetAvatarList(AvatarWarehouseManager.AvatarListType.AvatarWarehouse, filterData);
            barPage_control.CalcMaxPage(itemList.Length, MAX_BAR);
            UpdateBar();

            dstListType = AvatarWarehouseManager.AvatarListType.Bag;

            warehouseCapacityArea.gameObject.SetActive(false);
            bagCapacityArea.gameObject.SetActive(true);

            SetText();

            barPage_control.UpdateFunc = (int bar) =>
            {
                UpdateBar();
            };

            // Attaches a UiComponentControl pointing at this panel to the destination button;
            // ClickTask handles its click by the name "dstDrawerChangeButton".
            dstDrawerChangeButton.AddComponent<UiComponentControl>().panelControll = this;
            InitPreview();
            SetFocus();
        }

        /// <summary>
        /// Fixed captions come straight from StringTable, while the state-dependent labels go
        /// through helpers that are called again whenever that state changes.
        /// </summary>
        private void SetText()
        {
            leftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.AVATAR_WAREHOUSE_DRAWER_STR_LEFT_TITLE);
            filterTextLabel.text = StringTable.GetStringTable(StringTable.TableData.AVATAR_WAREHOUSE_DRAWER_STR_FILTER);
            detailButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.AVATAR_WAREHOUSE_DRAWER_STR_DETAIL);
            previewButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.AVATAR_WAREHOUSE_DRAWER_STR_PREVIEW);
            dstChangeTextLable.text = StringTable.GetStringTable(StringTable.TableData.AVATAR_WAREHOUSE_DRAWER_STR_FLIP);
            drawerButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.AVATAR_WAREHOUSE_DRAWER_STR_DRAWER);
            closeButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.AVATAR_WAREHOUSE_DRAWER_STR_CLOSE);
            weightTextLable.text = StringTable.GetStringTable(StringTable.TableData.AVATAR_WAREHOUSE_DRAWER_STR_WEIGHT);
            bagFrameTextLabel.text = StringTable.GetStringTable(StringTable.TableData.AVATAR_WAREHOUSE_DRAWER_STR_FRAME);
            warehouseFrameTextLabel.text = StringTable.GetStringTable(StringTable.TableData.AVATAR_WAREHOUSE_DRAWER_STR_FRAME);
            UpdateDstDrawerButtonText();
            UpdateWarehouseCapacityText();
            UpdateBagCapacityText();
            UpdateFilterButton();
        }

        private void UpdateDstDrawerButtonText()
        {
            // Button text follows dstListType; it is set at start and again after each toggle.
            dstChangeButtonLabel.text = dstListType == AvatarWarehouseManager.AvatarListType.Bag ?
                StringTable.GetStringTable(StringTable.TableData.AVATAR_WAREHOUSE_DRAWER_STR_PUTTIN_BAG) :
                StringTable.GetStringTable(StringTable.TableData.AVATAR_WAREHOUSE_DRAWER_STR_PUTIN_WAREHOUSE);
        }

        private void UpdateWarehouseCapacityText()
        {
            // Shown as "used/max", for example "12/50".
            warehouseFrameNum.text = AvatarWarehouseManager.Instance.WarehouseUseFrame + "/" + AvatarWarehouseManager.Instance.WarehouseMaxFrame;
        }
        private void UpdateBagCapacityText()
        {
            // Weight is shown against the player's maxWeight, and frames against the manager's bag
            // maximum.
            weightNumLabel.text = AvatarWarehouseManager.Instance.BagWeight + "/" + PlayerController.inst.playerStatus.maxWeight;
            bagFrameNumLabel.text = AvatarWarehouseManager.Instance.BagUseFrame + "/" + AvatarWarehouseManager.Instance.BagMaxFrame;
        }
        private void UpdateFilterButton()
        {
            // Label reflects IsFiler of the filter data currently applied.
            filterButtonLabel.text = filterData.IsFiler ?
                StringTable.GetStringTable(StringTable.TableData.AVATAR_WAREHOUSE_DRAWER_STR_FILTER_ON) :
                StringTable.GetStringTable(StringTable.TableData.AVATAR_WAREHOUSE_DRAWER_STR_FILTER_OFF);
        }

        private void InitBarList()
        {
            BarList = new List<ItemBarBase>();

            CreateBarList();

            // Bar clicks are ignored while busy, when the clicked object has no ItemBarBase, or
            // when it is a none bar; ClickBar runs synchronously, so isTask is set and cleared
            // around it.
            scroll_bar_Panel.BarClickFunc = (GameObject bar) =>
            {
                if (isTask)
                {
                    return;
                }

                ItemBarBase clickBarBase = bar.GetComponent<ItemBarBase>();
                if (clickBarBase == null || clickBarBase.IsNoneBar)
                {
                    return;
                }
                isTask = true;
                ClickBar(clickBarBase);
                isTask = false;
            };
        }

        private void CreateBarList()
        {
            // Each bar gets a UIDragPanelContents linked to the scroll panel's draggable panel, so
            // dragging on a bar scrolls the list.
            scroll_bar_Panel.CreateAndSetBar((ItemBarBase bar, int idx) =>
            {
                UIDragPanelContents contents = bar.gameObject.AddComponent<UIDragPanelContents>();
                contents.draggablePanel = scroll_bar_Panel.draggablePanel;
            }, (List<ItemBarBase> list) =>
            {
                BarList = list;
            }, MAX_BAR, BarPrefabPath);
        }

        /// <summary>
        /// Refills the visible bars from itemList for the current page, or switches to the empty
        /// state when the list has no items.
        /// </summary>
        private void UpdateBar()
        {
            // 選択しているバーを未選択の状態にしておく
            if (selectedBar != null)
            {
                selectedBar.ChangeNormalColor();
                selectedBar = null;
            }

            // バーに表示するものがない場合
            if (itemList.Length <= 0)
            {
                // Empty list: the first bar stays visible in no-item mode, the rest are hidden,
                // the description is cleared and any preview is ended, which puts the panel back
                // in description view.
                BarList[0].gameObject.SetActive(true);
                BarList[0].NoItemMode();
                for (int barIdx = 1; barIdx < BarList.Count; ++barIdx)
                {
                    BarList[barIdx].gameObject.SetActive(false);
                }
                dispItemBar.ItemNone();
                descPanel.DescText = string.Empty;
                descArea.gameObject.SetActive(true);
                previewArea.gameObject.SetActive(false);
                m_AvatarPreview.PreviewEnd();
                m_AvatarPreview.gameObject.SetActive(false);
                isDispPreview = false;
                return;
            }

            // Example: with NowPageAsIdx 2, idx starts at 20 and the bars take items 20 to 29; if
            // the list has 23 items, bars 3 to 9 are hidden.
            int idx = barPage_control.NowPageAsIdx * MAX_BAR;
            for (int bar = 0; bar < BarList.Count; ++bar, ++idx)
            {
                // まだバーに設定するアイテムがある場合
                if (idx < itemList.Length)
                {
                    BarList[bar].NormalMode();
                    BarList[bar].ChangeNormalColor();
                    BarList[bar].gameObject.SetActive(true);
                    BarList[bar].SetItem(itemList[idx]);
                }
                // アイテムが足りない分のバーは非表示にする
                else
                {
                    BarList[bar].gameObject.SetActive(false);
                }
            }

            // selectedBar was cleared at the top, so this ClickBar call never returns early and
            // always selects the first bar of the page.
            scroll_bar_Panel.ScrollReset();
            ClickBar(BarList[0]);
        }

        /// <summary>
        /// Updates the item display, description and right title for the new bar and moves the
        /// highlight from the old bar to it. In preview mode the old preview is always ended, and a
        /// new one starts only if the item is previewable.
        /// </summary>
        private void ClickBar(ItemBarBase bar)
        {
            if (selectedBar == bar)
            {
                return;
            }

            dispItemBar.SetItemInfo(bar.ItemInfo);
            descPanel.DescText = bar.ItemInfo.itemElement.jpDescription;
            bar.ChangeSelectColor();
            if (selectedBar != null)
            {
                selectedBar.NormalMode();
                selectedBar.ChangeNormalColor();
            }
            if (isDispPreview)
            {
                m_AvatarPreview.PreviewEnd();
                if(bar.ItemInfo.itemElement.isPrev)
                {
                    m_AvatarPreview.PreviewStart(bar.ItemInfo.itemElement);
                }
            }
            selectedBar = bar;
            rightTitleLable.text = selectedBar.ItemInfo.itemElement.jpName;
        }

        /// <summary>
        /// Ignored while busy or while the panel is inactive, which is the case while the filter
        /// menu or a withdrawal is running.
        /// </summary>
        public override void OnChildClick(GameObject component)
        {
            if (isTask || !gameObject.activeSelf)
            {
                return;
            }

            isTask = true;
            StartCoroutine(ClickTask(component));
        }

        private IEnumerator ClickTask(GameObject component)
        {
            // Dispatch is by the clicked GameObject's name and is case-sensitive, so renaming a
            // button object stops its handler from running.
            switch (component.name)
            {
                case "FilterButton":
                    yield return ClickFilterButton();
                    break;
                case "detailButton":
                    ClickDetailButton();
                    break;
                case "previewButton":
                    yield return ClickPreviewButton();
                    break;
                case "dstDrawerChangeButton":
                    ClickDstDrawerChangeButton();
                    break;
                case "CloseButton":
                    ClickCloseButton();
                    break;
                case "OKButton":
                    yield return ClickDrawerButton();
                    break;
            }
        }

        /// <summary>
        /// Hides this panel and the preview, then runs FilterMenuTask on the manager, because
        /// deactivating this GameObject stops coroutines running on it; the callback shows the
        /// panel again and clears isTask.
        /// </summary>
        private IEnumerator ClickFilterButton()
        {
            this.gameObject.SetActive(false);
            m_AvatarPreviewObject.SetActive(false);
            yield return AvatarWarehouseManager.Instance.StartCoroutine(AvatarWarehouseManager.Instance.FilterMenuTask((AvatarWarehouseManager.FilterData filterData, bool res) =>
            {
                this.gameObject.SetActive(true);
                if (isDispPreview)
                {
                    m_AvatarPreviewObject.SetActive(true);
                }
                isTask = false;
                // A false result means the filter menu was left without applying, so the panel is
                // restored but the list and filter are kept.
                if (res == false)
                {
                    return;
                }

                this.filterData = filterData;
                // リストの更新と見せ方の更新
                itemList = null;
                itemList = AvatarWarehouseManager.Instance.GetAvatarList(AvatarWarehouseManager.AvatarListType.AvatarWarehouse, filterData);

                // 選択しているバーがあれば未選択にする
                if (selectedBar != null)
                {
                    selectedBar.ChangeNormalColor();
                    selectedBar = null;
                }

                // ページを1ページ目に戻す
                barPage_control.NowPage = 1;
                // 最大ページを再計算
                barPage_control.CalcMaxPage(itemList.Length, MAX_BAR);

                if (isDispPreview)
                {
                    m_AvatarPreviewObject.SetActive(true);
                }
                UpdateBar();
                UpdateFilterButton();
            }, this.filterData));
        }

        /// <summary>
        /// Switches back to the description view and hides the preview object.
        /// </summary>
        private void ClickDetailButton()
        {
            descArea.gameObject.SetActive(true);
            previewArea.gameObject.SetActive(false);

            m_AvatarPreview.gameObject.SetActive(false);
            isDispPreview = false;
            isTask = false;
        }

        /// <summary>
        /// Does nothing when preview mode is already on or nothing is selected. Any running preview
        /// is ended before a new one starts, and a non-previewable item leaves the preview area
        /// empty.
        /// </summary>
        private IEnumerator ClickPreviewButton()
        {
            if (isDispPreview || selectedBar == null)
            {
                isTask = false;
                yield break;
            }
            descArea.gameObject.SetActive(false);
            previewArea.gameObject.SetActive(true);

            m_AvatarPreview.gameObject.SetActive(true);

            var itemElement = selectedBar.ItemInfo.itemElement;
            if (itemElement != null)
            {
                if (itemElement.isPrev)
                {
                    m_AvatarPreview.PreviewEnd();

                    m_AvatarPreview.PreviewStart(itemElement);
                }
            }

            isDispPreview = true;
            isTask = false;
        }

        /// <summary>
        /// Flips the destination between Bag and Warehouse and shows the capacity area for the new
        /// destination.
        /// </summary>
        private void ClickDstDrawerChangeButton()
        {
            if (dstListType == AvatarWarehouseManager.AvatarListType.Bag)
            {
                dstListType = AvatarWarehouseManager.AvatarListType.Warehouse;
                warehouseCapacityArea.gameObject.SetActive(true);
                bagCapacityArea.gameObject.SetActive(false);
            }
            else
            {
                dstListType = AvatarWarehouseManager.AvatarListType.Bag;
                warehouseCapacityArea.gameObject.SetActive(false);
                bagCapacityArea.gameObject.SetActive(true);
            }
            UpdateDstDrawerButtonText();
            isTask = false;
        }
        /// <summary>
        /// Destroy takes effect at the end of the frame, so the flag reset below still runs;
        /// OnDestroy then ends the preview.
        /// </summary>
        private void ClickCloseButton()
        {
            Destroy(this.gameObject);
            isTask = false;
        }

        /// <summary>
        /// Sends the selected item as a one-element array to DrawerAvatarWarehouse with the
        /// destination inventory type, then rebuilds the list, paging and capacity texts in the
        /// callback.
        /// </summary>
        private IEnumerator ClickDrawerButton()
        {
            if (selectedBar == null)
            {
                isTask = false;
                yield break;
            }

            this.gameObject.SetActive(false);

            if (isDispPreview)
            {
                m_AvatarPreviewObject.SetActive(false);
            }
            InventoryListResponsePacket.Bag[] items = new InventoryListResponsePacket.Bag[] { selectedBar.ItemInfo };
            yield return AvatarWarehouseManager.Instance.StartCoroutine(AvatarWarehouseManager.Instance.DrawerAvatarWarehouse(() =>
            {
                this.gameObject.SetActive(true);

                // リストの更新と見せ方の更新
                itemList = null;
                // The withdrawn item is gone from the warehouse, so the list is fetched again with
                // the same filter.
                itemList = AvatarWarehouseManager.Instance.GetAvatarList(AvatarWarehouseManager.AvatarListType.AvatarWarehouse, filterData);

                // アイテムの移動後なので選択しているアイテムを未選択にする
                selectedBar.ChangeNormalColor();
                selectedBar = null;

                // 最大ページを再計算
                barPage_control.CalcMaxPage(itemList.Length, MAX_BAR);
                // 最終ページにいて次に表示できるアイテムがない場合
                bool isUpdateStartItem = false;
                // If the item count drops so that the current page no longer exists, for example
                // when the only item on the last page was withdrawn, the page is clamped to the
                // new last page.
                if (barPage_control.MaxPage < barPage_control.NowPage)
                {
                    barPage_control.NowPage = barPage_control.MaxPage;
                    isUpdateStartItem = true;
                }
                if (isDispPreview)
                {
                    m_AvatarPreviewObject.SetActive(true);
                }
                UpdateBar();

                UpdateBagCapacityText();
                UpdateWarehouseCapacityText();

                if (isUpdateStartItem)
                {
                    // UpdateBar has already selected the first bar; this moves the selection to
                    // the last bar and scrolls to the bottom so it stays at the end of the list.
                    ClickBar(BarList[BarList.Count - 1]);
                    scroll_bar_Panel.ScrollBar.scrollValue = 1f;
                }

                isTask = false;
            }, items, dstListType == AvatarWarehouseManager.AvatarListType.Bag ? InventoryType.BAG : InventoryType.GARAGE));
        }

        /// <summary>
        /// The back key acts like the close button and is ignored while a task is running.
        /// </summary>
        public override void OnBackKey()
        {
            if (isTask)
            {
                return;
            }
            isTask = true;
            ClickCloseButton();
            isTask = false;
        }

        private void InitPreview()
        {
            // Passes the summed local positions of the panel, preview area and backdrop, plus the
            // backdrop's scale, so the preview camera is set up to match the backdrop.
            CommonUtil.SetPreviewCameraSetting(m_PrevCamera, transform.localPosition + previewArea.transform.localPosition + previewBack.transform.localPosition, previewBack.transform.localScale);
        }

        /// <summary>
        /// Ends any running preview and destroys the preview object together with this panel.
        /// </summary>
        private void OnDestroy()
        {
            // プレビューの終了
            if (m_AvatarPreviewObject != null)
            {
                m_AvatarPreview.PreviewEnd();
                m_AvatarPreview = null;
                Destroy(m_AvatarPreviewObject);
            }
        }

        #region フォーカス関係
        private void SetFocus()
        {
            // Registers the objects from GetFocusObjList as this panel's focus targets.
            focusComponent = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Default, gameObject);
        }

        private List<GameObject> GetFocusObjList()
        {
            // Adds objects in this order: filter, all bars including hidden ones, the page arrows,
            // detail, preview, destination, OK and close.
            List<GameObject> objects = new List<GameObject>();
            objects.Add(filterButton);

            for (int idx = 0; idx < BarList.Count; ++idx)
            {
                objects.Add(BarList[idx].gameObject);
            }
            objects.Add(barPage_control.LeftArrowObject);
            objects.Add(barPage_control.RightArrowObject);

            objects.Add(detailButton);
            objects.Add(previewButton);

            objects.Add(dstDrawerChangeButton);

            objects.Add(okButton);
            objects.Add(closeButton);

            return objects;
        }
        #endregion
    }
}
