/*
 * Runs the gold warehouse task menu. Create spawns a bare GameObject holding this controller, and
 * Start builds a two-choice select window: the first button opens the deposit flow and the second
 * opens the drawer flow. While a flow or the help book is open, the select window is hidden rather
 * than destroyed, and a cancelled flow brings it back. Finishing a flow or pressing close ends the
 * whole task through CloseTask, which raises OnClose and then destroys the window and this
 * controller.
 */
using UnityEngine;

namespace GoldWarehouse
{
    namespace Control
    {
        public class GoldWarehouseTaskSelectController : MonoBehaviour
        {
            /// <summary>
            /// Starts with an empty delegate so CloseTask can raise it even when nobody has
            /// subscribed.
            /// </summary>
            public event System.Action OnClose = delegate () { };

            private Warehouse.UI.WarehouseSelectWindow selectWindow;
            /// <summary>
            /// Stays null unless an enabled content invite entry for this window points at a help
            /// book that is found; null leaves the help button hidden and makes OnClickHelpBook
            /// return at once.
            /// </summary>
            private HelpBookElement helpBookElement;

            #region Public Functions

            /// <summary>
            /// Only creates the object; the window itself is built later in Start, so callers can
            /// subscribe to OnClose before anything is shown.
            /// </summary>
            public static GoldWarehouseTaskSelectController Create()
            {
                var obj = new GameObject("GoldWarehouseTaskSelectController");
                var ctrl = obj.AddComponent<GoldWarehouseTaskSelectController>();

                return ctrl;
            }

            #endregion

            #region Life Cycle Functions

            private void Start()
			{
                SetupGoldWarehouseProcessSelectWindow();
            }

            #endregion

            #region Private Functions

            private void SetupGoldWarehouseProcessSelectWindow()
            {
                selectWindow = Warehouse.UI.WarehouseSelectWindow.Create();
                selectWindow.TitleLabel = StringTable.GetStringTable(
                    StringTable.TableData.GOLD_WAREHOUSE_10);
                selectWindow.CloseButtonLabel = StringTable.GetStringTable(
                    StringTable.TableData.IN_GAME_0);
                selectWindow.OneButtonLabel = StringTable.GetStringTable(
                    StringTable.TableData.GOLD_WAREHOUSE_11);
                selectWindow.TwoButtonLabel = StringTable.GetStringTable(
                    StringTable.TableData.GOLD_WAREHOUSE_12);

                // Must run before the check below, since this call is what fills helpBookElement.
                SetHelpBookElement();
                
                selectWindow.OnCloseButtonClick += CloseTask;
                selectWindow.OnOneButtonClick += StartDepositProcess;
                selectWindow.OnTwoButtonClick += StartDrawerProcess;

                // The help click handler is attached only when a help book was found, matching the
                // button visibility set in SetHelpBookElement.
                if (this.helpBookElement != null)
                {
                    this.selectWindow.OnHelpBookButtonClick += OnClickHelpBook;
                }

            }

            private void SetHelpBookElement()
            {
                // Find yields a nullable struct, so a missing entry comes back as null and the
                // enabled flag has to be read through Value.
                ContentInviteElement? elm = GlobalResources.instance.contentInviteData.Find(
                    UiWindowNameEnum.GoldWarehouseTaskSelectController);

                if (elm != null)
                {
                    if (elm.Value.isEnable)
                    {
                        this.helpBookElement = GlobalResources.instance.helpBookData.find(
                            elm.Value.help_book_id);
                    }
                }

                if (this.helpBookElement != null)
                {
                    this.selectWindow.HelpBookButton_Active = true;
                }
            }

            /// <summary>
            /// Hides rather than destroys the select window, so a cancelled deposit can reopen it
            /// with its labels and handlers intact.
            /// </summary>
            private void StartDepositProcess()
            {
                var ctrl = GoldWarehouseDepositController.Create();
                // isCancel true returns to the menu; false means the flow finished, so the whole
                // task closes. The flow's own GameObject is destroyed in both cases.
                ctrl.OnClose += (bool isCancel) =>
                {
                    if (isCancel)
                    {
                        this.selectWindow.gameObject.SetActive(true);
                    }
                    else
                    {
                        CloseTask();
                    }
                    Destroy(ctrl.gameObject);
                };
                this.selectWindow.gameObject.SetActive(false);
            }

            /// <summary>
            /// Same pattern as StartDepositProcess, but for the drawer flow.
            /// </summary>
            private void StartDrawerProcess()
            {
                var ctrl = GoldWarehouseDrawerController.Create();
                ctrl.OnClose += (bool isCancel) =>
                {
                    if (isCancel)
                    {
                        this.selectWindow.gameObject.SetActive(true);
                    }
                    else
                    {
                        CloseTask();
                    }
                    Destroy(ctrl.gameObject);
                };
                this.selectWindow.gameObject.SetActive(false);
            }

            private void CloseTask()
            {
                // Raised before any destruction, so subscribers run while the window and this
                // controller still exist.
                OnClose();
                // Unity's overloaded bool check skips a window that was already destroyed or never
                // created.
                if (selectWindow)
                {
                    Destroy(selectWindow.gameObject);
                    selectWindow = null;
                }
                Destroy(this.gameObject);
            }

            private void OnClickHelpBook()
            {
                if (this.helpBookElement == null)
                {
                    return;
                }

                this.selectWindow.gameObject.SetActive(false);

                // The callback ignores its result and simply shows the select window again when
                // the help content ends.
                HelpContentExec p = HelpContentExec.Create((bool res)=> 
                {
                    this.selectWindow.gameObject.SetActive(true);
                }, this.helpBookElement);
            }

            #endregion
        }
    }

}
