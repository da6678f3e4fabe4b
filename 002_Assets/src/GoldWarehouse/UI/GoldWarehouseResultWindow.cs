/*
 * Shows the outcome screen of a gold warehouse operation: a panel loaded from a prefab with a
 * title, a message, deposit and held-money labels and a single OK button. Text is pushed in
 * through write-only properties. Both the OK button and the back key raise OnOkButtonClick, so the
 * owner has one event to handle for dismissal. Cursor focus across focusObjects is created in
 * Start.
 */
using UnityEngine;

namespace GoldWarehouse
{
    namespace UI
    {
        public class GoldWarehouseResultWindow : UiPanelControl
        {
            [SerializeField]
            private UILabel titleLabel;

            [SerializeField]
            private UILabel messageLabel;

            [SerializeField]
            private UILabel okButtonLabel;

            [SerializeField]
            private UILabel titleDepostLabel;

            [SerializeField]
            private UILabel depositLabel;

            [SerializeField]
            private UILabel titleHaveMoneyLabel;

            [SerializeField]
            private UILabel haveMoneyLabel;
            
            [SerializeField]
            private GameObject[] focusObjects;
            /// <summary>
            /// Assigned in Start. It drives cursor-mode focus over focusObjects with this panel as
            /// owner.
            /// </summary>
            private UIFocusableComponent focusComponent;

            /// <summary>
            /// The empty default delegate lets OnChildClick and OnBackKey raise it with no
            /// subscriber.
            /// </summary>
            public event System.Action OnOkButtonClick = delegate () { };

            #region Public Properties
            public string TitleLabel
            {
                set
                {
                    titleLabel.text = value;
                }
            }

            public string OkButtonLabel
            {
                set
                {
                    okButtonLabel.text = value;
                }
            }

            public string MessageLabel
            {
                set
                {
                    messageLabel.text = value;
                }
            }

            public string TitleDepositLabel
            {
                set
                {
                    titleDepostLabel.text = value;
                }
            }

            public string DepositLabel
            {
                set
                {
                    depositLabel.text = value;
                }
            }

            public string TitleHaveMoney
            {
                set
                {
                    titleHaveMoneyLabel.text = value;
                }
            }

            public string HaveMoneyLabel
            {
                set
                {
                    haveMoneyLabel.text = value;
                }
            }
            #endregion

            /// <summary>
            /// Unlike the input window, this uses the CreateUi overload that takes the UI root's
            /// GameObject directly. It returns null if the loaded prefab has no
            /// GoldWarehouseResultWindow component.
            /// </summary>
            public static GoldWarehouseResultWindow Create()
            {
                // Creates the UI.
                var ui = CommonApiBase.CreateUi(
                    GameSystemBase.UIRoot.gameObject,
                    string.Empty,
                    "ui/GoldWarehouse/GoldWarehouseResultWindow",
                    true);

                // Gets the object.
                var gwresultWindow = ui.GetComponent<GoldWarehouseResultWindow>();

                // Returns the object.
                return gwresultWindow;
            }

            protected override void Awake()
            {
                base.Awake();
            }

            private void Start()
            {
                focusComponent = UIFocusableComponent.CreateAndSetFocus(this.focusObjects, UIFocusableComponent.OperationMode.Cursor, this.gameObject);
			}

            /// <summary>
            /// Occurs when the UI element is clicked.
            /// </summary>
            public override void OnChildClick(GameObject component)
            {
                // Only a child named exactly OkButton reacts; any other click is ignored.
                switch (component.name)
                {
                    case "OkButton":
                        OnOkButtonClick();
                        break;
                }
            }

            /// <summary>
            /// Android back event.
            /// </summary>
            public override void OnBackKey()
            {
                // The back key dismisses the same way OK does, so there is no separate cancel
                // path.
                OnOkButtonClick();
            }
        }
    }

}
