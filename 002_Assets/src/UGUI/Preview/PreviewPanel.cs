/*
 * Turns drag, pinch, keyboard, mouse wheel and gamepad input on this RawImage into Move, Zoom and
 * Rotate calls on the assigned PreviewSpace. OnDrag only records the latest delta. Update then
 * fills zoom and rotate from keys, wheel or pad when no drag value is pending, applies each
 * nonzero delta once and clears it. Nothing happens until controlViwer is set, which also shows
 * the image. The reset button sends ResetPreviewSpace to the same viewer.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace UGUI.Preview
{
	// 3Dモデルの表示。
	[RequireComponent(typeof(RawImage))]
	public class PreviewPanel : MonoBehaviour, IDragHandler
	{
        private const float DOUBLE_TAP_INTERVAL = 0.3f;
        #region SerializeFields
        [SerializeField] private RawImage _renderImage;
		[SerializeField] private Button _resetButton;
		#endregion

		private PreviewSpace _controlViewer;

		/// <summary>
		/// Overwritten by every IsInRange call, so these hold only the bounds from the last check.
		/// </summary>
		Vector2 minPos;
		Vector2 maxPos;

        #region Properties
        public RawImage renderImage { get { return _renderImage; } }

		private Button resetButton { get { return _resetButton; } }

		public PreviewSpace controlViwer { 
			get{ return _controlViewer; }
			// Assigning null or a destroyed PreviewSpace converts to false and hides the image.
			set{ _controlViewer = value; renderImage.enabled = value; }
		}
		public RectTransform rectTransform { get { return renderImage.rectTransform; } }
        #endregion

        #region Unity_Methods
        protected virtual void Awake()
		{
			resetButton.onClick.AddListener(OnClickResetButton);
			// Stays hidden until a viewer is assigned through controlViwer.
			renderImage.enabled = false;
		}

		#region Move
		float moveDelta = 0f;
		#endregion Move

		#region Pinch
		float zoomDelta = 0f;
		#endregion Pinch

		#region Rotate
		float rotateDelta = 0f;
		#endregion Rotate

		void Update() // OnDrag で移動、回転、ズーム判定を行うと、OnDrag の間隔によってドラッグ操作の感触が変化してしまうので、ここで座標の差分を整えて wk ごとの Update で操作する
		{
			if (!controlViwer) return;

			// Keys, wheel and pad are read only when OnDrag left no value, so a drag or pinch
			// takes precedence.
			if (zoomDelta == 0)
			{
				zoomDelta = GetZoomValueKeyMouse();
			}
			if (rotateDelta == 0)
			{
				rotateDelta = GetRotateValueKeyMouse();
			}

			if (moveDelta != 0)
			{
				controlViwer.Move(moveDelta);
				// Cleared after use so each drag delta moves the model once; frames without OnDrag
				// apply nothing.
				moveDelta = 0;
			}
			if (zoomDelta != 0)
			{
				controlViwer.Zoom(zoomDelta);
				zoomDelta = 0;
			}

			if (rotateDelta != 0)
			{
				controlViwer.Rotate(rotateDelta);
				rotateDelta = 0;
			}
		}
		#endregion Unity_Methods

		protected virtual void OnDestroy()
		{
			renderImage.texture = null;
		}

		#region IDragHandler
		// このオブジェクトに限り Pinch と ドラッグを同時につかえますようにする
		public void OnDrag(PointerEventData data)
		{
			if (!controlViwer) return;

			if (IsPinch())
			{
				// While two touches are inside the panel, the pinch replaces drag handling.
				zoomDelta = GetPinchDistanceDiff();
			}
			else
			{
				// Only the dominant axis acts, scaled by screen size: a 192 px horizontal drag on
				// a 1920 px wide screen rotates by 0.1.
				if (Mathf.Abs(data.delta.x) > Mathf.Abs(data.delta.y))
				{
					rotateDelta = data.delta.x / Screen.width;
				}
				else
				{
					moveDelta = data.delta.y / Screen.height;
				}

			}
		}
		#endregion IDragHandler

		private void OnClickResetButton()
		{
			if (controlViwer)
			{
				controlViwer.ResetPreviewSpace();
			}
		}

		#region そこらへんとは異なる Pinch の計算

		//両方の指が画面内に存在する場合のみピンチ判定
		bool IsPinch()
		{
			if (Input.touchCount < 2) return false;

			//両方の指が画面内に存在する場合のみピンチ判定
			if (!IsInRange(Input.GetTouch(0).position) || !IsInRange(Input.GetTouch(1).position))
			{
				return false;
			}

			return true;
		}

		bool IsInRange(Vector3 pos)
		{
			//マウスポインタの位置をキャンバス内のローカル位置に変換
			Vector2 _pos = Vector2.zero;
			// Uses the UI camera to map the screen point into the panel's local space, matching
			// rect.min and rect.max.
			RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, pos, CanvasManager.instance.uiCamera, out _pos);

			//画面外ならピンチを返さない
			minPos = rectTransform.rect.min;
			maxPos = rectTransform.rect.max;
			// Bounds are inclusive, so a point exactly on an edge counts as inside.
			if (minPos.x <= _pos.x && maxPos.x >= _pos.x && minPos.y <= _pos.y && maxPos.y >= _pos.y)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// 2点の指の入力からピンチ操作の拡大値を求める
		/// </summary>
		float GetPinchDistanceDiff()
		{
			float diff = 0;

			if (Input.touchCount >= 2)
			{
				//指をタッチした2点を取得
				Touch touch1 = Input.GetTouch(0);
				Touch touch2 = Input.GetTouch(1);

				//ベクトルの長さ＝二点間の距離
				Vector2 preTouch1 = touch1.position - touch1.deltaPosition;
				Vector2 preTouch2 = touch2.position - touch2.deltaPosition;


				//指2本が直前のフレームにあった位置
				float preDistance = (preTouch1 - preTouch2).magnitude;

				//指2本が現在のフレームにある位置
				float curDistance = (touch1.position - touch2.position).magnitude;

				//差分を割合に変換して、拡大率を反映させる
				diff = curDistance - preDistance;
			}

			// Fingers spreading from 300 to 400 px apart on a 1000 px tall screen give 0.1;
			// closing them gives a negative value.
			return diff / Screen.height;
		}
		#endregion そこらへんとは異なる Pinch の計算

		#region DebugButtons
		/// <summary>
		/// マウスでのズームを取得
		/// 処理順は自由に調整可
		/// </summary>
		float GetZoomValueKeyMouse()
		{
			// マウス入力？
			if (Input.touchSupported)
			{
				// On touch-capable devices, keys and wheel never zoom.
				return 0;
			}

			//「i」キーで縮小
			if(Input.GetKey(KeyCode.I))
			{
				return -0.05f;
			}

			// 「O」キーで拡大
			if(Input.GetKey(KeyCode.O))
			{
				return 0.05f;
			}

			// マウスホイール取得
			if (IsInRange(Input.mousePosition))
			{
				// The wheel only zooms while the pointer is over the panel.
				return Input.GetAxis("Mouse ScrollWheel");
			}

			return 0f;
		}

		/// <summary>
		/// マウスやキーボードでの回転を取得
		/// 処理順は自由に調整可
		/// </summary>
		float GetRotateValueKeyMouse()
		{
			float r = 0f;
			// 回転を反映
			if(Input.GetKey(KeyCode.L))
			{
				r = 0.05f;
			}
			else if(Input.GetKey(KeyCode.K))
			{
				r = -0.05f;
			}

			// Pad input is checked after the keys and replaces their value.
			if(PadController.inst.isDown(ControllerAnalogSticks.RAS_RIGHT))
			{
				r = 0.05f;
			}
			else if(PadController.inst.isDown(ControllerAnalogSticks.RAS_LEFT))
			{
				r = -0.05f;
			}

			return r;
		}
		#endregion DebugButtons

		private void Reset()
		{
			// Fills the image from the RawImage that RequireComponent guarantees on this object.
			if (!_renderImage) _renderImage = GetComponent<RawImage>();
		}
	}
}
