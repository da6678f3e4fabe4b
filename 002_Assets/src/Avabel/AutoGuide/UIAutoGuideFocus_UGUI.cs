/*
 * Places a tutorial focus icon over a UI RectTransform and keeps it docked to one of nine spots on
 * that target's rectangle. Create builds the UI on the TutorialFinger canvas layer and calls Init.
 * Init stores the target and sets DockPosition, whose setter positions the icon at once. Each
 * frame, Update shows the icon while the target is active in the hierarchy and moves it only when
 * the target has moved. LateUpdate destroys the icon once the target itself is destroyed.
 */
using UnityEngine;

namespace Avabel.AutoGuide
{
    public class UIAutoGuideFocus_UGUI : MonoBehaviour
    {
        /// <summary>
        /// The icon that is moved and rotated; Init rewinds its child uTools tweens and hides it.
        /// </summary>
        [SerializeField] private RectTransform focusIcon;

        private RectTransform focusTargetTransform;

        /// <summary>
        /// Unity's overloaded bool check on the transform makes this null both when it was never
        /// set and after the target is destroyed, which LateUpdate relies on.
        /// </summary>
        public GameObject FocusTarget { get { return focusTargetTransform ? focusTargetTransform.gameObject : null; } }

        /// <summary>
        /// When true, the icon destroys itself the first time the target is hidden after having
        /// been shown; Init resets it to false, so callers must set it after Create.
        /// </summary>
        public bool DestroyWhenHidden;

        /// <summary>
        /// Set once the target has been seen active, so a target that starts hidden does not
        /// trigger DestroyWhenHidden.
        /// </summary>
        private bool shownOnce;
        private float currentTime;

        public enum DockType
        {
            TopLeft, Top, TopRight,
            Left, Center, Right,
            BottomLeft, Bottom, BottomRight
        }

        private DockType _dockPosition;
        public DockType DockPosition
        {
            get { return _dockPosition; }
            set
            {
                _dockPosition = value;
                // Setting the dock repositions the icon immediately instead of waiting for the
                // target to move.
                UpdatePosition();
            }
        }

        public static UIAutoGuideFocus_UGUI Create(RectTransform focusTarget, DockType type = DockType.Center)
        {
            UIAutoGuideFocus_UGUI uiObject = UGUI.UIUtil.CreateUI<UIAutoGuideFocus_UGUI>("ui/AutoGuide/UIAutoGuideFocus", UGUI.CanvasManager.Layer.TutorialFinger);
            uiObject.Init(focusTarget, type);
            return uiObject;
        }

        private void Init(RectTransform focusTarget, DockType type)
        {
            focusTargetTransform = focusTarget;
            DestroyWhenHidden = false;

            currentTime = 0.0f;

            // Assigned through the property after the target is stored, so UpdatePosition already
            // has a transform to measure.
            DockPosition = type;

            // tweenの初期化
            foreach (var tween in focusIcon.GetComponentsInChildren<uTools.Tweener>(true))
            {
                tween.ResetToBeginning();
            }
            // The icon starts hidden, so activeSelf is false and the first Update cannot take the
            // unchanged-position early return; it will position and show the icon.
            focusIcon.gameObject.SetActive(false);
        }

        private Vector3 prevPosition;

        private void Update()
        {
            if (FocusTarget && FocusTarget.activeInHierarchy)
            {
                shownOnce = true;
                // Skips work while the target is still and the icon is visible; only the world
                // position is compared, so a resize alone does not move the icon.
                if (prevPosition == focusTargetTransform.position && focusIcon.gameObject.activeSelf)
                {
                    return;
                }
                prevPosition = focusTargetTransform.position;
                UpdatePosition();
                focusIcon.gameObject.SetActive(true);
            }
            else
            {
                focusIcon.gameObject.SetActive(false);
                if (DestroyWhenHidden && shownOnce)
                {
                    Destroy(this.gameObject);
                }
            }
        }

        private void LateUpdate()
        {
            // 監視対象が破棄されていたら自身も削除
            if (!FocusTarget)
            {
                Destroy(this.gameObject);
            }
        }

        public void UpdatePosition()
        {
            if (!focusTargetTransform)
            {
                return;
            }

            Vector3 position = Vector3.zero;
            float angle = 0.0f;
            Vector3[] corners = new Vector3[4];

            // GetWorldCorners fills bottom-left, top-left, top-right, bottom-right in that order,
            // so indices 1 and 3 are opposite corners.
            focusTargetTransform.GetWorldCorners(corners);
            // For corners (0,0), (0,100), (200,100), (200,0), Top gives (100,100) with the icon
            // turned 180 degrees, and Center gives the diagonal midpoint (100,50).
            switch (DockPosition)
            {
                case DockType.TopLeft:
                    position = corners[1];
                    angle = 225.0f;
                    break;
                case DockType.Top:
                    position = (corners[1] + corners[2]) * 0.5f;
                    angle = 180.0f;
                    break;
                case DockType.TopRight:
                    position = corners[2];
                    angle = 135.0f;
                    break;
                case DockType.Left:
                    position = (corners[0] + corners[1]) * 0.5f;
                    angle = 270.0f;
                    break;
                case DockType.Center:
                    position = (corners[1] + corners[3]) * 0.5f;
                    angle = 0.0f;
                    break;
                case DockType.Right:
                    position = (corners[2] + corners[3]) * 0.5f;
                    angle = 90.0f;
                    break;
                case DockType.BottomLeft:
                    position = corners[0];
                    angle = 315.0f;
                    break;
                case DockType.Bottom:
                    position = (corners[0] + corners[3]) * 0.5f;
                    angle = 0.0f;
                    break;
                case DockType.BottomRight:
                    position = corners[3];
                    angle = 45.0f;
                    break;
            }
            focusIcon.position = position;
            focusIcon.localEulerAngles = new Vector3(0.0f, 0.0f, angle);
        }
    }
}
