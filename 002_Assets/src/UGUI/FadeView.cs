/*
 * Provides a single full-screen image on the fade canvas layer for screen transitions. FadeOut
 * tweens its alpha from 0 to 1 and then stays in WAIT with the screen covered. FadeIn tweens from
 * 1 back to 0, then returns to IDLE and disables the image. Show and Hide jump straight to the
 * covered or cleared state, stopping any running tween.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using uTools;

namespace UGUI {
	public class FadeView : MonoBehaviour
	{
		private static FadeView _instance;

		public static FadeView instance {
			get {
				// Built on first access and parented to the fade layer, so it needs no prefab.
				if(!_instance) {
					_instance = new GameObject("FadeView").AddComponent<FadeView>();
					_instance.transform.SetParent(CanvasManager.instance.GetLayer(CanvasManager.Layer.Fade), false);
				}
				return _instance;
			}
		}

		private Image fadeImage
		{
			get;
			set;
		}

		private Tweener tween
		{
			get;
			set;
		}

		public const float StandardFadeTime = 0.4f;

		private STATE state;

		public bool isFading
		{
			get { return tween && tween.enabled; }
		}

		public bool isFadeIn
		{
			get { return state == STATE.IN; }
		}

		public bool isFadeOut
		{
			get { return state == STATE.OUT; }
		}

		public bool isFadeWait
		{
			get { return state == STATE.WAIT; }
		}

		public bool isIdle
		{
			get { return state == STATE.IDLE; }
		}

		enum STATE
		{
			IDLE,

			OUT,

			WAIT,

			IN
		}

		void Awake()
		{
			// imageの初期化
			fadeImage = gameObject.AddComponent<Image>();
			RectTransform rect = fadeImage.rectTransform;
			// Anchors spanning 0..1 with a zero size make the image stretch over its whole parent
			// layer.
			rect.anchorMin = Vector2.zero;
			rect.anchorMax = Vector2.one;
			rect.sizeDelta = Vector2.zero;
			rect.localPosition = Vector3.zero;

			gameObject.AddComponent<IgnoreSafeArea>();

			Hide();
		}

		public void SetColor(Color color, bool withSetAlpha = false)
		{
			if(withSetAlpha == false) {
				// By default only the RGB changes, so recoloring during a fade does not break the
				// current alpha.
				color.a = fadeImage.color.a;
			}
			fadeImage.color = color;
		}

		public void Show()
		{
			if(tween) {
				tween.enabled = false;
			}

			fadeImage.enabled = true;
			fadeImage.SetAlpha(1);
			state = STATE.WAIT;
		}

		public void Hide()
		{
			if(tween) {
				tween.enabled = false;
			}

			fadeImage.enabled = false;
			fadeImage.SetAlpha(0);
			state = STATE.IDLE;
		}

		public void FadeIn(float time = StandardFadeTime)
		{
			state = STATE.IN;
			fadeImage.enabled = true;

			// Always starts from fully opaque, even if the screen was not covered.
			tween = uTools.TweenAlpha.Begin(fadeImage.gameObject, 1f, 0f, time, 0f);
			// Old listeners are cleared because the tween on this object can be reused, so a
			// fade-in must not fire the fade-out completion.
			tween.onFinished.RemoveAllListeners();
			tween.onFinished.AddListener(OnFadeInFinished);
		}

		public void FadeOut(float time = StandardFadeTime)
		{
			state = STATE.OUT;
			fadeImage.enabled = true;

			tween = uTools.TweenAlpha.Begin(fadeImage.gameObject, 0f, 1f, time, 0f);
			tween.onFinished.RemoveAllListeners();
			tween.onFinished.AddListener(OnFadeOutFinished);
		}

		public IEnumerator FadeInTask(float time = StandardFadeTime)
		{
			FadeIn(time);
			// isFading turns false once the tween disables itself, which the completion callback
			// follows.
			yield return new WaitWhile(() => isFading);
		}

		public IEnumerator FadeOutTask(float time = StandardFadeTime)
		{
			FadeOut(time);
			yield return new WaitWhile(() => isFading);
		}

		void OnFadeInFinished()
		{
			state = STATE.IDLE;
			fadeImage.enabled = false;
		}

		void OnFadeOutFinished()
		{
			// The image stays enabled and opaque so the screen remains covered until FadeIn or
			// Hide.
			state = STATE.WAIT;
		}
	}
}
