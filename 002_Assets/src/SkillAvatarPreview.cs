/*
 * Shows a SkillAvatarPreviewPlayer, forwards skill starts to it, limits touch input to a viewport
 * rectangle and runs zoom from buttons. Awake turns off the AudioListener on
 * PlayerController.inst, wires the zoom buttons and starts a zoom-in. OnDestroy turns that
 * listener back on and hands its transform back to the sound manager. Each LateUpdate,
 * ButtonZoomUpdate dollies in the chosen direction until Dolly returns false, then returns to Idle
 * so the next button press is accepted.
 */
using System ;
using UnityEngine ;



public class SkillAvatarPreview : AvatarPreview
{
	//--|Enum|-------

	private enum ZoomState {
		Idle,
		In,
		Out
	}


	//--|Const|-------
	
	[SerializeField]
	private Rect _touchEnableRect;
	private Rect touchEnableRect { get { return _touchEnableRect; } }

	[SerializeField]
	private GameObject _zoomInButton;
	[SerializeField]
	private GameObject _zoomOutButton;

	[SerializeField]
	private UITweener _zoomInTween;
	[SerializeField]
	private UITweener _zoomOutTween;
	
	[SerializeField]
	private float _buttonZoomSpeed = 10f;
	


	
	//--|Property|-------

	public bool isTouchEnabled { get; set; }

	protected override Vector3 DefaultModelPos { get { return new Vector3(0f, -0.4f, 0.5f); } }
	protected override Vector3 DefaultModelRot { get { return new Vector3(0f, 155f, 0f); } }
	protected override Vector3 DefaultModelScale { get { return new Vector3(1f, 1f, 1f); } }

	private SkillAvatarPreviewPlayer skillPreviewObj { get; set; }
	protected override AvatarPreviewPlayer m_previewObj {
		get { return skillPreviewObj; }
		// The setter casts with as, so any player that is not a SkillAvatarPreviewPlayer is stored
		// as null.
		set { skillPreviewObj = value as SkillAvatarPreviewPlayer; }
	}

	public bool isAttacking { get { return skillPreviewObj ? skillPreviewObj.isAttacking : false; } }

	private AudioListener defaultAudioListener { get; set; }

	private float buttonZoomSpeed { get { return _buttonZoomSpeed; } }
	private GameObject zoomInButton { get { return _zoomInButton; } }
	private GameObject zoomOutButton { get { return _zoomOutButton; } }
	private UITweener zoomInTween { get { return _zoomInTween; } }
	private UITweener zoomOutTween { get { return _zoomOutTween; } }

	private ZoomState buttonZoomState { get; set; }
	
	
	
	//--|Unity|-------
	
	protected override void Awake()
	{
		base.Awake();

		//FPControllerを取得しアクティブをいじれない間, SoundManagerのリスナーを移す
		defaultAudioListener = PlayerController.inst.GetComponent<AudioListener>();
		if( defaultAudioListener ) {
			defaultAudioListener.enabled = false;
		}

		buttonZoomState = ZoomState.Idle;
		// The button handlers are attached through added UiDelegateComponents, so each Awake adds
		// a new component to both buttons.
		zoomOutButton.AddComponent<UiDelegateComponent>().OnClickEvent += OnClickZoomOutButton;
		zoomInButton.AddComponent<UiDelegateComponent>().OnClickEvent += OnClickZoomInButton;
		
		// 最初はズームインにしておく
		OnClickZoomInButton();
	}
	
	protected override void LateUpdate()
	{
		base.LateUpdate();

		ButtonZoomUpdate();
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		
		if( defaultAudioListener ) {
			defaultAudioListener.enabled = true;
			SceneManager.soundManager.audioListenerTransform = defaultAudioListener.transform;
		}
	}



	/// <summary>
	/// The child "PreviewModel" is created only when no player exists, with its position and scale
	/// set at creation. Its rotation is reset to m_ModelRot on every call.
	/// </summary>
	protected override void CheckPreviewObj()
	{
		GameObject go = null;
		if( m_previewObj == null ) {
			go = new GameObject( "PreviewModel" );
			m_previewObj = go.AddComponent<SkillAvatarPreviewPlayer>();
			go.transform.parent = transform;
			go.transform.localRotation = Quaternion.identity;
			go.transform.localPosition = m_ModelPos;
			go.transform.localScale = m_ModelScale;
		}
		m_previewObj.transform.localEulerAngles = m_ModelRot;
	}

	public void StartSkill( SkillItemElement tSkill, byte chainType ) {
		if( skillPreviewObj ) {
			skillPreviewObj.StartSkill( tSkill, chainType );
		}
	}

	protected override bool isPreviewCameraTouch( Vector2 _touchPos ) {

		if( previewCamera != null && isTouchEnabled ) {
			// The touch is turned into viewport coordinates and tested against the rect with
			// inclusive edges. For example, a rect of (0.2, 0.1, 0.6, 0.8) accepts x from 0.2 to
			// 0.8 and y from 0.1 to 0.9.
			Vector3 v3 = previewCamera.ScreenToViewportPoint( _touchPos );

			if( v3.x >= touchEnableRect.x && v3.x <= touchEnableRect.x + touchEnableRect.width ) {
				if( v3.y >= touchEnableRect.y && v3.y <= touchEnableRect.y + touchEnableRect.height ) {
					return true;
				}
			}
		}
		return false;
	}
	
	private void OnClickZoomInButton()
	{
		// Presses are ignored until the current zoom has returned to Idle.
		if (buttonZoomState == ZoomState.Idle) {
			buttonZoomState = ZoomState.In;
			if (zoomInTween) {
				// Plays the zoom-in tween forward and the zoom-out tween in reverse, and the
				// zoom-out handler does the opposite.
				zoomInTween.Play(true);
			}
			if (zoomOutTween) {
				zoomOutTween.Play(false);
			}
		}
	}
	private void OnClickZoomOutButton()
	{
		if (buttonZoomState == ZoomState.Idle) {
			buttonZoomState = ZoomState.Out;
			if (zoomInTween) {
				zoomInTween.Play(false);
			}
			if (zoomOutTween) {
				zoomOutTween.Play(true);
			}
		}
	}

	private void ButtonZoomUpdate()
	{
		if (!m_previewObj || !previewCamera) {
			return;
		}

		float zoomSpeed = 0f;
		if (buttonZoomState == ZoomState.Out) {
			// With the default speed of 10, each LateUpdate dollies by -0.25 when zooming out or
			// +0.25 when zooming in.
			zoomSpeed = -0.025f * buttonZoomSpeed;
		}
		else if (buttonZoomState == ZoomState.In) {
			zoomSpeed = 0.025f * buttonZoomSpeed;
		}
		else {
			return;
		}

		// ドリー
		if (Dolly(zoomSpeed) == false) {
			// A false result from Dolly ends the zoom, so the buttons respond again.
			buttonZoomState = ZoomState.Idle;
		}
	}
}
