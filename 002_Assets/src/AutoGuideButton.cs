/*
 * Drives a UI Button that starts and stops the player's GuideAndQuest auto-guide through
 * PlayerController.inst.autoGuideController. Update polls the running state, so the button also
 * reacts when the guide starts or stops by other means. refreshAutoguideButton is the one place
 * that restyles the button, and it caches the state it drew in savedAutoRunningState. While the
 * guide is idle and a configured quest is still uncleared, it also attaches a focus marker to the
 * button.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UGUI;
using Avabel.AutoGuide;

public class AutoGuideButton : MonoBehaviour, IAutoGuideFocusable {
	/// <summary>
	/// Set in Awake. OnDestroy clears it only while it still points at this instance, so a newer
	/// button stays registered.
	/// </summary>
	public static AutoGuideButton inst { get; private set; }

	[SerializeField] private Button button;
	[SerializeField] private uTools.Tweener tweenAutoButton;
	[SerializeField] private Text autoButtonLabel;

	private bool savedAutoRunningState = false;

	private GameObject guideFocusObject = null;
	/// <summary>
	/// Quest id read from the InduceToAutoButtonUntilQuestId constant. It is 0 when the constant is
	/// missing, which turns the idle focus marker off.
	/// </summary>
	private int induceToAutoUntilQuestId;

	protected void Awake() {
		inst = this;
		guideFocusObject = null;
		button.onClick.AddListener(OnClick);

		autoButtonLabel.text = UGUI.UIUtil.GetModifiedMessage(StringTable.GetStringTable(StringTable.TableData.INGAME_MENU_ABORTED));

		var constElement = GlobalResources.instance.constData.Find("InduceToAutoButtonUntilQuestId");
		induceToAutoUntilQuestId = (constElement != null) ? int.Parse(constElement.value[0]) : 0;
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
		// A restyle happens only when the live state differs from the cached one, so the tween is
		// not restarted every frame.
		if(savedAutoRunningState != CheckIsRunning()) {
			refreshAutoguideButton();
		}
	}

	private void OnDestroy() {
		if(inst == this) {
			inst = null;
		}
		if(guideFocusObject != null) {
			Destroy(guideFocusObject);
		}
	}

	public void OnClick() {
		if(CheckIsRunning()) {
			// Here the guide is running, so this stops the current node; refreshAutoguideButton
			// then redraws from the new state.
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
			tweenAutoButton.PlayForward();
			if(guideFocusObject != null) {
				// The marker is removed once the guide runs. Clearing the field lets a later idle
				// refresh create a new one.
				Destroy(guideFocusObject);
				guideFocusObject = null;
			}
		} else {
			button.targetGraphic.SetAlpha(0.5f);
			tweenAutoButton.ResetToBeginning();
			tweenAutoButton.enabled = false;
			// The marker appears only until the configured quest is cleared. SetAutoGuideFocus
			// ignores repeat calls while a marker exists.
			if(induceToAutoUntilQuestId != 0 && !GameSystem.inst.questManager.ContainsClearedQuest(induceToAutoUntilQuestId)) {
				SetAutoGuideFocus(null);
			}
		}
	}

	public void SetAutoGuideFocus(object parameter) {
		if(guideFocusObject != null) {				// 二重起動禁止
			return;
		}
		var focusPane = UIAutoGuideFocus_UGUI.Create(button.RectTransform(), UIAutoGuideFocus_UGUI.DockType.Center);
		focusPane.DestroyWhenHidden = true;
		guideFocusObject = focusPane.gameObject;
	}
}
