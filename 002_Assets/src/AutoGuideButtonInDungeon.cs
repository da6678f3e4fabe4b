/*
 * Start/stop toggle for the GuideAndQuest auto-guide in the dungeon layout. It polls the running
 * state each frame and restyles only on change, like the field button. Its tween is fetched from
 * the button's target graphic rather than serialized. Running shows full alpha with the tween
 * enabled, and idle shows half alpha with the tween reset and disabled. No quest-based marker is
 * created here; a focus marker appears only when SetAutoGuideFocus is called from outside.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UGUI;
using Avabel.AutoGuide;

public class AutoGuideButtonInDungeon : MonoBehaviour, IAutoGuideFocusable {
	public static AutoGuideButtonInDungeon inst { get; private set; }

	[SerializeField] private Text autoButtonLabel;
	[SerializeField] private Button button;
	private uTools.Tweener tweenAutoButton;

	private bool savedAutoRunningState = false;

	protected void Awake() {
		inst = this;
		// Disabled at once so the graphic does not animate before a refresh reports a running
		// guide.
		tweenAutoButton = button.targetGraphic.GetComponent<uTools.Tweener>();
		tweenAutoButton.enabled = false;
		button.onClick.AddListener(OnClick);

		autoButtonLabel.text = UGUI.UIUtil.GetModifiedMessage(StringTable.GetStringTable(StringTable.TableData.INGAME_MENU_ABORTED));
	}

	private void OnEnable() {
		refreshAutoguideButton();
	}

	private bool CheckIsRunning() {
		if(PlayerController.inst == null) { return false; }
		var autoGuideController = PlayerController.inst.autoGuideController;
		return autoGuideController.CheckIsRunning(AutoGuidePlayerController.AutoType.GuideAndQuest);
	}

	private void Update() {
		// Compares against the last drawn state so the tween is only toggled on a real change.
		if(savedAutoRunningState != CheckIsRunning()) {
			refreshAutoguideButton();
		}
	}

	private void OnDestroy() {
		if(inst == this) {
			inst = null;
		}
	}

	public void OnClick() {
		if(CheckIsRunning()) {
			PlayerController.inst.autoGuideController.StopNode();
		} else {
			PlayerController.inst.autoGuideController.Begin(AutoGuidePlayerController.AutoType.GuideAndQuest);
		}
		refreshAutoguideButton();
	}

	private void refreshAutoguideButton() {
		savedAutoRunningState = CheckIsRunning();
		if(savedAutoRunningState) {
			button.targetGraphic.SetAlpha(1f);
			// Enabling resumes the tween from wherever ResetToBeginning last left it.
			tweenAutoButton.enabled = true;
		} else {
			button.targetGraphic.SetAlpha(0.5f);
			tweenAutoButton.ResetToBeginning();
			tweenAutoButton.enabled = false;
		}
	}

	public void SetAutoGuideFocus(object parameter) {
		// Each call creates a new marker docked at the centre of this object. No reference is
		// kept; the marker is set to destroy itself when hidden.
		var focusPane = UIAutoGuideFocus_UGUI.Create(gameObject.RectTransform(), UIAutoGuideFocus_UGUI.DockType.Center);
		focusPane.DestroyWhenHidden = true;
	}
}
