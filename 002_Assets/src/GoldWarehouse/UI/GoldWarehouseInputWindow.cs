/*
 * Provides the amount-entry dialog of the gold warehouse: an NGUI panel loaded from a prefab. Its
 * text is filled through write-only properties, and its enter, cancel and back-key input are
 * turned into events. The owning flow sets the labels, listens to OnInput for the typed string and
 * the input field, and can grey out and block the enter button through EnterButtonEnabled.
 * Cursor-style focus across focusObjects is set up once in Start.
 */
using UnityEngine;

namespace GoldWarehouse
{
    namespace UI
    {
        public class GoldWarehouseInputWindow : UiPanelControl
        {
            [SerializeField]
            private UILabel titleLabel;

            [SerializeField]
            private UILabel messageLabel;

            [SerializeField]
            private UILabel enterButtonLabel;

            [SerializeField]
            private UIButton enterButton;

            [SerializeField]
            private BoxCollider enterButtonCollider;

            [SerializeField]
            private UILabel cancelButtonLabel;

            [SerializeField]
            private UIInput inputMoney;

            [SerializeField]
            private UILabel titleInputMoneyLabel;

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
            /// All three events start with empty delegates, so the window can raise them with no
            /// subscriber attached.
            /// </summary>
            public event System.Action OnEnterButtonClick = delegate () { };
            public event System.Action OnCancelButtonClick = delegate () { };
            public event System.Action<UIInput, string> OnInput = delegate (UIInput input, string inputString) { };

            #region Public Properties
            public string TitleLabel
            {
                set
                {
                    titleLabel.text = value;
                }
            }

            public string MessageLabel
            {
                set
                {
                    messageLabel.text = value;
                }
            }

            public string EnterButtonLabel
            {
                set
                {
                    enterButtonLabel.text = value;
                }
            }

            /// <summary>
            /// Write-only; ChangeEnterButtonEnable does the work, covering both click blocking and
            /// the visual state.
            /// </summary>
            public bool EnterButtonEnabled
            {
                set
                {
                    ChangeEnterButtonEnable(value);
                }
            }

            public string CancelButtonLabel
            {
                set
                {
                    cancelButtonLabel.text = value;
                }
            }

            /// <summary>
            /// Sets the placeholder text UIInput shows while the field is empty, not the typed
            /// value.
            /// </summary>
            public string InputDefaultLabel
            {
                set
                {
                    inputMoney.defaultText = value;
                }
            }

            public string TitleInputMoneyLabel
            {
                set
                {
                    titleInputMoneyLabel.text = value;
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
            /// Loads the prefab at the given resource path under the UI root and returns its
            /// GoldWarehouseInputWindow component, which is null if the prefab lacks one.
            /// </summary>
            public static GoldWarehouseInputWindow Create()
            {
                // Creates the UI.
                var ui = CommonApiBase.CreateUi(
                    GameConstants.UI_ROOT_PATH,
                    "ui/GoldWarehouse/GoldWarehouseInputWindow",
                    true);

                // Gets the object.
                var gwinputWindow= ui.GetComponent<GoldWarehouseInputWindow>();

                // Returns the object.
                return gwinputWindow;
            }
            
            protected override void Awake()
            {
                base.Awake();
            }

            private void Start()
            {
                // Builds focus over the serialized focusObjects in cursor mode, owned by this
                // panel.
                focusComponent = UIFocusableComponent.CreateAndSetFocus(this.focusObjects, UIFocusableComponent.OperationMode.Cursor, this.gameObject);
            }

            /// <summary>
            /// Occurs when the UI element is clicked.
            /// </summary>
            public override void OnChildClick(GameObject component)
            {
                // Dispatch is by GameObject name, so the prefab's buttons must be named exactly
                // EnterButton and CancelButton; clicks on any other child are ignored.
                switch (component.name)
                {
                    case "EnterButton":
                        OnEnterButtonClick();
                        break;
                    case "CancelButton":
                        OnCancelButtonClick();
                        break;
                }
            }

            /// <summary>
            /// Android back event.
            /// </summary>
            public override void OnBackKey()
            {
                // The back key behaves exactly like the cancel button, raising the same event.
                OnCancelButtonClick();
            }

            private void OnSubmit(string inputString)
            {
                // Passes the field itself along with the text, so handlers can read or reset the
                // input as well as inspect the string.
                OnInput(inputMoney, inputString);
            }

            private void ChangeEnterButtonEnable(bool _enabled)
            {
                // Turning off the collider is what actually blocks clicks, since NGUI finds
                // buttons through their colliders; the colour changes below are only visual.
                enterButtonCollider.enabled = _enabled;
                if (_enabled)
                {
                    enterButtonLabel.color = Color.white;
                }
                else
                {
                    enterButtonLabel.color = Color.gray;
                }
                // Lets the button refresh its own colour for the new enabled state as well.
                enterButton.UpdateColor(_enabled, true);
            }
        }
    }

}
