/*
 * Groups menu buttons into serialized pages and turns their clicks into a single event carrying
 * the menu kind. Awake subscribes to every button's click, and clicks from buttons whose
 * buttonEnable is false are dropped. Assigning menuEnableCheckFunc pushes the same delegate to
 * every button, and CheckMenuButtonEnable then asks each button to re-evaluate. SetMenuVisible and
 * SetButtonActive adjust buttons by position on a page or by menu kind.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace UGUI
{
    public class MainMenuPanel : MonoBehaviour
    {
        public class MenuSelectEvent : UnityEvent<MainMenuExec.UIManagerKind> { }

        [SerializeField]
        private MainMenuCategory _categoryMenu = default;
        public MainMenuCategory categoryMenu => _categoryMenu;

        [SerializeField]
        private Page[] _pages = default;
        public Page[] pages => _pages;

        private MenuSelectEvent _onMenuSelect = new MenuSelectEvent();
        public virtual MenuSelectEvent onMenuSelect => _onMenuSelect;

        private Func<MainMenuExec.UIManagerKind, bool> _menuEnableCheckFunc = null;
        public Func<MainMenuExec.UIManagerKind, bool> menuEnableCheckFunc
        {
            get { return _menuEnableCheckFunc; }
            // The delegate is copied into the buttons present in pages at assignment time, so
            // reassigning it is the way to update them all.
            set
            {
                _menuEnableCheckFunc = value;
                for (var i = 0; i < pages.Length; i++)
                {
                    MainMenuButton[] menuButtons = pages[i].menuButtons;
                    for (var j = 0; j < menuButtons.Length; j++)
                        menuButtons[j].menuEnableCheckFunc = value;
                }
            }
        }

        /// <summary>
        /// Listeners are only added, once, so the pages and their buttons must be assigned before
        /// Awake runs.
        /// </summary>
        private void Awake()
        {
            for (var i = 0; i < pages.Length; i++)
            {
                MainMenuButton[] menuButtons = pages[i].menuButtons;
                for (var j = 0; j < menuButtons.Length; j++)
                    menuButtons[j].onClick.AddListener(OnClickMenuButton);
            }
        }

        private void OnClickMenuButton(MainMenuButton icon)
        {
            // Clicks from disabled buttons end here without raising onMenuSelect.
            if (!icon.buttonEnable) return;
            onMenuSelect.Invoke(icon.menuType);
        }

        public void CheckMenuButtonEnable()
        {
            for (var i = 0; i < pages.Length; i++)
            {
                MainMenuButton[] menuButtons = pages[i].menuButtons;
                for (var j = 0; j < menuButtons.Length; j++)
                    menuButtons[j].CheckEnable();
            }
        }

        /// <summary>
        /// An out-of-range page index is ignored. Button j reads bit 7 - j, so the first button
        /// uses the top bit of a byte: for example, mask 0xA0 (160) enables buttons 0 and 2 and
        /// disables the rest.
        /// </summary>
        public void SetMenuVisible(int pageIndex, int mask)
        {
            if (pageIndex < 0 || pages.Length <= pageIndex)
            {
                return;
            }

            MainMenuButton[] menuButtons = pages[pageIndex].menuButtons;
            for (var j = 0; j < menuButtons.Length; j++)
                menuButtons[j].tutorialMenuEnable = ((mask & (1 << (7 - j))) != 0);
        }

        /// <summary>
        /// Matching is by menuType across all pages, so every button with that kind is toggled.
        /// </summary>
        public void SetButtonActive(MainMenuExec.UIManagerKind kind, bool value)
        {
            for (var i = 0; i < pages.Length; i++)
            {
                MainMenuButton[] menuButtons = pages[i].menuButtons;
                for (var j = 0; j < menuButtons.Length; j++)
                {
                    if (menuButtons[j].menuType == kind)
                        menuButtons[j].gameObject.SetActive(value);
                }
            }
        }

        /// <summary>
        /// Serializable so each page's button list can be set and saved in the Unity inspector.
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
