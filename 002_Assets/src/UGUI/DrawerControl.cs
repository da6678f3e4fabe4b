/*
 * Opens and closes a content panel by playing all Tweener components on that panel forward or in
 * reverse, with an optional button toggling it. A click goes through OnClickButton to OnOpenStart
 * or OnCloseStart. These play the tweens and attach the matching finish handler to the longest
 * tween. The finish handlers re-enable raycasts, set the final state and fire the finished events.
 * Awake snaps straight to the default state and fires events, so listeners added after Awake miss
 * that first pair.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using uTools;
using UnityEngine.Events;

namespace UGUI
{
	public class DrawerControl : MonoBehaviour
	{
		[SerializeField]
		private GameObject _contentPanel;
		protected GameObject contentPanel { get { return _contentPanel; } }

		[SerializeField]
		private Button _button;
		protected Button button { get { return _button; } }

		private Tweener[] _drawerTweens;
		/// <summary>
		/// Fetched lazily on first use and cached, so Tweener components added to the panel
		/// afterwards are not picked up.
		/// </summary>
		protected Tweener[] drawerTweens { get { return _drawerTweens ?? (_drawerTweens = GetDrawerTweens()); } }

		private RectTransform _contentRectTra;
		protected RectTransform contentRectTra { get { return _contentRectTra ?? (_contentRectTra = contentPanel.RectTransform()); } }

		private CanvasGroup _contentCanvasGroup;
		protected CanvasGroup contentCanvasGroup { get { return _contentCanvasGroup ?? (_contentCanvasGroup = contentPanel.CanvasGroup()); } }

		[SerializeField]
		private bool _defaultOpen;
		protected bool defaultOpen { get { return _defaultOpen; } }

		[SerializeField]
		private bool _forceDrawer;
		private bool forceDrawer { get { return _forceDrawer; } }

		private UnityEvent _onOpenStarted = new UnityEvent();
		public virtual UnityEvent onOpenStarted { get { return _onOpenStarted; } }

		private UnityEvent _onOpenFinished = new UnityEvent();
		public virtual UnityEvent onOpenFinished { get { return _onOpenFinished; } }

		private UnityEvent _onCloseStarted = new UnityEvent();
		public virtual UnityEvent onCloseStarted { get { return _onCloseStarted; } }

		private UnityEvent _onCloseFinished = new UnityEvent();
		public virtual UnityEvent onCloseFinished { get { return _onCloseFinished; } }

		public bool isOpen { get; protected set; }

		/// <summary>
		/// True only when there is at least one tween, the panel is active in the hierarchy, and at
		/// least one tween is still enabled; a disabled Tweener counts as finished.
		/// </summary>
		public bool animationing { get { return drawerTweens.Length > 0 && contentPanel.activeInHierarchy && !Array.TrueForAll(drawerTweens, (tw) => { return !tw.enabled; }); } }

		protected virtual void Awake()
		{
			if(defaultOpen) {
				OpenImmediate ();
			} else {
				CloseImmediate ();
			}

			if(button) {
				button.onClick.AddListener(OnClickButton);
			}

		}

		protected virtual void OnClickButton()
		{
			// Clicks during an animation are ignored unless forceDrawer is set, in which case the
			// drawer reverses direction part-way through.
			if(!forceDrawer && animationing) { return; }

			if(isOpen) {
				OnCloseStart ();
			} else {
				OnOpenStart ();
			}
		}

		protected virtual void OnOpenStart()
		{
			isOpen = true;
			// Raycasts stay off for the whole transition and are switched back on only in the
			// finish handler.
			contentCanvasGroup.blocksRaycasts = false;
			contentPanel.SetActive (true);
			onOpenStarted.Invoke ();
			if(drawerTweens.Length > 0) {
				Tweener longTime = drawerTweens[0];
				for(int i = 0; i < drawerTweens.Length; i++) {
					Tweener tw = drawerTweens[i];
					tw.PlayForward();
					// Using >= means ties go to the later tween; durations 0.3, 0.5, 0.5 pick
					// index 2.
					if(tw.duration >= longTime.duration) {
						longTime = tw;
					}
				}
				// Clearing first stops repeated clicks from stacking finish handlers, but it also
				// drops any listener another script put on this tween.
				longTime.onFinished.RemoveAllListeners();
				longTime.onFinished.AddListener (OnOpenFinish);
			} else {
				// With no tweens, opening completes at once in the same call.
				OnOpenFinish ();
			}
		}

		protected virtual void OnOpenFinish()
		{
			contentCanvasGroup.blocksRaycasts = true;
			isOpen = true;
			onOpenFinished.Invoke ();
		}

		protected virtual void OnCloseStart()
		{
			isOpen = false;
			contentCanvasGroup.blocksRaycasts = false;
			onCloseStarted.Invoke ();
			if(drawerTweens.Length > 0) {
				Tweener longTime = drawerTweens[0];
				for(int i = 0; i < drawerTweens.Length; i++) {
					Tweener tw = drawerTweens[i];
					tw.PlayReverse();
					if(tw.duration >= longTime.duration) {
						longTime = tw;
					}
				}
				longTime.onFinished.RemoveAllListeners();
				longTime.onFinished.AddListener (OnCloseFinish);
			} else {
				OnCloseFinish ();
			}
		}

		protected virtual void OnCloseFinish()
		{
			contentCanvasGroup.blocksRaycasts = true;
			// The panel is hidden only here, so the reverse tween stays visible while it plays.
			contentPanel.SetActive (false);
			isOpen = false;
			onCloseFinished.Invoke ();
		}

		public void OpenStart()
		{
			OnOpenStart();
		}

		public void CloseStart()
		{
			OnCloseStart();
		}

		public virtual void OpenImmediate()
		{
			contentPanel.SetActive (true);
			onOpenStarted.Invoke ();
			if(drawerTweens.Length > 0) {
				for(int i = 0; i < drawerTweens.Length; i++) {
					Tweener tw = drawerTweens [i];
					// Sampling at 1 jumps to the end state; disabling the tween keeps it from
					// playing on and makes animationing read false.
					tw.Sample (1, true);
					tw.enabled = false;
					tw.onFinished.RemoveAllListeners();
				}
			}
			OnOpenFinish();
		}

		public virtual void CloseImmediate()
		{
			onCloseStarted.Invoke ();
			if(drawerTweens.Length > 0) {
				for(int i = 0; i < drawerTweens.Length; i++) {
					Tweener tw = drawerTweens [i];
					tw.Sample (0, true);
					tw.enabled = false;
					tw.onFinished.RemoveAllListeners();
				}
			}
			OnCloseFinish();
		}

		protected virtual Tweener[] GetDrawerTweens()
		{
			// Only Tweeners on the panel object itself are found, not those on its children.
			return contentPanel.GetComponents<Tweener> ();
		}
	}
}
