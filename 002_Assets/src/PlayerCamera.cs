/*
 * Runs the main camera as a follow camera that orbits a target transform, updated from LateUpdate.
 * Each frame it first restores the transform saved before the last frame's effect offset. It then
 * turns TouchButtonManager camera-analog and wheel input into yaw and pitch speeds, which
 * skill-mode or face-forward auto-turns can override. It clamps pitch and distance and places the
 * camera behind a smoothed look-at point. The pre-effect transform is stored before
 * CameraEffectController.OnUpdate so the next frame can undo the shake or zoom. While a weapon is
 * boarded, LateUpdate only updates distance and recoil, and SetLookAtAndPos does the positioning.
 */
using UnityEngine;

public class PlayerCamera : MonoBehaviour
{
	//　インスタンス変数
	public	static	PlayerCamera	inst;
	
	// ターゲットとなるオブジェクトのTransform
	private	Transform			_targetTransform;
	
	//　カメラの初期化用定数
	private	const	float			distanceIni				=		11.0f;
	/// <summary>
	/// In free mode the wheel keeps distance between 3 and 13; viewer mode lifts both bounds and
	/// debug mode lifts only the upper one.
	/// </summary>
	private	const	float			distanceMax				=		13.0f;
	private	const	float			distanceMin				=		3.0f;
	private	float					distance;
	/// <summary>
	/// Starts at distanceIni in Start; only SaveCurrentDistance and LoadSavedDistance touch it
	/// afterwards.
	/// </summary>
	private	float					savedDistance;
	private	Quaternion				saveRotate;
	
	private	const	float			lookAtAdjustHeight		=		1.8f;	//	カメラの注視点を補正
	/// <summary>
	/// Besides offsetting the look-at point along the camera's right vector, this value also scales
	/// drag deltas in the Type2 control path.
	/// </summary>
	private	const	float			lookAtAdjustHorizontal	=		0.3f;	// 仮想水平線を補正
	/// <summary>
	/// Pitch in degrees that ResetRotation applies.
	/// </summary>
	private	const	float			rotateXIni				=		23.0f;
	/// <summary>
	/// Smoothed orbit centre: lerped toward the raised target in LateUpdate and snapped to it in
	/// MoveImmediate.
	/// </summary>
	private			Vector3			camLookAt;
	
	//固定カメラの値
	private	float					fixedDistance;
	/// <summary>
	/// These limits replace the free-mode ones only while isFixedCameraMode is set and
	/// isFixedCameraDisable is not; SetFixedCameraData fills them.
	/// </summary>
	private	float					fixedRotateXMax;
	private	float					fixedRotateXMin;
	private	float					fixedDistanceMin;
	private	float					fixedDistanceMax;

	//スキル発動時のカメラ回転モード
	private	bool					inSkillMode				= false;
	/// <summary>
	/// Skill mode auto-yaws until the camera's ground direction lines up with source-to-target;
	/// horizontal input above the threshold or MoveForward ends it.
	/// </summary>
	private	Vector3					skillModeTargetPos		= Vector3.zero;
	private	Vector3					skillModeSourcePos		= Vector3.zero;
	private	float					skillModeMaxVelocity	= 10f;
	private	CameraEffectController	cameraEffectController;

	//スキル発動時のプレイヤー正面回転モード
	private bool					movePlayerForward		= false;
	/// <summary>
	/// Captured once in MoveForward, so later turns of the target are not followed.
	/// </summary>
	private	Vector3					targetForward			= Vector3.zero;

	private TargetCameraWork        trCameraWork            = null;
	
	//　デバッグ用フラグ
	public	bool					isDebugCamMode;
	public  bool                    isViewerCameraMode;
	public  bool                    isFixedCameraMode;
	public	bool					isFixedCameraDistanceMove;
	public  bool                    isFixedCameraDisable;

	// 前回フレームのエフェクト更新を受けているか
	
	private	Vector3					savedPosition;
	private	Quaternion				savedRotation;
	/// <summary>
	/// Set when an effect moved the camera this frame, telling the next LateUpdate to restore
	/// savedPosition and savedRotation first.
	/// </summary>
	private	bool					isUpdatedPrevEffect = false;

	//　カメラの移動感度定数
	//　マウスのInputが[0.0f to 0.2f]の間を0度/sから1080度/sまでのInputが入る
	private	float					moveDelay				= 10.0f;
	private	float					rotateInputMaxDist		= 0.2f;
	private	float					rotateXMax				= 45.0f;
	private	float					rotateXMin				= -10.0f;
	/// <summary>
	/// Last frame's analog value; Type2 rotates by the change since then.
	/// </summary>
	private Vector2                 prevDragValue           = Vector2.zero;

	private	bool					isBoading               = false;
	private WvWWeaponElement		boardingWeapon          = null;

	//	重力に対する攻城兵器の反動
	private float					firstMoveTime           = 0f;
	private float					moveLength              = 0f;
	/// <summary>
	/// Extra distance from weapon recoil: it ramps from 0 up to moveLength over firstMoveTime, then
	/// back down over reverceTime, and SetLookAtAndPos adds it.
	/// </summary>
	private float					NowLength               = 0f;
	private float					reverceTime             = 0f;
	private float					shakeStartTime          = 0f;
	
	private	bool					isWeaponShaking         = false;

    private Transform               eventTargetTransform 
    { 
        get; set; 
    }

	private Transform				targetTransform
	{
		// An event target overrides the normal one, and the setter writes only the normal one, so
		// SetTarget has no visible effect while an event target is set.
		get { return eventTargetTransform == null ? _targetTransform : eventTargetTransform; }
		set { _targetTransform = value; }
	}

	private float					rotateSpeedH
	{
		// Type2 at sensitivity 50 gives 200 + 100 * 0.6 = 260 degrees per second; the other
		// control type stays at 200.
		get { return cameraType ? 200.0f + 100.0f * rotateSpeedOption : 200.0f; }
	}
	private float					rotateSpeedV
	{
		get { return cameraType ? 100.0f : 200.0f; }
	}
	private float					rotateInputThresholdH
	{
		get { return 0.01f; }
	}
	private float					rotateInputThresholdV
	{
		get { return cameraType ? 0.01f : 0.05f; }
	}
	
	private float rotateSpeedOption
	{
		//　0~100の範囲を0.2~0.9の範囲に変換、0.2未満の場合には回転しない
		get { return SceneManager.inst.controlConfig.cameraSensitivity * 0.01f * 0.8f + 0.2f; }
	}
	
	public Vector3 LookAtAdjustHorizontal
	{
		get { return Camera.main.transform.right.normalized * lookAtAdjustHorizontal; }
	}

	public float Distance { get { return distance; } }

	Config.ControlConfig.CameraShakeType	ShakeScaleType
	{
		get { return SceneManager.inst.controlConfig.cameraShakeType; }
	}

	private bool cameraType
	{
		get
		{
			// True selects the drag style (Type2); false selects the stick style, where input is
			// read directly as a deflection.
			return SceneManager.inst.controlConfig.cameraControlType == Config.ControlConfig.CameraControlType.Type2;
		}
	}

	public TargetCameraWork TargetCameraWork
	{
		get { return this.trCameraWork; }
	}
	
	
	void Awake()
	{
		// Only the first instance to wake registers itself. Every instance adds its own
		// CameraEffectController and looks up TargetCameraWork on the GameSystem object.
		if (inst == null) { inst = this; }
		
		cameraEffectController = base.gameObject.AddComponent<CameraEffectController>();

		trCameraWork = GameObject.Find("GameSystem").GetComponent<TargetCameraWork>();
	}
	
	// Use this for initialization
	void Start()
	{
		// The initial target is the transform of the object carrying the PlayerController found on
		// this object.
		targetTransform = GetComponent<PlayerController>().gameObject.transform;
		
		distance = distanceIni;

		savedDistance = distanceIni;
		
		camLookAt = targetTransform.position;
		// Starting at the raised target means the first lerp does not sweep in from the world
		// origin.
		camLookAt.y += lookAtAdjustHeight;
		
		inSkillMode = false;
		skillModeTargetPos = Vector3.zero;
		skillModeSourcePos = Vector3.zero;
		isUpdatedPrevEffect = false;
	}
	
	// Update is called once per frame
	void LateUpdate()
	{
		if (Camera.main == null)
		{
			// Leaving here also skips the analog refresh at the end.
			return;
		}
		
		Transform camTransform = Camera.main.transform;
			
		if (isUpdatedPrevEffect)
		{
			//　前回のupdateでカメラエフェクトを更新していたら、前回補正を無効化する
			camTransform.position = savedPosition;
			camTransform.rotation = savedRotation;
			isUpdatedPrevEffect = false;
		}

		// The boarded path skips orbit math and refreshes only the wheel channel; camera placement
		// is left to SetLookAtAndPos.
		if (isBoading)
		{
			BoardingUpdate();
			TouchButtonManager.AnalogRefresh(TouchButtonManager.AnalogType.CameraAnalogSave);
			return;
		}
		
		Vector2 analogInput = TouchButtonManager.GetAnalogData(TouchButtonManager.AnalogType.CameraAnalog);
		float wheelOutput = TouchButtonManager.GetAnalogData(TouchButtonManager.AnalogType.CameraAnalogSave).y;

		if (TouchButtonManager.On(TouchButtonManager.ButtonType.CameraReset))
		{
			MoveForward();
		}
		
		// Skill effects freeze user input, but skill-mode and face-forward auto-turns still run
		// below.
		if (cameraEffectController.IsPlayingSkillEffect)
		{
			analogInput = Vector2.zero;
			wheelOutput = 0.0f;
		}
		
		//　左右回転処理
		float rotOutputH = 0.0f;
		float rotOutputV = 0.0f;
		
		if (!cameraType)
		{
			rotOutputH = analogInput.x;
			rotOutputV = analogInput.y;
			// Stick style keeps only the dominant axis: (0.1, 0.05) gives yaw 0.1 and pitch 0, and
			// a tie goes to pitch.
			if (Mathf.Abs(rotOutputV) < Mathf.Abs(rotOutputH))
				rotOutputV = 0.0f;
			else
				rotOutputH = 0.0f;
		}
		else if (analogInput.sqrMagnitude > 0.0f)
		{
			// Drag delta times 0.3 / frame time: a 0.02 step at 60 fps gives 0.36. Zero input
			// leaves prevDragValue at zero, so the first frame of a new drag counts the whole
			// value as its delta.
			float v = lookAtAdjustHorizontal / Time.unscaledDeltaTime;
			rotOutputH = (analogInput.x - prevDragValue.x) * v;
			rotOutputV = (analogInput.y - prevDragValue.y) * v;
		}
		
		prevDragValue = analogInput;

		// In fixed mode the wheel changes distance only when isFixedCameraDistanceMove is set;
		// otherwise it is ignored.
		if (!isFixedCameraMode || isFixedCameraDisable)
		{
			distance -= wheelOutput;
			if (!isViewerCameraMode && !isDebugCamMode && distance > distanceMax) { distance = distanceMax; }
			if (!isViewerCameraMode && distance < distanceMin) { distance = distanceMin; }
		}
		else if (isFixedCameraDistanceMove)
		{
			distance -= wheelOutput;
			if (!isViewerCameraMode && !isDebugCamMode && distance > fixedDistanceMax) { distance = fixedDistanceMax; }
			if (!isViewerCameraMode && distance < fixedDistanceMin){ distance = fixedDistanceMin; }
		}

		float velocityH = 0.0f;
		
		// Dead zone is subtracted, then clamped to 0.2. Example: stick 0.11 with threshold 0.01
		// gives 0.10, so 200 * 0.5 = 100, then times rotateSpeedOption. Yaw above the threshold
		// cancels both auto-turns.
		if (Mathf.Abs(rotOutputH) > rotateInputThresholdH)
		{
			if (rotOutputH > 0.0f)
				rotOutputH = rotOutputH - rotateInputThresholdH;
			else
				rotOutputH = rotOutputH + rotateInputThresholdH;
			if (rotOutputH > rotateInputMaxDist) { rotOutputH = rotateInputMaxDist; }
			if (rotOutputH < -rotateInputMaxDist) { rotOutputH = -rotateInputMaxDist; }
			velocityH = rotateSpeedH * (rotOutputH / rotateInputMaxDist);
			velocityH *= rotateSpeedOption;
			inSkillMode = false;
			movePlayerForward = false;
		}
		
		if(inSkillMode)
		{
			// tp points from source to target and cp from camera to this object, both flattened to
			// XZ; a dot above 0.983 (within about 10.6 degrees) ends skill mode.
			Vector2 tp = (new Vector2(skillModeTargetPos.x, skillModeTargetPos.z) - new Vector2(skillModeSourcePos.x, skillModeSourcePos.z)).normalized;
			Vector2 cp = (new Vector2(this.transform.position.x, this.transform.position.z) - new Vector2(camTransform.position.x, camTransform.position.z)).normalized;
			float dot = Vector2.Dot(tp, cp);
			if(dot > 0.983)
			{
				velocityH = 0.0f;
				inSkillMode = false;
			}
			else
			{
				// Dot maps linearly to 0..180 (1 gives 0, 0 gives 90, -1 gives 180). Step = angle
				// * segment length / max velocity, kept between 1 and angle; the cross-product
				// sign sets direction. It is divided by deltaTime because Rotate multiplies it
				// back, so e.g. 90, length 5 and max 10 turn 45 degrees in one frame.
				float angle = (((dot + 1.0f) / 2.0f) - 1.0f) * -1.0f * 180.0f;
				float lineSagment = Vector2.Distance(new Vector2(skillModeTargetPos.x, skillModeTargetPos.z), new Vector2(skillModeSourcePos.x, skillModeSourcePos.z));
				float vel = (angle / (skillModeMaxVelocity / lineSagment));
				if(vel < 1.0f)
				{
					vel = 1.0f;
				}
				if(angle < vel)
				{
					vel = angle;
				}
				if(tp.x * cp.y - tp.y * cp.x < 0.0f)
				{
					vel *= -1.0f;
				}
				velocityH = vel / Time.deltaTime;
			}
		}
		
		if (movePlayerForward)
		{
			Vector3 cf = camTransform.forward;
			// Unsigned angle 0..180; below 1 degree the turn ends. This block runs after skill
			// mode, so it wins if both flags are set, since setSkillMode does not clear
			// movePlayerForward.
			float angle = Vector2.Angle(new Vector2(cf.x, cf.z), new Vector2(targetForward.x, targetForward.z));
			if(angle < 1f)
			{
				velocityH = 0.0f;
				movePlayerForward = false;
			}
			else
			{
				float vel = angle;
				if(vel < 1.0f)
				{
					vel = 1.0f;
				}
				if(angle < vel)
				{
					vel = angle;
				}
				if(AngleDir(cf, targetForward, Vector3.up) == 2)
				{
					// This reduces to -angle, turning the other way when AngleDir reports a
					// negative cross product.
					angle = (360 - (360 - angle)) * -1;
					vel = angle;
				}
				// Eight times the remaining angle in degrees per second: 90 degrees left turns 12
				// degrees at 60 fps, easing in as the gap shrinks.
				velocityH = vel * 8f;
			}
		}
		
		float velocityV = 0.0f;
		// Pitch uses the same dead zone and clamp but does not cancel auto-turns; its threshold is
		// 0.05 in stick style.
		if (Mathf.Abs(rotOutputV) > rotateInputThresholdV)
		{
			if (rotOutputV > 0.0f)
				rotOutputV = rotOutputV - rotateInputThresholdV;
			else
				rotOutputV = rotOutputV + rotateInputThresholdV;
			if (rotOutputV > rotateInputMaxDist) { rotOutputV = rotateInputMaxDist; }
			if (rotOutputV < -rotateInputMaxDist) { rotOutputV = -rotateInputMaxDist; }
			velocityV = rotateSpeedV * rotOutputV / rotateInputMaxDist;
			velocityV *= rotateSpeedOption;
		}

		//　カメラのローカル座標取得
		float xAngle = camTransform.localEulerAngles.x;
		// Euler x comes back as 0..360; 350 becomes -10 so it compares with the limits.
		if(xAngle > 180f)
		{
			xAngle = xAngle - 360f;
		}
		//　回転処理
		float aY = velocityH;
		// Yaw stays in degrees per second until Rotate, while pitch becomes degrees now so it can
		// be clamped: at 40 with a step of 8, it is cut to 5 to stop at 45.
		float aX = -velocityV * Time.deltaTime;

		//固定カメラの場合は入力系を制限
		if (!isFixedCameraMode || isFixedCameraDisable)
		{
			if (!isViewerCameraMode && xAngle + aX > this.rotateXMax) { aX = this.rotateXMax - xAngle; }
			if (!isViewerCameraMode && xAngle + aX < this.rotateXMin) { aX = this.rotateXMin - xAngle; }
		}
		else
		{
			if (!isViewerCameraMode && xAngle + aX > fixedRotateXMax) { aX = fixedRotateXMax - xAngle; }
			if (!isViewerCameraMode && xAngle + aX < fixedRotateXMin) { aX = fixedRotateXMin - xAngle; }
		}
		
		float add_y             = 0;

		if ( inSkillMode || movePlayerForward || (!inSkillMode && !movePlayerForward) )
		{
			// Yaw turns around the world up axis and pitch around the camera's own x axis, so the
			// camera never rolls.
			camTransform.Rotate(0f, (aY + add_y) * Time.deltaTime, 0f, Space.World);
			camTransform.Rotate(aX, 0f, 0f);
		}
		
		Vector3 pTrans = targetTransform.position;
		pTrans.y += lookAtAdjustHeight;
		pTrans += LookAtAdjustHorizontal;
		camLookAt = Vector3.Lerp(camLookAt, pTrans, Time.deltaTime * moveDelay);
		camTransform.position = camLookAt;
		// Stepping back along the camera's own forward axis makes the rotation an orbit around
		// camLookAt.
		camTransform.Translate(Vector3.back * distance);
		
		
		//　このUpdate中にカメラを移動させているかどうか
		isUpdatedPrevEffect = cameraEffectController.IsZooming || cameraEffectController.IsShaking;
		
		//　効果の無効化用に移動前のカメラのTransformを控えておく
		savedPosition = camTransform.position;
		savedRotation = camTransform.rotation;
		
		//　カメラエフェクトを補正する
		cameraEffectController.OnUpdate();
		
		//　マウスのInputが更新されなかったときに前回のマウスのInputを使われないように、マウスのInputをリセットする
		TouchButtonManager.AnalogRefresh(TouchButtonManager.AnalogType.CameraAnalog);
		TouchButtonManager.AnalogRefresh(TouchButtonManager.AnalogType.CameraAnalogSave);
	}
	
	public void ResetRotation()
	{
		// Keeps this object's yaw, uses a fixed 23-degree pitch and zero roll.
		this.Reposition(Quaternion.Euler(rotateXIni, this.transform.localEulerAngles.y, 0f));
	}
	
	public void Reposition(Quaternion rotation)
	{
		Transform camTransform = Camera.main.transform;
		
		camTransform.rotation = rotation;
		MoveImmediate();
	}
	
	public void MoveImmediate()
	{
		//Update中に呼んではいけない！！
		
		Transform camTransform = Camera.main.transform;
		
		//　注視点の位置にある空オブジェクトにカメラの足元を追従させる
		Vector3 targetPos = targetTransform.position;
		targetPos.y += lookAtAdjustHeight;
		// Uses the camera's right vector after any new rotation, so the offset matches the new
		// orientation without lerping.
		targetPos += camTransform.right.normalized * lookAtAdjustHorizontal;
		
		camLookAt = targetPos;
		
		camTransform.position = camLookAt;
		camTransform.Translate(Vector3.back * distance);
	}

	public void MoveForward()
	{
		movePlayerForward = true;
		inSkillMode = false;
		// Also resets the TargetCameraWork target; the actual turn happens over later LateUpdates.
		trCameraWork.TargetInit();
		targetForward = targetTransform.forward;
	}

	
	public void CallShake(float startTime, float existTime, float vamp, float vinterval, float hamp, float hinterval, bool allowOverwrite=true, bool usePlaybackRate=false)
	{
		cameraEffectController.CallShake(startTime, existTime, vamp, vinterval, hamp, hinterval, 0, allowOverwrite, usePlaybackRate);
	}
	
	public void CallShake(CameraShakeElement element, bool allowOverwrite=true, bool usePlaybackRate=false)
	{
		cameraEffectController.CallShake(element, allowOverwrite, usePlaybackRate);
	}

	public void CallZoom(float startTime, float existTime, float moveVal, int linkedCameraID, bool usePlaybackRate=false)
	{
		// Zoom runs from the current distance to distance - moveVal, e.g. 11 to 8 for moveVal 3;
		// distance itself is not changed here.
		cameraEffectController.CallZoom(startTime, existTime, distance, distance - moveVal, linkedCameraID, usePlaybackRate);
	}

	public void CallZoom(CameraZoomElement element, bool usePlaybackRate=false)
	{
		cameraEffectController.CallZoom(element, distance, usePlaybackRate);
	}

	public void CallFade(float existTime, bool usePlaybackRate = false)
	{
		cameraEffectController.CallFade(existTime, usePlaybackRate);
	}

	public void SetCameraEffectPlaybackRate(float rate)
	{
		cameraEffectController.SetPlaybackRate(rate);
	}
	
	public void setSkillMode(Vector3 posTarget, Vector3 posSource){
		// Uses 10 as the default maximum velocity.
		this.setSkillMode(posTarget, posSource, 10f);
	}
	
	public void setSkillMode(Vector3 posTarget, Vector3 posSource, float vel){
		Vector2 tp = (new Vector2(posTarget.x, posTarget.z) - new Vector2(posSource.x, posSource.z)).normalized;
		// Source and target at the same XZ spot normalize to zero and are rejected, which keeps
		// the segment length nonzero for LateUpdate.
		if(tp.sqrMagnitude < 0.9)
			return;
		
		skillModeTargetPos = posTarget;
		skillModeSourcePos = posSource;
		inSkillMode = true;
		skillModeMaxVelocity = vel;
	}
	
	//2D上でのベクトルの回転方向を求める.
	private byte AngleDir(Vector3 fwd, Vector3 targetDir, Vector3 up){
		Vector3 perp = Vector3.Cross(fwd, targetDir);
		// Returns 1 for a positive cross product along up, 2 for negative and 0 when the vectors
		// are parallel or opposite.
		float dir = Vector3.Dot(perp, up);
		
		if(dir > 0.0){
			return 1;
		}else if(dir < 0.0){
			return 2;
		}else{
			return 0;
		}
	}
	
	public void CheckFixedCameraMode(int fieldNumber)
	{
		FixedCameraSettingsData settingData = GlobalResources.instance.fixedCameraSettingsData;

		// Fixed limits stay off until the public flag is set elsewhere.
		isFixedCameraMode = false;
	}
	
	public void SetFixedCameraData(float fixedDistance,float fixedRotateXMin,float fixedRotateXMax,float fixedDistanceMin,float fixedDistanceMax)
	{
		this.fixedDistance = fixedDistance;
		this.fixedRotateXMin = fixedRotateXMin;
		this.fixedRotateXMax = fixedRotateXMax;
		this.fixedDistanceMin = fixedDistanceMin;
		this.fixedDistanceMax = fixedDistanceMax;
		
		distance = fixedDistance;
		
		// Only ever sets the flag true, so a later call with equal bounds keeps an earlier true.
		if (fixedDistanceMin != fixedDistanceMax)
		{
			isFixedCameraDistanceMove = true;
		}
	}
	
	public void SetFixedCameraData()
	{
		distance = fixedDistance;

		Vector3 angles = Camera.main.transform.localEulerAngles;
		// Zeroes pitch and keeps yaw and roll.
		angles.Set(0, Camera.main.transform.localEulerAngles.y, Camera.main.transform.localEulerAngles.z);
		Camera.main.transform.localEulerAngles = angles;
	}
	
	public void SetTarget(Transform t)
	{
		targetTransform = t;
	}

	public void SetEventTarget(Transform t)
	{
		eventTargetTransform = t;
	}
	
	public	void	LoadSavedDistance()
	{
		distance = savedDistance;
	}
	
	public	void	SaveCurrentDistance()
	{
		savedDistance = distance;
	}
	
	public	void	SaveCurrentRotate()
	{
		saveRotate = Camera.main.transform.rotation;
	}
	
	public	void	LoadRotate()
	{
		Camera.main.transform.rotation = saveRotate;
	}

	private void BoardingUpdate()
	{
		//　ホイールの操作で距離を変更できるようにする
		float wheelOutput = TouchButtonManager.GetAnalogData(TouchButtonManager.AnalogType.CameraAnalogSave).y;

		distance -= wheelOutput;
		
		// Wheel zoom is clamped to the boarded weapon's camera range.
		if(distance > boardingWeapon.maxCameraDistance){ distance = boardingWeapon.maxCameraDistance; }
		if(distance < boardingWeapon.minCameraDistance){ distance = boardingWeapon.minCameraDistance; }
		
		// Recoil advances only here, so it progresses only while boarded.
		WeaponShakeUpdate();
	}

	public void Boarding(WvWWeaponElement ele)
	{
		boardingWeapon = ele;
		distance = ele.defaultCameraDistance;
		isBoading = true;

		// The face-forward turn waits until normal updates resume, because the boarded path
		// returns before it runs.
		MoveForward();

		//	照準画像を出す.
		cameraEffectController.Boarding();
	}

	public void Deplaning()
	{
		if (isBoading == false)
		{
			return;
		}

		boardingWeapon = null;

		// The turn uses the forward direction captured now. The weapon distance is clamped by the
		// normal limits on the next free-mode frame.
		MoveForward();

		isBoading = false;

		//	照準画像を消す
		cameraEffectController.Deplaning();
	}

	public void SetLookAtAndPos(Vector3 pivotPos , Vector3 lookAtPos , Transform rotTrans, float offsetY, float height)
	{
		Transform camTransform = Camera.main.transform;
		
		// 基礎回転ポイントとなる座標からカメラの距離に単位ベクトルに変換したX軸の回転角度分だけずらし、
		// それをY軸回転を元にワールド座標に合わせる
		Vector3 relativeBackPos = new Vector3(0.0f, offsetY + height * OffsetRatio(distance), -(distance + this.NowLength));
		relativeBackPos = rotTrans.TransformVector(relativeBackPos);

		camTransform.position = pivotPos + relativeBackPos;

		camTransform.LookAt(lookAtPos);
	}

	private float OffsetRatio(float distance)
	{
		// Needs boardingWeapon set and distinct minimum and maximum distances.
		return (distance - boardingWeapon.minCameraDistance) / (boardingWeapon.maxCameraDistance - boardingWeapon.minCameraDistance);
	}

	public void SetWeaponShake(float time, float length, float reverceTime)
	{
		// With shake turned off in the config, calls are ignored and any running recoil continues.
		if(this.ShakeScaleType == Config.ControlConfig.CameraShakeType.None ){
			return;
		}
		
		this.firstMoveTime = time;
		this.moveLength = length;
		this.reverceTime = reverceTime;

		this.isWeaponShaking = true;
		this.shakeStartTime = Time.time;
	}

	private void WeaponShakeUpdate()
	{
		if(this.isWeaponShaking == false)
		{
			return;
		}

		// Example with time 0.1, length 0.5 and reverse 0.3: at 0.05 the extra distance is 0.25,
		// at 0.25 it is 0.25 again, and after 0.4 the fields reset. A zero time skips straight to
		// the next phase, so nothing divides by zero.
		float nowTime = Time.time - this.shakeStartTime;
		
		if(nowTime < this.firstMoveTime)
		{
			float nowRatio = nowTime / this.firstMoveTime;
			
			this.NowLength = this.moveLength * nowRatio;

			return;
		}
		else if(nowTime - this.firstMoveTime < this.reverceTime)
		{
			float nowRatio = (nowTime - this.firstMoveTime) / this.reverceTime;
			
			this.NowLength = this.moveLength * (1-nowRatio);

			return;
		}
		else
		{
			this.firstMoveTime = 0f;
			this.moveLength = 0f;
			this.reverceTime = 0f;

			this.isWeaponShaking = false;
			this.shakeStartTime = 0f;
		}
	}
}
