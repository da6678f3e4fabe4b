/*
 * Runs a main-menu shortcut panel. It hooks each button in the serialized page so that clicks are
 * passed on as a menu-kind event, and it resizes the drawer tweens to the icon grid's width
 * whenever the drawer starts to open or close. It also passes enable checks, visibility masks and
 * active states down to the buttons. For tutorials it shows a pointing finger: on the drawer while
 * it is closed and on the chosen button while it is open. The finger is rebuilt as the drawer
 * moves, and a callback runs when that button is clicked. DestroyTutorialGuideFocus removes the
 * finger and its drawer listeners.
 */
using Avabel.AutoGuide;
using System;
using uTools;
using UnityEngine;
using UnityEngine.Events;

namespace UGUI
{
    public class MainMenuShortcutPanel : MonoBehaviour, IAutoGuideFocusable
    {
        public class MenuSelectEvent : UnityEvent<MainMenuExec.UIManagerKind> { }
        [SerializeField]
        private IconDrawerControl iconDrawerControl = default;
        [SerializeField]
        private RectTransform iconGridTrans = default;
        [SerializeField]
        private TweenLayoutElement tweenLayout = default;
        [SerializeField]
        private uTools.TweenPosition tweenPos = default;

        [SerializeField]
        private Page _page = default;
        public Page page => _page;

        [SerializeField]
        private GameObject _ignorePvPRoot = default;
        public GameObject ignorePvPRoot => _ignorePvPRoot;

        [SerializeField]
        private GameObject _eventIconRoot = default;
        public GameObject eventIconRoot => _eventIconRoot;

        private MenuSelectEvent _onMenuSelect = new MenuSelectEvent();
        public virtual MenuSelectEvent onMenuSelect => _onMenuSelect;

        private Func<MainMenuExec.UIManagerKind, bool> _menuEnableCheckFunc = null;
        /// <summary>
        /// Setting the function also assigns it to each button currently in the page, so all of
        /// them run the same check.
        /// </summary>
        public Func<MainMenuExec.UIManagerKind, bool> menuEnableCheckFunc
        {
            get { return _menuEnableCheckFunc; }
            set
            {
                _menuEnableCheckFunc = value;
                {
                    MainMenuButton[] menuButtons = page.menuButtons;
                    for (var i = 0; i < menuButtons.Length; i++)
                        menuButtons[i].menuEnableCheckFunc = value;
                }
            }
        }

        private void Awake()
        {
            {
                MainMenuButton[] menuButtons = page.menuButtons;
                for (var i = 0; i < menuButtons.Length; i++)
                    menuButtons[i].onClick.AddListener(OnClickMenuButton);
            }
            // One listener serves both open and close starts. It reads the grid's current width,
            // so a 300-wide grid gives a layout target of 300 and a position start of (-300, 0).
            var listener = new UnityAction(() =>
            {
                Vector2 size = iconGridTrans.sizeDelta;
                tweenLayout.to = size.x;
                tweenPos.from = new Vector2(-size.x, 0);
            });
            iconDrawerControl.onOpenStarted.AddListener(listener);
            iconDrawerControl.onCloseStarted.AddListener(listener);
        }

        private void OnClickMenuButton(MainMenuButton icon)
        {
            // Clicks on disabled buttons are dropped and raise no event.
            if (!icon.buttonEnable) return;
            onMenuSelect.Invoke(icon.menuType);
        }

        public void CheckMenuButtonEnable()
        {
            MainMenuButton[] menuButtons = page.menuButtons;
            for (var i = 0; i < menuButtons.Length; i++)
                menuButtons[i].CheckEnable();
        }

        public void SetMenuVisible(int mask)
        {
            MainMenuButton[] menuButtons = page.menuButtons;
            // Button i reads bit 7 - i, so button 0 maps to the highest bit of a byte. For
            // example, mask 160 (binary 10100000) enables buttons 0 and 2 only.
            for (var i = 0; i < menuButtons.Length; i++)
                menuButtons[i].tutorialMenuEnable = ((mask & (1 << (7 - i))) != 0);
        }

        #region UIAutoGuide
        /// <summary>
        /// The finger currently shown, or null when none exists.
        /// </summary>
        private UIAutoGuideFocus_UGUI savedFocusObject;

        // 指さしの対象（メニューボタンのインデックス）
        // 未設定の間は null
        private int? tutorialTargetMenuButtonIndex;

        // 指さし対象のボタンがタップされたときに呼び出される
        private Action callBack;

        /// <summary>
        /// AutoGuideFocusable
        /// </summary>
        public void SetAutoGuideFocus(object parameter)
        {
            SetAutoGuideFocus(parameter, null);
        }

        public void SetAutoGuideFocus(object parameter, Action callBack)
        {
            //既に指さしが設定されていた場合、解除する
            DestroyTutorialGuideFocus();

            //originalは「0」だが、ボタンのIndexは「1」から始まっている
            int fingerType = (int)parameter;

            //コールバック関数設定
            this.callBack = callBack ?? (() => { });

            //指さし対象のボタンのインデックス
            if (fingerType >= 0)
            {
                // The parameter must be a boxed int. A value of 3 targets button index 2. A
                // negative value leaves the index null, because the earlier reset cleared it, so
                // only the closed-drawer finger can appear.
                tutorialTargetMenuButtonIndex = fingerType - 1;
            }

            // Resetting first removes any earlier drawer listeners, so repeated calls do not stack
            // them.
            savedFocusObject = CreateFinger(tutorialTargetMenuButtonIndex);

            //メインメニュー起動中に、メインメニューがタップされた場合も指さしの移動に対応する
            if (savedFocusObject)
            {
                // Listeners are added only if a finger exists. With the drawer open and an invalid
                // index, nothing is shown and nothing is registered.
                iconDrawerControl.onOpenFinished.AddListener(UpdateFinger);
                iconDrawerControl.onCloseStarted.AddListener(UpdateFinger);
            }
        }

        /// <summary>
        /// 指さし表示更新
        /// </summary>
        private void UpdateFinger()
        {
            // With no target index the finger is not refreshed when the drawer moves.
            if (!tutorialTargetMenuButtonIndex.HasValue)
            {
                return;
            }

            if (savedFocusObject)
            {
                Destroy(savedFocusObject.gameObject);
            }

            savedFocusObject = CreateFinger(tutorialTargetMenuButtonIndex);
        }

        public void DestroyTutorialGuideFocus()
        {
            if (savedFocusObject)
            {
                Destroy(savedFocusObject.gameObject);
            }

            tutorialTargetMenuButtonIndex = null;
            callBack = null;
            iconDrawerControl.onOpenFinished.RemoveListener(UpdateFinger);
            iconDrawerControl.onCloseStarted.RemoveListener(UpdateFinger);
        }

        /// <summary>
        /// メニューが開いているときは指定インデックスのボタンに指さしを表示する
        /// 閉じているときはメインメニューのボタンの中心に表示する
        /// </summary>
        private UIAutoGuideFocus_UGUI CreateFinger(int? buttonIndex)
        {
            // Returns null when the drawer is open and the index is missing or outside the button
            // array. An index of -1, from parameter 0, ends up here.
            if (iconDrawerControl.isOpen)
            {
                if (buttonIndex.HasValue)
                {
                    var buttons = page.menuButtons;
                    if (buttonIndex.Value >= 0 && buttonIndex.Value < buttons.Length)
                    {
                        MainMenuButton button = buttons[buttonIndex.Value];

                        //リスナー追加は重複しても問題ないがコールバックされるまで追加・削除を繰り返す
                        button.onClick.RemoveListener(FingerArrivalTargetCallBack);
                        button.onClick.AddListener(FingerArrivalTargetCallBack);

                        // DestroyWhenHidden is false because this panel destroys the finger itself
                        // in UpdateFinger and DestroyTutorialGuideFocus.
                        var focusObject = UIAutoGuideFocus_UGUI.Create(button.RectTransform(), UIAutoGuideFocus_UGUI.DockType.Center);
                        focusObject.DestroyWhenHidden = false;
                        return focusObject;
                    }
                }
            }
            else
            {
                var focusObject = UIAutoGuideFocus_UGUI.Create(iconDrawerControl.RectTransform(), UIAutoGuideFocus_UGUI.DockType.Center);
                focusObject.DestroyWhenHidden = false;
                return focusObject;
            }
            return null;
        }

        /// <summary>
        /// 指定インデックスのアイコンをタップした時に呼ばれる
        /// </summary>
        private void FingerArrivalTargetCallBack(MainMenuButton button)
        {
            // The listener removes itself after the first click, so the callback runs once per
            // registration. A later UpdateFinger with the drawer open registers it again.
            callBack?.Invoke();
            button.onClick.RemoveListener(FingerArrivalTargetCallBack);
        }
        #endregion

        /// <summary>
        /// Every button whose kind matches is toggled, not just the first.
        /// </summary>
        public void SetButtonActive(MainMenuExec.UIManagerKind kind, bool value)
        {
            {
                MainMenuButton[] menuButtons = page.menuButtons;
                for (var i = 0; i < menuButtons.Length; i++)
                {
                    if (menuButtons[i].menuType == kind)
                        menuButtons[i].gameObject.SetActive(value);
                }
            }
        }

        /// <summary>
        /// Serializable so that the button array can be filled in the inspector. Its order sets the
        /// indexes used by the mask and by the finger target.
        /// </summary>
        [Serializable]
        public struct Page
        {
            [SerializeField]
            private MainMenuButton[] _menuButtons;
            public MainMenuButton[] menuButtons => _menuButtons;
        }
    }
}
