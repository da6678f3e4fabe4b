/*
 * A virtual analog stick. A pointer down or drag sets a touch position in the glow's parent space.
 * Each frame Update clamps that position to GlowRadius, sends it scaled to unit range into
 * TouchButtonManager analog slot 0, and moves the glow there. After release, the glow eases back
 * to the center. A polling delegate can also drive the stick, and while it reports a nonzero
 * vector it overrides touch. Dragging beyond CancelRadius drops the touch. Nothing in Update runs
 * before login.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace UGUI
{
	/// <summary>
	/// タッチ可能なパッド
	/// </summary>
	public class TouchStick : MonoBehaviour , IPointerDownHandler , IPointerUpHandler , IDragHandler
	{
		#region 定数,Enum

		#endregion

		#region メンバ変数, プロパティ

		public delegate Vector2 StickInputEvent();
		
		/// <summary>ボタンが移動した時に通知されるイベント</summary>
		public event StickInputEvent stickInputEvent
		{
			add    { m_StickInputEvent += value; }
			remove { m_StickInputEvent -= value; }
		}
		
		#endregion
		
		//-------------------------------------------------
		// 継承メソッド.

		#region MonoBehaviourイベント

		private void Awake()
		{
			// Touch points are converted into this parent's space, so touchPos can be used
			// directly as the glow's anchoredPosition; glowRectTrans must be assigned before
			// Awake.
			glowParentTra = glowRectTrans.parent.RectTransform();
		}

		private void Update()
		{
			if( NetManager.inst == null || NetManager.inst.isLogin == false )
			{
				return ;
			}
			
			UpdateInputEvent();

			// 座標をグローの半径内に収める
			if( touchPos.sqrMagnitude > GlowRadius * GlowRadius )
			{
				// Example: a touch at (300,400) has length 500 and becomes (60,80).
				touchPos = touchPos.normalized * GlowRadius;
			}

			// NormalizeFactor is 1/GlowRadius, so the output length is at most 1; (60,80) is sent
			// as (0.6,0.8).
			TouchButtonManager.SetAnalogData( 0 , touchPos * NormalizeFactor );

			if( isTouch )
			{
				glowRectTrans.anchoredPosition = glowPos = touchPos;
			}
			// グローを中心に合わせるアニメーション
			else if( glowPos != Vector2.zero )
			{
				// The lerp factor is 3.5 times dt; at 60 fps that is about 0.058, closing roughly
				// 5.8% of the remaining distance each frame.
				glowPos = Vector2.Lerp( glowPos , Vector2.zero , GlowSpeed * Time.unscaledDeltaTime );
				
				// 徐々にグローを中心に戻し、近づいたら停止させる
				if( glowPos.sqrMagnitude < 0.004f )
				{
					ResetStick();
				}
				else
				{
					glowRectTrans.anchoredPosition = glowPos;
				}
			}
		}

		private void OnDisable()
		{
			ResetStick();
			// touchPos is zero after the reset, so this clears slot 0; Update will not run again
			// while the object is disabled.
			TouchButtonManager.SetAnalogData( 0 , touchPos * NormalizeFactor );
		}

		#endregion

		/// <summary>画面から指を離した時通知される</summary>
		public void OnPointerUp( PointerEventData eventData )
		{
			isTouch = false;
			touchPos = Vector2.zero;
		}

		/// <summary>画面を押した際通知される</summary>
		public void OnPointerDown( PointerEventData eventData )
		{
			isTouch = true;
			// Stored unclamped; clamping happens in Update.
			RectTransformUtility.ScreenPointToLocalPointInRectangle( glowParentTra , eventData.position , CanvasManager.instance.uiCamera , out touchPos );
		}

		public void OnDrag( PointerEventData eventData )
		{
			isTouch = true;
			RectTransformUtility.ScreenPointToLocalPointInRectangle( glowParentTra , eventData.position , CanvasManager.instance.uiCamera , out touchPos );

			// Uses the raw position. A drag to 600 units acts like pointer up, but a later drag
			// event back inside the radius takes hold again, because OnDrag sets isTouch first.
			if( touchPos.sqrMagnitude > CancelRadius * CancelRadius )
			{
				isTouch  = false;
				touchPos = Vector2.zero;
			}
		}

		#region プライベートメソッド
		
		/// <summary>入力制御の更新判定</summary>
		private void UpdateInputEvent()
		{
			if( m_StickInputEvent == null )
			{
				return ;
			}
			
			Vector2 value = m_StickInputEvent();

			// Runs before the clamp and overrides any touch on that frame. A value of (1,0)
			// becomes (100,0); longer vectors are clamped in Update.
			if( value.sqrMagnitude > 0.0f )
			{
				// 入力中は現在の入力情報を覚えておく
				isTouch = true;
				touchPos = prevInputPos = value * GlowRadius;
			}
			else if( prevInputPos != Vector2.zero )
			{
				// 入力が終わった過去の情報を初期化
				isTouch = false;
				touchPos = prevInputPos = Vector2.zero;
			}
		}

		/// <summary>スティックを初期の座標に戻す</summary>
		public void ResetStick()
		{
			touchPos = prevInputPos = glowPos = Vector2.zero;
			isTouch = false;
			glowRectTrans.anchoredPosition = Vector2.zero;
		}
		
		#endregion

		//-------------------------------------------------
		// privateメンバメソッド.
		
		#region メンバ変数, プロパティ

		/// <summary>グローの半径</summary>
		private const float GlowRadius = 100f;

		/// <summary>キャンセルが有効となる半径の大きさ</summary>
		private const float CancelRadius = 500f;
	
		/// <summary>グローを戻す速度</summary>
		private const float GlowSpeed = 3.5f;

		/// <summary>グローの座標を正規化するための値</summary>
		private const float NormalizeFactor = 0.01f;

		/// <summary>タッチ座標</summary>
		private Vector2 touchPos = Vector2.zero;

		/// <summary>グローの座標</summary>
		private Vector2 glowPos = Vector2.zero;

		/// <summary>入力されているかどうか</summary>
		private bool isTouch;

		/// <summary>座標計算用の親Transform</summary>
		private RectTransform glowParentTra;

		/// <summary>スティック入力イベント</summary>
		private StickInputEvent m_StickInputEvent;
		
		/// <summary>光っている場所の位置</summary>
		[SerializeField]
		private RectTransform glowRectTrans;
		
		/// <summary>
		/// The last nonzero polled value scaled by GlowRadius, or zero when the delegate is not
		/// driving.
		/// </summary>
		private Vector2 prevInputPos = Vector2.zero;

		#endregion
	}
}
