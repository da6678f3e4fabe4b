/*
 * Runs a hair salon screen as a temporary scene laid over the current field. Awake registers the
 * singleton and caches render settings, taking the values of the matching landscape when one is
 * found. The Start coroutine hides the main UI, fades out, builds a backdrop map and character
 * model 3000 units below the field, opens the menu and fades back in. Update spins the model from
 * drag, keyboard or pad input and eases the map camera between a start pose and a zoom pose.
 * CloseWindowTask undoes each step in reverse and destroys this object last.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HairSalonManager : MonoBehaviour
{
	/// <summary>
	/// When true and a model exists, horizontal drag rotates the model; it is set through IsRotate
	/// and cleared when closing.
	/// </summary>
	private bool m_isRotate;

	private TouchManager m_TouchMane;

	private SceneRenderSettings m_MainMapRenderSetting;

	private HairSalonMenu m_Menu;

	private Transform m_backGround;

	private static bool m_IsDebug;

	/// <summary>
	/// The zoom and start poses are local to the map camera's transform and are used as the ends of
	/// each camera move.
	/// </summary>
	private readonly Vector3 ZOOM_CAMERA_POS = new Vector3(3.63f, 0.65f, 13.3f);

	private readonly Vector3 ZOOM_CAMERA_ROT = new Vector3(-6f, 183f, 0f);

	private readonly Vector3 START_CAMERA_POS = new Vector3(3.63f, 0.57f, 14.5f);

	private readonly Vector3 START_CAMERA_ROT = new Vector3(0f, 183f, 0f);

	private readonly Vector3 START_BACK_POS = new Vector3(3.91f, 0.1f, 11f);

	private readonly Vector3 START_BACK_ROT = new Vector3(354f, 183f, 0f);

	/// <summary>
	/// Duration in seconds of every fade-out and fade-in on this screen.
	/// </summary>
	private const float BLACK_OUT_TIME = 0.2f;

	private const float CAMERA_MOVE_TIME = 0.3f;

	private Camera m_MapCamera;

	private Camera m_MainCamera;

	private GameObject m_BackMap;

	private GameObject m_CharaModel;

	private PlayerCamera m_PlayerCam;

	private CharacterSelectPlayer m_ModelFPC;

	/// <summary>
	/// Set in Awake and cleared in CloseWindowTask, so Instance is null before creation and after
	/// closing.
	/// </summary>
	private static HairSalonManager inst = null;

	private bool m_isCameraMoving;

	public Vector3 m_StartLerpCameraPos;

	private Vector3 m_EndLerpCameraPos;

	public Vector3 m_StartLerpCameraRot;

	private Vector3 m_EndLerpCameraRot;

	/// <summary>
	/// Flipped only when a camera move finishes, so it describes the pose the camera rests at, not
	/// the one it is heading to.
	/// </summary>
	private bool m_isZoomIn;

	private float m_StartTime;

	public bool IsCameraMoving
	{
		get
		{
			return this.m_isCameraMoving;
		}
	}

	public static HairSalonManager Instance
	{
		get
		{
			return HairSalonManager.inst;
		}
	}

	public bool IsRotate
	{
		get
		{
			return this.m_isRotate;
		}
		set
		{
			this.m_isRotate = value;
		}
	}

	public CharacterSelectPlayer Model
	{
		get
		{
			return this.m_ModelFPC;
		}
	}

	/// <summary>
	/// Awake runs during Instantiate, so Instance is set when this returns; the Start coroutine
	/// begins on a later frame.
	/// </summary>
	public static HairSalonManager Create()
	{
		GameObject gameObject = UnityEngine.Object.Instantiate(Resources.Load("ui/HairSalonMenu/HairSalonManager")) as GameObject;
		return gameObject.GetComponent<HairSalonManager>();
	}

	private void Awake()
	{
		HairSalonManager.inst = this;
		this.m_isRotate = false;
		this.m_TouchMane = CommonUtilBase.FindUnityComponent<TouchManager>();
		// Holds the render settings to restore on close; it is destroyed at the end of
		// CloseWindowTask.
		GameObject gameObject = new GameObject();
		gameObject.name = "RenderSettingChache";
		this.m_MainMapRenderSetting = gameObject.AddComponent<SceneRenderSettings>();
		this.m_MainMapRenderSetting.FromRenderSettings();
		FieldElement fieldElement = GlobalResources.instance.fieldData.find(NetManager.inst.channelFieldNo);
		// The last path segment is compared as a name prefix against every GameObject in the
		// scene, and the first match supplies its child render settings; for example
		// "maps/Field01" gives "Field01", which matches "Field01(Clone)".
		string[] array = fieldElement.landscape.Split(new char[]
		{
			'/'
		});
		if (array.Length > 0)
		{
			string landScapeName = array[array.Length - 1];
			GameObject[] array2 = UnityEngine.Object.FindObjectsOfType<GameObject>();
			foreach (GameObject gameObject2 in array2)
			{
				if (gameObject2.name.StartsWith(landScapeName))
				{
					SceneRenderSettings sceneRenderSettings = gameObject2.transform.GetComponentInChildren<SceneRenderSettings>();
					this.RenderSettingCopy(this.m_MainMapRenderSetting, sceneRenderSettings);
					break;
				}
			}
		}
	}

	public void RenderSettingCopy(SceneRenderSettings set1, SceneRenderSettings set2)
	{
		set1.fog = set2.fog;
		set1.fogColor = set2.fogColor;
		set1.fogMode = set2.fogMode;
		set1.fogDensity = set2.fogDensity;
		set1.fogStartDistance = set2.fogStartDistance;
		set1.fogEndDistance = set2.fogEndDistance;
		set1.ambientLight = set2.ambientLight;
		set1.skybox = set2.skybox;
		set1.haloStrength = set2.haloStrength;
		set1.flareStrength = set2.flareStrength;
	}

	private IEnumerator Start()
	{
		// Gameplay is blocked and the main UI hidden before fading, and both are restored only at
		// the end of CloseWindowTask.
		UIManager.MainUIVisible = false;
		SceneManager.invalidGamePlay = true;
		CommonUtilBase.CreateConnectDialog();
		yield return UGUI.FadeView.instance.FadeOutTask(BLACK_OUT_TIME);
		yield return this.Init();
		CommonUtilBase.DeleteConnectDialog();
		UGUI.FadeView.instance.FadeIn(BLACK_OUT_TIME);
		yield break;
	}

	private void Update()
	{
		// A drag across the full screen width turns the model 360 degrees; on a 1920-pixel screen
		// a 96-pixel drag turns it 18 degrees.
		if (this.m_isRotate && this.m_CharaModel != null)
		{
			float d = 0f;
			d = 360f * this.m_TouchMane.deltaMousePos.x / Screen.width;
			this.m_CharaModel.transform.Rotate(Vector3.up, -d);
		}
		if (this.m_CharaModel != null)
		{
			int num = 0;
			if (Input.GetKey(KeyCode.L))
			{
				num = 1;
			}
			else if (Input.GetKey(KeyCode.K))
			{
				num = -1;
			}
			// The pad is checked after the keys, so pad input overrides keyboard input; either
			// turns the model at 180 degrees per second.
			if (PadController.inst.isDown(ControllerAnalogSticks.LAS_LEFT))
			{
				num = 1;
			}
			else if (PadController.inst.isDown(ControllerAnalogSticks.RAS_RIGHT))
			{
				num = -1;
			}
			if (num == 1)
			{
				this.m_CharaModel.transform.Rotate(Vector3.up, -180f * Time.deltaTime);
			}
			else if (num == -1)
			{
				this.m_CharaModel.transform.Rotate(Vector3.up, 180f * Time.deltaTime);
			}
		}
		if (this.m_isCameraMoving)
		{
			// t is the elapsed share of CAMERA_MOVE_TIME, so 0.15 s into a move gives 0.5;
			// Vector3.Lerp clamps t, and once t passes 1 the pose is snapped to the end.
			float num2 = (Time.time - this.m_StartTime) / CAMERA_MOVE_TIME;
			this.m_MapCamera.transform.localPosition = Vector3.Lerp(this.m_StartLerpCameraPos, this.m_EndLerpCameraPos, num2);
			this.m_MapCamera.transform.localEulerAngles = Vector3.Lerp(this.m_StartLerpCameraRot, this.m_EndLerpCameraRot, num2);
			if (num2 > 1f)
			{
				this.m_MapCamera.transform.localPosition = this.m_EndLerpCameraPos;
				this.m_MapCamera.transform.localEulerAngles = this.m_EndLerpCameraRot;
				this.m_isCameraMoving = false;
				this.m_isZoomIn = !this.m_isZoomIn;
			}
		}
	}

	public static bool IsDebug
	{
		get
		{
			return HairSalonManager.m_IsDebug;
		}
		set
		{
			HairSalonManager.m_IsDebug = value;
		}
	}

	private IEnumerator Init()
	{
		// The callback clears the flag, and the loop waits for it before the model and menu are
		// created.
		bool isLoad = true;
		base.StartCoroutine(this.LoadMap(delegate(bool arg1)
		{
			isLoad = arg1;
		}));
		while (isLoad)
		{
			yield return null;
		}
		yield return this.AvatarModelCreate();
		this.CreateWindow();
		yield break;
	}

	private IEnumerator LoadMap(Action<bool> dst)
	{
		this.m_MainCamera = Camera.main;
		this.m_BackMap = UnityEngine.Object.Instantiate(Resources.Load("CharaSelectMap/CharaSelectMap")) as GameObject;
		// The map sits 3000 units below the field, and the model is lowered the same amount, so
		// neither appears in the field view.
		this.m_BackMap.transform.localPosition = new Vector3(0f, -3000f, 0f);
		this.m_backGround = this.m_BackMap.transform.Find("background");
		this.m_backGround.transform.localPosition = this.START_BACK_POS;
		this.m_backGround.transform.localEulerAngles = this.START_BACK_ROT;
		this.m_MapCamera = this.m_BackMap.transform.GetComponentInChildren<Camera>();
		// Removes the UI layers from the map camera so it draws only the 3D backdrop and model.
		this.m_MapCamera.cullingMask &= ~(1 << AvabelLayerMask.inst.UGUI | 1 << AvabelLayerMask.inst.UI | 1 << AvabelLayerMask.inst.WORK | 1 << AvabelLayerMask.inst.FULLSCREEN_UI | 1 << AvabelLayerMask.inst.OVERLAY_UI);
		// The player's audio listener, the main camera and the player camera are disabled here and
		// enabled again in CloseWindowTask.
		PlayerController.inst.gameObject.GetComponent<AudioListener>().enabled = false;
		this.m_MainCamera.enabled = false;
		PlayerCamera.inst.enabled = false;
		this.m_MapCamera.transform.localPosition = this.START_CAMERA_POS;
		this.m_MapCamera.transform.localRotation = Quaternion.Euler(this.START_CAMERA_ROT);
		PlayerController.inst.SetLightDirection();
		dst(false);
		yield break;
	}

	private IEnumerator AvatarModelCreate()
	{
		this.m_CharaModel = UnityEngine.Object.Instantiate<GameObject>((GameObject)Resources.Load("ui/CharacterCreateWindow/CharacterCreateModelShow"));
		this.m_ModelFPC = this.m_CharaModel.transform.Find("CharacterModel").GetComponent<CharacterSelectPlayer>();
		Vector3 localPosition = this.m_CharaModel.transform.localPosition;
		localPosition.y -= 3000f;
		this.m_CharaModel.transform.localPosition = localPosition;
		AvatarDisplay avatarDisplay = (AvatarDisplay)PlayerController.inst.GetAvatar.Clone();
		avatarDisplay.headId = 0;
		yield break;
	}

	public IEnumerator Close()
	{
		yield return base.StartCoroutine(this.CloseWindowTask());
		yield break;
	}

	/// <summary>
	/// Returns false and does nothing while a move is running or the camera is already zoomed in;
	/// StartZoomOut is the mirror case.
	/// </summary>
	public bool StartZoomIn()
	{
		if (this.m_isZoomIn || this.m_isCameraMoving)
		{
			return false;
		}
		this.StartMoveCamera(this.START_CAMERA_POS, this.START_CAMERA_ROT, this.ZOOM_CAMERA_POS, this.ZOOM_CAMERA_ROT);
		return true;
	}

	public bool StartZoomOut()
	{
		if (!this.m_isZoomIn || this.m_isCameraMoving)
		{
			return false;
		}
		this.StartMoveCamera(this.ZOOM_CAMERA_POS, this.ZOOM_CAMERA_ROT, this.START_CAMERA_POS, this.START_CAMERA_ROT);
		return true;
	}

	/// <summary>
	/// Records the start time and both poses; Update performs the move on later frames.
	/// </summary>
	private void StartMoveCamera(Vector3 startPos, Vector3 startRot, Vector3 endPos, Vector3 endRot)
	{
		this.m_StartTime = Time.time;
		this.m_StartLerpCameraPos = startPos;
		this.m_StartLerpCameraRot = startRot;
		this.m_EndLerpCameraPos = endPos;
		this.m_EndLerpCameraRot = endRot;
		this.m_isCameraMoving = true;
	}

	/// <summary>
	/// The fade-out hides the camera swap and object teardown, and the cached render settings are
	/// applied before the fade-in so the field reappears lit as before.
	/// </summary>
	private IEnumerator CloseWindowTask()
	{
		this.m_isRotate = false;
		yield return UGUI.FadeView.instance.FadeOutTask(BLACK_OUT_TIME);
		if (this.m_Menu != null)
		{
			UnityEngine.Object.Destroy(this.m_Menu.gameObject);
		}
		this.m_Menu = null;
		this.m_MainCamera.enabled = true;
		this.m_MapCamera.enabled = false;
		PlayerCamera.inst.enabled = true;
		PlayerController.inst.gameObject.GetComponent<AudioListener>().enabled = true;
		this.m_MainMapRenderSetting.ToRenderSettings();
		if (this.m_BackMap != null)
		{
			UnityEngine.Object.DestroyImmediate(this.m_BackMap);
		}
		if (this.m_CharaModel != null)
		{
			UnityEngine.Object.DestroyImmediate(this.m_CharaModel);
		}
		this.m_CharaModel = null;
		yield return UGUI.FadeView.instance.FadeInTask(BLACK_OUT_TIME);
		UIManager.MainUIVisible = true;
		SceneManager.invalidGamePlay = false;
		if (this.m_MainMapRenderSetting != null)
		{
			UnityEngine.Object.DestroyImmediate(this.m_MainMapRenderSetting.gameObject);
		}
		HairSalonManager.inst = null;
		// This call comes last because this coroutine runs on the object being destroyed.
		UnityEngine.Object.DestroyImmediate(base.gameObject);
		yield break;
	}

	private void CreateWindow()
	{
		this.m_Menu = HairSalonMenu.Create();
	}
}
