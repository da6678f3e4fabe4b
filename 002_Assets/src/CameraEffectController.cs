/*
 * Drives three camera effects on the main camera: a darkening overlay (fade), an oscillating
 * rotation (shake) and a change in camera distance (zoom). Each effect keeps its timeline in its
 * own struct field. The Call* methods start an effect, OnUpdate advances all active ones, and the
 * Finalize* methods reset them. OnUpdate is a public method, not Unity's Update, so another
 * component must call it once per frame. Awake must run first, because it loads the fade time,
 * zoom limits and shake scales that the other methods read. Shakes and zooms can chain into the
 * next effect by a linked ID, and Boarding suspends all new effects.
 */
using UnityEngine;
using Config;
using uTools;
using System.Globalization;

/// <summary>
/// カメラに対する演出エフェクトを管理するクラス
/// </summary>
public class CameraEffectController : MonoBehaviour
{
	/// <summary>
	/// Fade timeline: Out and In are timed by Time.time against startTime, while Stay is timed by
	/// elapsedTime, which is scaled by the playback rate when usePlaybackRate is set.
	/// </summary>
	private struct FadeParam
	{
		/// <summary>
		/// Seeded with Time.time when Stay begins and then advanced by scaled deltaTime, so it is
		/// compared against startTime + existTime rather than against zero.
		/// </summary>
		public float elapsedTime;
		public float startTime;
		public float existTime;
		public FadeState state;
		public bool isFadeing;
		public bool usePlaybackRate;
	}

	/// <summary>
	/// Shake timeline on its own clock: elapsedTime starts at 0, startTime is a delay on that
	/// clock, and endTime is that delay plus the duration.
	/// </summary>
	private struct ShakeParam
	{
		public float elapsedTime;
		public float startTime;
		public float endTime;
		public float vInterval;
		public float hInterval;
		public bool isShaking;
		public bool allowOverwrite;
		public bool usePlaybackRate;
		/// <summary>
		/// When greater than 0, this is looked up in cameraShakeData after the shake ends, and the
		/// found element is started as the next shake.
		/// </summary>
		public int linkedCameraShakeID;
		public AnimationCurve vAnim;
		public AnimationCurve hAnim;
	}

	/// <summary>
	/// Zoom timeline: curve keys lie on the same relative clock as elapsedTime, and endTime is
	/// compared against elapsedTime, not against Time.time.
	/// </summary>
	private struct ZoomParam
	{
		public float startTime;
		public float endTime;
		public AnimationCurve curve;
		public bool isZooming;
		public int linkedCameraZoomID;
		public float elapsedTime;
		public bool usePlaybackRate;
	}

	/// <summary>
	/// Out darkens the screen, Stay holds it dark, and In brightens it again; the normal cycle is
	/// Ready, Out, Stay, In, then back to Ready.
	/// </summary>
	private enum FadeState
	{
		Ready = 0,
		In,
		Stay,
		Out
	}
	
	private readonly float defaultFadeTime = 0.5f;
	private readonly float defaultZoomReturnTime = 0.2f;
	private readonly float defaultZoomMinDistance = 2.5f;
	private readonly float defaultCameraDistance = 8.5f;
	/// <summary>
	/// Target tint of the overlay, black at 0.8 alpha; the overlay tweens between this and fully
	/// transparent black.
	/// </summary>
	private readonly Color fadeColor = new Color(0, 0, 0, 0.8f);
	
	private float fadeTime;
	private float zoomReturnTime;
	private float zoomMinDistance;
	private Camera refCamera;
	private bool isBoarding;
	/// <summary>
	/// Only scales effects that were started with usePlaybackRate set; the fade Out and In phases
	/// always run at Time.time speed.
	/// </summary>
	private float playbackRate = 1f;			// カメラ演出用再生速度

	private CameraEffectController.ShakeParam shakeParam;
	/// <summary>
	/// Amplitude multipliers indexed by (int)ShakeScaleType - 1, so a type with integer value 1
	/// reads the first entry. InitShake may overwrite these values.
	/// </summary>
	private float[] shakeScaleValues = new float[]
	{
		1f, 2f, 3f
	};

	/// <summary>
	/// スキルカメラ演出が再生中かどうかを返す
	/// </summary>
	/// <value>
	///   <c>true</c> if スキルカメラ演出が再生中; otherwise, <c>false</c>.
	/// </value>
	public bool IsPlayingSkillEffect
	{
		get
		{
			// True while the current shake refuses overwrite, which is the case for shakes started
			// with allowOverwrite false, or while any zoom runs.
			return ((!shakeParam.allowOverwrite) || zoomParam.isZooming);
		}
	}

	/// <summary>
	/// カメラ揺れの強さ
	/// </summary>
	/// <value>The type of the shake scale.</value>
	public ControlConfig.CameraShakeType ShakeScaleType
	{
		get
		{
			return SceneManager.inst.controlConfig.cameraShakeType;
		}
	}
	
	/// <summary>
	/// カメラが揺れている間は true を返す
	/// </summary>
	/// <value>
	/// <c>true</c> if is shaking; otherwise, <c>false</c>.
	/// </value>
	public bool IsShaking
	{
		get
		{
			return shakeParam.isShaking;
		}
	}

	/// <summary>
	/// 揺れイベントを初期化する。
	/// </summary>
	private void InitShake()
	{
		// Only as many entries as both arrays hold are parsed, so a shorter constant array leaves
		// the remaining defaults in place. Invariant culture keeps "1.5" readable in any locale.
		ConstElement const_element = GlobalResources.instance.constData.Find("CameraShakeScale");
		if (const_element != null)
		{
			for (int i = 0; i < shakeScaleValues.Length && i < const_element.value.Length; i++)
			{
				shakeScaleValues[i] = float.Parse(const_element.value[i], CultureInfo.InvariantCulture);
			}
		}
		shakeParam.isShaking = false;
		shakeParam.allowOverwrite = true;
		shakeParam.linkedCameraShakeID = 0;
	}

	/// <summary>
	/// 揺れイベントを開始する。
	/// </summary>
	public void CallShake(CameraShakeElement element, bool allowOverwrite, bool usePlaybackRate)
	{
		if(element == null)
			return;
		CallShake(element.startTime, element.existTime, 
		          element.verticalAmp, element.verticalInterval, 
		          element.horizontalAmp, element.horizontalInterval, 
		          element.linkedCameraShakeID, allowOverwrite, usePlaybackRate);
	}

	/// <summary>
	/// 揺れイベントを開始する
	/// </summary>
	public void CallShake(float startTime, float existTime, float vamp, float vinterval, float hamp, float hinterval, int linkedCameraShakeID,
	              bool allowOverwrite, bool usePlaybackRate)
	{
		// A new shake is dropped when shakes are disabled, while boarding, when the running shake
		// is non-overwritable, or when the new shake is itself overwritable while a skill effect
		// plays. A non-overwritable shake can therefore still replace an ordinary one, even during
		// a zoom.
		if(ShakeScaleType == ControlConfig.CameraShakeType.None
		   || isBoarding 
		   || (!shakeParam.allowOverwrite) 
		   || (allowOverwrite && IsPlayingSkillEffect))
		{
			return;
		}

		// Safe from a negative index only because None returned above.
		float scale = shakeScaleValues[(int)ShakeScaleType - 1];

		shakeParam.startTime = startTime;
		shakeParam.endTime = startTime + existTime;
		shakeParam.isShaking = true;
		shakeParam.linkedCameraShakeID = linkedCameraShakeID;
		shakeParam.allowOverwrite = allowOverwrite;
		shakeParam.elapsedTime = 0f;
		// The stored intervals feed a modulo in OnUpdate, so values of zero or below are raised to
		// 0.001 to keep that divisor nonzero.
		shakeParam.vInterval = (vinterval > 0)? vinterval : 0.001f;
		shakeParam.hInterval = (hinterval > 0)? hinterval : 0.001f;
		shakeParam.usePlaybackRate = usePlaybackRate;

		vamp *= scale;
		hamp *= scale;

		// One full cycle spans four intervals. For example, vinterval 0.1, vamp 2 and scale 2 give
		// keys at (0,0), (0.1,4), (0.2,0), (0.3,-4) and (0.4,0), which OnUpdate loops every 0.4
		// time units.
		Keyframe[] keyValues = new Keyframe[]{
			new Keyframe(0f, 0f),
			new Keyframe(vinterval, vamp),
			new Keyframe(vinterval * 2, 0f),
			new Keyframe(vinterval * 3, -vamp),
			new Keyframe(vinterval * 4, 0f)};
		shakeParam.vAnim = new AnimationCurve(keyValues);

		keyValues = new Keyframe[]{
			new Keyframe(0f, 0f),
			new Keyframe(hinterval, hamp),
			new Keyframe(hinterval * 2, 0f),
			new Keyframe(hinterval * 3, -hamp),
			new Keyframe(hinterval * 4, 0f)};
		shakeParam.hAnim = new AnimationCurve(keyValues);
	}


	/// <summary>
	/// 揺れイベント（終了時処理）
	/// </summary>
	private void FinalizeShake()
	{
		// Restoring allowOverwrite to true lets any later shake start again.
		shakeParam.startTime = 0f;
		shakeParam.endTime = 0f;
		shakeParam.isShaking = false;
		shakeParam.linkedCameraShakeID = 0;
		shakeParam.allowOverwrite = true;
	}
	
	/// <summary>
	/// ズームが再生中なら true を返す
	/// </summary>
	/// <value>
	/// <c>true</c> if this instance is zooming; otherwise, <c>false</c>.
	/// </value>
	public bool IsZooming
	{
		get
		{
			return zoomParam.isZooming;
		}
	}
	private CameraEffectController.ZoomParam zoomParam;
	
	/// <summary>
	/// ズームイベントを初期化する。
	/// </summary>
	private void InitZoom()
	{
		zoomParam.isZooming = false;
	}
	
	/// <summary>
	/// ズームイベントを開始する。
	/// </summary>
	public void CallZoom(CameraZoomElement element, float startDistance, bool usePlaybackRate)
	{
		if(element == null)
			return;
		// The target distance is the start distance minus the element's distance; for example, 8.5
		// and 3 give a zoom from 8.5 down to 5.5.
		CallZoom(element.startTime, element.existTime, 
		         startDistance, startDistance - element.distance, 
		         element.linkedCameraZoomID, usePlaybackRate);
	}
		         
	/// <summary>
	/// ズームイベントを開始する。
	/// </summary>
	public void CallZoom(float startTime, float existTime, float startVal, float endVal, int linkedCameraZoomID, bool usePlaybackRate)
	{
		// Zooms never overwrite each other; a call during an active zoom is simply dropped.
		if(isBoarding || zoomParam.isZooming)
		{
			return;
		}
		
		// The line runs from startTime to startTime + existTime on the relative clock, so a
		// nonzero startTime delays the change in distance.
		zoomParam.curve = AnimationCurve.Linear(startTime, startVal, startTime + existTime, endVal);
		zoomParam.isZooming = true;
		zoomParam.startTime = Time.time;
		zoomParam.endTime = startTime + existTime;
		zoomParam.linkedCameraZoomID = linkedCameraZoomID;
		zoomParam.elapsedTime = 0f;
		zoomParam.usePlaybackRate = usePlaybackRate;
	}
	
	/// <summary>
	/// ズームイベント（終了時処理）
	/// </summary>
	private void FinalizeZoom()
	{
		zoomParam.curve = null;
		zoomParam.isZooming = false;
		zoomParam.startTime = 0f;
		zoomParam.endTime = 0f;
		zoomParam.linkedCameraZoomID = 0;
	}
	
	private CameraEffectController.FadeParam fadeParam;
	private GameObject fadeScreen;
    private TweenTintColor fadeOutTween;
    private TweenTintColor fadeInTween;
	
	/// <summary>
	/// フェード挙動中であれば true を返す
	/// </summary>
	/// <value>
	/// <c>true</c> if this instance is fadeing; otherwise, <c>false</c>.
	/// </value>
	public bool IsFadeing
	{
		get
		{
			return fadeParam.isFadeing;
		}
	}
	private void InitFade()
	{
		fadeParam.state = FadeState.Ready;
		fadeParam.isFadeing = false;
	}
	
	private bool CreateFadeScreen(Camera useCamera)
	{
		if (useCamera == null) { return false; }

		// The overlay is built once and parented to the camera, so it moves with the camera view.
		Object prefab = Resources.Load("ui/SkillCutIn/cam_black/cam_black");
		if (prefab)
		{
			fadeScreen = Instantiate(prefab, useCamera.transform) as GameObject;
			// Placed just past the near clip plane and scaled to the camera's pixel size so that
			// it fills the view.
			fadeScreen.transform.localPosition = new Vector3(0f, 0f, useCamera.nearClipPlane + 0.01f);
			fadeScreen.transform.localScale = new Vector3(useCamera.scaledPixelWidth, useCamera.scaledPixelHeight, 0f);
			fadeScreen.SetActive(false);

			// Both tweens capture fadeTime now, so Awake must have set fadeTime before the first
			// fade. fadeOutTween darkens the screen and fadeInTween clears it.
			fadeOutTween = CreateTintTween(fadeScreen, fadeTime, new Color(0, 0, 0, 0), fadeColor);
			fadeInTween = CreateTintTween(fadeScreen, fadeTime, fadeColor, new Color(0, 0, 0, 0));

			fadeOutTween.enabled = false;
			fadeInTween.enabled = false;

			return true;
		}
		return false;
	}
	
	public static TweenTintColor CreateTintTween(GameObject go, float duration, Color from, Color to)
	{
		TweenTintColor tween = go.AddComponent<TweenTintColor>();
		tween.ignoreTimeScale = false; // コントローラかつフェードにしてくれと言われたので常に使用するように修正
		tween.duration = duration;
		tween.from = from;
		tween.to = to;
		return tween;
	}

    /// <summary>
    /// フェード挙動を開始する。MOBやプレイヤーのレンダキューに関わらず最前面に表示されます
    /// </summary>
	public void CallFade(float existTime, bool usePlaybackRate)
	{
		if(isBoarding)
		{
			return;
		}
		
		// The screen is created lazily on the first fade, and the whole call is abandoned if the
		// camera or the prefab is missing.
		if(fadeScreen == null)
		{
			bool result = CreateFadeScreen(refCamera);
			if(result == false)
			{
				return;
			}
            // Puts the freshly created screen into the Ready state, which sends the call on to the
            // fresh-start branch below.
            FinalizeFade();
		}
		
		// Re-calling during an active fade only extends it. In Out the darkening keeps its
		// original schedule, Stay restarts its hold from now with the new existTime, and In is
		// reversed. usePlaybackRate and the render queues keep the values set by the first call.
		if(fadeParam.state != FadeState.Ready) {
            fadeParam.existTime = existTime;

            // FadeStateがOutなら「startTime = Time.time」を行わずに、分を調整します。
            float tmpElapsedTime = Time.time - fadeParam.startTime;
            if(fadeParam.state != FadeState.Out) {
                fadeParam.startTime = Time.time;
                fadeParam.elapsedTime = Time.time;
            }

            // Inなら途中からOut再開する
            if(FadeState.In == fadeParam.state) {
                // Reverses from the current tint over as long as the brightening has run. For
                // example, after 0.2 s of brightening the screen darkens back over 0.2 s, while
                // the Out state itself still lasts fadeTime from now.
                fadeParam.state = FadeState.Out;
                fadeOutTween.duration = tmpElapsedTime;
                fadeOutTween.from = fadeInTween.value;
                fadeOutTween.to = fadeColor;
                fadeInTween.enabled = false;
                fadeOutTween.ResetToBeginning();
                fadeOutTween.Play(true);
            }
            return;
        }
        else {
            // Fresh start: restores the full-length darkening from clear, because a reversal may
            // have changed its duration and start color.
            fadeOutTween.duration = fadeTime;
            fadeOutTween.from = Color.clear;
            fadeOutTween.to = fadeColor;
            fadeParam.state = FadeState.Out;
            fadeScreen.SetActive(true);
            fadeParam.existTime = existTime;
            fadeParam.startTime = Time.time;
            fadeParam.isFadeing = true;

            fadeInTween.ResetToBeginning();
            fadeOutTween.ResetToBeginning();
            fadeOutTween.PlayForward();

            fadeParam.usePlaybackRate = usePlaybackRate;
        }

        // The same queue value is applied to mobs, the opc and npc managers and the player;
        // FinalizeFade undoes it through ResetRenderQueue.
        SceneManager.mobManager.SetRenderQueue(3105);
        SceneManager.opcManager.SetRenderQueue(3105);
        SceneManager.npcManager.SetRenderQueue(3105);
        PlayerController.inst.SetRenderQueue(3105);
 
    }
	
	/// <summary>
	/// フェード挙動（終了時処理）
	/// </summary>
	private void FinalizeFade()
	{
		// Works even when no overlay exists yet, and always returns the state to Ready and
		// restores the render queues.
		if(fadeScreen != null)
		{
			fadeScreen.SetActive(false);
            fadeInTween.ResetToBeginning();
            fadeOutTween.ResetToBeginning();
        }

		fadeParam.existTime = 0f;
		fadeParam.startTime = 0f;
		fadeParam.isFadeing = false;
		fadeParam.state = FadeState.Ready;

        ResetRenderQueue();
	}

    /// <summary>
    /// レンダキューを通常に戻す
    /// </summary>
    public void ResetRenderQueue()
    {
        // Only the player is null-checked here; the three scene managers are used directly.
        SceneManager.mobManager.ResetRenderQueue();
        SceneManager.opcManager.ResetRenderQueue();
        SceneManager.npcManager.ResetRenderQueue();
        if (PlayerController.inst != null)
        {
            PlayerController.inst.ResetRenderQueue();
        }
    }

	/// <summary>
	/// カメラ演出の初期化処理
	/// </summary>
	public void Awake()
	{
		// Any constant missing from constData falls back to its default; only the first value of
		// each constant is read.
		isBoarding = false;

		InitFade();
		InitShake();
		InitZoom();

		ConstElement zoom_element = GlobalResources.instance.constData.Find("SkillCamera_ZoomMin");
		zoomMinDistance = (zoom_element != null) ? float.Parse(zoom_element.value[0], CultureInfo.InvariantCulture) : defaultZoomMinDistance;
			
		zoom_element = GlobalResources.instance.constData.Find("SkillCamera_ZoomReturnTime");
		zoomReturnTime = (zoom_element != null) ? float.Parse(zoom_element.value[0], CultureInfo.InvariantCulture) : defaultZoomReturnTime;

		ConstElement fade_element = GlobalResources.instance.constData.Find("SkillCamera_FadeTime");
		fadeTime = (fade_element != null) ? float.Parse(fade_element.value[0], CultureInfo.InvariantCulture) : defaultFadeTime;
	}

	/// <summary>
	/// 毎フレームごとに呼び出される、カメラ演出の更新処理
	/// </summary>
	public void OnUpdate()
	{
		// カメラの更新
		if(Camera.main == null) { return; }
		else if(refCamera != Camera.main)
		{
			// On the first frame, and whenever the main camera changes, effects tied to the old
			// camera are ended and this frame's update is skipped.
			ChangeCamera(Camera.main);
			return;
		}

		Transform trans = refCamera.transform;

		// フェードの更新
		if(IsFadeing)
		{
			switch(fadeParam.state)
			{
			case FadeState.Out:	// 暗転
				// Ends the darkening after fadeTime of real game time, regardless of the playback
				// rate.
				if(Time.time >= fadeParam.startTime + fadeTime)
				{
					fadeParam.state = FadeState.Stay;
					fadeParam.startTime = Time.time;
					fadeParam.elapsedTime = Time.time;
				}
				break;
			case FadeState.Stay:	// 継続時間
				// With a playback rate of 2 and an existTime of 1, the Stay phase ends after about
				// 0.5 s.
				fadeParam.elapsedTime += Time.deltaTime * (fadeParam.usePlaybackRate? playbackRate : 1f);
				if(fadeParam.elapsedTime >= fadeParam.startTime + fadeParam.existTime)
				{
					fadeParam.state = FadeState.In;
					fadeParam.startTime = Time.time;
                    fadeInTween.ResetToBeginning();
                    fadeInTween.Play(true);
                }
				break;
			case FadeState.In:	// 明るく
				// Once the brightening has had fadeTime, the fade is finalized, which hides the
				// overlay and resets the render queues.
				if(Time.time >= fadeParam.startTime + fadeTime)
				{
					fadeParam.state = FadeState.Ready;
					FinalizeFade();
				}
				break;
			}
		}
		
		// カメラ演出の更新
		if(IsShaking || IsZooming)
		{
			// Effects pivot around a point this far in front of the camera, using the player
			// camera's distance when one exists and otherwise 8.5.
			float dist = (PlayerCamera.inst != null ) ? 
				PlayerCamera.inst.Distance : defaultCameraDistance;
			float newDist = dist;
			// Moves the camera to the pivot point first, so that the rotation below orbits that
			// point instead of turning the camera in place.
			trans.Translate(Vector3.forward * newDist);

			// ズームの更新
			if(IsZooming)
			{
				zoomParam.elapsedTime += Time.deltaTime * (zoomParam.usePlaybackRate? playbackRate : 1f);
				// The curve's value replaces the distance, but it is never allowed below
				// zoomMinDistance.
				newDist = zoomParam.curve.Evaluate(zoomParam.elapsedTime);

				if(newDist <= zoomMinDistance)
				{
					newDist = zoomMinDistance;
				}
				
				// スキル演出再生時間が終了した場合
				if(zoomParam.elapsedTime >= zoomParam.endTime)
				{
					// The ID and rate are read before FinalizeZoom clears them, and the cleared
					// isZooming flag lets the next CallZoom start.
					int zoomID = zoomParam.linkedCameraZoomID;
					bool playbackRate = zoomParam.usePlaybackRate;
					FinalizeZoom();

					CameraZoomElement zoomElement = null;
					if(zoomID > 0)
					{
						zoomElement = GlobalResources.instance.cameraZoomData.find(zoomID);
					}

					if(zoomElement != null)
					{
						CallZoom(zoomElement, newDist, playbackRate);
					}
					else if(zoomID != -1)
					{
						// Without a linked element, the camera returns from the current distance
						// to the base distance over zoomReturnTime; for example, from 5.5 to 8.5
						// over 0.2. The ID of -1 stops this return from chaining again.
						CallZoom(0, zoomReturnTime, newDist, dist, -1, false);
					}
				}
			}

			// シェイクの更新
			if(IsShaking)
			{
				float xAngle = 0f;
				float yAngle = 0f;
				if(shakeParam.isShaking)
				{
					// The angles stay 0 until the scaled elapsed time passes the shake's start
					// delay.
					shakeParam.elapsedTime += Time.deltaTime * (shakeParam.usePlaybackRate? playbackRate : 1f);
					if(shakeParam.elapsedTime >= shakeParam.startTime)
					{
						float time = shakeParam.elapsedTime - shakeParam.startTime;

						// The modulo loops the one-cycle curves. For example, an elapsed time of
						// 0.55, a start of 0.1 and an interval of 0.1 give 0.45 % 0.4 = 0.05,
						// halfway to the first peak.
						xAngle = shakeParam.vAnim.Evaluate(time % (shakeParam.vInterval * 4));
						yAngle = shakeParam.hAnim.Evaluate(time % (shakeParam.hInterval * 4));
					}
					
					// スキル演出再生時間が終了した場合
					if(shakeParam.elapsedTime >= shakeParam.endTime)
					{
						int shakeID = shakeParam.linkedCameraShakeID;
						bool playbackRate = shakeParam.usePlaybackRate;
						FinalizeShake();

						CameraShakeElement shakeElement = null;
						if(shakeID > 0)
						{
							shakeElement = GlobalResources.instance.cameraShakeData.find(shakeID);
						}

						// 連鎖
						if(shakeElement != null)
						{
							// A chained shake always starts as non-overwritable; this passes the
							// guard in CallShake because FinalizeShake has just restored
							// allowOverwrite.
							CallShake(shakeElement, false, playbackRate);
						}
					}
				}

				// The vertical value rotates about the camera's x axis and the horizontal value
				// about its y axis.
				trans.Rotate(xAngle, yAngle, 0f);
			}

			// Steps back by the possibly zoomed distance, so the camera ends up closer or farther
			// than before while still facing the pivot point.
			trans.Translate(Vector3.back * newDist);
		}
	}

	private void OnDestroy()
	{
		// Ends all effects, which restores the render queues if a fade was active, before
		// destroying the overlay.
		CleanEffect();

		Destroy(fadeScreen);
		fadeScreen = null;
	}

	private void ChangeCamera(Camera useCamera)
	{
		// Stores Camera.main as the new reference and ends all effects started for the previous
		// camera.
		refCamera = Camera.main;
		CleanEffect();
	}

	/// <summary>
	/// 演出を終了した状態にする
	/// </summary>
	private void CleanEffect()
	{
		// Only effects that are active are finalized, so the render queues are reset here only
		// when a fade was running.
		if(IsZooming)
		{
			FinalizeZoom();
		}
		
		if(IsShaking)
		{
			FinalizeShake();
		}

		if(IsFadeing)
		{
			FinalizeFade();
		}
	}
	
	/// <summary>
	/// プレイヤーが機体に搭乗した際に呼ばれる
	/// 機体専用の戦車演出を再生するため、本クラスの挙動をストップする
	/// </summary>
	public void Boarding()
	{
		// Effects are ended before the flag is set; while boarding, CallShake, CallZoom and
		// CallFade all return without doing anything.
		CleanEffect();
		isBoarding = true;
	}

	/// <summary>
	/// プレイヤーが機体から降りた際に呼ばれる
	/// </summary>
	public void Deplaning()
	{
		// Only allows new effects again; nothing that was cleared by Boarding is restored.
		isBoarding = false;
	}

	/// <summary>
	/// カメラ演出再生速度を指定する
	/// </summary>
	/// <param name="rate">1.0fで通常速度</param>
	public void SetPlaybackRate(float rate)
	{
		// Takes effect on the next OnUpdate for every active effect that was started with
		// usePlaybackRate.
		playbackRate = rate;
	}
}
