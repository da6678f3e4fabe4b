/*
 * Builds and runs the settings window: a fading UI panel that pairs a category cell with a page
 * for each ConfigPage and shows one page at a time. Create loads the panel, and SetInfo clones the
 * hidden prefabs into both lists and opens page 0. Category clicks call PageSwitch, which fades
 * pages and ignores clicks while the animation runs. Pages build their own contents on first
 * display. Close fades the panel out and destroys it, while back key and help presses are only
 * forwarded through events.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UGUI;

namespace Config.Window
{
    public class ConfigWindow_Main : UGUI.UIPanel
    {
        [SerializeField]
        private Text _titleLabel;
        [SerializeField]
        private Button _closeButton;
        [SerializeField]
        private ConfigWindow_Page _pagePrefab;
        [SerializeField]
        private ConfigCategoryCell _categoryPrefab;
        [SerializeField]
        private Button _helpbookButton;

        private UnityEvent _onClickBackKey = new UnityEvent();

        private Text titleLabel { get { return _titleLabel; } }
        public Button closeButton { get { return _closeButton; } }
        private ConfigWindow_Page pagePrefab { get { return _pagePrefab; } }
        private ConfigCategoryCell categoryPrefab { get { return _categoryPrefab; } }
        private Button helpbookButton { get { return _helpbookButton; } }

        public UnityEvent onClickBackKey { get { return _onClickBackKey; } }
        public UnityEvent onClickHelp { get { return helpbookButton.onClick; } }

        private ConfigCategoryCell[] categories { get; set; }
        private ConfigWindow_Page[] pages { get; set; }
        private int currentPageIndex { get; set; }
        private bool animationing { get; set; }

        public static ConfigWindow_Main Create()
        {
            return UGUI.UIUtil.CreatePanelUI<ConfigWindow_Main>("UGUI/Config/ConfigWindow_Main", CanvasManager.Layer.SceneUI);
        }

        private void Awake()
        {
            // Starts transparent and not blocking raycasts; Start then runs the 0.25 s Display
            // coroutine.
            CanvasGroup canvasGroup = UIExtension.CanvasGroup(this);
            canvasGroup.alpha = 0f;
            canvasGroup.blocksRaycasts = false;

            // The prefabs stay in the scene as hidden templates, and SetInfo clones them under the
            // same parent.
            pagePrefab.gameObject.SetActive(false);
            categoryPrefab.gameObject.SetActive(false);

            titleLabel.text = StringTable.GetStringTable(StringTable.TableData.ConfigTitle);
            // -1 means no page is shown yet, so the first PageSwitch has nothing to hide.
            currentPageIndex = -1;
        }

        private void Start()
        {
            StartCoroutine(UGUI.UIUtil.Display(gameObject, 0.25f));
        }

        /// <summary>
        /// カテゴリとページを生成する
        /// </summary>
        public void SetInfo(ConfigPage[] settings)
        {
            categories = new ConfigCategoryCell[settings.Length];
            pages = new ConfigWindow_Page[settings.Length];

            // Cell i and page i share index i, which the cell passes back on click to select the
            // page. With no settings, PageSwitch(0) falls out on its range check and nothing is
            // shown.
            for (int i = 0; i < settings.Length; i++)
            {
                ConfigCategoryCell cell = Instantiate(categoryPrefab, categoryPrefab.transform.parent);
                cell.SetInfo(i, settings[i].titleLabel);
                cell.onClick.AddListener(OnClickCategory);
                cell.gameObject.SetActive(true);

                ConfigWindow_Page page = Instantiate(pagePrefab, pagePrefab.transform.parent);
                page.SetInfo(settings[i]);
                page.gameObject.SetActive(false);

                categories[i] = cell;
                pages[i] = page;
            }

            PageSwitch(0, true);
        }

        public void SetHelpbookActive(bool active)
        {
            helpbookButton.gameObject.SetActive(active);
        }

        private void OnClickCategory(ConfigCategoryCell cell)
        {
            // Clicks during a page fade are dropped, so two transitions never overlap.
            if (animationing) return;
            PageSwitch(cell.index, false);
        }

        /// <summary>
        /// ページ切り替え
        /// </summary>
        private void PageSwitch(int selectIndex, bool immediate)
        {
            // Reselecting the current page or an out-of-range index does nothing.
            if (currentPageIndex == selectIndex || selectIndex < 0 || selectIndex >= pages.Length)
            {
                return;
            }

            if (immediate)
            {
                animationing = false;
                if (currentPageIndex >= 0)
                {
                    pages[currentPageIndex].gameObject.SetActive(false);
                }
                pages[selectIndex].gameObject.SetActive(true);
            }
            else
            {
                // The flag clears only in the Wakeup callback, after the 0.25 s fade-in of the new
                // page.
                animationing = true;
                if (currentPageIndex >= 0)
                {
                    StartCoroutine(UGUI.UIUtil.Sleep(pages[currentPageIndex].gameObject, 0.25f));
                }
                StartCoroutine(UGUI.UIUtil.Wakeup(() => { animationing = false; }, pages[selectIndex].gameObject, 0.25f));
            }

            for (int i = 0; i < categories.Length; i++)
            {
                categories[i].SetSelect(i == selectIndex);
            }

            // ActivePage builds the page's items on its first visit only.
            pages[selectIndex].ActivePage();
            currentPageIndex = selectIndex;
        }

        public void Close()
        {
            StartCoroutine(UGUI.UIUtil.Hide(() => Destroy(gameObject), gameObject, 0.25f));
        }

        public override bool OnBackKey()
        {
            // The window does not close itself here; listeners on onClickBackKey decide what
            // happens, and true is returned.
            onClickBackKey.Invoke();
            return true;
        }

        public override void SelectFirstObject()
        {
            closeButton.Select();
        }

        public override void SelectCancelObject()
        {
            closeButton.Select();
        }
    }
}
