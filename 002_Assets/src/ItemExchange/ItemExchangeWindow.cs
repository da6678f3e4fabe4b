/*
 * Runs a two-pane item exchange screen: the category list on the left filters an injected item
 * list source, and the filtered items fill the lineup list on the right. Callers create the window
 * and inject the item list acquisition and exchange manager before calling SetCategories, because
 * that call clicks the first category at once. Choosing a lineup bar hides this window and chains
 * a status preview, a yes/no confirmation, the exchange request and a result dialog. Most child
 * callbacks re-show the window through a captured GameObject that is first checked for
 * destruction. Cursor focus is rebuilt whenever the lineup changes.
 */
namespace ItemExchange
{
    using System.Collections.Generic;
    using UnityEngine;

    public class ItemExchangeWindow : UiPanelControl
    {
        [SerializeField]
        private UILabel m_left_title_label;
        [SerializeField]
        private BarListManager m_category_list;
        [SerializeField]
        private UITextButton m_shop_button;
        [SerializeField]
        private UITextButton m_close_button;
        [SerializeField]
        private GameObject m_helpBookButton;
        [SerializeField]
        private UILabel m_right_title_label;
        [SerializeField]
        private UILabel m_lineup_label;
        [SerializeField]
        private BarListManager m_lineup_list;
        [SerializeField]
        private BarPageControl m_page_control;
        /// <summary>
        /// Cursor focus controller owned by this window; UpdateFocus destroys and replaces it
        /// whenever the set of focusable objects changes.
        /// </summary>
        private UIFocusableComponent m_focus;
        /// <summary>
        /// Provides the filtered lineup items and must be set before SetCategories or any category
        /// click, both of which use it.
        /// </summary>
        private IItemListAcquisition m_item_list_acquisition;
        private IItemExchangeManager m_exchange_manager;
        /// <summary>
        /// Stays null unless SetHelpBookElement finds an enabled invite entry for this window;
        /// while it is null the help button is hidden and does nothing.
        /// </summary>
        private HelpBookElement m_helpBookElement;

        public static ItemExchangeWindow Create()
        {
            // Instantiates the prefab under the UI root and returns its window component.
            return CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/ItemExchange/ItemExchangeWindow").GetComponent<ItemExchangeWindow>();
        }

        protected override void Awake()
        {
            base.Awake();
            this.m_shop_button.gameObject.AddComponent<ActionCommandComponent>().action = ClickShopButton;
            // The close button gets a command with no action here; SetCloseButtonCommand supplies
            // the action later.
            this.m_close_button.gameObject.AddComponent<ActionCommandComponent>();
            this.m_helpBookButton.AddComponent<ActionCommandComponent>().action = ClickHelpBookButton;
            this.m_category_list.SetBarClickAction(this.ClickCategoryBar);
            this.m_lineup_list.SetBarClickAction(this.ClickLineupBar);
            this.m_shop_button.SetPanelControl(this);
            this.m_close_button.SetPanelControl(this);
            this.m_helpBookButton.GetComponent<UITextButton>().SetPanelControl(this);
            this.m_shop_button.label_text = StringTable.GetStringTable(StringTable.TableData.Common_0205);
            this.m_close_button.label_text = StringTable.GetStringTable(StringTable.TableData.Common_0001);
            this.m_lineup_label.text = StringTable.GetStringTable(StringTable.TableData.Common_0206);
            // The shop button is hidden on platforms whose settings set IgnoreACShop.
            this.m_shop_button.gameObject.SetActive(!AvabelSetting.Instance.GetDataOnPlatform().IgnoreACShop);
        }

        public void SetItemListAcquisition(IItemListAcquisition item_list_acquisition)
        {
            this.m_item_list_acquisition = item_list_acquisition;
        }

        public void SetItemExchangeManager(IItemExchangeManager exchange_manager)
        {
            this.m_exchange_manager = exchange_manager;
        }

        public void SetTitleText(string text)
        {
            this.m_left_title_label.text = text;
            this.m_right_title_label.text = text;
        }

        public void SetCategories(CategoryBar.BarMetaData[] categories)
        {
            this.m_category_list.meta_datas = categories;
            // Clicking the first bar loads that category's lineup immediately, which is why the
            // acquisition must already be injected.
            this.m_category_list.FirstBarClick();
        }

        public void SetCloseButtonCommand(System.Action command)
        {
            this.m_close_button.GetComponent<ActionCommandComponent>().action = command;
        }

        public void SetHelpBookElement()
        {
            // A help book is looked up only when invite data has an enabled entry for this window;
            // the field is never cleared, so a later call keeps any element found earlier.
            ContentInviteElement? contentInviteElement = GlobalResources.instance.contentInviteData.Find(UiWindowNameEnum.ItemExchangeWindow);
            if (contentInviteElement.HasValue)
            {
                if (contentInviteElement.Value.isEnable)
                {
                    this.m_helpBookElement = GlobalResources.instance.helpBookData.find(contentInviteElement.Value.help_book_id);
                }
            }

            if (null == m_helpBookElement)
            {
                this.m_helpBookButton.SetActive(false);
            }
        }

        private void Start()
        {
            // Builds the initial focus after Awake has wired the lists and buttons.
            this.UpdateFocus();
        }

        private void UpdateFocus()
        {
            if (this.m_focus != null)
            {
                // Destroys the previous controller so that only one cursor is active over the
                // window.
                Destroy(this.m_focus.gameObject);
            }

            this.m_focus = UIFocusableComponent.CreateAndSetFocus(this.GetFocusObjects(), UIFocusableComponent.OperationMode.Cursor, this.gameObject);
        }

        protected virtual GameObject[] GetFocusObjects()
        {
            // Focus order is category bars, then the shop and close buttons, then lineup bars,
            // then page controls; the help button is not included.
            List<GameObject> objects = new List<GameObject>(this.m_category_list.GetFocusObjects());
            objects.AddRange(new GameObject[] { this.m_shop_button.gameObject, this.m_close_button.gameObject });
            objects.AddRange(this.m_lineup_list.GetFocusObjects());
            objects.AddRange(this.m_page_control.GetFocusObjList().ToArray());
            return objects.ToArray();
        }

        public override void OnChildClick(GameObject component)
        {
            ButtonCommandComponent command = component.GetComponent<ButtonCommandComponent>();
            UIButton ui_button = component.GetComponent<UIButton>();
            // A command runs only when the object has both an enabled UIButton and a command
            // component; anything else is ignored.
            if (null != ui_button && ui_button.isEnabled && command != null)
            {
                command.Execute();
            }
        }

        public override void OnBackKey()
        {
            // The back key acts like the close button, so it is also ignored while that button is
            // disabled.
            this.OnChildClick(this.m_close_button.gameObject);
        }

        public void Delete()
        {
            Destroy(this.gameObject);
        }

        private void ClickShopButton()
        {
            GameObject parent_window = this.gameObject;
            PaidShop.PaidShopCategory category = PaidShop.PaidShopCategory.Pickup;
            // When the shop closes, this window is re-shown only if it still exists, but the scene
            // and main UI flags are set in either case.
            System.Action<GameConstants.WindowResult> action = (result) =>
            {
                if (parent_window)
                {
                    parent_window.SetActive(true);
                }
                SceneManager.invalidGamePlay = true;
                UIManager.MainUIVisible = false;
            };

            PaidShop.PaidShopManager.Create(action, category);
            this.gameObject.SetActive(false);
        }

        private void ClickCategoryBar(BarBase bar)
        {
            // Assumes every category bar carries CategoryBar metadata; the cast throws otherwise.
            CategoryBar.BarMetaData meta_data = (CategoryBar.BarMetaData)bar.MetaData;
            this.m_item_list_acquisition.FilteringCategory(meta_data.category_id);
            this.m_lineup_list.meta_datas = this.m_item_list_acquisition.items;
            // The scroll is reset and the focus rebuilt so the new bars can be navigated; the
            // first bar is selected only if the lineup is not empty.
            this.m_lineup_list.ScrollReset();
            this.UpdateFocus();
            BarBase first_bar = this.m_lineup_list.GetFirstBar();

            if (null != first_bar)
            {
                this.m_focus.SelectObject(first_bar.gameObject, false);
            }
        }

        private void ClickLineupBar(BarBase bar)
        {
            LineupBar.BarMetaData meta_data = (LineupBar.BarMetaData)bar.MetaData;
            GameObject parent_window = this.gameObject;
            // A true result moves on to the confirmation dialog and leaves this window hidden; a
            // false result re-shows it.
            System.Action<bool> action = (result) =>
            {
                if (result)
                {
                    this.ClickStatusPreviewOKButton(meta_data);
                }
                else if (parent_window)
                {
                    parent_window.SetActive(true);
                }
            };
            StatusPreviewWindowDirector detector = new StatusPreviewWindowDirector();
            StatusPreviewWindow window = detector.Create(new StatusPreviewWindowBuilder(action, meta_data.item_no, StringTable.GetStringTable(StringTable.TableData.ITEM_EXCHANGE_STATUS_PREVIEW_BUTTON), StringTable.GetStringTable(StringTable.TableData.Common_0001)));
            this.gameObject.SetActive(false);
            // The preview always opens, but its OK button is enabled only when the item can
            // currently be exchanged.
            window.SetOKButtonEnabled(meta_data.Exchangeable());
        }

        private void ClickStatusPreviewOKButton(LineupBar.BarMetaData meta_data)
        {
            GameObject parent_window = this.gameObject;
            // Both names default to empty when an item number is not found, so the dialog text can
            // still be formatted.
            string give_item_name = string.Empty;
            string base_item_name = string.Empty;
            ItemElement item_element = GlobalResources.instance.itemData.find(meta_data.item_no);
            if (null != item_element)
            {
                give_item_name = item_element.jpName;
            }

            item_element = GlobalResources.instance.itemData.find(meta_data.cost_item_no);
            if (null != item_element)
            {
                base_item_name = item_element.jpName;
            }

            // The dialog format receives the cost item name, the needed count and the given item
            // name, in that order; Yes starts the exchange and No re-shows the window.
            YesNoWindowWithMultiMessage.Create((result) =>
            {
                if (result)
                {
                    this.ClickExchangeDialogYesButton(meta_data);
                }
                else if (parent_window)
                {
                    parent_window.SetActive(true);
                }
            }, StringTable.GetStringTable(StringTable.TableData.ITEM_EXCHANGE_STATUS_PREVIEW_CAUTION), string.Format(StringTable.GetStringTable(StringTable.TableData.ITEM_EXCHANGE_STATUS_PREVIEW_DIALOG), base_item_name, meta_data.cost_item_need_count, give_item_name), StringTable.GetStringTable(StringTable.TableData.Common_0012), StringTable.GetStringTable(StringTable.TableData.Common_0013));
        }

        private void ClickExchangeDialogYesButton(LineupBar.BarMetaData meta_data)
        {
            GameObject parent_window = this.gameObject;
            // ExchangeItemStart takes no id, so the chosen exchange is passed through this
            // property before the call.
            this.m_exchange_manager.item_exchange_id = meta_data.item_exchange_id;
            this.m_exchange_manager.ExchangeItemStart((result, message) =>
            {
                // Any result other than OK shows the unknown-error title, and the message from the
                // callback is shown in both cases.
                string title_message = StringTable.GetStringTable(StringTable.TableData.ITEM_EXCHANGE_AFTER_SHOW_MESSAGE_UNKNOWN_ERROR);
                switch (result)
                {
                    case ServerApiResult.GAMEAPIRESULT_OK:
                        title_message = StringTable.GetStringTable(StringTable.TableData.ITEM_EXCHANGE_AFTER_SHOW_EXECUTE);
                        break;
                }

                OKWindowWithMultiMessage.Create(() =>
                {
                    // If the window has been destroyed, the list is not refreshed and nothing is
                    // re-shown.
                    if (parent_window)
                    {
                        // The window reappears only after the item list has finished refreshing;
                        // the existing lineup bars are then redrawn rather than reassigned.
                        this.m_item_list_acquisition.UpdateStart(() =>
                        {
                            parent_window.SetActive(true);
                            this.m_lineup_list.UpdateBar();
                        });
                    }
                }, title_message, message);
            });
        }

        private void ClickHelpBookButton()
        {
            // Guards against clicks when no help book was resolved.
            if (null == m_helpBookElement)
            {
                return;
            }

            gameObject.SetActive(false);

            // The returned command is not used; closing the help content re-shows this window
            // without checking whether it still exists.
            var command = HelpContentExec.Create(res =>
            {
                gameObject.SetActive(true);
            },
            m_helpBookElement);
        }
    }
}
