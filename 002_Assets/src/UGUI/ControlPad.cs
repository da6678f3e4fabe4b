/*
 * Wires gamepad and keyboard input into one pad's on-screen controls: the touch stick, touch
 * screen, page-change button and skill buttons. Awake creates the touch screen and blanks each
 * skill button. Start then subscribes delegates that read the pad and, as fallback or alongside,
 * the keyboard. inputEnable switches these controls together and resets touch state when turning
 * them off.
 */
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

        /// <summary>
        /// Reads true as soon as the pad itself, the touch screen, the stick or the page button is
        /// enabled, or when every skill button is enabled; for an empty skillButtons array
        /// TrueForAll returns true.
        /// </summary>
        public bool inputEnable {
            get {
                return enabled ||
                touchScreen.enabled ||
                touchStick.enabled ||
                pageChangeButton.enabled ||
                Array.TrueForAll(skillButtons, button => button.enabled);
            }
            set {
                // Only when disabling are shared touch-button state and the stick position reset,
                // and this happens before any component is switched off.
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

        /// <summary>
        /// touchScreen must exist before Start subscribes to its events and before inputEnable
        /// reads it; SetNone gives each skill button its empty look.
        /// </summary>
        private void Awake() {
            touchScreen = TouchScreen.Create();
            Array.ForEach(skillButtons, button => button.SetNone());
        }

        private void Start() {
            touchStick.stickInputEvent += () => {
                float xPush = PadInput.GetAxis(PadInput.Axes.Horizontal);
                float yPush = -PadInput.GetAxis(PadInput.Axes.Vertical);
                // Each pad axis falls back to the keyboard axis only when it reads exactly 0, and
                // pad vertical is negated; e.g. pad (0.5, 0) gives x 0.5 and y from
                // Input.GetAxis("Vertical").
                Vector2 pos = new Vector2(xPush != 0 ? xPush : Input.GetAxis("Horizontal"),
                                          yPush != 0 ? yPush : Input.GetAxis("Vertical"));
                return pos;
            };
            touchScreen.stickInputEvent += () => {
                float xValue = PadInput.GetAxis(PadInput.Axes.CameraX);
                float yValue = PadInput.GetAxis(PadInput.Axes.CameraY);
                return new Vector2(xValue, yValue);
            };
            touchScreen.zoomInputEvent += () => {
                // ZoomOut takes priority over ZoomIn, each giving ±10 per second of frame time (10
                // × 0.02 s = 0.2); only with neither held is the scroll wheel read, scaled by 5.
                float zoomVal = PadInput.GetButton(PadInput.Axes.ZoomOut) ? 10 * Time.deltaTime : 0;
                if (zoomVal == 0) {
                    zoomVal = PadInput.GetButton(PadInput.Axes.ZoomIn) ? -10 * Time.deltaTime : 0;
                }
                if (zoomVal == 0) {
                    zoomVal = Input.GetAxis("Mouse ScrollWheel") * 5f;
                }
                return zoomVal;
            };
            touchScreen.resetInputEvent += () => {
                return PadInput.GetButtonDown(PadInput.Axes.CameraMoveForward);
            };

            // Skill button i takes the pad button and key at index i of these arrays, so
            // skillButtons may hold at most six entries or the lookups throw.
            PadInput.Axes[] padAssigns = new PadInput.Axes[]{
                PadInput.Axes.Fire1 ,
                PadInput.Axes.Fire2 ,
                PadInput.Axes.Fire3 ,
                PadInput.Axes.Fire4 ,
                PadInput.Axes.Jump ,
                PadInput.Axes.Step ,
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
                // Copying into locals declared inside the loop body gives each lambda its own pad
                // and key, whereas capturing i would leave every lambda reading the loop's final
                // value.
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
                result |= PadInput.GetButtonDown(PadInput.Axes.ShortCutChange);
                result |= Input.GetKeyDown(KeyCode.E);
                return result;
            };
            pageChangeButton.ButtonUpEvent += () => {
                bool result = false;
                result |= PadInput.GetButtonUp(PadInput.Axes.ShortCutChange);
                result |= Input.GetKeyUp(KeyCode.E);
                return result;
            };
        }
    }
}
