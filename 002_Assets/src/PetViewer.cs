/*
 * Shows a pet's 3D model in a viewport panel and lets the user rotate and zoom it. Create or Init
 * starts InitTask, which destroys any earlier model and material and loads the model through
 * AssetBundleManager. It parents and scales the model under the model root and takes camera
 * position and viewport size from the pet's preview setting. Then it swaps in a cloned material
 * with a preview shader. LateUpdate drives touch, auto, key and pad rotation while a model exists,
 * plus pinch, key and scroll-wheel zoom, clamped to limits derived from the default viewport size.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ペット図鑑のモデルを表示
/// </summary>
public class PetViewer : UiPanelControl
{
	public static readonly Vector3 MODEL_SCALE = new Vector3(800, 800, 800);
	public static readonly float EFFECT_SCALE = 2.0f;
	private static readonly float ZOOMIN_COEFFICIENT = 0.5f;
	private static readonly float ZOOMOUT_COEFFICIENT = 2.0f;

	/// <summary>
	/// Stored in m_FingerID while no finger is rotating the model.
	/// </summary>
	const int INVALID_FINGER_ID = -255;
	
	public bool IsLoadModel { get { return m_isLoadModel; } }

	[SerializeField]
	float m_RotSpeed;
	[SerializeField]
	protected string m_ModelPath;
	[SerializeField]
	Camera m_Camera;
	[SerializeField]
	protected GameObject m_ModelRoot;
	[SerializeField]
	UIViewport m_ViewPort;
	[SerializeField]
	UIViewport m_UIViewPort;
	[SerializeField]
	Camera m_UICamera;
	[SerializeField]
	private bool m_enableZoom;
	[SerializeField]
	private UILabel m_resetButtonLabel;

	private readonly Vector3 DefaultModelRotation = new Vector3(0.0f, 20.0f, 0.0f);
	/// <summary>
	/// Viewport size the reset button restores; InitTask replaces it with the preview setting's
	/// value once a model loads.
	/// </summary>
	private float DefalutViewpotSize = 1.6f;
	/// <summary>
	/// 自動回転可能化.
	/// </summary>
	public bool EnableAutoRotate { get; set; }
	/// <summary>
	/// モデルGameObjectを親のビューポート範囲を超えて表示させるため、回転処理をこちらで実装.
	/// </summary>
	private TouchManager m_TouchMane;

	/// <summary>
	/// モデルを含む親オブジェクト.
	/// </summary>
	public GameObject ModelRoot { get { return m_ModelRoot; } }

	/// <summary>
	/// モデル.
	/// </summary>
	protected GameObject m_Model;
	/// <summary>
	/// Animationコンポーネント.
	/// </summary>
	protected Animation m_AnimCom;
	/// <summary>
	/// マテリアル.
	/// </summary>
	protected Material m_Mat;
	/// <summary>
	/// GameObjectを回転させるために使用する指.
	/// </summary>
	int m_FingerID;
	/// <summary>
	/// GameObjectを回転させているかどうか.
	/// </summary>
	bool m_IsTouchRot;

	/// <summary>
	/// モデルの取得.
	/// </summary>
	public GameObject Model { get { return m_Model; } }
	/// <summary>
	/// モデルの表示非表示.
	/// </summary>
	public bool EnableModel
	{
		// Setting does nothing without a model; the UI camera is switched on or off together with
		// the model. Getting returns false when there is no model.
		set
		{
			if (m_Model != null)
			{
				m_Model.gameObject.SetActive(value);
				if (m_UICamera != null)
				{
					m_UICamera.gameObject.SetActive(value);
				}
			}
		}
		get
		{
			return (m_Model != null ? m_Model.gameObject.activeSelf : false);
		}
	}

	/// <summary>
	/// モデルの読み込み待ち.
	/// </summary>
	protected bool m_isLoadModel;
	/// <summary>
	/// 初期化.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		// リソースがあればカメラを無効化
		if (m_UICamera != null)
		{
			m_UICamera.gameObject.SetActive(false);
		}

		// Drag deltas for touch rotation come from this TouchManager; if none is found,
		// RotateTouch does nothing.
		m_TouchMane = CommonUtilBase.FindUnityComponent<TouchManager>();

		m_ViewPort.sourceCamera = UICamera.mainCamera;
		if (m_UIViewPort != null)
		{
			m_UIViewPort.sourceCamera = UICamera.mainCamera;
		}

		// This overrides the serialized value: 36 degrees per second, so one full auto-rotation
		// takes 10 seconds.
		m_RotSpeed = 36.0f;
		EnableAutoRotate = false;

		m_FingerID = INVALID_FINGER_ID;
		m_IsTouchRot = false;
		m_ModelRoot.transform.parent.position = new Vector3(0, -6553600.0f, 0);
	}

	/// <summary>
	/// 作成
	/// </summary>
	/// <param name="petsElement">ペット情報.</param>
	public static PetViewer Create ( PetsElement petsElement )
	{
		// Returns null when the prefab could not be created; otherwise Init starts the
		// asynchronous load.
		GameObject viewObj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/Pet/PetViewer", false);
		PetViewer petViewer = null;

		if( viewObj != null )
		{
			petViewer = viewObj.GetComponent<PetViewer>();
			petViewer.Init ( petsElement );
		}

		return petViewer;
	}
	private void Start()
	{
		if( m_resetButtonLabel != null )
		{
			m_resetButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.TABLE_DATA_MY_PAGE_DICE_CONFIRM_YES );
		}
	}

	/// <summary>
	/// ペットモデルの初期化
	/// </summary>
	/// <param name="petsElement">ペット情報</param>
	public void Init ( PetsElement petsElement )
	{
		StartCoroutine(InitTask(petsElement));
	}
	public virtual IEnumerator InitTask(PetsElement petsElement)
	{
		// リソースがあればカメラを無効化
		if (m_UICamera != null)
		{
			m_UICamera.gameObject.SetActive(false);
		}

		// A reloaded model inherits the previous model's active state, so a hidden viewer stays
		// hidden after a new pet is loaded.
		bool visible = true;
		// モデルを消去
		if (m_Model != null)
		{
			visible = m_Model.gameObject.activeSelf;
			Destroy(m_Model);
			if (m_Mat != null)
			{
				Destroy(m_Mat);
			}
		}
		m_Model = null;
		m_Mat = null;

		m_ModelPath = petsElement.FullModelPath;	// モデル

		string err_text = string.Empty;
		Object resObj = null;

		// IsLoadModel reports true from here until the load has finished, whether or not it
		// succeeded.
		m_isLoadModel = true;
		// The callback stores the error text and the loaded object; if loading fails, resObj stays
		// null and the viewer ends with no model, though the cameras are still re-enabled.
		yield return AssetBundleManager.LoadResourceStart((string arg1, Object arg2) => { err_text = arg1; resObj = arg2; }
		, m_ModelPath
		, AssetBundleManager.UnloadTiming.SceneLoad
		, AssetBundleManager.LOAD_PRIORITY.NORMAL);
		if (resObj != null)
		{
			m_Model = Instantiate(resObj) as GameObject;
		}
		
		m_isLoadModel = false;
		m_ViewPort.sourceCamera = UICamera.mainCamera;
		if (m_UIViewPort != null)
		{
			m_UIViewPort.sourceCamera = UICamera.mainCamera;
		}

		if (m_UICamera != null)
		{
			m_UICamera.gameObject.SetActive(true);
		}

		if (m_Model)
		{
			m_Model.transform.parent = m_ModelRoot.transform;
			m_Model.transform.localPosition = Vector3.zero;
			m_Model.transform.localEulerAngles = DefaultModelRotation;
			m_Model.transform.localScale = MODEL_SCALE;

			var setting = GlobalResources.instance.previewSettingData.Find(petsElement.preview_setting);
			m_Camera.transform.localPosition = setting.camera_position;
			DefalutViewpotSize = setting.view_size * 0.01f;	// サーバー経由で倍率をもらっている.右ビューポートの1/2. そのままだと倍率が大きいので/100で補正.
			// Example: a view_size of 160 gives a default size of 1.6, a zoom-in limit of 0.8 and
			// a zoom-out limit of 3.2.
			m_ZoomInLimit = DefalutViewpotSize * ZOOMIN_COEFFICIENT;
			m_ZoomOutLimit = DefalutViewpotSize * ZOOMOUT_COEFFICIENT;
			m_ViewPort.fullSize = DefalutViewpotSize;
			m_AnimCom = m_Model.GetComponent<Animation>();

			ShaderChange();
			// Restores the earlier model's active state after ShaderChange has toggled visibility.
			EnableModel = visible;

			ParticleSystem effect = this.gameObject.GetComponentInChildren<ParticleSystem>();
			if( effect != null ) {
				// Scales the first child particle system found by the effect factor.
				effect.startSize *= EFFECT_SCALE;
			}
		}
	}

	/// <summary>
	/// シェーダーを変換
	/// </summary>
	protected virtual void ShaderChange()
	{
		bool visible = m_Model.gameObject.activeSelf;
		// アクティブでないとマテリアル取れない
		EnableModel = true;

		// The material is cloned so that changing its shader does not alter the shared asset. The
		// clone is kept in m_Mat so DestroyModel, InitTask or OnDestroy can destroy it. A skinned
		// mesh renderer takes priority over a plain MeshRenderer, and only that one renderer is
		// changed.
		var skinnedMeshRenderer = m_Model.GetComponentInChildren<SkinnedMeshRenderer>();
		if (skinnedMeshRenderer != null)
		{
			m_Mat = new Material(skinnedMeshRenderer.sharedMaterial);
			// If no preview shader exists for the original shader name, the clone keeps the
			// original shader.
			var previewShader = avatargen.shaders.GetPreviewShader(skinnedMeshRenderer.sharedMaterial.shader.name);
			if (previewShader)
			{
				m_Mat.shader = previewShader;
			}
			skinnedMeshRenderer.sharedMaterial = m_Mat;
		}
		else {
			var meshRenderer = m_Model.GetComponentInChildren<MeshRenderer>();
			if(meshRenderer != null) {
				m_Mat = new Material(meshRenderer.sharedMaterial);
				var previewShader = avatargen.shaders.GetPreviewShader(meshRenderer.sharedMaterial.shader.name);
				if (previewShader)
				{
					m_Mat.shader = previewShader;
				}
				meshRenderer.sharedMaterial = m_Mat;
			}
		}
		EnableModel = visible;
	}

	/// <summary>
	/// 毎フレーム処理.
	/// </summary>
	protected override void LateUpdate()
	{
		// Zoom runs every frame regardless of the model; ZoomModelKey checks for one itself,
		// PinchZoom does not.
		if (m_Model != null)
		{
			RotateModel();
			RotateModelKey();
		}

		PinchZoom();
		ZoomModelKey();
	}

	/// <summary>
	/// モデル回転.
	/// </summary>
	void RotateModel()
	{
		// 回転中は自動回転しない
		if (!m_IsTouchRot)
		{
			// タッチ状態を判定
			TouchCheck();

			// Turns the forward vector by m_RotSpeed degrees per second about the world y axis,
			// but only while no finger holds the model.
			if (EnableAutoRotate)
			{
				//自動回転
				m_Model.transform.forward = Quaternion.Euler(0, m_RotSpeed * Time.deltaTime, 0) * m_Model.transform.forward;
			}
		}
		else
		{
			// タッチを離しているか判定
			ReleaseTouchCheck();
			// タッチ操作による回転
			RotateTouch();
		}
	}

	void RotateTouch()
	{
		if (m_TouchMane != null)
		{
			// Drag is scaled by screen width: moving 540 pixels on a 1080-pixel-wide screen
			// rotates 180 degrees, and dragging right gives a negative angle.
			float sizeRate = m_TouchMane.deltaMousePos.x / Screen.width;
			float angle = 360.0f * sizeRate;
			m_Model.transform.Rotate(Vector3.up, -angle);
		}
	}

	void TouchCheck()
	{
		// The first touch inside the camera viewport claims rotation and registers its finger id
		// with TouchManager; ReleaseTouchCheck ends rotation once TouchManager no longer lists
		// that id.
		for (int i = 0; i < Input.touchCount; ++i)
		{
			Touch touch = Input.GetTouch(i);
			if (touch.phase == TouchPhase.Began ||
				touch.phase == TouchPhase.Moved ||
				touch.phase == TouchPhase.Stationary)
			{
				//カメラの表示内かどうか
				if (IsTouchCameraViewPort(touch.position))
				{
					//現在のタッチを判定IDに入れる
					m_FingerID = touch.fingerId;
					//宣言済みのIDかどうか確認、使用中のIDをTouchManagerのリストに入れておく
					TouchManager.AddUsedFingerId(m_FingerID);
					//タッチしているよフラグon
					m_IsTouchRot = true;
					break;
				}
			}
		}
	}

	void ReleaseTouchCheck()
	{
		//固有IDが使用中のIDのリスト内にあるか確認
		if (!TouchManager.ContainsFingerId(m_FingerID))
		{
			//タッチ判定用の指フラグをオフに
			m_IsTouchRot = false;
			//固有の指判定IDを無効の値に
			m_FingerID = INVALID_FINGER_ID;
		}
	}


	bool IsTouchCameraViewPort(Vector2 in_touchPos)
	{
		//カメラがセットされているか確認
		if (m_Camera != null)
		{
			//画面の座標（ピクセル）領域の真ん中のポイントをピクセル座標の位置に捨てる
			var view_pos = m_Camera.ScreenToViewportPoint(new Vector3(in_touchPos.x, in_touchPos.y, 0));
			//カメラの範囲内なら
			if ((view_pos.x >= 0 && view_pos.x <= 1) && (view_pos.y >= 0 && view_pos.y <= 1))
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// モデル破棄.
	/// </summary>
	public void DestroyModel()
	{
		if (m_Model != null)
		{
			Destroy(m_Model);
		}
		if (m_Mat != null)
		{
			Destroy(m_Mat);
		}
		m_Model = null;
		m_Mat = null;
		m_ModelPath = string.Empty;
		m_AnimCom = null;
	}

	/// <summary>
	/// キーボードでのモデル回転.
	/// </summary>
	void RotateModelKey()
	{
		if (m_Model == null)
		{
			return;
		}

		int addrot = 0;
		if (Input.GetKey(KeyCode.L))
		{
			addrot = 1;
		}
		else if( Input.GetKey(KeyCode.K) )
		{
			addrot = -1;
		}

		// Stick input is checked after the keys, so it overrides them when both are held.
		if( PadController.inst.isDown(ControllerAnalogSticks.RAS_RIGHT) )
		{
			addrot = 1;
		}
		else if( PadController.inst.isDown(ControllerAnalogSticks.RAS_LEFT) )
		{
			addrot = -1;
		}

		if (addrot == 1)
		{
			// Turns 180 degrees per second; L or right stick gives a negative angle, and K or left
			// stick a positive one.
			m_Model.transform.Rotate(Vector3.up, -180.0f * Time.deltaTime);
		}
		else if( addrot == -1 )
		{
			m_Model.transform.Rotate(Vector3.up, 180.0f * Time.deltaTime);
		}
	}

	private void OnDestroy()
	{
		if (m_Mat != null)
		{
			Destroy(m_Mat);
		}
		m_Mat = null;
	}

	/// <summary>
	/// Zoom keys step fullSize by 0.05 per frame. The mouse wheel applies only when no zoom key is
	/// held and the pointer is over the camera viewport. Every result is clamped between
	/// m_ZoomInLimit and m_ZoomOutLimit.
	/// </summary>
	private void ZoomModelKey()
	{
		if ( ! m_enableZoom )
		{
			return;
		}

		if (m_Model == null)
		{
			return;
		}

		if (m_Camera == null)
		{
			return;
		}

		if (Input.GetKey(KeyCode.I)) //拡大
		{
			m_ViewPort.fullSize = Mathf.Clamp(m_ViewPort.fullSize + 0.05f, m_ZoomInLimit, m_ZoomOutLimit);
		}
		else if (Input.GetKey(KeyCode.O)) //縮小
		{
			m_ViewPort.fullSize = Mathf.Clamp(m_ViewPort.fullSize - 0.05f, m_ZoomInLimit, m_ZoomOutLimit);
		}
		else if (IsTouchCameraViewPort(Input.mousePosition))
		{
			//	ズームイン・ズームアウト
			m_ViewPort.fullSize = Mathf.Clamp(m_ViewPort.fullSize + Input.GetAxis("Mouse ScrollWheel"), m_ZoomInLimit, m_ZoomOutLimit);
		}
	}

	/// <summary>
	/// ピンチによるズーム.
	/// </summary>
	private void PinchZoom()
	{
		if ( !m_enableZoom )
		{
			return;
		}

		if(!updatePinchState())
		{
			return;
		}
		
		//ピンチ
		m_ViewPort.fullSize = Mathf.Clamp(m_ViewPort.fullSize + GetPinchDistanceDiff(), m_ZoomInLimit, m_ZoomOutLimit);
	}

	private bool updatePinchState()
	{
		if( ! m_isPinch )
		{
			// A pinch starts only with two or more touches whose first two lie inside the
			// viewport; once started, it continues while two touches remain, even if they leave
			// the viewport.
			this.m_isPinch = Input.touchCount >= 2 && IsTouchCameraViewPort(Input.GetTouch(0).position) && IsTouchCameraViewPort(Input.GetTouch(1).position);
		}
		else
		{
			m_isPinch = Input.touchCount >= 2;
		}

		return m_isPinch;
	}

	/// <summary>
	/// ピンチイン・ピンチアウトで拡大・縮小.
	/// </summary>
	private float GetPinchDistanceDiff()
	{
		float distance = 0.0f;

		if (Input.touchCount >= 2)
		{
			Touch touchZero = Input.GetTouch(0);
			Touch touchOne = Input.GetTouch(1);
			// Returns the previous finger separation minus the current one: spreading from 100 to
			// 120 pixels gives -20, so fullSize shrinks. Pinching together makes it grow, and
			// fewer than two touches give 0.
			Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
			Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

			//距離の差
			float nowPinchDistance = (touchZeroPrevPos - touchOnePrevPos).magnitude;
			float prevPinchDistance = (touchZero.position - touchOne.position).magnitude;
			distance = nowPinchDistance - prevPinchDistance;
		}

		return distance;
	}
	public override void OnChildClick(GameObject component)
	{
		switch (component.name)
		{
		case "ResetButton":	// ペットの向きリセット
			if (m_Model == null || !m_Model.gameObject.activeInHierarchy)
			{
				// 表示されていない状態ではリセットされては困る( PetHomePageのPetSupport隠しと同時にペットモデル回転中の場合リセットされてしまう )
				return;
			}
			// Reset restores both the initial rotation and the default viewport size.
			m_Model.transform.rotation = Quaternion.Euler(DefaultModelRotation);
			m_ViewPort.fullSize = DefalutViewpotSize;
			break;
		}
	}

	/// <summary>
	/// These defaults hold until a model loads; InitTask then sets the limits to 0.5 and 2 times
	/// the default viewport size.
	/// </summary>
	private float m_ZoomInLimit = 1.0f;
	private float m_ZoomOutLimit = 2.0f;
	private bool m_isPinch;
}
