/*
 * Holds one preview stage: a camera rendering into its own RenderTexture, a pivot, a model root
 * and lights. Each instance takes a slot in a static list and is placed far from the scene origin
 * and from the other instances. SetPreviewSetting applies a PreviewSetting and remakes the texture
 * when the size changes. ResetPreviewSpace returns the camera and model to the defaults. Zoom,
 * Move and Rotate then change the shared zoomValue and moveValue state and the model's rotation.
 * CalcCameraPosition builds each camera position from those values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UGUI.Preview
{
//シーン上に展開されるPreviewのクラス
public class PreviewSpace : MonoBehaviour
{
	[Serializable]
	public class PreviewSetting
	{
		/// <summary>
		/// Not serialized, so the size always starts at zero and has to be set in code.
		/// </summary>
		[NonSerialized]
		public Vector2 previewSize = Vector2.zero;

		public bool enableLight = true;
		public bool enableZoom = true;
		public bool enableMove = true;
		public bool enableRotate = true;
		public bool orthographic = true;
		public Vector3 defaultCameraPos = new Vector3(0.0f, 1f, -5f);
		public Vector3 defaultCameraAngle = new Vector3(0, 0, 0);
		public Vector3 defaultModelAngle = new Vector3(0, 180, 0);
		public float defaultZoomValue = 1.5f;
		public float cameraZoomInMax = 0.43f;
		public float cameraZoomOutMax = 2.8f;
		public float cameraMoveUpMax = 1.0f;
		public float cameraMoveDownMax = -1f;
	}

	const float MoveSpeed = 100f;
	const float ZoomSpeed = 100f;
	const float RotateSpeed = 100f;

    #region SerializeFields
	[SerializeField] private PreviewSetting _previewSetting;
    [SerializeField] private Camera _previewCamera;
	[SerializeField] private Transform _cameraPivot;
	[SerializeField] private Transform _modelRoot;
	[SerializeField] private GameObject _previewLights;
    #endregion

    #region 3Dモデル用共通背景
    /// <summary>
    /// Destroyed entries compare as null in Unity, and Awake reuses those slots so the positions
    /// stay compact.
    /// </summary>
    static readonly List<PreviewSpace> allViewerList = new List<PreviewSpace>();
    static readonly Vector3 ViewerStartPos = new Vector3(-3000, -3000, -3000);
	static readonly Vector3 ViewerOffset = new Vector3(1000, 0, 0);
	#endregion 3Dモデル用共通背景

	private bool _enablePreview;

    #region Properties
    public PreviewSetting previewSetting { get { return _previewSetting; } private set{ _previewSetting = value; } }
    public Camera previewCamera { get { return _previewCamera; } }
    protected Transform cameraPivot { get { return _cameraPivot; } }
    public Transform modelRoot { get { return _modelRoot; } }
    protected GameObject previewLights { get { return _previewLights; } }

	/// <summary>
	/// In orthographic mode this holds the orthographic size; in perspective mode it holds the
	/// camera's offset along its forward axis.
	/// </summary>
	float zoomValue{ get; set; }
	float moveValue{ get; set; }

	public RenderTexture renderTexture { get; private set; }

	/// <summary>
	/// The camera-to-model distance at the default position; it is the reference for the pivot
	/// scale in perspective mode.
	/// </summary>
	float defaultDistance { get; set; }

	/// <summary>
	/// Turning the preview on or off also activates or deactivates the camera GameObject, which
	/// stops or starts rendering.
	/// </summary>
	public virtual bool enablePreview{ get { return _enablePreview; } set{ _enablePreview = value; previewCamera.gameObject.SetActive (value); } }
    #endregion

    public static PreviewSpace Create(string viewerPath, PreviewSetting setting)
	{
		// Instantiate runs Awake, which claims a slot, before the setting is applied.
		PreviewSpace previewCameraScript = GameObject.Instantiate(Resources.Load<GameObject>(viewerPath)).GetComponent<PreviewSpace>();
		previewCameraScript.SetPreviewSetting(setting);
		return previewCameraScript;
	}

    #region Unity_Methods
    protected virtual void Awake()
	{
		int viewerIndex = allViewerList.FindIndex(
			( PreviewSpace viewer ) =>
			{
				return !viewer;
			}
			);
		// For example, with three live viewers and no destroyed entries, the index is 3 and the
		// viewer sits at (0, -3000, -3000).
		if (viewerIndex < 0 || viewerIndex >= allViewerList.Count)
		{ // ターゲットインデックスが有効域を超えてたら新規に追加
			viewerIndex = allViewerList.Count;
			allViewerList.Add(this);
		}
		else
		{ // 無効域の要素に再設定
			allViewerList[viewerIndex] = this;
		}
		transform.position = ViewerStartPos + ViewerOffset * viewerIndex;
	}

    #endregion

    protected virtual void OnDestroy()
	{
		if (renderTexture)
		{
			// The texture is detached from the camera before it is released so the camera never
			// points at a destroyed texture.
			previewCamera.targetTexture = null;
			renderTexture.Release();
			GameObject.Destroy(renderTexture);
		}
	}

    // RenderTexture の作成。
    public void SetPreviewSetting(PreviewSetting setting)
	{
		// The old size is read before the setting is replaced, because the comparison below needs
		// it.
		Vector2 prevSize = previewSetting != null ? previewSetting.previewSize : Vector2.zero;
		previewSetting = setting;

		if (!renderTexture || prevSize != setting.previewSize)
		{
			if (renderTexture)
			{
				renderTexture.Release();
				GameObject.Destroy(renderTexture);
			}
			renderTexture = CreateRenderTexture(setting.previewSize);
			previewCamera.targetTexture = renderTexture;
		}
		previewLights.SetActive(previewSetting.enableLight);
		previewCamera.orthographic = previewSetting.orthographic;
		if (!previewSetting.orthographic)
		{
			// In perspective mode defaultZoomValue is applied as the field of view in degrees, not
			// as a distance.
			previewCamera.fieldOfView = previewSetting.defaultZoomValue;
		}
		// This reference distance must be refreshed for every setting, because
		// UpdateCameraPivotPosition divides by it.
		defaultDistance = (previewSetting.defaultCameraPos - modelRoot.transform.localPosition).magnitude;
	}

	#region Create_RenderTexture
	private RenderTexture CreateRenderTexture(Vector2 imageSize)
	{
		// The requested size passes through graphicConfig.GetImageSize, and the result is rounded
		// to whole pixels; the texture has a 24-bit depth buffer.
		Vector2 size = SceneManager.inst.graphicConfig.GetImageSize(imageSize);
		RenderTexture rt = new RenderTexture(Mathf.RoundToInt(size.x), Mathf.RoundToInt(size.y), 24, RenderTextureFormat.ARGB32, RenderTextureReadWrite.Default);
		rt.Create();
		return rt;
	}
	#endregion Create_RenderTexture

	/// <summary>
	/// Offsets follow the camera's current forward and up axes, so the angle must be set before
	/// this is called, as ResetPreviewSpace does.
	/// </summary>
	private Vector3 CalcCameraPosition(float moveVal, float zoomVal)
	{
		return previewSetting.defaultCameraPos + previewCamera.transform.forward * zoomVal + previewCamera.transform.up * moveVal;
	}

	/// <summary> 状態の初期化 </summary>
	public virtual void ResetPreviewSpace()
	{
		moveValue = 0f;
		previewCamera.transform.localEulerAngles = previewSetting.defaultCameraAngle;
		if (previewSetting.orthographic)
		{
			// The orthographic camera stays at the default position; zoom only changes
			// orthographicSize.
			zoomValue = previewSetting.defaultZoomValue;
			previewCamera.orthographicSize = zoomValue;
			previewCamera.transform.localPosition = previewSetting.defaultCameraPos;
		}
		else
		{
			zoomValue = 0f;
			previewCamera.transform.localPosition = CalcCameraPosition(moveValue, zoomValue);
		}

		UpdateCameraPivotPosition();
		modelRoot.localEulerAngles = previewSetting.defaultModelAngle;
	}

	public void Zoom(float speed)
	{
		if (!previewSetting.enableZoom) return;
		if (previewSetting.orthographic)
		{
			previewCamera.orthographicSize = GetPinchZoomOrthoSize(speed, previewSetting.cameraZoomInMax, previewSetting.cameraZoomOutMax);
		}
		else
		{
			previewCamera.transform.localPosition = GetPinchZoomPosition(speed, previewSetting.cameraZoomInMax, previewSetting.cameraZoomOutMax);
		}
		UpdateCameraPivotPosition();
	}

	#region Zoom_Perspective_and_Orthographic
	// Orthographic 専用
	private float GetPinchZoomOrthoSize(float speed, float inLimit, float outLimit)
	{
		// A positive speed shrinks the size, which zooms in. For example, size 1.5 with speed 0.01
		// and a frame time of 0.02 s gives 1.5 - 0.02 = 1.48, clamped to [inLimit, outLimit].
		zoomValue = Mathf.Clamp(zoomValue + (-speed * ZoomSpeed * Time.unscaledDeltaTime), inLimit, outLimit);
		return zoomValue;
	}

	// Perspective
	private Vector3 GetPinchZoomPosition(float speed, float inLimit, float outLimit)
	{
		// Here a positive speed adds to the forward offset; Clamp receives outLimit as the lower
		// bound and inLimit as the upper bound.
		zoomValue = Mathf.Clamp(zoomValue + (speed * ZoomSpeed * Time.unscaledDeltaTime), outLimit, inLimit);
		return CalcCameraPosition(moveValue, zoomValue);
	}
	#endregion Zoom_Perspective_and_Orthographic

	/// <summary>
	/// The ratio goes to SetLocalScaleX. For example, an orthographic size of 0.75 over a default
	/// of 1.5 gives 0.5. In perspective mode the distance ignores moveValue, so only zoom affects
	/// the scale.
	/// </summary>
	private void UpdateCameraPivotPosition()
	{
		if (previewSetting.orthographic)
		{
			cameraPivot.transform.SetLocalScaleX(zoomValue / previewSetting.defaultZoomValue);
		}
		else
		{
			float d = (previewSetting.defaultCameraPos + previewCamera.transform.forward * zoomValue - modelRoot.transform.localPosition).magnitude;
			cameraPivot.transform.SetLocalScaleX(d / defaultDistance);
		}

	}

	public void Rotate(float delta)
	{
		if (!previewSetting.enableRotate) return;

		// For example, delta 0.01 with a frame time of 0.02 s gives 360 × 0.01 × 100 × 0.02 = 7.2
		// degrees, applied about the up axis with the sign flipped.
		float angle = 360f * delta * RotateSpeed * Time.unscaledDeltaTime;
		modelRoot.Rotate(Vector3.up, -angle);
	}

	public void Move(float delta)
	{
		if (!previewSetting.enableMove) return;

		// Move does not update the pivot scale, which depends only on zoom.
		previewCamera.transform.localPosition = GetMovePosition(delta, previewSetting.cameraMoveUpMax, previewSetting.cameraMoveDownMax);
	}

	#region Move_AtlasView, Move_Exceed_Amount
	protected Vector3 GetMovePosition(float delta, float upLimit, float dowmLimit)
	{
		// The sign is flipped, so a positive delta lowers the camera; the total is clamped between
		// the down and up limits.
		moveValue += (-delta * MoveSpeed * Time.unscaledDeltaTime);
		moveValue = Mathf.Clamp(moveValue, dowmLimit, upLimit);
		// Orthographic zoom acts through orthographicSize, so the forward offset is left out here.
		return CalcCameraPosition(moveValue, previewSetting.orthographic ? 0f : zoomValue);
	}
	#endregion Move_AtlasView, Move_Exceed_Amount
}
}
