/*
 * Turns drags, two-finger pinches and double taps on a full-screen UI panel into analog and button
 * input for TouchButtonManager, but only while NetManager reports a login. The drag handlers track
 * up to two pointer IDs and add up a drag vector scaled to screen size. UpdatePinch turns the
 * change in distance between the two tracked fingers into a zoom delta. After that, the subscribed
 * stick, zoom and reset delegates are polled and can override those values. Update then sends the
 * results on analog channels 1 and 2 and sets the CameraReset button.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UGUI
{
	/// <summary>
	/// タッチスクリーン
	/// </summary>
	public class TouchScreen : UIPanel , IBeginDragHandler , IDragHandler , IEndDragHandler , IPointerClickHandler
	{
		//-------------------------------------------------
		// publicメンバメソッド.

		public class TapEvent : UnityEvent<Vector2> {}

		#region 定数,Enum

		#endregion

		#region メンバ変数, プロパティ

		/// <summary>
		/// Assigned in Awake from this component's own object.
		/// </summary>
		public CanvasGroup canvasGroup { get; private set; }
		
		#endregion

		#region イベント

		// スティック入力イベントのデリゲート
		public delegate Vector2 StickInputEvent();
		/// <summary>
		/// Subscribers to these delegates are polled once per frame in UpdateInputEvent.
		/// </summary>
		public delegate float ZoomInputEvent();
		public delegate bool ResetInputEvent();

		/// <summary>ボタンが移動した時に通知されるイベント</summary>
		public event StickInputEvent stickInputEvent
		{
			add    { m_StickInputEvent += value; }
			remove { m_StickInputEvent -= value; }
		}

		public event ZoomInputEvent zoomInputEvent
		{
			add    { m_ZoomInputEvent += value; }
			remove { m_ZoomInputEvent -= value; }
		}

		public event ResetInputEvent resetInputEvent
		{
			add    { m_ResetInputEvent += value; }
			remove { m_ResetInputEvent -= value; }
		}

		/// <summary>
		/// Invoked with the screen position on each click made while no finger is tracked,
		/// including the second tap of a double tap.
		/// </summary>
		public virtual TapEvent onTap
		{
			get { return _onTap; }
		}

		#endregion

		#region パブリックメソッド
		
		/// <summary>このUIPanelの生成時に呼ばれる</summary>
		public static TouchScreen Create()
		{
			return UIUtil.CreatePanelUI<TouchScreen>("UGUI/MainUI/TouchPanel", CanvasManager.Layer.TouchPanel);
		}

		/// <summary>フォーカスの設定.falseの場合操作不可</summary>
		public override bool SetFocus(bool isOn)
		{
			// Ignores isOn and always returns false.
			return false;
		}

		#endregion
		
		//-------------------------------------------------
		// 継承メソッド.

		#region MonoBehaviourイベント
		
		private void Awake()
		{
			rectTransform = this.RectTransform();
			canvasGroup = this.CanvasGroup();
		}
		
		private void Update()
		{
			// Until the login check passes, no pinch, stick, zoom or reset input is processed or
			// forwarded.
			if( NetManager.inst == null || NetManager.inst.isLogin == false )
			{
				return ;
			}
			
			// Pinch runs first, so a nonzero external zoom value overrides the pinch delta
			// computed this frame.
			UpdatePinch();
			UpdateInputEvent();

			// ダブルタップしていたらリセット共通操作ボタンを設定
			if( isDoubleTap )
			{
				TouchButtonManager.SetNow( TouchButtonManager.ButtonType.CameraReset );
				// Clearing the flag after use means each double tap sets CameraReset on one frame
				// only.
				isDoubleTap = false;
			}
			
			// dragValue is not cleared here, so channel 1 carries the total drag since the drag
			// began.
			if( dragValue.sqrMagnitude > 0.0f )
			{
				TouchButtonManager.SetAnalogData( 1 , dragValue );
			}

			if( pinchDelta != 0f )
			{
				// The zoom amount travels in the y component of channel 2.
				TouchButtonManager.SetAnalogData(2, new Vector2( 0.0f , pinchDelta ));
			}
		}

		private void OnDisable()
		{
			// Drops tracked fingers, so a re-enabled panel does not wait on end-drag events that
			// were never received.
			CancelTouch();
		}

		#endregion

		#region UIイベント

		/// <summary>タップ時に呼ばれる</summary>
		public void OnPointerClick( PointerEventData eventData )
		{
			// Taps are ignored while any finger is tracked as a drag.
			if( fingerIdFirst >= 0 || fingerIdSecond >= 0 )
			{
				return ;
			}

			// ダブルタップ時間よりもタップ時間が早かったらダブルタップ
			if( Time.time < lastTouchTime + DoubleTapTime )
			{
				// Resetting to 0 makes a third quick tap start a new pair. For example, taps at
				// 1.00 and 1.20 give 1.20 < 1.30, which is a double tap.
				lastTouchTime = 0.0f;
				isDoubleTap   = true;
			}
			else
			{
				lastTouchTime = Time.time;
			}

			// タップイベント発行
			onTap.Invoke( eventData.position );
		}

		/// <summary>ドラッグした時に通知されるイベント</summary>
		public void OnBeginDrag( PointerEventData eventData )
		{
			// The pointer takes the first free slot; a third simultaneous pointer gets no slot.
			if( fingerIdFirst < 0 )
			{
				fingerIdFirst = eventData.pointerId;
				RectTransformUtility.ScreenPointToLocalPointInRectangle( rectTransform , eventData.position , CanvasManager.instance.uiCamera , out fingerPosFirst );
			}
			else if( fingerIdSecond < 0 )
			{
				fingerIdSecond = eventData.pointerId;
				RectTransformUtility.ScreenPointToLocalPointInRectangle( rectTransform , eventData.position , CanvasManager.instance.uiCamera , out fingerPosSecond );
			}

			// With one finger the normalized delta is added; with both slots filled the drag is
			// cleared and only the pinch applies.
			if( fingerIdFirst < 0 || fingerIdSecond < 0 )
			{
				Vector2 delta = eventData.delta;

				// Dividing by screen size turns a 540 px move on a 1080 px wide screen into 0.5.
				delta.x /= Screen.width;
				delta.y /= Screen.height;
				
				dragValue += delta;
			}
			else
			{
				dragValue = Vector2.zero;
			}
		}

		public void OnDrag( PointerEventData eventData )
		{
			// Only tracked pointers update their stored position, which is held in panel-local
			// coordinates.
			if( fingerIdFirst == eventData.pointerId )
			{
				RectTransformUtility.ScreenPointToLocalPointInRectangle( rectTransform , eventData.position , CanvasManager.instance.uiCamera , out fingerPosFirst );
			}

			if( fingerIdSecond == eventData.pointerId )
			{
				RectTransformUtility.ScreenPointToLocalPointInRectangle( rectTransform , eventData.position , CanvasManager.instance.uiCamera , out fingerPosSecond );
			}

			if( fingerIdFirst < 0 || fingerIdSecond < 0 )
			{
				Vector2 delta = eventData.delta;

				delta.x /= Screen.width;
				delta.y /= Screen.height;
				
				dragValue += delta;
			}
			else
			{
				dragValue = Vector2.zero;
			}
		}

		/// <summary>ドラッグが終わった時に通知されるイベント</summary>
		public void OnEndDrag( PointerEventData eventData )
		{
			if( fingerIdFirst == eventData.pointerId )
			{
				fingerIdFirst  = -1;
				fingerPosFirst = Vector2.zero;
			}

			if( fingerIdSecond == eventData.pointerId )
			{
				fingerIdSecond  = -1;
				fingerPosSecond = Vector2.zero;
			}

			// The drag total is kept while either finger is still down.
			if( fingerIdFirst < 0 && fingerIdSecond < 0 )
			{
				dragValue = Vector2.zero;
			}
		}

		#endregion

		//-------------------------------------------------
		// privateメンバメソッド.

		#region プライベートメソッド

		private void CancelTouch()
		{
			// タッチ情報や入力情報を初期化する
			fingerIdFirst  = -1;
			fingerPosFirst = Vector2.zero;
		
			fingerIdSecond  = -1;
			fingerPosSecond = Vector2.zero;

			dragValue = Vector2.zero;

			// Zero means the next tap cannot pair with one made before the cancel.
			lastTouchTime = 0.0f;
		}
		
		/// <summary>入力制御の更新判定</summary>
		private void UpdateInputEvent()
		{
			// スティック入力判定は上書き
			if( m_StickInputEvent != null )
			{
				// prevInputPos lets dragValue be zeroed only on the frame the stick returns to
				// zero, so touch drags are not wiped every idle frame.
				Vector2 value = m_StickInputEvent();

				if( value.sqrMagnitude > 0.0f )
				{
					// 入力中は現在の入力情報を覚えておく
					dragValue = prevInputPos = value;
				}
				else if( prevInputPos != Vector2.zero )
				{
					// 入力が終わった過去の情報を初期化
					dragValue = prevInputPos = Vector2.zero;
				}
			}

			// ズーム入力が行われた場合上書きする
			if( m_ZoomInputEvent != null )
			{
				float delta = m_ZoomInputEvent();

				if( delta != 0.0f )
				{
					// A zero delta leaves the pinch value untouched.
					pinchDelta = delta;
				}
			}
			
			// リセットはor判定
			if( m_ResetInputEvent != null )
			{
				// OR-ing the result keeps a pending double tap from being cleared by a false.
				isDoubleTap |= m_ResetInputEvent();
			}
		}
		
		/// <summary>ピンチ操作の更新判定</summary>
		private void UpdatePinch()
		{
			// 2指入力してなかったら初期化する
			if( fingerIdFirst < 0 || fingerIdSecond < 0 )
			{
				// A value of -1 marks that there is no baseline distance yet.
				prevPinchDist = -1.0f;
				pinchDelta    = 0.0f;
				return;
			}

			// ピンチ操作判定
			float distance = ( fingerPosFirst - fingerPosSecond ).magnitude;

			if( prevPinchDist >= 0 )
			{	
				// A distance going from 200 to 250 gives 0.5, which is positive when the fingers
				// spread apart; the first two-finger frame only records the baseline.
				pinchDelta = ( distance - prevPinchDist ) * 0.01f; 
			}
			else
			{
				pinchDelta = 0.0f;
			}
			
			prevPinchDist = distance;
		}
		
		#endregion

		#region メンバ変数, プロパティ
		
		/// <summary>
		/// Reference rect for converting screen positions to local positions.
		/// </summary>
		private RectTransform rectTransform;
		
		/// <summary>1本目の指のID</summary>
		private int fingerIdFirst = -1;

		/// <summary>1本目の指の座標</summary>
		private Vector2 fingerPosFirst = Vector2.zero;

		/// <summary>2本目の指のID</summary>
		private int fingerIdSecond = -1;

		/// <summary>2本目の指の座標</summary>
		private Vector2 fingerPosSecond = Vector2.zero;
		
		/// <summary>ドラッグ差分座標</summary>
		private Vector2 dragValue = Vector2.zero;

		/// <summary>ダブルタップする時の判定最大秒数</summary>
		private const float DoubleTapTime = 0.3f;

		/// <summary>最後にタッチした時間</summary>
		private float lastTouchTime;
		
		/// <summary>ダブルタップされたかのフラグ</summary>
		private bool isDoubleTap;

		/// <summary>ピンチ操作の差分値</summary>
		private float pinchDelta;

		/// <summary>ピンチ操作の差分計算用の距離値</summary>
		private float prevPinchDist;

		/// <summary>スティック入力イベント</summary>
		private StickInputEvent m_StickInputEvent;

		private ZoomInputEvent m_ZoomInputEvent;

		private ResetInputEvent m_ResetInputEvent;

		private TapEvent _onTap = new TapEvent();

		/// <summary>
		/// The last nonzero stick value, used to detect when stick input is released.
		/// </summary>
		private Vector2 prevInputPos = Vector2.zero;
		
		#endregion
	}
}
