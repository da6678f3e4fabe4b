/*
 * Turns per-frame mouse or single-finger touch input into start, drag, flick and end events that
 * carry position and timing snapshots. TouchDetector chooses a touch or mouse reader once, in its
 * constructor. Each Update call reads one InputInfo, advances the state kept in touchStartInput,
 * dragStartInput, flickStartInput and prevInput, and invokes the matching UnityEvent with a new
 * TouchInfo, DragInfo or FlickInfo. Outside code can only read those info objects, which work out
 * directions, distances, four-way directions and angles from their stored positions on each read.
 * Update must run once per frame, because flick speed is the movement between consecutive calls
 * divided by Time.unscaledDeltaTime.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UGUI
{
    /// <summary>タッチ情報を保持する基本クラス</summary>
    public class TouchInfo
    {
        #region Define

        /// <summary>方向</summary>
        public enum Dir4 {
            Up,     //上
            Down,   //下
            Left,   //左
            Right,  //右
            None,   //なし
        }

        #endregion

        #region Public Methods

        /// <summary>コンストラクタ</summary>
        /// <param name="touchStartPositon"> タッチ開始位置 </param>
        /// <param name="prevPosition"> 前回の位置 </param>
        /// <param name="currentPositon"> 現在地 </param>
        /// <param name="touchTime"> 開始から経過時間 </param>
        /// <param name="touchId"> タッチスロット番号 </param>
        public TouchInfo(Vector3 touchStartPositon, Vector3 prevPosition, Vector3 currentPositon, float touchTime, int touchId)
        {
            this.touchStartPositon = touchStartPositon;
            this.prevPosition = prevPosition;
            this.currentPositon = currentPositon;
            this.touchTime = touchTime;
            this.touchId = touchId;
        }

        #endregion

        #region Protected Methods

        /// <summary>指定ベクトルからタッチの方向を割り出す</summary>
        protected Dir4 CalcDir(Vector3 dir)
        {
            // Only an exactly zero vector counts as no movement; any nonzero component, however
            // small, yields a direction.
            if( dir.x == 0f && dir.y ==0f )
            {// 動いてない
                return Dir4.None;
            }
            // The tests run in this order so that diagonals favour the vertical axis: (5,5) gives
            // Up and (5,-5) gives Down, because these tests use >= against the other axis, while
            // Right and Left below need the horizontal part to be strictly larger, e.g. (6,5)
            // gives Right.
            if( dir.y >= Mathf.Abs(dir.x))
            {//	上
                return Dir4.Up;
            }
            else if( dir.y <= -Mathf.Abs(dir.x))
            {//下
                return Dir4.Down;
            }
            else if( dir.x > Mathf.Abs(dir.y))
            {//右
                return Dir4.Right;
            }
            else if( dir.x < -Mathf.Abs(dir.y))
            {//左
                return Dir4.Left;
            }

            // Reached only when none of the comparisons hold, as with NaN components.
            return Dir4.None;
        }

        /// <summary> ベクトルから方向</summary>
        protected float CalcAngle(Vector3 to)
        {
            // The reference is the negative x axis, so the result is an unsigned angle from 0 to
            // 180 degrees: (-1,0,0) gives 0, (0,1,0) and (0,-1,0) both give 90, and (1,0,0) gives
            // 180, so up and down cannot be told apart from the value.
            Vector3 up = new Vector3( -1,0,0);
            float angle = Vector3.Angle(up, to);

            return angle;
        }

        #endregion

        #region Properties

        /// <summary>タッチ開始位置</summary>
        public Vector3 touchStartPositon { get; protected set; }

        /// <summary>前回の位置</summary>
        public Vector3 prevPosition { get; protected set; }

        /// <summary>現在地</summary>
        public Vector3 currentPositon { get; protected set; }

        /// <summary>開始から経過時間</summary>
        public float touchTime { get; protected set; }

        /// <summary>開始位置に対して現在地</summary>
        public Vector3 touchDirection
        {
            // Start minus current, so it points from the current position back to the start: start
            // (0,0) and current (10,0) give (-10,0).
            get{ return touchStartPositon - currentPositon; }
        }

        /// <summary>開始位置に対して現在地、移動距離</summary>
        public float touchDistance
        {
            // Straight-line distance between start and current, whatever path was taken between
            // them.
            get{ return touchDirection.magnitude; }
        }

        /// <summary>タッチスロット番号</summary>
        public int touchId { get; protected set; }

        #endregion
    }

    /// <summary>ドラッグ情報</summary>
    public class DragInfo : TouchInfo
    {
        #region Public Methods

        /// <summary> コンストラクタ</summary>
        /// <param name="touchStartPositon"> タッチ開始位置 </param>
        /// <param name="prevPosition"> 前回の位置 </param>
        /// <param name="currentPositon"> 現在地 </param>
        /// <param name="touchTime"> 開始から経過時間 </param>
        /// <param name="dragStartPosition"> ドラッグ開始位置 </param>
        /// <param name="dragTime"> ドラッグ開始から経過時間 </param>
        /// <param name="touchId"> タッチスロット番号 </param>
        public DragInfo(Vector3 touchStartPositon, Vector3 prevPosition, Vector3 currentPositon, float touchTime, int touchId, Vector3 dragStartPosition, float dragTime)
        : base(touchStartPositon, prevPosition, currentPositon, touchTime, touchId )
        {
            this.dragStartPosition = dragStartPosition;
            this.dragTime = dragTime;
        }

        #endregion

        #region Properties

        /// <summary>ドラッグ開始位置</summary>
        public Vector3 dragStartPosition { get; protected set; }

        /// <summary>ドラッグ開始から経過時間</summary>
        public float dragTime { get; protected set; }

        /// <summary>1フレームごとの移動量</summary>
        public Vector3 delta
        {
            // Movement between the previous and current positions given to the constructor; the
            // detector fills these from consecutive Update inputs.
            get{ return currentPositon - prevPosition; }
        }

        /// <summary>ドラッグ開始位置に対して現在地</summary>
        public Vector3 dragDirection
        {
            // Unlike touchDirection this is current minus start, so it points along the travel:
            // drag start (0,0) and current (10,0) give (10,0).
            get{ return currentPositon - dragStartPosition; }
        }

        /// <summary>ドラッグ開始位置に対して現在地の４方向</summary>
        public TouchInfo.Dir4 dragDirection4
        {
            get
            {
                // Same vector as dragDirection, sorted by CalcDir into Up, Down, Left, Right or
                // None.
                return CalcDir(currentPositon - dragStartPosition);
            }
        }

        /// <summary>ドラッグ開始位置に対して現在地、移動距離</summary>
        public float dragDistance
        {
            get{ return dragDirection.magnitude; }
        }

        #endregion
    }

    /// <summary>フリック情報</summary>
    public class FlickInfo : TouchInfo
    {
        #region Define

        /// <summary>右方向ラスト角度</summary>
        public const float HorixontalAngleRight = 15f;

        /// <summary>左方向ファースト角度</summary>
        public const float HorixontalAngleLeft  = 165f;

        #endregion

        #region  Public Methods

        /// <summary>コンストラクタ</summary>
        /// <param name="touchStartPositon"> タッチ開始位置 </param>
        /// <param name="prevPosition"> 前回の位置 </param>
        /// <param name="currentPositon"> 現在地 </param>
        /// <param name="touchTime"> 開始から経過時間 </param>
        /// <param name="flickStartPositon"> フリック開始位置 </param>
        /// <param name="currentSpeed"> フリック現在速度（2フレーム前から計算したもの） </param>
        /// <param name="flickTime"> フリック開始から経過時間 </param>
        /// <param name="touchId"> タッチスロット番号 </param>
        public FlickInfo(Vector3 touchStartPositon, Vector3 prevPosition, Vector3 currentPositon, float touchTime, int touchId, Vector3 flickStartPositon, float currentSpeed, float flickTime)
        : base(touchStartPositon, prevPosition, currentPositon, touchTime, touchId )
        {
            this.flickStartPositon = flickStartPositon;
            this.currentSpeed = currentSpeed;
            this.flickTime = flickTime;
        }

        #endregion

        #region  Properties

        /// <summary>フリック開始位置</summary>
        public Vector3 flickStartPositon { get; protected set; }

        /// <summary>フリック現在速度</summary>
        public float currentSpeed { get; protected set; }

        /// <summary>フリック開始から経過時間</summary>
        public float flickTime { get; protected set; }

        /// <summary>フリック開始位置に対して現在地</summary>
        public Vector3 flickDirection
        {
            // Start minus current, like touchDirection, so it points against the motion;
            // flickAngle depends on this sign.
            get{ return flickStartPositon - currentPositon; }
        }

        /// <summary>フリック開始位置に対して現在地の４方向</summary>
        public TouchInfo.Dir4 flickDirection4
        {
            // Uses current minus start, the opposite sign of flickDirection, so the four-way
            // result names the direction of travel.
            get{ return CalcDir( currentPositon - flickStartPositon );}
        }

        /// <summary> フリック開始位置に対して現在地、角度取得</summary>
        public float flickAngle
        {
            // Because flickDirection points backwards and CalcAngle measures from the negative x
            // axis, a flick to the right gives 0 degrees, a flick to the left 180 and a vertical
            // flick 90.
            get{ return CalcAngle( flickDirection );}
        }

        /// <summary>横フリックかどうか</summary>
        public bool flickIsHorizontal()
        {
            bool result = false;

            // Horizontal means within 15 degrees of the x axis on either side: a rightward flick
            // 10 degrees above horizontal gives 10 and passes the first test, a leftward one gives
            // 170 and passes the second, and exactly 15 or 165 counts as not horizontal.
            if( flickAngle < HorixontalAngleRight || HorixontalAngleLeft < flickAngle )
            {// 横フリック
                result = true;
            }

            return result;
        }

        /// <summary>フリック開始位置に対して現在地、移動距離</summary>
        public float flickDistance
        {
            get{ return flickDirection.magnitude; }
        }

        /// <summary>フリック開始から終了までの平均速度</summary>
        public float averageSpeed
        {
            // Distance from the flick start divided by flickTime; a flickTime of 0 gives float
            // infinity, or NaN when the distance is also 0.
            get{ return flickDistance / flickTime ; }
        }

        #endregion
    }

    /// <summary>
    /// タッチ入力検知を行う
    /// </summary>
    public class TouchDetector
    {
        #region EventHandler     
        /// <summary>引数にタッチ情報が入ってくる</summary>
        public class TouchEvent : UnityEvent<TouchInfo>
        {
        }
        /// <summary>引数にドラッグ情報が入ってくる</summary>
        public class DragEvent : UnityEvent<DragInfo>
        {
        }
        /// <summary>引数にフリック情報が入ってくる</summary>
        public class FlickEvent : UnityEvent<FlickInfo>
        {
        }
		#endregion
        #region  変数
        
        /// <summary>吸収用</summary>
        private TouchEvent _onTouchStart = new TouchEvent();
		/// <summary>吸収用</summary>
        private TouchEvent _onTouchEnd = new TouchEvent();
		/// <summary>吸収用</summary>
        private DragEvent  _onDragBegin = new DragEvent();
		/// <summary>吸収用</summary>
        private DragEvent  _onDrag = new DragEvent();
		/// <summary>吸収用</summary>
        private DragEvent  _onDragEnd = new DragEvent();
		/// <summary>吸収用</summary>
        private FlickEvent _onFlick = new FlickEvent();

		#endregion
        #region  Define

        /// <summary>入力データ格納構造体</summary>
        public struct InputInfo
        {
            public enum Phase
            {
                /// <summary>
                /// Non is the first member, so a default InputInfo, as made by new InputInfo()
                /// throughout the detector, has phase Non, which the detector reads as no input or
                /// nothing started.
                /// </summary>
                Non,   //なし	                    
				Down,  //押下開始
				Drag,  //ドラッグ中
		        Up,    //離す
            }
            public InputInfo(Phase phase,Vector3 position ,int touchId)
            {
                this.phase = phase;         // 入力状態
                this.position = position;   // 現在位置
                this.touchId = touchId;     // タッチスロット番号

                // Records Time.time, which is scaled game time; passedTime is recomputed from the
                // current Time.time on each read, so a stored InputInfo reports a growing age on
                // later frames, and a default value keeps inputedTime at 0.
                inputedTime = Time.time;    // 入力開始ゲーム時間
            }

            /// <summary>フェイズ</summary>
            public Phase phase { get; private set; }

            /// <summary>タッチ開始位置</summary>
            public Vector3 position { get; private set; }

            /// <summary>入力開始ゲーム時間</summary>
            public float inputedTime { get; private set; }

            /// <summary>入力開始からの経過時間</summary>
            public float passedTime { get{ return Time.time - inputedTime; } }

            /// <summary>タッチスロット番号</summary>
            public int touchId { get; private set; }
        }

        #endregion
        #region Public Methods

        /// <summary>初期化</summary>
        public TouchDetector()
        {
            // iOS、Androidならタッチ用で初期化
            if (Input.touchSupported)
            {
                // The choice holds for the detector's whole lifetime, so on a device that reports
                // touch support the mouse is never read here.
                updateFunc = CheckTouchInput;
            }
            // 他の場合はマウス用で初期化
            else
            {
                updateFunc = CheckMouseInput;
            }

            // Defaults scale with screen width: a 1080-pixel-wide screen gives a flick distance of
            // 108 pixels and a flick speed of 1080 pixels per second; both properties are public
            // and can be overwritten after construction.
            this.flickEnableDistance = UnityEngine.Screen.width * 0.1f;
            this.flickEnableSpeed = this.flickEnableDistance * 10.0f;

            Reset();
        }

        /// <summary>リセット</summary>
        public virtual void Reset()
        {
            // Resetting to default values sets every phase to Non, which Update reads as no touch,
            // drag or flick in progress.
            prevInput = new InputInfo();
            touchStartInput = new InputInfo();
            dragStartInput = new InputInfo();
            flickStartInput = new InputInfo();

            // Also drops the finger tracked by GetEnableTouch, so the next finger in its Began
            // phase can be adopted.
            enableTouchId = null;
        }

        /// <summary>ゲームシーケンスで毎フレーム呼ぶ</summary>
        public virtual void Update()
        {
            // Calls CheckTouchInput or CheckMouseInput, each of which returns a default InputInfo
            // with phase Non when nothing is pressed.
            var inputInfo = updateFunc();

            // タッチされていない
            if (inputInfo.phase == InputInfo.Phase.Non)
            {
                // Any frame without input drops all gesture state; prevInput is not stored
                // afterwards, but Reset has already cleared it.
                Reset();
                return;
            }

            switch (inputInfo.phase)
            {
                // 下
                case InputInfo.Phase.Down:
                    // The previous position is passed as Vector3.zero because there is no earlier
                    // input for this press.
                    onTouchStart.Invoke(new TouchInfo(
                        inputInfo.position,     // 開始位置
                        Vector3.zero,           // 前回位置
                        inputInfo.position,     // 現在地
                        0f,                     // 開始経過時間
                        inputInfo.touchId       // タッチスロット番号
                    ));

                    // Kept so that later Drag and Up frames can measure distance and elapsed time
                    // from the press.
                    touchStartInput = inputInfo;
                    break;

                //ドラッグ中
				case InputInfo.Phase.Drag:
                    // ドラッグ開始
                    if (dragStartInput.phase == InputInfo.Phase.Non)
                    {
                        // ドラッグになるのに必要な距離を移動したらOK
                        var distance = inputInfo.position - touchStartInput.position;
                        // Squared lengths avoid a square root: with a threshold of 10 pixels the
                        // movement must exceed 100 squared pixels, meaning more than 10 pixels
                        // from the press. EventSystem.current is read here, so an EventSystem must
                        // be active while dragging.
                        var isDrag = distance.sqrMagnitude > Mathf.Pow(EventSystem.current.pixelDragThreshold, 2);

                        if (isDrag)
                        {
                            // Once this is set, later Drag frames take the else branch and fire
                            // onDrag; the frame that starts the drag fires only onDragBegin.
                            dragStartInput = inputInfo;

                            onDragBegin.Invoke(new DragInfo(
                                touchStartInput.position,   // 下開始位置
                                prevInput.position,         // 前回入力位置
                                inputInfo.position,         // 現在入力位置
                                touchStartInput.passedTime, // 下開始から経過時間
                                touchStartInput.touchId,    // タッチスロット番号
                                inputInfo.position,         // ドラッグ開始
                                0         // ドラッグ開始経過時間
                            ));
                        }
                    }
                    else
                    {
                        // dragStartInput.passedTime counts from the frame the drag began, not from
                        // the press.
                        onDrag.Invoke(new DragInfo(
                            touchStartInput.position,   // 下開始位置
                            prevInput.position,         // 前回入力位置
                            inputInfo.position,         // 現在入力位置
                            touchStartInput.passedTime, // 下開始から経過時間
                            touchStartInput.touchId,    // タッチスロット番号
                            dragStartInput.position,    // ドラッグ開始位置
                            dragStartInput.passedTime   // ドラッグ開始経過時間
                        ));
                    }

                    // フリック開始
                    if (flickStartInput.phase == InputInfo.Phase.Non)
                    {
                        // Squared length of this frame's movement, compared with the squared
                        // distance the flick speed would cover in one unscaled frame.
                        var speed = (inputInfo.position - prevInput.position).sqrMagnitude;
                        // With flickEnableSpeed at 1080 and a 1/60 second frame the limit is 18
                        // pixels, so moving 20 pixels since the last Update starts a flick
                        // candidate. This check runs whether or not a drag has begun.
                        if (speed >= Mathf.Pow(flickEnableSpeed * Time.unscaledDeltaTime , 2))
                        {
                            // flickEnableSpeed以上の早さが出たらフリック開始
                            flickStartInput = inputInfo;
                        }
                    }
                    else
                    {
                        var speed = (inputInfo.position - prevInput.position).sqrMagnitude;
                        // Any Drag frame slower than the same limit cancels the candidate, so the
                        // movement must stay fast until the last Drag frame before release.
                        if (speed < Mathf.Pow( flickEnableSpeed * Time.unscaledDeltaTime , 2))
                        {
                            // 遅くなったら取り消す
                            flickStartInput = new InputInfo();
                        }
                    }
                    break;

                // 上 =タッチおわり
				case InputInfo.Phase.Up:
                    // タッチ情報
                    if (touchStartInput.phase != InputInfo.Phase.Non)
                    {
                        // Skipped when no Down was recorded for this press; here the touch id
                        // comes from the current input, while drag events during the press use the
                        // id stored at touch start.
                        onTouchEnd.Invoke(new TouchInfo(
                            touchStartInput.position,   // 下開始位置
                            prevInput.position,         // 前回入力位置
                            inputInfo.position,         // 現在入力位置
                            touchStartInput.passedTime, // 下開始から経過時間
                            inputInfo.touchId           // タッチスロット番号
                        ));
                    }

                    // ドラッグ情報
                    if (dragStartInput.phase != InputInfo.Phase.Non)
                    {
                        // Fires after onTouchEnd in the same Update, and only when a drag had
                        // begun.
                        onDragEnd.Invoke(new DragInfo(
                            touchStartInput.position,   // 下開始位置
                            prevInput.position,         // 前回入力位置
                            inputInfo.position,         // 現在入力位置
                            touchStartInput.passedTime, // 下開始から経過時間
                            inputInfo.touchId,          // タッチスロット番号
                            dragStartInput.position,    // ドラッグ開始位置
                            dragStartInput.passedTime   // ドラッグ開始経過時間
                        ));

                        dragStartInput = new InputInfo();
                    }

                    // フリック情報
                    if (flickStartInput.phase != InputInfo.Phase.Non)
                    {
                        // 離した場所 - フリック開始位置 が flickEnableDistance以上動いていたので
                        // フリックとして出力
                        if ((inputInfo.position - flickStartInput.position).sqrMagnitude > UnityEngine.Mathf.Pow(flickEnableDistance, 2))
                        {
                            // Reported only when the release point lies more than
                            // flickEnableDistance from the flick start, e.g. 108 pixels by default
                            // on a 1080-wide screen. The speed argument is the last frame's
                            // movement over Time.unscaledDeltaTime, in pixels per second: 20
                            // pixels in 1/60 second gives 1200.
                            onFlick.Invoke(new FlickInfo(
                                touchStartInput.position,   // 下開始位置
                                prevInput.position,         // 前回入力位置
                                inputInfo.position,         // 現在入力位置
                                touchStartInput.passedTime, // 下開始から経過時間
                                inputInfo.touchId,          // タッチスロット番号
                                flickStartInput.position,       // フリック開始位置
                                (inputInfo.position - prevInput.position).magnitude / Time.unscaledDeltaTime, // 直前の速度
                                flickStartInput.passedTime  // フリック開始経過時間
                            ));
                        }

                        // Cleared whether or not onFlick fired, so a flick candidate never carries
                        // over into the next press.
                        flickStartInput = new InputInfo();
                    }

                    // Cleared last because the events above still read touchStartInput.
                    touchStartInput = new InputInfo();
                    break;
            }

            // Kept for the next Update so that delta, the previous drag position and flick speed
            // come from consecutive frames.
            prevInput = inputInfo;
        }

        #endregion
        #region  Protected Methods

        /// <summary>タッチ入力状態の確認</summary>
        protected virtual InputInfo CheckTouchInput()
        {
            // タッチしてる
            var touchInfoN = GetEnableTouch();
            // When no finger is tracked or newly begun, the result has phase Non.
            if (!touchInfoN.HasValue)
            {
                return new InputInfo();
            }

            // Only the one touch chosen by GetEnableTouch is translated; other fingers are
            // ignored.
            switch (touchInfoN.Value.phase)
            {
                // 下
                case TouchPhase.Began:
                    return new InputInfo(
                        InputInfo.Phase.Down,
                        touchInfoN.Value.position,
                        touchInfoN.Value.fingerId
                    );

                // 離した
				case TouchPhase.Ended:
				// Canceled is handled like Ended, so a touch cancelled by the system still
				// produces end events.
				case TouchPhase.Canceled:
                    return new InputInfo(
                        InputInfo.Phase.Up,
                        touchInfoN.Value.position,
                        touchInfoN.Value.fingerId
                    );

                // 動いてる
                case TouchPhase.Moved:
                // Stationary also maps to Drag, so a finger held still keeps reporting Drag
                // frames, and their zero movement cancels any flick candidate.
                case TouchPhase.Stationary:
                    return new InputInfo(
                        InputInfo.Phase.Drag,
                        touchInfoN.Value.position,
                        touchInfoN.Value.fingerId
                    );
            }

            // Fallback for any other TouchPhase value.
            return new InputInfo();
        }

        /// <summary>現在タップ中の指のうち、過去に最初に現れた指のTouch構造体を取得する</summary>
        protected virtual Touch? GetEnableTouch()
        {
            // Returns without clearing enableTouchId; when Update then sees phase Non, its Reset
            // clears the tracked finger.
            if (Input.touchCount <= 0)
            {
                return null;
            }

            // While a finger is tracked, only that finger is returned, even if other fingers began
            // later.
            if (enableTouchId.HasValue)
            {
                foreach (var touch in Input.touches)
                {
                    if (touch.fingerId != enableTouchId.Value)
                    {
                        continue;
                    }

                    // 上げを検知したらクリアする
                    if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
                    {
                        // The ending touch is still returned below so that Update receives its Up
                        // phase, and the next call is free to adopt a new finger.
                        enableTouchId = null;
                    }

                    return touch;
                }
            }
            else
            {
                // With no tracked finger, only a touch in its Began phase can be adopted, so
                // fingers already held down are skipped and each gesture starts with a Down; the
                // first such touch in Input.touches wins.
                foreach (var touch in Input.touches)
                {
                    if (touch.phase != TouchPhase.Began)
                    {
                        continue;
                    }

                    enableTouchId = touch.fingerId;
                    return touch;
                }
            }

            // Reached when the tracked finger is no longer listed or no finger began this frame,
            // and the tracked id is dropped.
            enableTouchId = null;
            return null;
        }

        /// <summary>マウス入力状態の確認</summary>
        protected virtual InputInfo CheckMouseInput()
        {
            // The button-down frame also satisfies GetMouseButton, so Down is checked first; if
            // the button goes down and up in one frame, that frame is reported as Down.
            if (Input.GetMouseButtonDown(0))
            {
                return new InputInfo(InputInfo.Phase.Down, Input.mousePosition, 0);
            }
            // On the release frame GetMouseButton is false, so Up is checked before the held
            // state; every mouse input uses touch id 0.
            if (Input.GetMouseButtonUp(0))
            {
                return new InputInfo(InputInfo.Phase.Up, Input.mousePosition, 0);
            }

            if (Input.GetMouseButton(0))
            {
                return new InputInfo(InputInfo.Phase.Drag, Input.mousePosition, 0);
            }

            // With no button activity the result has phase Non, which makes Update reset.
            return new InputInfo();
        }
        #endregion
        #region Properties

        /// <summary>フリックが有効になる速度、
        /// デフォルトで flickEnableDistance の10倍
        /// お好きな値で割り込みしてください、ただし単位は pixel/秒 です</summary>
        public float flickEnableSpeed { get; set; }

        /// <summary>フリックが有効になる横幅、
        /// Screen.width*0.1f でデフォルトでゲームビュー幅の10%時点で起動する
        /// お好きな値で割り込みしてください、ただし単位は pixel です</summary>
        public float flickEnableDistance { get; set; }

        /// <summary>タッチが有効になったとき</summary>
        public virtual TouchEvent onTouchStart                { get { return _onTouchStart; }}
        /// <summary>タッチが離れたとき、アップとも言う</summary>
        public virtual TouchEvent onTouchEnd                  { get { return _onTouchEnd; } }

        /// <summary>ドラッグが開始したとき</summary>
        public virtual DragEvent  onDragBegin                 { get { return _onDragBegin; } }
        /// <summary>ドラッグ中、毎フレーム呼ばれます</summary>
        public virtual DragEvent  onDrag                      { get { return _onDrag; } }
        /// <summary>ドラッグを終了したとき</summary>
        public virtual DragEvent  onDragEnd                   { get { return _onDragEnd; } }

        /// <summary>フリックが決定したとき</summary>
        public virtual FlickEvent onFlick                     { get { return _onFlick; } }

        /// <summary>直前のタップ状態</summary>
        protected InputInfo prevInput { get; set; }

        /// <summary>タップを開始した時のタップ状態</summary>
        protected InputInfo touchStartInput { get; set; }

        /// <summary>ドラッグを開始した時のタップ状態</summary>
        protected InputInfo dragStartInput { get; set; }

        /// <summary>フリックを開始した時のタップ状態</summary>
        protected InputInfo flickStartInput { get; set; }

        /// <summary>フリック及びドラッグを処理するfingerID</summary>
        protected int? enableTouchId { get; set; }

        /// <summary>入力状態確認の切り分け</summary>
        protected Func<InputInfo> updateFunc { get; set; }

        #endregion
    }
}
