/*
 * Plays a scripted camera shot on this object's Camera. EventStart raises the camera's render
 * depth above the other cameras and moves the UI camera above it. FixedUpdate then runs an
 * optional field-of-view zoom and an optional rotational shake, each starting at an offset from
 * the start time. LateUpdate applies the shake angles after each frame's movement. With
 * PlayType.Time the shot ends on its own after eventPlayTime seconds. EventEnd restores the UI
 * camera depth that EventStart saved, so EventStart must run first.
 */
using UnityEngine;
public class EventCameraComponent : MonoBehaviour {
	public EventCameraComponent.ZoomType zoomType;
	public EventCameraComponent.PlayType playType;
	public bool eventStart = false;
	public bool isEventEndedDestroy = false;
	public float eventPlayTime = 10f;
	private bool isEventing = false;
	private Camera eventCamera;
	private float eventStartTime = 0f;
	public float zoomStartTime;
	public float zoomTime;
	public float zoomOutMax;
	public float zoomInMax;
	/// <summary>
	/// Per-step field-of-view change, set when the zoom begins.
	/// </summary>
	private float zoomDir = 0f;
	/// <summary>
	/// Running field of view, written to the camera every fixed step while zooming.
	/// </summary>
	private float numZoomValue = 0f;
	private float zoomEndTime = 0f;
	private bool isZooming = false;
	private bool isZoomSetEnd = false;
	private float zoomDefaultValue;
	public bool isCameraShake = false;
	public float shakeStartTime;
	private float shakeEndTime = 0f;
	private float shakeVerticalDir = 0f;
	private float shakeHorizontalDir = 0f;
	private float shakeVerticalVal = 0f;
	private float shakeHorizontalVal = 0f;
	private bool isShaking = false;
	private bool isShakeSetEnd = false;
	public float shakeVerticalAmp = 0.05f;
	public float shakeVerticalInterval = 0.04f;
	public float shakeHorizontalAmp = 0.15f;
	public float shakeHorizontalInterval = 0.05f;
	public float shakingTime = 8;
	private float moveDelay = 10;
	private Vector3 camLookAt;
	private Quaternion frameEndQuat;
	/// <summary>
	/// True when frameEndQuat holds the rotation from before the previous frame's shake offset.
	/// </summary>
	private bool enableFrameEndQuat;
	/// <summary>
	/// UI camera depth captured by EventStart, put back by EventEnd.
	/// </summary>
	private float uiCameraBeforeDepth = 0f;
	
	public bool IsEventing()
	{
		return this.isEventing;
	}
	
	private void Awake()
	{
		this.eventCamera = base.GetComponent<Camera>();
		this.camLookAt = this.eventCamera.transform.position;
		// The camera starts disabled and at a low depth until EventStart lifts it.
		this.eventCamera.depth = -10f;
		this.zoomDefaultValue = this.eventCamera.fieldOfView;
		this.eventCamera.cullingMask = (1 << AvabelLayerMask.inst.GROUND | 1 << AvabelLayerMask.inst.BACKGROUND | 1 << AvabelLayerMask.inst.MOVE_FLOOR);
		this.eventCamera.enabled = false;
	}
	
	private void LateUpdate()
	{
		if (null == this.eventCamera)
		{
			return;
		}
		if (this.isCameraShake)
		{
			// Undo last frame's shake by restoring the rotation saved before Rotate, so offsets
			// don't pile up across frames.
			if (this.enableFrameEndQuat)
			{
				this.eventCamera.transform.rotation = this.frameEndQuat;
			}
			if (this.isShaking)
			{
				this.frameEndQuat = this.eventCamera.transform.rotation;
				this.eventCamera.transform.Rotate(this.shakeVerticalVal, this.shakeHorizontalVal, 0f);
				// Pins the camera to the position captured in Awake while shaking.
				this.eventCamera.transform.position = this.camLookAt;
			}
			// After the shake ends, this is true for one more frame, so the last offset still gets
			// removed.
			this.enableFrameEndQuat = this.isShaking;
		}
	}
	
	private void FixedUpdate()
	{
		if (this.eventStart)
		{
			// One-shot flag: it is cleared so each set starts the event once.
			this.eventStart = false;
			this.EventStart();
		}
		if (!this.isEventing)
		{
			return;
		}
		if (this.playType == EventCameraComponent.PlayType.Time && Time.fixedTime >= this.eventStartTime + this.eventPlayTime)
		{
			this.EventEnd();
			return;
		}
		this.CameraZoomExec();
		if (!this.isCameraShake)
		{
			return;
		}
		this.CameraShakeExec();
	}
	
	private void CameraZoomExec()
	{
		if (this.zoomType != EventCameraComponent.ZoomType.Not)
		{
			// isZoomSetEnd is never reset in this class, so the zoom sets up only once per
			// component, even across repeated events.
			if (!this.isZoomSetEnd && Time.fixedTime >= this.eventStartTime + this.zoomStartTime)
			{
				if (this.zoomType == EventCameraComponent.ZoomType.ZoomOut)
				{
					this.zoomEndTime = Time.fixedTime + this.zoomTime;
					this.numZoomValue = this.eventCamera.fieldOfView;
					// The zoom spreads zoomOutMax over zoomTime in fixed steps. For example, with
					// zoomOutMax 20, zoomTime 1 and a step of 0.02, that is 50 steps of 0.4
					// degrees.
					this.zoomDir = this.zoomOutMax / (this.zoomTime / Time.fixedDeltaTime);
					this.isZooming = true;
					this.isZoomSetEnd = true;
				}
				else if (this.zoomType == EventCameraComponent.ZoomType.ZoomIn)
				{
					this.zoomEndTime = Time.fixedTime + this.zoomTime;
					this.numZoomValue = this.eventCamera.fieldOfView;
					this.zoomDir = this.zoomInMax / (this.zoomTime / Time.fixedDeltaTime);
					this.isZooming = true;
					this.isZoomSetEnd = true;
				}
			}
			if (this.isZooming)
			{
				if (this.zoomType == EventCameraComponent.ZoomType.ZoomOut)
				{
					// The limit is measured from the default field of view, not the value at zoom
					// start. The last step can overshoot by up to one zoomDir.
					if (this.numZoomValue < this.zoomDefaultValue + this.zoomOutMax)
					{
						this.numZoomValue += this.zoomDir;
					}
				}
				else if (this.zoomType == EventCameraComponent.ZoomType.ZoomIn && this.numZoomValue > this.zoomDefaultValue - this.zoomInMax)
				{
					this.numZoomValue -= this.zoomDir;
				}
				this.eventCamera.fieldOfView = this.numZoomValue;
				// Zooming stops by time, and the camera keeps whatever field of view it reached.
				if (Time.fixedTime >= this.zoomEndTime)
				{
					this.isZooming = false;
				}
			}
		}
	}
	


	private void CameraShakeExec()
	{
		if (!this.isShakeSetEnd && Time.fixedTime >= this.eventStartTime + this.shakeStartTime)
		{
			this.shakeEndTime = Time.fixedTime + this.shakingTime;
			this.shakeVerticalVal = 0f;
			this.shakeHorizontalVal = 0f;
			// The interval is the time from zero to a peak. For example, amp 0.05, interval 0.04
			// and a step of 0.02 give 0.025 degrees per step. The value then runs as a triangle
			// wave: 0.025, 0.05 (flip), 0.025, 0, -0.025, -0.05 (flip).
			this.shakeVerticalDir = this.shakeVerticalAmp / (this.shakeVerticalInterval / Time.fixedDeltaTime);
			this.shakeHorizontalDir = this.shakeHorizontalAmp / (this.shakeHorizontalInterval / Time.fixedDeltaTime);
			this.isShaking = true;
			this.isShakeSetEnd = true;
		}
		if (this.isCameraShake && this.isShaking)
		{
			this.shakeVerticalVal += this.shakeVerticalDir;
			if (this.shakeVerticalVal >= this.shakeVerticalAmp)
			{
				this.shakeVerticalDir = -this.shakeVerticalDir;
			}
			else if (this.shakeVerticalVal <= -this.shakeVerticalAmp)
			{
				this.shakeVerticalDir = -this.shakeVerticalDir;
			}
			this.shakeHorizontalVal += this.shakeHorizontalDir;
			if (this.shakeHorizontalVal >= this.shakeHorizontalAmp)
			{
				this.shakeHorizontalDir = -this.shakeHorizontalDir;
			}
			else if (this.shakeHorizontalVal <= -this.shakeHorizontalAmp)
			{
				this.shakeHorizontalDir = -this.shakeHorizontalDir;
			}
			if (Time.fixedTime >= this.shakeEndTime)
			{
				this.isShaking = false;
				this.shakeVerticalVal = 0f;
				this.shakeHorizontalVal = 0f;
			}
		}
	}
	
	public void EventStart()
	{
		this.eventStartTime = Time.fixedTime;
		float num = 0f;
		// If there is no main camera, it takes the highest depth among non-UI cameras. The search
		// starts at 0, so it ignores negative depths.
		if (null != Camera.main)
		{
			num = Camera.main.depth;
			this.eventCamera.depth = num + 1f;
		}
		else
		{
			Camera[] allCameras = Camera.allCameras;
			for (int i = 0; i < allCameras.Length; i++)
			{
				Camera camera = allCameras[i];
				if (num < camera.depth && "UI" != camera.tag)
				{
					num = camera.depth;
				}
			}
		}
		this.eventCamera.depth = num + 1f;
		this.eventCamera.clearFlags = CameraClearFlags.Skybox;
		Camera component = GameObject.Find("UI Root (2D)/Camera").GetComponent<Camera>();
		if (null != component)
		{
			this.uiCameraBeforeDepth = component.depth;
			// The UI camera is raised only if it would otherwise be at or below the event camera.
			if (component.depth <= this.eventCamera.depth)
			{
				component.depth = this.eventCamera.depth + 1f;
			}
		}
		this.isEventing = true;
		this.eventCamera.enabled = true;
	}
	
	public void EventEnd()
	{
		// EventEnd parks the camera at depth -5 but leaves it enabled.
		this.eventCamera.depth = -5f;
		Camera component = GameObject.Find("UI Root (2D)/Camera").GetComponent<Camera>();
		if (component != null)
		{
			component.depth = this.uiCameraBeforeDepth;
		}
		this.isEventing = false;
		if (this.isEventEndedDestroy)
		{
			UnityEngine.Object.DestroyImmediate(base.gameObject);
		}
	}
	
	public enum PlayType
	{
		/// <summary>
		/// Ends itself after eventPlayTime.
		/// </summary>
		Time,
		/// <summary>
		/// Runs until EventEnd is called.
		/// </summary>
		Notice
	}
	
	public enum ZoomType
	{
		Not,
		ZoomOut,
		ZoomIn
	}
}
