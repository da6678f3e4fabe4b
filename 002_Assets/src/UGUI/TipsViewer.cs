/*
 * Shows tips on a three-page horizontal snap scroll: the left, center and right RawImages hold the
 * previous, current and next tip images, with the current tip's text in a message box. InitSetting
 * picks tips for the player level and starts loading all three images. After a swipe or button
 * move, the page-changed event runs a coroutine that waits for the snap to settle, rotates
 * textures so the shown image sits in the center slot, steps the selecter, loads the emptied side
 * and jumps back to the center page without animation. isReplace marks that jump so its own
 * page-changed event only re-enables input.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace UGUI
{
    public class TipsViewer : MonoBehaviour
    {
        private enum PAGE
        {
            LEFT,
            CENTER,
            RIGHT
        }

        private static readonly string TIPS_MINIMUM_DISPLAY_TIME_KEY = "Tips.MinimumDisplayTime.";

        [SerializeField]
        private Graphic touchGraphic;

        [SerializeField]
        private SnapScrollRect snapScrollRect;

        [SerializeField]
        private RawImage leftImage;

        [SerializeField]
        private RawImage centerImage;

        [SerializeField]
        private RawImage rightImage;

        [SerializeField]
        private Button prevButton;

        [SerializeField]
        private Button nextButton;

        [SerializeField]
        private GameObject messageBoxObj;

        [SerializeField]
        private Text messageText;

        private TipsSelecter tipsSelecter;

        private TipsImageManager tipsImageManager;

        private Coroutine pageChangedCoroutine;

        /// <summary>
        /// True while the view is being put back on the center page, so the page-changed event this
        /// causes is not treated as a user move.
        /// </summary>
        private bool isReplace;

        private bool isChangeable;

        private bool IsChangeable
        {
            get
            {
                return isChangeable;
            }
            // The setter also toggles touchGraphic, so touch input is off whenever changes are
            // blocked.
            set
            {
                isChangeable = value;
                touchGraphic.enabled = value;
            }
        }

        /// <summary>
        /// Permission to reach the left page is stored inverted in isBlockSnapRight; the side names
        /// are crossed between the two.
        /// </summary>
        private bool IsPermitLeft
        {
            get
            {
                return !snapScrollRect.isBlockSnapRight;
            }
            set
            {
                snapScrollRect.isBlockSnapRight = !value;
            }
        }

        private bool IsPermitRight
        {
            get
            {
                return !snapScrollRect.isBlockSnapLeft;
            }
            set
            {
                snapScrollRect.isBlockSnapLeft = !value;
            }
        }

        /// <summary>
        /// Unity's bool conversion counts a missing or destroyed texture as empty.
        /// </summary>
        public bool IsEmptyLeft
        {
            get
            {
                return !leftImage.texture;
            }
        }

        public bool IsEmptyRight
        {
            get
            {
                return !rightImage.texture;
            }
        }

        private bool IsAnimationing
        {
            get
            {
                return snapScrollRect.animationing;
            }
        }

        private bool IsDragging
        {
            get
            {
                return snapScrollRect.dragging;
            }
        }

        private void Awake()
        {
			tipsSelecter = new TipsSelecter();
			tipsImageManager = new TipsImageManager();
            // Page indices 0, 1 and 2 are cast straight to PAGE LEFT, CENTER and RIGHT.
            snapScrollRect.onPageChangedH.AddListener(delegate(int pre, int now)
            {
                OnPageChanged(now);
            });
            prevButton.onClick.AddListener(OnPrevButton);
            nextButton.onClick.AddListener(OnNextButton);
            HideImage(centerImage);
            HideImage(leftImage);
            HideImage(rightImage);
            // Input and both side moves stay off until images arrive; the scroll is then put on
            // page 1 with isReplace set, so the first page-changed event only turns input on.
            IsChangeable = false;
            IsPermitLeft = false;
            IsPermitRight = false;
            ReplaceCenterPage();
        }

        private void ReplaceCenterPage()
        {
            isReplace = true;
            bool flag = false;
            // When the scroll is already on page 1 the handler is invoked directly, so isReplace
            // is still cleared and input reopened.
            if (snapScrollRect.hIndex == 1)
            {
                flag = true;
            }
            snapScrollRect.ScrollToImmediate(1);
            if (flag)
            {
                OnPageChanged(1);
            }
        }

        public bool InitSetting()
        {
			PlayerController inst = PlayerController.inst;
			// With no player, tips for level 0 are used.
			tipsSelecter.SetElements((!inst) ? 0 : inst.playerStatus.level);
            // Next moves from the random start to the first tip shown; GetPrev and GetNext then
            // peek at its neighbours without moving the cursor.
            TipsElement tipsElement = tipsSelecter.Next();
			if (tipsElement == null)
			{
				// No tips for this level: nothing is loaded and the caller is told by false.
				return false;
			}
			SetMessageText(tipsElement);
            // The three loads are separate coroutines, so their callbacks may arrive in any order.
            StartCoroutine(tipsImageManager.LoadImage(SetMainSprite, tipsElement.image_resource_path));
			tipsElement = tipsSelecter.GetPrev();
			if (tipsElement != null)
			{
                StartCoroutine(tipsImageManager.LoadImage(SetSubSpriteLeft, tipsElement.image_resource_path));
			}
			tipsElement = tipsSelecter.GetNext();
			if (tipsElement != null)
			{
                StartCoroutine(tipsImageManager.LoadImage(SetSubSpriteRight, tipsElement.image_resource_path));
			}
            return true;
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        private void ShowImage(RawImage image)
        {
            image.enabled = true;
        }

        private void HideImage(RawImage image)
        {
            image.enabled = false;
        }

        public void SetMainSprite(Texture2D texture)
        {
            // A null from a failed or empty load hides the slot.
            if (texture)
            {
                SetSprite(texture, centerImage);
                ShowImage(centerImage);
            }
            else
            {
                HideImage(centerImage);
            }
        }

        public void SetSubSpriteLeft(Texture2D texture)
        {
            if (texture)
            {
                SetSprite(texture, leftImage);
                ShowImage(leftImage);
                // A side page can be scrolled to only once its image has loaded.
                IsPermitLeft = true;
            }
            else
            {
                HideImage(leftImage);
                IsPermitLeft = false;
            }
        }

        public void SetSubSpriteRight(Texture2D texture)
        {
            if (texture)
            {
                SetSprite(texture, rightImage);
                ShowImage(rightImage);
                IsPermitRight = true;
            }
            else
            {
                HideImage(rightImage);
                IsPermitRight = false;
            }
        }

		private void SetSprite(Texture texture, RawImage image)
        {
            // The slot's old texture is destroyed before the new one is set; textures held by
            // these RawImages are freed by this class, here, in OnFinishedTask or in OnDestroy.
            if ((bool)image.texture)
            {
                UnityEngine.Object.Destroy(image.texture);
            }
            image.texture = texture;
        }

        private void SetMessageText(TipsElement element)
        {
            string message = element.text;
			if (string.IsNullOrEmpty(message))
			{
				message = StringTable.SystemUI43;
			}
            messageText.text = UIUtil.GetModifiedMessage(message);
        }

        private void OnPrevButton()
        {
            // Ignored while dragging or while the left page is blocked.
            if (IsPermitLeft && !IsDragging)
            {
                ChangeImageTask(PAGE.LEFT);
            }
        }

        private void OnNextButton()
        {
            if (IsPermitRight && !IsDragging)
            {
                ChangeImageTask(PAGE.RIGHT);
            }
        }

        private void ChangeImageTask(PAGE page)
        {
            // Blocks further presses until the page-changed task reopens input.
            if (!IsChangeable)
            {
                return;
            }
            IsChangeable = false;
            // The jump is immediate; the resulting page-changed event drives the swap.
            snapScrollRect.ScrollTo((int)page, 0, useAnimation: false);
        }

        private void OnPageChanged(int nowIndex)
        {
            // A newer page change cancels the pending task, so only the latest page is handled.
            if (pageChangedCoroutine != null)
            {
                StopCoroutine(pageChangedCoroutine);
                pageChangedCoroutine = null;
            }
            pageChangedCoroutine = StartCoroutine(OnPageChangedTask((PAGE)nowIndex));
        }

        private IEnumerator OnPageChangedTask(PAGE nowPage)
        {
            IsChangeable = false;
            // Waits a frame, then until the snap animation ends, then one more frame before
            // acting.
            yield return null;
            yield return new WaitWhile(() => IsAnimationing);
            yield return null;
            // The jump back to center only clears the flag and reopens input; any other page
            // change is a real move.
            if (isReplace)
            {
                isReplace = false;
                IsChangeable = true;
            }
            else
            {
                OnFinishedTask(nowPage);
            }
        }

        private void OnFinishedTask(PAGE nowPage)
        {
            RawImage rawImage = null;
            RawImage rawImage2 = null;
            // Example, moving RIGHT: the left texture is destroyed, left takes the old center,
            // center takes the right texture, and the right slot is emptied and blocked until its
            // next image loads.
            switch (nowPage)
            {
                case PAGE.LEFT:
                    rawImage = leftImage;
                    rawImage2 = rightImage;
                    IsPermitLeft = false;
                    break;
                case PAGE.RIGHT:
                    rawImage = rightImage;
                    rawImage2 = leftImage;
                    IsPermitRight = false;
                    break;
                default:
                    break;
            }
            // For CENTER both stay null, so no textures move.
            if ((bool)rawImage && (bool)rawImage2)
            {
                UnityEngine.Object.Destroy(rawImage2.texture);
                rawImage2.texture = centerImage.texture;
                centerImage.texture = rawImage.texture;
                ShowImage(centerImage);
                rawImage.texture = null;
                HideImage(rawImage);
            }
            rawImage = null;
            rawImage2 = null;
            EitherSideImageSetting(nowPage);
            // Returns to page 1 with isReplace set, which reopens input once that jump settles.
            ReplaceCenterPage();
        }

        private void EitherSideImageSetting(PAGE movePage)
        {
            // LEFT steps the selecter back and any other page steps it forward, so the cursor now
            // points at the tip in the center slot.
            TipsElement tipsElement = (movePage == PAGE.LEFT) ? tipsSelecter.Prev() : tipsSelecter.Next();
            if (tipsElement == null)
            {
                return;
            }
            // Only an empty side is loaded: after a RIGHT move the right slot was emptied and gets
            // GetNext, the tip after the new current one; a side whose earlier load failed is also
            // retried.
            if (IsEmptyLeft)
            {
                TipsElement element = tipsSelecter.GetPrev();
                StartCoroutine(tipsImageManager.LoadImage(delegate(Texture2D texture)
                {
                    SetSubSpriteLeft(texture);
                }, element.image_resource_path));
            }
            if (IsEmptyRight)
            {
                TipsElement element = tipsSelecter.GetNext();
                StartCoroutine(tipsImageManager.LoadImage(delegate(Texture2D texture)
                {
                    SetSubSpriteRight(texture);
                }, element.image_resource_path));
            }
            // The message changes to the tip now in the center slot.
            SetMessageText(tipsElement);
        }

        /// <summary>
        /// Runtime-created textures are not freed with the RawImages, so each one still held is
        /// destroyed here.
        /// </summary>
        private void OnDestroy()
        {
            if ((bool)centerImage.texture)
            {
                UnityEngine.Object.Destroy(centerImage.texture);
            }
            if ((bool)leftImage.texture)
            {
                UnityEngine.Object.Destroy(leftImage.texture);
            }
            if ((bool)rightImage.texture)
            {
                UnityEngine.Object.Destroy(rightImage.texture);
            }
        }
    }
}
