/*
 * A UGUI selectable that turns a press on it into a tap or a drag. OnPointerDown records where the
 * press started, in the canvas's local space, and when. OnDrag passes DragFunc the offset from
 * that start point. Release through OnPointerUp or ForcedPointerUp calls TapFunc for a short press
 * with no drag, otherwise PointerUpFunc, then clears the press state.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace UGUI {
    public class ResizingBar : UnityEngine.UI.Selectable, IPointerDownHandler, IPointerUpHandler, IDragHandler, ISubmitHandler {
        public System.Action< Vector2 > DragFunc { get; set; }
        public System.Action PointerUpFunc { get; set; }
        public System.Action TapFunc { get; set; }

        private CanvasManager uiManager {
            get { return CanvasManager.instance; }
        }

        /// <summary>
        /// A release within this many seconds of the press, with no drag, counts as a tap: a 0.1 s
        /// press calls TapFunc, a 0.2 s one calls PointerUpFunc.
        /// </summary>
        private const float tapJudgeSeconds = 0.15f;
        
        private bool isPressing;
        private Vector2 pressStartPos;
        private float pressStartTime;
        private bool isDragging;

        public override void OnPointerDown( PointerEventData eventData ) {

            // A second pointer down during a press is ignored, so the first start position and
            // time are kept.
            if ( isPressing == false ) {
                isPressing = true;
                this.pressStartPos = Vector2.zero;
                RectTransformUtility.ScreenPointToLocalPointInRectangle( uiManager.canvas.RectTransform(), eventData.position, uiManager.uiCamera, out this.pressStartPos );
                this.pressStartTime = Time.time;
            }
        }

        public void OnDrag( PointerEventData eventData ) {

            if ( isPressing ) {
                // isDragging is set only when a DragFunc exists, so without one even a quick drag
                // ends as a tap.
                if ( DragFunc != null ) {
                    isDragging = true;
                    Vector2 currentPos = Vector2.zero;
                    RectTransformUtility.ScreenPointToLocalPointInRectangle( uiManager.canvas.RectTransform(), eventData.position, uiManager.uiCamera, out currentPos );
                    // For example, a start of (10,20) and a current point of (40,20) report
                    // (30,0).
                    DragFunc( currentPos - this.pressStartPos );
                }
            }
        }

        public override void OnPointerUp( PointerEventData eventData ) {

            this.PointerUpTask();
        }

        /// <summary>
        /// Ends a press without a pointer event, and does nothing if no press is active.
        /// </summary>
        public void ForcedPointerUp() {

            this.PointerUpTask();
        }

        private void PointerUpTask() {

            if ( isPressing ) {
                if ( isDragging == false && ( Time.time - pressStartTime <= tapJudgeSeconds ) ) {
                    if ( TapFunc != null ) 
                        TapFunc();
                } else {
                    if ( PointerUpFunc != null ) {
                        PointerUpFunc();
                    }
                }
                Init();
            }
        }

        /// <summary>
        /// Calls TapFunc without checking for a press or its timing.
        /// </summary>
        public void OnSubmit( BaseEventData eventData ) {

            if ( TapFunc != null ) {
                TapFunc();
            }
            Init();
        }

        /// <summary>
        /// Clears isPressing so the next pointer down is accepted.
        /// </summary>
        private void Init() {
            isPressing = false;
            this.pressStartPos = Vector2.zero;
            this.pressStartTime = 0f;
            this.isDragging = false;
        }
    }
}
