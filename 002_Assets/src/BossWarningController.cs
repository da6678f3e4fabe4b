/*
 * Shows a full-screen boss warning, runs it for a set time, fades it out, then removes itself.
 * While it is up, gameplay is blocked and the main UI is hidden. Start sizes the frame and the two
 * scrolling label strips to the screen in Init. Update then counts elapsed time through two
 * phases: a display phase of m_lifeTime, then a fade phase of m_fadeOutTime that StartFadeOut
 * begins. At the end it restores gameplay and the main UI, starts a BGM volume fade-in toward
 * BgmInitVolumeRate, and destroys its own object.
 */
using System.Collections;
using System.Globalization;
using UnityEngine;
using UI;

public class BossWarningController : MonoBehaviour
{
	#region define

	#endregion

	#region serialize

	[SerializeField]
	private Transform m_bossSpriteObj;

	[SerializeField]
	private Transform m_frameObj;

	[SerializeField]
	private Transform	m_topLabelObj;

	[SerializeField]
	private Transform	m_bottomLabelObj;

	[SerializeField]
	private Transform m_topLabelSprite;
	
	[SerializeField]
	private Transform m_bottomLabelSprite;

	[SerializeField]
	private TweenColor m_bossSpriteTwc;

	[SerializeField]
	private TweenColor m_frameSpriteTwc;

	[SerializeField]
	private TweenColor m_topLabelSpriteTwc;

	[SerializeField]
	private TweenColor m_bottomLabelSpriteTwc;

	[SerializeField]
	private TweenPosition m_topLabelTwp;

	[SerializeField]
	private TweenPosition m_bottomLabelTwp;

	[SerializeField]
	private float	m_lifeTime = 0.0f;

	[SerializeField]
	private float	m_fadeOutTime = 0.0f;

	#endregion

	#region field

	/// <summary>
	/// Reset to zero when the fade phase starts, so it measures time within the current phase only.
	/// </summary>
	private float 		m_elapsedTime = 0f;

	private bool		m_isFadeOut = false;

	private  Coroutine fadeBGMCoroutine = null;
	private  float bgmInitVolumeRate = 1.0f;
	private  float bgmVolumeFadeTime = 0.5f;
	#endregion


	#region accessor
	/// <summary>
	/// Target volume rate for the closing BGM fade-in. Awake resets it to 1, so a caller must set
	/// it after the object is created.
	/// </summary>
	public float BgmInitVolumeRate
	{ set{ bgmInitVolumeRate = value; }}
	
	/// <summary>
	/// Full running time of the warning: display phase plus fade phase.
	/// </summary>
	public float totalTime
	{
		get{
			return m_lifeTime + m_fadeOutTime;
		}
	}
	#endregion

	#region	MonoBehaviour functions

	private void Awake()
	{
		m_elapsedTime = 0.0f;
		m_isFadeOut = false;
		bgmInitVolumeRate = 1.0f;
	}

	private void Start()
	{
		SceneManager.invalidGamePlay = true;
		UIManager.MainUIVisible = false;
		var fadeTimeConst = GlobalResources.instance.constData.Find (GameConstants.BOSS_WARNING_BGM_VOLUME_FADE_TIME);
		// The constant is parsed with the invariant culture, so a "." decimal separator works on
		// any device locale. When the constant is absent, 0.5 seconds is used.
		bgmVolumeFadeTime = fadeTimeConst!=null ? float.Parse (fadeTimeConst.value [0], CultureInfo.InvariantCulture) : 0.5f;
		UISoundManager.PlaySound(UISoundManager.SoundType.BossWarning);	//SE鳴らす
		Init();
	}

	/// <summary>
	/// Needs a UIRoot in the scene, because sizes are computed in its virtual pixels.
	/// </summary>
	private void Init()
	{
		UIRoot uiRoot = GameObject.FindObjectOfType(typeof(UIRoot)) as UIRoot;

		// 画面サイズ分の横幅を求める
		float panelWidth  = Screen.width  * uiRoot.manualHeight / Screen.height;
		float panelHeight = uiRoot.manualHeight;

		// A 10-unit margin makes the frame slightly larger than the screen, so no edge shows.
		panelWidth += 10f;
		panelHeight += 10f;
		m_frameObj.localScale = new Vector3(panelWidth, panelHeight, 1);

		// Strip length is twice the panel width, converted into the label object's scale and
		// rounded down to a whole number of sprite widths. For example, 2580 / 1 with a sprite
		// width of 100 gives 2500.
		float topMoveCount = MultipleFloor((panelWidth * 2.0f) / m_topLabelObj.localScale.x, m_topLabelSprite.transform.localScale.x);
		m_topLabelSprite.localScale = new Vector3(topMoveCount, m_topLabelSprite.localScale.y, m_topLabelSprite.localScale.z);

		// The top strip starts off-screen to the right at 1.5 panel widths. It sits at the top
		// edge, lowered by its own scaled height.
		m_topLabelObj.localPosition = new Vector3(panelWidth + panelWidth / 2.0f, panelHeight/2.0f-m_topLabelSprite.localScale.y * m_topLabelObj.localScale.y, 0);
		m_topLabelTwp.from = m_topLabelObj.localPosition;
		// The tween mirrors x, so over m_lifeTime the strip slides from +1.5 to -1.5 panel widths.
		m_topLabelTwp.to = new Vector3(m_topLabelObj.localPosition.x * -1, m_topLabelObj.localPosition.y, m_topLabelObj.localPosition.z);
		m_topLabelTwp.duration = m_lifeTime;

		m_bottomLabelSprite.localScale = m_topLabelSprite.localScale;
		// The bottom strip is the top position reflected through the centre. It therefore sits at
		// the bottom and travels left to right.
		m_bottomLabelObj.localPosition = m_topLabelObj.localPosition * -1;
		m_bottomLabelTwp.from = m_bottomLabelObj.localPosition;
		m_bottomLabelTwp.to = new Vector3(m_bottomLabelObj.localPosition.x * -1, m_bottomLabelObj.localPosition.y, m_bottomLabelObj.localPosition.z);
		m_bottomLabelTwp.duration = m_lifeTime;
	}

	private void Update()
	{
		m_elapsedTime += Time.deltaTime;

		if(m_isFadeOut)
		{
			// In this phase m_elapsedTime was reset by StartFadeOut, so this compares time since
			// the fade began.
			if(m_elapsedTime > m_fadeOutTime)
			{
				SceneManager.invalidGamePlay = false;
				//演出終了

				UIManager.MainUIVisible = true;
				// The fade is started through CommonUtilBase rather than this component. A
				// coroutine owned by this component would stop once Destroy on the next line takes
				// effect.
				CommonUtilBase.StartCoroutine(FadeBGMTask(true, bgmInitVolumeRate, bgmVolumeFadeTime));
				Destroy(gameObject);
			}
		}
		else
		{
			if(m_elapsedTime > m_lifeTime)
			{
				StartFadeOut();
			}
		}
	}

	#endregion


	#region function

	/// <summary>
	/// Switches to the fade phase and restarts the elapsed clock. Both sprite colour tweens run
	/// once from each sprite's current colour over m_fadeOutTime.
	/// </summary>
	private void StartFadeOut()
	{
		m_isFadeOut = true;
		m_elapsedTime = 0.0f;

		m_bossSpriteTwc.from = m_bossSpriteObj.gameObject.GetComponent<UISprite>().color;
		// An ease-in-out ramp from 0 to 1: zero slope at both ends, slope 1 where the keys join.
		m_bossSpriteTwc.animationCurve = new AnimationCurve(new Keyframe(0f, 0f, 0f, 1f), new Keyframe(1f, 1f, 1f, 0f));
		m_bossSpriteTwc.style = UITweener.Style.Once;
		m_bossSpriteTwc.duration = m_fadeOutTime;
		m_bossSpriteTwc.Reset(false);

		m_frameSpriteTwc.from = m_frameObj.gameObject.GetComponent<UISprite>().color;
		m_frameSpriteTwc.animationCurve = new AnimationCurve(new Keyframe(0f, 0f, 0f, 1f), new Keyframe(1f, 1f, 1f, 0f));
		m_frameSpriteTwc.style = UITweener.Style.Once;
		m_frameSpriteTwc.duration = m_fadeOutTime;
		m_frameSpriteTwc.Reset(false);

		m_topLabelSpriteTwc.enabled = true;
		m_topLabelSpriteTwc.duration = m_fadeOutTime;

		m_bossSpriteTwc.enabled = true;

		m_bottomLabelSpriteTwc.duration = m_fadeOutTime;
	}

	/// <summary>
	/// Rounds value down to a multiple of multiple. For example, (2580, 100) gives 2500. multiple
	/// must be non-zero.
	/// </summary>
	public float MultipleFloor(float value, float multiple)
	{
		return Mathf.Floor(value / multiple) * multiple;
	}

	/// <summary>
	/// Moves SoundManager.inst.volumeRate linearly from its current value to end over time seconds,
	/// measured with Time.time. It does nothing if there is no SoundManager.
	/// </summary>
	private IEnumerator FadeBGMTask(bool fadeIn,float end , float time){

		if(!SoundManager.inst){
			yield break;
		}

		float rate = 0.0f;
		float startTime = Time.time;
		float startRate = SoundManager.inst.volumeRate;
		if(fadeIn){
			float diff = end - startRate;
			while(true){
				// The rate is clamped to 0..1, so the volume never overshoots end. For example, a
				// start of 0.2, end of 1 and time of 0.5 gives 0.6 after 0.25 seconds.
				rate = Mathf.Clamp01((Time.time - startTime) / time);
				SoundManager.inst.volumeRate = startRate + diff * rate;
				if(SoundManager.inst.volumeRate >= end){
					break;
				}
				yield return null;
			}
		}else{
			float diff = startRate - end;
			while(true){
				rate = Mathf.Clamp01((Time.time - startTime) / time);
				SoundManager.inst.volumeRate = startRate - diff * rate;
				if(SoundManager.inst.volumeRate <= end){
					break;
				}
				yield return null;
			}		
		}
	}
	#endregion
}
