using System;
using UnityEngine;

namespace UGUI {
    /// <summary>
    /// コントロールパッドクラス
    /// </summary>
    public class ControlPad : MonoBehaviour {
        [SerializeField]
        private TouchStick _touchStick;

        public TouchScreen touchScreen { get; private set; }

        public TouchStick touchStick {
            get { return _touchStick; }
        }

        [SerializeField]
        private ChangeTouchButton _pageChangeButton;
        public ChangeTouchButton pageChangeButton {
            get { return _pageChangeButton; }
        }

        [SerializeField]
        private SkillTouchButton[] _skillButtons;

        public SkillTouchButton[] skillButtons {
            get { return _skillButtons; }
        }

        [SerializeField]
        private EmoChangeButton _emoChangeButton;
        public EmoChangeButton emoChangeButton { get { return _emoChangeButton; } }

        [SerializeField]
        private GameObject _skillRoot;
        public GameObject skillRoot {
            get {
                return _skillRoot;
            }
        }

        public bool inputEnable {
            get {
                return enabled ||
                touchScreen.enabled ||
                touchStick.enabled ||
                pageChangeButton.enabled ||
                Array.TrueForAll(skillButtons, button => button.enabled);
            }
            set {
                if (value == false) {
                    TouchButtonManager.Reset();
                    touchStick.ResetStick();
                }
                enabled = value;
                touchScreen.enabled = value;
                touchStick.enabled = value;
                pageChangeButton.enabled = value;
                Array.ForEach(skillButtons, button => button.enabled = value);
            }
        }

        private void Awake() {
            touchScreen = TouchScreen.Create();
            Array.ForEach(skillButtons, button => button.SetNone());
        }

        private void Start() {
            touchStick.stickInputEvent += () => {
                float xPush = PadInput.GetAxis(PadInput.Axes.LEFT_STICK_HORIZONTAL_RAW);
                float yPush = -PadInput.GetAxis(PadInput.Axes.LEFT_STICK_VERTICAL_RAW);
                Vector2 pos = new Vector2(xPush != 0 ? xPush : Input.GetAxis("Horizontal"),
                                          yPush != 0 ? yPush : Input.GetAxis("Vertical"));
                return pos;
            };
            touchScreen.stickInputEvent += () => {
                float xValue = PadInput.GetAxis(PadInput.Axes.RIGHT_STICK_HORIZONTAL_RAW);
                float yValue = PadInput.GetAxis(PadInput.Axes.RIGHT_STICK_VERTICAL_RAW);
                Vector2 pos = new Vector2(xValue, yValue);
                return pos;
            };
            touchScreen.zoomInputEvent += () => {
                float zoomVal = PadInput.GetButton(PadInput.Axes.CAMERA_ZOOM_OUT) ? 10 * Time.deltaTime : 0;
                if (zoomVal == 0) {
                    zoomVal = PadInput.GetButton(PadInput.Axes.CAMERA_ZOOM_IN) ? -10 * Time.deltaTime : 0;
                }
                if (zoomVal == 0) {
                    zoomVal = Input.GetAxis("Mouse ScrollWheel") * 5f;
                }
                return zoomVal;
            };
            touchScreen.resetInputEvent += () => {
                return PadInput.GetButtonDown(PadInput.Axes.CAMERA_RESET);
            };

            PadInput.Axes[] padAssigns = new PadInput.Axes[]{
                PadInput.Axes.BUTTON_RB ,
                PadInput.Axes.BUTTON_LB ,
                PadInput.Axes.BUTTON_B ,
                PadInput.Axes.BUTTON_Y ,
                PadInput.Axes.BUTTON_X ,
                PadInput.Axes.BUTTON_A ,
            };
            KeyCode[] keyboardAssigns = new KeyCode[] {
                KeyCode.V,
                KeyCode.C,
                KeyCode.X,
                KeyCode.Z,
                KeyCode.Space,
                KeyCode.Q,
            };
            for (int i = 0; i < skillButtons.Length; i++) {
                PadInput.Axes pad = padAssigns[i];
                KeyCode key = keyboardAssigns[i];
                skillButtons[i].ButtonDownEvent += () => {
                    bool result = false;
                    result |= PadInput.GetButtonDown(pad);
                    result |= Input.GetKeyDown(key);
                    return result;
                };
                skillButtons[i].ButtonUpEvent += () => {
                    bool result = false;
                    result |= PadInput.GetButtonUp(pad);
                    result |= Input.GetKeyUp(key);
                    return result;
                };
            }
            pageChangeButton.ButtonDownEvent += () => {
                bool result = false;
                result |= PadInput.GetButtonDown(PadInput.Axes.BUTTON_RS);
                result |= Input.GetKeyDown(KeyCode.E);
                return result;
            };
            pageChangeButton.ButtonUpEvent += () => {
                bool result = false;
                result |= PadInput.GetButtonUp(PadInput.Axes.BUTTON_RS);
                result |= Input.GetKeyUp(KeyCode.E);
                return result;
            };
        }
    }
}
