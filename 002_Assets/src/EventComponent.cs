/*
 * Runs one scripted action per event phase on its GameObject. A caller picks a phase with
 * EventStart, which records the time. FixedUpdate then waits out that phase's delay and plays an
 * animation, destroys, shows or hides the object, then clears the phase. When started through a
 * manager, a Show action is instead delayed by the manager's coroutine, because this object begins
 * hidden.
 */
using UnityEngine;

[AddComponentMenu("Event/EventComponent")]
public class EventComponent : MonoBehaviour {

	public enum EventMode {
		Start,
		End,
		Not,
	}

	public enum ActionType {
		Animation,
		Destroy,
		Show,
		Hide,
		Not,
	}

	[System.Serializable]
	public class ActionObjectData {
		public ActionType actionType;
		public float actionStartTime;
		public string animationName = string.Empty;
		public string queuedAnimationName = string.Empty;
	}

	/// <summary>
	/// Indexed by EventMode cast to int: element 0 runs on Start and element 1 on End.
	/// </summary>
	public ActionObjectData[] actionData = new ActionObjectData[2];

	bool isActioning = false;
	
	float eventStartTime = 0f;

	private EventMode eventMode = EventMode.Not;
	
	void Awake() {
		// An object whose Start action is Show begins hidden so that it can be revealed later.
		if( actionData.Length > 0 &&
			actionData[0].actionType == ActionType.Show &&
			gameObject.activeInHierarchy) {
			CommonUtilBase.SetActiveRecursively(gameObject, false);
		}
	}

	public void EventStart( EventMode mode ) {
		if( isActioning ) {
			return;
		}

		// Rejects Not (2) and any phase that has no matching entry; with the default two entries,
		// only Start and End pass.
		if( (int)mode >= actionData.Length ) {
			return;
		}

		eventMode = mode;

		eventStartTime = Time.fixedTime;
	}

	public void EventStart( EventMode mode, EventComponentManager manager ) {
		if( isActioning ) {
			return;
		}

		if( (int)mode >= actionData.Length ) {
			return;
		}

		// A hidden object gets no FixedUpdate calls, so the reveal is delayed on the manager,
		// which stays active.
		if( actionData[(int)mode].actionType == ActionType.Show )
		{
			manager.ObjectShowExec(gameObject, actionData[(int)mode].actionStartTime);

			return;
		}

		eventMode = mode;

		eventStartTime = Time.fixedTime;
	}

	void FixedUpdate() {
		if( eventMode == EventMode.Not ) {
			return;
		}

		ActionObjectData data = actionData[(int)eventMode];
		// Example: started at fixedTime 10 with actionStartTime 1.5, the action fires on the first
		// fixed step at or after 11.5.
		if( ! isActioning &&
			Time.fixedTime >= eventStartTime + data.actionStartTime ) {
			isActioning = true;

			switch( data.actionType ) {
			case ActionType.Animation:
				if( data.animationName != string.Empty ) {
					GetComponent<Animation>().CrossFade(data.animationName);
					if( data.queuedAnimationName != string.Empty ) {
						GetComponent<Animation>().CrossFadeQueued(data.queuedAnimationName);
					}
				}

				break;

			case ActionType.Destroy:
				Destroy(gameObject);

				break;

			case ActionType.Show:
				CommonUtilBase.SetActiveRecursively(gameObject, true);

				break;

			case ActionType.Hide:
				CommonUtilBase.SetActiveRecursively(gameObject, false);
				
				break;
			}
		}

		// The phase is cleared only after its action fired, so each EventStart runs its action at
		// most once.
		if( isActioning ) {
			isActioning = false;
			eventMode = EventMode.Not;
		}
	}
}
