/*
 * Keeps a focus icon on a target's collider while the target is active in the hierarchy and hides
 * it otherwise. Create spawns the prefab under the 2D UI root and calls Init, which resets state
 * and caches the target's collider. Each Update moves the icon onto a docked point of the
 * collider's world bounds. The object destroys itself when Duration runs out, when the target
 * hides after having been shown (if DestroyWhenHidden is set), or when the cached collider becomes
 * null.
 */
using UnityEngine;

namespace Avabel.AutoGuide
{
    public class UIAutoGuideFocus : UiPanelControl
    {
        [SerializeField] private UISprite focusIcon;

        private Collider focusTargetCollider;
        public GameObject FocusTarget { get { return focusTargetCollider.gameObject; } }

        public bool DestroyWhenHidden;

        /// <summary>
        /// A value of zero or less disables the timeout, so the focus stays until one of the other
        /// destroy conditions is met.
        /// </summary>
        public float Duration = -1.0f;

        private bool shownOnce;
        private float currentTime;

        public enum DockType
        {
            TopLeft, Top, TopRight,
            Left, Center, Right,
            BottomLeft, Bottom, BottomRight
        }
        public DockType DockPosition = DockType.Center;

        public static UIAutoGuideFocus Create(Transform focusTarget)
        {
            UIAutoGuideFocus uiObject = CommonApiBase.CreateUi("UI Root (2D)", "ui/AutoGuide/AutoGuideFocus").GetComponent<UIAutoGuideFocus>();
            uiObject.Init(focusTarget);
            return uiObject;
        }

        /// <summary>
        /// Resets DestroyWhenHidden, the timer and DockPosition, so set them after Create returns.
        /// The local z is placed 3 units below the target's local z.
        /// </summary>
        private void Init(Transform focusTarget)
        {
            DestroyWhenHidden = false;

            currentTime = 0.0f;

            DockPosition = DockType.Center;

            foreach(UITweener tween in focusIcon.GetComponents<UITweener>())
            {
                tween.Reset();
            }

            transform.localRotation = Quaternion.identity;

            transform.SetLocalPosZ(focusTarget.localPosition.z - 3.0f);

            // If the target has no Collider, this is null and the next LateUpdate destroys the
            // focus.
            focusTargetCollider = focusTarget.GetComponent<Collider>();
        }

        private void Update()
        {
            if ((focusTargetCollider != null) && (focusTargetCollider.gameObject.activeInHierarchy))
            {
                // The timer only advances on frames when the target is active, so hidden time does
                // not count toward Duration.
                if(Duration > 0.0f)
                {
                    currentTime += Time.deltaTime;
                    if(currentTime >= Duration)
                    {
                        Destroy(this.gameObject);
                        return;
                    }
                }
                shownOnce = true;
                var bounds = focusTargetCollider.bounds;

                Vector3 rt = new Vector3(bounds.center.x, bounds.center.y, bounds.min.z - 0.01f);

                // Left docks sit at 10% of the width and right docks at 90%; for example, min.x 2
                // and size.x 10 give x 3 or 11. Other docks keep the centre x.
                if ((DockPosition == DockType.TopLeft) || (DockPosition == DockType.Left) || (DockPosition == DockType.BottomLeft))
                {
                    rt.x = bounds.min.x + bounds.size.x * 0.1f;
                }
                else if ((DockPosition == DockType.TopRight) || (DockPosition == DockType.Right) || (DockPosition == DockType.BottomRight))
                {
                    rt.x = bounds.min.x + bounds.size.x * 0.9f;
                }

                if ((DockPosition == DockType.TopLeft) || (DockPosition == DockType.Top) || (DockPosition == DockType.TopRight))
                {
                    rt.y = bounds.min.y + bounds.size.y * 0.1f;
                }
                else if ((DockPosition == DockType.BottomLeft) || (DockPosition == DockType.Bottom) || (DockPosition == DockType.BottomRight))
                {
                    rt.y = bounds.min.y + bounds.size.y * 0.9f;
                }

                this.transform.position = rt;
                focusIcon.gameObject.SetActive(true);
            }
            else
            {
                focusIcon.gameObject.SetActive(false);
                // shownOnce stops a target that starts inactive from destroying the focus before
                // it has ever been displayed.
                if (DestroyWhenHidden && shownOnce)
                {
                    Destroy(this.gameObject);
                }
            }
        }

        protected override void LateUpdate()
        {
            base.LateUpdate();

            // 監視対象が破棄されていたら自身も削除
            if (focusTargetCollider == null)
            {
                Destroy(this.gameObject);
            }
        }
    }
}
