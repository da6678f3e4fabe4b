/*
 * Runs a drawer that shows an in-game web page inside a resizable frame, but only while the
 * configured URL is set and server time is inside its date window. When opening finishes, the
 * drawer hides its button, fits the web view to the frame's screen rectangle and loads the URL.
 * Closing, closing immediately or disabling the component closes the web view. Dragging the
 * extension button resizes the content within limits based on the canvas size and refits the view.
 * Navigation to any URL other than the configured one deactivates the drawer and opens that URL in
 * the external browser.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace UGUI
{
    public class WebViewDrawerControl : DrawerControl
    {
        [SerializeField] private ChatLogExtensionButton _extensionButton;
        [SerializeField] private RectTransform _frameTransform;
        [SerializeField] private WebViewWindow _webViewWindow;
        [SerializeField] private Image _backgroundImage;

        /// <summary>
        /// Awake replaces both maximums with the canvas size minus 30, so 540 applies only before
        /// Awake runs.
        /// </summary>
        private float LogWindowHeightMax = 540;
        private float LogWindowWidthMax = 540;
        private const float LogWindowHeightMin = 110;
        private const float LogWindowWidthMin = 110;

        private const float LogWindowHeightDefault = 277;
        private const float LogWindowWidthDefault = 277;

        /// <summary>
        /// A reused buffer for GetWorldCorners, which fills the corners in the order bottom-left,
        /// top-left, top-right, bottom-right.
        /// </summary>
        private Vector3[] posCache = new Vector3[4];

        private ChatLogExtensionButton extensionButton
        {
            get { return this._extensionButton; }
        }

        private RectTransform frameTransform
        {
            get { return this._frameTransform; }
        }

        protected WebViewWindow webViewWindow
        {
            get { return this._webViewWindow; }
        }

        private Image backgroundImage
        {
            get { return this._backgroundImage; }
        }

		/// <summary>
		/// Keyed to the button's activeSelf. A real change first closes the drawer immediately,
		/// then toggles the button and the web-view window together. Setting the current value does
		/// nothing.
		/// </summary>
		private bool active
		{
			get { return this.button.gameObject.activeSelf; }
			set
			{
				if (value != this.button.gameObject.activeSelf)
				{
					this.CloseImmediate();
					this.button.gameObject.SetActive(value);
					this.webViewWindow.gameObject.SetActive(value);
				}
			}
		}

        /// <summary>
        /// Requires a non-empty URL and an emulated server time from startDate (inclusive) up to
        /// endDate (exclusive).
        /// </summary>
        bool isEnableSetting
        {
            get
            {
                if (string.IsNullOrEmpty(PlannerSetting.instance.inGameWebStream.url))
                {
                    return false;
                }

                DateTime time = SceneManager.serverTimeManager.EmulationTime;
                return PlannerSetting.instance.inGameWebStream.startDate <= time && time < PlannerSetting.instance.inGameWebStream.endDate;
            }
        }

        /// <summary>
        /// Assigning true opens the page only while isEnableSetting holds. Otherwise even true
        /// closes the web view, so an expired window stops it from reopening.
        /// </summary>
        bool isWebViewShow
        {
            get
            {
                return this.webViewWindow.IsShow;
            }
            set
            {
                if (this.isEnableSetting && value)
                {
                    this.webViewWindow.OpenWebView(PlannerSetting.instance.inGameWebStream.url);
                }
                else
                {
                    this.webViewWindow.CloseWebView();
                }
            }
        }

        protected override void Awake()
        {
            base.Awake();
            Vector2 canvasSize = CanvasManager.instance.canvasSize;
            LogWindowHeightMax = canvasSize.y - 30f;
            LogWindowWidthMax = canvasSize.x - 30f;

            extensionButton.onClick.AddListener(this.OnClickButton);
            extensionButton.onDrag.AddListener(this.OnDrag);
            this.webViewWindow.onPageStarted += this.OnPageStarted;

			// This class sets active only here and in OnPageStarted.
			this.active = this.isEnableSetting;
        }

        private void OnDisable()
        {
            this.isWebViewShow = false;
        }

        /// <summary>
        /// Re-shows the web view on enable only if the drawer was left open.
        /// </summary>
        private void OnEnable()
        {
            this.isWebViewShow = this.isOpen;
        }

        protected override void OnCloseStart()
        {
            base.OnCloseStart();
            this.isWebViewShow = false;
        }

        protected override void OnCloseFinish()
        {
            base.OnCloseFinish();
            this.button.gameObject.SetActive(true);
        }

        /// <summary>
        /// The button is hidden for the whole time the drawer is open and comes back when closing
        /// finishes.
        /// </summary>
        protected override void OnOpenStart()
        {
            base.OnOpenStart();
            this.button.gameObject.SetActive(false);
        }

        protected override void OnOpenFinish()
        {
            base.OnOpenFinish();
            this.button.gameObject.SetActive(false);
            // The view is fitted to the frame before the page is loaded.
            this.SetWebViewSize();
            this.isWebViewShow = true;
            CommonApi.SendClientLog("PushWebViewButton");
        }

        /// <summary>
        /// Closes the web view first, then lets the base drawer close.
        /// </summary>
        public override void CloseImmediate()
        {
            this.isWebViewShow = false;
            base.CloseImmediate();
        }

        /// <summary>
        /// The pointer delta is converted to canvas units and subtracted, so dragging left or down
        /// enlarges the window. For example, 277x277 with a delta of (-20, 10) becomes 297x267.
        /// Each axis is then clamped between 110 and its maximum.
        /// </summary>
        private void OnDrag(PointerEventData eventData)
        {
            Vector2 delta = (eventData.delta * CanvasManager.instance.screenToCanvasScale);

            Vector2 newSize = this.contentRectTra.sizeDelta - delta;
            if (newSize.x > this.LogWindowWidthMax)
            {
                newSize.x = this.LogWindowWidthMax;
            }
            else if (newSize.x < LogWindowWidthMin)
            {
                newSize.x = LogWindowWidthMin;
            }

            if (newSize.y > this.LogWindowHeightMax)
            {
                newSize.y = this.LogWindowHeightMax;
            }
            else if (newSize.y < LogWindowHeightMin)
            {
                newSize.y = LogWindowHeightMin;
            }

            this.contentRectTra.sizeDelta = newSize;
            this.SetWebViewSize();
        }

        /// <summary>
        /// Empty URLs and about:blank are ignored. Any other URL that is not an exact string match
        /// for the configured one, including one that differs only by a trailing slash, hides the
        /// drawer and opens in the external browser.
        /// </summary>
        void OnPageStarted(string url)
        {
            if (string.IsNullOrEmpty(PlannerSetting.instance.inGameWebStream.url) || string.IsNullOrEmpty(url))
            {
                return;
            }

            if (url.Contains("about:blank"))
            {
                return;
            }
            if (PlannerSetting.instance.inGameWebStream.url.Equals(url) == false)
            {
                this.active = false;
                Application.OpenURL(url);
            }
        }

        /// <summary>
        /// Screen y grows upward. Corner 1 (top-left) therefore gives the left edge and the top,
        /// corner 3 (bottom-right) gives the right edge and the bottom, and rect.y ends up as the
        /// bottom edge.
        /// </summary>
        void SetWebViewSize()
        {
            // WebViewの描画領域をFrameに合わせる
            var camera = CanvasManager.instance.uiCamera;
            frameTransform.GetWorldCorners(this.posCache);
            var minPos = RectTransformUtility.WorldToScreenPoint(camera, this.posCache[1]);
            var maxPos = RectTransformUtility.WorldToScreenPoint(camera, this.posCache[3]);
            Rect rect = new Rect();
            rect.x = minPos.x;
            rect.width = maxPos.x - minPos.x;
            rect.y = maxPos.y;
            rect.height = minPos.y - maxPos.y;

            var scale = ScreenResolution.DeviceScreenWidth / (float)Screen.width;
            // This equals twice the offset of the rect's centre from the screen centre. For
            // example, with a screen 1000 wide, x=100 and w=200 give (100-500)*2+200 = -600, which
            // is 2*(200-500).
            var webViewPos = (rect.position - new Vector2(Screen.width * 0.5f, Screen.height * 0.5f)) * 2 + rect.size;

            // scale converts Screen.width pixels into ScreenResolution.DeviceScreenWidth units for
            // both the size and the position.
            this.webViewWindow.SetSize(rect.size * scale);
            this.webViewWindow.SetPos(webViewPos * scale);
        }
    }
}
