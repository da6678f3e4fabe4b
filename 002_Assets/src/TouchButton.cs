/*
 * Places a round on-screen button whose size and position are given in a 720-pixel-tall design
 * space, tracks the touch or mapped input key that drives it, and draws it with optional charge
 * and cooldown fills. Start converts the layout to screen pixels once. OnUpdate is not a Unity
 * message, so the caller must invoke it every frame. It scans touches, claims and frees finger ids
 * through the shared TouchManager, and sets the press, release and hold flags that the getters
 * return. OnGUI reads the times stored by SetCoolTime and SetChargeTime to draw the overlays.
 */
using UnityEngine;

public class TouchButton : MonoBehaviour
{

	public GameConstants.Align	horizontalAlinment;
	public GameConstants.Align	verticalAlignment;


	public int					x;
	public int					y;
	public int					width;
	public int					height;

	public Texture				btnTexture;
	public Texture				coolTexture = null;
	public Texture				chargeTexture = null;

	public const int VERTICAL_RESOLUTION_BASE = 720;

	private static bool						screenRectInitialized;
	private static Rect						screenRect;

	private Rect					btnTextureRect;
	private Rect					scRect;

	private Vector2					touchCenterPos;

	private int						touchFingerId = -1;

	private bool					isPressed = false;
	private bool					isReleased = false;
	private bool					isHold = false;
	public float					touchStartTime;
	private float					touchedTime;

	private float					coolStartTime;
	private float					coolEndTime;

	private float					chargeStartTime;
	private float					chargeEndTime;

	private bool					visible = true;
	private static Color col_def = new Color(0.5f, 0.5f, 0.5f, 1);

	//対応するキーの名前
	public string					keyName = string.Empty;


	public bool Visible
	{
		set
		{
			// Turning the component off also makes OnUpdate return -1 at once.
			visible = value;
			this.enabled = visible;
		}
	}
	
	public static Rect ScreenRect
	{
		get
		{
			// The screen size is read on first access and is not refreshed afterwards.
			if (!screenRectInitialized)
			{
				screenRect = new Rect(0f, 0f, Screen.width, Screen.height);
				screenRectInitialized = true;
			}
			return screenRect;
		}
	}

	// Use this for initialization
	private void Start()
	{
		// The design width keeps the screen's aspect ratio, so sizes scale by Screen.height/720.
		// For example, on a 1920x1080 screen scaleWidth is 1280, and a width of 100 becomes
		// 100*1920/1280 = 150 pixels.
		int scaleWidth = Screen.width * VERTICAL_RESOLUTION_BASE / Screen.height;
		int scaleHeight = VERTICAL_RESOLUTION_BASE;

		int width_ = width * Screen.width / scaleWidth;
		int height_ = height * Screen.height / scaleHeight;
		int x_ = x * Screen.width / scaleWidth;
		if (horizontalAlinment == GameConstants.Align.Right)
		{
			// x is added to the right edge, so a negative x places the button left of that edge.
			x_ = Screen.width + x_;
		}
		else if (horizontalAlinment == GameConstants.Align.Center)
		{
			x_ = (Screen.width - width_) / 2;
		}
		int y_ = y * Screen.height / scaleHeight;
		if (verticalAlignment == GameConstants.Align.Bottom)
		{
			y_ = Screen.height + y_;
		}
		else if (verticalAlignment == GameConstants.Align.Center)
		{
			y_ = (Screen.height - height_) / 2;
		}
		scRect = new Rect(x_, y_, width_, height_);

		// GUI rects count y downward, while touch positions count it upward from the bottom, so
		// the center's y is flipped here.
		touchCenterPos = new Vector2(x_ + (width_ / 2), Screen.height - (y_ + (height_ / 2)));

		btnTextureRect = new Rect(0f, 0f, 1f, 1f);
	}

	public int OnUpdate()
	{
		if (!this.enabled)
		{
			return -1;
		}

		int foundBeganId = -1;
		int foundEndedId = -1;
		int foundHoldId = -1;

		for (int i = 0; i < Input.touchCount; i++)
		{
			Touch touch = Input.GetTouch(i);

			// The hit area is a circle whose radius is half the scaled width.
			if (Vector2.Distance(touch.position, touchCenterPos) >= scRect.width / 2)
			{
				continue;
			}

			if (touch.phase == TouchPhase.Began)
			{
				// A new touch is ignored if TouchManager already lists its finger, for instance
				// because another button claimed it.
				if (!TouchManager.ContainsFingerId(touch.fingerId))
				{
					foundBeganId = touch.fingerId;
				}
			}
			else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
			{
				if (touch.fingerId == touchFingerId)
				{
					foundEndedId = touch.fingerId;
				}
			}
			else if (touch.phase == TouchPhase.Stationary || touch.phase == TouchPhase.Moved)
			{
				if (touch.fingerId == touchFingerId)
				{
					foundHoldId = touch.fingerId;
				}
			}
		}

		isPressed = false;
		isReleased = false;
		isHold = false;

		bool isStillVisible = foundEndedId >= 0 || foundBeganId >= 0 || foundHoldId >= 0;
		// A release also fires when the tracked finger no longer appears inside the circle. For
		// example, if finger 3 slides out, nothing is found, finger 3 is freed and touchFingerId
		// becomes -1.
		if (foundEndedId >= 0 || (!isStillVisible && touchFingerId >= 0) || Input.GetButtonUp(keyName))
		{
			isReleased = true;
			TouchManager.RemoveUsedFingerId(touchFingerId);
			touchFingerId = foundEndedId;	//releaseされた瞬間離されるのでnullでよい
			isStillVisible = true;
		}

		if (foundBeganId >= 0 || Input.GetButtonDown(keyName))
		{
			isPressed = true;
			// When a different finger starts a press, the old finger is handed back to
			// TouchManager before the new one is claimed.
			if (touchFingerId != foundBeganId)
			{
				if (touchFingerId >= 0)
				{
					TouchManager.RemoveUsedFingerId(touchFingerId);
				}
				TouchManager.AddUsedFingerId(foundBeganId);
			}
			touchFingerId = foundBeganId;
			touchStartTime = Time.time;

			isStillVisible = true;
		}

		if (foundHoldId >= 0 || Input.GetButton(keyName))
		{
			isHold = true;
			isStillVisible = true;
		}

		//releaseされたとき固定したい
		if (isHold || isReleased)
		{
			touchedTime = Time.time - touchStartTime;
		}

		// If no touch matched this frame, the held finger id is returned to TouchManager.
		if (!isStillVisible)
		{
			TouchManager.RemoveUsedFingerId(touchFingerId);
			touchFingerId = -1;
		}
		return touchFingerId;
	}

	public bool IsPressed()
	{
		return isPressed;
	}

	public bool IsReleased()
	{
		return isReleased;
	}

	public bool IsHold()
	{
		return isHold;
	}

	public int GetTouchFingerId()
	{
		return touchFingerId;
	}

	public float GetTouchedTime()
	{
		return touchedTime;
	}

	/// <summary>
	/// クールタイム時間設定
	/// </summary>
	public void SetCoolTime(float stime, float etime)
	{
		coolStartTime = stime;
		coolEndTime = etime;
	}

	/// <summary>
	/// チャージタイム設定
	/// </summary>
	public void SetChargeTime(float stime, float etime)
	{
		chargeStartTime = stime;
		chargeEndTime = etime;
	}

	void OnGUI()
	{
		if (!visible)
		{
			return;
		}

		// OnGUI runs for several event types each frame; drawing only on Repaint avoids drawing
		// more than once.
		if(Event.current.type.Equals(EventType.Repaint))
		{
			// チャージ
			if (Time.time < chargeEndTime && chargeTexture != null)
			{
				float rate = 0.0f;
				// A near-zero charge span would divide by almost nothing, so the fill is shown
				// full.
				if (chargeEndTime - chargeStartTime < 0.001f)
				{
					rate = 1.0f;
				}
				else
				{
					// For example, with a start of 10, an end of 12 and a time of 11, the rate is
					// 0.5. On a button 150 pixels tall, the fill covers the lower 75 pixels.
					rate = (Time.time - chargeStartTime) / (chargeEndTime - chargeStartTime);
				}

				int htft = (int)(scRect.height * rate);
				int hoft = (int)scRect.height - htft;

				var charge_rect = new Rect(0, hoft, 1, rate);
				var charge_scRect = new Rect(scRect.x, scRect.y + hoft, scRect.width, htft);

				Graphics.DrawTexture(charge_scRect, chargeTexture, charge_rect, 0, 0, 0, 0, col_def);
			}
			
			// クール
			if (Time.time < coolEndTime && coolTexture != null)
			{
				float rate = (Time.time - coolStartTime) / (coolEndTime - coolStartTime);
				int htft = (int)(scRect.height * rate);
				int hoft = (int)scRect.height - htft;

				var cool_rect = new Rect(0, hoft, 1, rate);
				var cool_scRect = new Rect(scRect.x, scRect.y + hoft, scRect.width, htft);

				Graphics.DrawTexture(cool_scRect, coolTexture, cool_rect, 0, 0, 0, 0, col_def);
			}

			float alpha = 1.0f;
			// The base button is dimmed to alpha 0.2 while either the cooldown or the charge timer
			// is running.
			if (Time.time < coolEndTime || Time.time < chargeEndTime)
			{
				alpha = 0.2f;
			}

			var colorBlock = new Color(0.5f, 0.5f, 0.5f, alpha);
			Graphics.DrawTexture(scRect, btnTexture, btnTextureRect, 0, 0, 0, 0, colorBlock);
		}
	}
}
