/*
 * Drives a loading screen with a main progress bar, an optional sub progress bar, tips, a title
 * logo and a network indicator. Awake zeroes the main bar and hides the tips, the sub bar and the
 * indicator. Start initialises the indicator and may move both bars to make room for tips. Update
 * refreshes the bars' grade images and the indicator state each frame, while callers push progress
 * through SetMainProgress and SetSubProgress.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UGUI
{
	public class LoadingWindow : UIPanel
	{
		[SerializeField]
		private Image titleLogo;

		[SerializeField]
		private GameObject background;

		[SerializeField]
		private RawImage fullscreenImage;

		[SerializeField]
		private TipsViewer tipsViewer;

		[SerializeField]
		private MainProgressBar mainProgress;

		[SerializeField]
		private SubProgressBar subProgress;

		[SerializeField]
		private NetIndicator netIndicator;

		private static readonly string UI_PATH = "UGUI/Loading/LoadingWindow";

		private static readonly Vector3 MAIN_PROGRESS_SHOP_POS = new Vector3(0f, 392f);

		private static readonly Vector3 MAIN_PROGRESS_TIPS_POS = new Vector3(0f, 72f);

		private static readonly Vector3 SUB_PROGRESS_TIPS_POS = new Vector3(0f, 18f);

		private bool isACShop;

		private float mainBarLastProgress;

		private Texture2D randomBackgroundTexture;

		/// <summary>
		/// Picks the Overlay layer while the fade view is fading out or waiting; otherwise the
		/// window goes on ConnectDialog.
		/// </summary>
		public static LoadingWindow Create()
		{
			CanvasManager.Layer layer = CanvasManager.Layer.ConnectDialog;
			if (FadeView.instance.isFadeOut || FadeView.instance.isFadeWait)
			{
				layer = CanvasManager.Layer.Overlay;
			}
			return UIUtil.CreatePanelUI<LoadingWindow>(UI_PATH, layer);
		}

		public void DisplayTips()
		{
			tipsViewer.Show();
		}

		/// <summary>
		/// Hides the logo and the tips and moves the main bar to y 392, leaving the sub bar where
		/// it is.
		/// </summary>
		public void ChangeACShopLoadMode()
		{
			isACShop = true;
			titleLogo.gameObject.SetActive(value: false);
			tipsViewer.Hide();
			SetMainProgressPos(MAIN_PROGRESS_SHOP_POS);
		}

		public void LogoNoDisplay()
		{
			titleLogo.gameObject.SetActive(value: false);
		}

		public void SetSubProgressView(bool flag)
		{
			subProgress.gameObject.SetActive(flag);
		}

		public void SetNetIndicatorView(bool flag)
		{
			netIndicator.gameObject.SetActive(flag);
		}

		private void Awake()
		{
			SetMainProgress(0f);
			tipsViewer.Hide();
			SetSubProgressView(flag: false);
			SetNetIndicatorView(flag: false);
		}

		private void Start()
		{
			netIndicator.Init();
			TipsSetting();
		}

		/// <summary>
		/// Runs only if the tips object is active when Start runs, for example after DisplayTips.
		/// When InitSetting returns true, the main bar moves to y 72 and the sub bar to y 18.
		/// </summary>
		private void TipsSetting()
		{
			if (tipsViewer.gameObject.activeSelf)
			{
				bool flag = tipsViewer.InitSetting();
				if (flag)
				{
					SetMainProgressPos(MAIN_PROGRESS_TIPS_POS);
					SetSubProgressPos(SUB_PROGRESS_TIPS_POS);
				}
			}
		}

		private void Update()
		{
			mainProgress.UpdateGradeImagePosition();
			if (subProgress.gameObject.activeSelf)
			{
				subProgress.UpdateGradeImagePosition();
			}
			netIndicator.ConfirmState();
		}

		/// <summary>
		/// Whenever the main bar's SetProgressValue returns true, the sub bar is reset to 0.
		/// </summary>
		public void SetMainProgress(float value)
		{
			if (mainProgress.SetProgressValue(value))
			{
				SetSubProgress(0f);
			}
		}

		public void SetSubProgress(float value = 0f)
		{
			subProgress.SetProgressValue(value);
		}

		/// <summary>
		/// Both offsets are added to a base y of 400, so mainY -20 and subY -60 give 380 and 340; x
		/// is always 0.
		/// </summary>
		public void SetProgressBarPos_GameLogoSceneLoadingBgDisp(float mainY, float subY)
		{
			SetMainProgressPos(new Vector3(0f, 400f + mainY));
			SetSubProgressPos(new Vector3(0f, 400f + subY));
		}

		public void SetMainProgressPos(Vector3 pos)
		{
			UIExtension.RectTransform(mainProgress.gameObject).anchoredPosition = (Vector2)pos;
		}

		private void SetSubProgressPos(Vector3 pos)
		{
			UIExtension.RectTransform(subProgress.gameObject).anchoredPosition = (Vector2)pos;
		}

		private void OnDestroy()
		{
			DestroyRandomLoadingTexture();
		}

		private void DestroyRandomLoadingTexture()
		{
			if (randomBackgroundTexture != null)
			{
				UnityEngine.Object.Destroy(randomBackgroundTexture);
			}
		}
	}
}
