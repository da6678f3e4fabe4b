/*
 * Start/stop toggle for the Hunt auto-mode, built like the guide buttons. OnClick begins Hunt or
 * stops the current node. Update polls CheckIsRunning and restyles only when the cached state
 * differs. Running shows as full alpha with the tween played forward; idle shows half alpha with
 * the tween reset and disabled. Focus markers come only from outside calls to SetAutoGuideFocus.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UGUI;
using Avabel.AutoGuide;

public class AutoHuntButton : MonoBehaviour, IAutoGuideFocusable {
	public static AutoHuntButton inst { get; private set; }

	[SerializeField] private Button button;
	[SerializeField] private uTools.Tweener tweenAutoButton;
	[SerializeField] private Text autoButtonLabel;

	private bool savedAutoRunningState = false;

	protected void Awake() {
		inst = this;
		button.onClick.AddListener(OnClick);

		autoButtonLabel.text = UGUI.UIUtil.GetModifiedMessage(StringTable.GetStringTable(StringTable.TableData.INGAME_MENU_ABORTED_2));
	}

	private void OnEnable() {
		refreshAutoguideButton();
	}

	private bool CheckIsRunning() {
		if(PlayerController.inst == null) { return false; }
		var autoGuideController = PlayerController.inst.autoGuideController;
		// Only the Hunt type counts here, so a running GuideAndQuest leaves this button in its
		// idle look.
		return autoGuideController.CheckIsRunning(AutoGuidePlayerController.AutoType.Hunt);
	}

	private void Update() {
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
			// StopNode takes no auto type, so it is called whenever Hunt reports running.
			PlayerController.inst.autoGuideController.StopNode();
		} else {
			PlayerController.inst.autoGuideController.Begin(AutoGuidePlayerController.AutoType.Hunt);
		}
		refreshAutoguideButton();
	}

	private void refreshAutoguideButton() {
		savedAutoRunningState = CheckIsRunning();
		if(savedAutoRunningState) {
			button.targetGraphic.SetAlpha(1f);
			tweenAutoButton.PlayForward();
		} else {
			button.targetGraphic.SetAlpha(0.5f);
			tweenAutoButton.ResetToBeginning();
			// Resetting and then disabling leaves the graphic at its start pose until the next
			// PlayForward.
			tweenAutoButton.enabled = false;
		}
	}

	public void SetAutoGuideFocus(object parameter) {
		// Each call adds a new marker on the button; it is set to destroy itself when hidden.
		var focusPane = UIAutoGuideFocus_UGUI.Create(button.RectTransform(), UIAutoGuideFocus_UGUI.DockType.Center);
		focusPane.DestroyWhenHidden = true;
	}
}
