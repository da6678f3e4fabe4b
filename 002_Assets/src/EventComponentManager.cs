/*
 * Drives a set of EventComponents and an optional camera through a start phase and an end phase. A
 * phase begins by timer, by a trigger component added to a key object, or by an outside call to
 * EventStart or EventEnd. These calls only set flags, and Update consumes the flags on the next
 * frame to notify every component. FixedUpdate checks the timers. After the end phase, the cycle
 * repeats in Loop mode and otherwise stops.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EventComponentManager : MonoBehaviour {
	public enum EventType {
		Time,
		Triger,
		Notice,
		Not,
	}

	public enum EventPlayMode {
		Once,
		Loop,
		Not,
	}

	private enum EventState {
		StartWait,
		Start,
		EndWait,
		End,
		Not,
	}

	public EventType startEventType = EventType.Notice;
	public EventType endEventType = EventType.Notice;
	public EventPlayMode eventPlayMode;

	public float startEventStartTime;
	public float endEventStartTime;

	/// <summary>
	/// Shared deadline for whichever timed phase is being waited on; FixedUpdate compares fixedTime
	/// against it.
	/// </summary>
	private float eventStartTime = 0f;

	public GameObject startTrigerKeyObj;
	public string startJudgObjName;

	public GameObject endTrigerKeyObj;
	public string endJudgObjName;

	public EventComponent[] eventComponents = new EventComponent[0];
	public bool eventStart = false;
	public bool eventEnd = false;
	public EventCameraComponent eventCamera = null;

	private EventState eventState = EventState.StartWait;

	// Use this for initialization
	IEnumerator Start () {
		if( startEventType == EventType.Time ) {
			
			// Holds the timer off while login is pending, because FixedUpdate is already polling
			// this deadline.
			eventStartTime = float.MaxValue;
			if(NetManager.inst != null)
			{
				while (NetManager.inst.isLogin == false)
				{
					yield return null;
				}
			}
			
			// Example: with startEventStartTime 2 and login done at fixedTime 5, the start fires
			// at 7.
			eventStartTime = Time.fixedTime + startEventStartTime;
		}
		else
			if( startEventType == EventType.Triger ) {
				// Hands the trigger this GameObject, the name of the phase method and the name
				// stored in startJudgObjName.
				EvolutionDungionEventTriger triger = startTrigerKeyObj.AddComponent<EvolutionDungionEventTriger>();
				triger.SetInfo(gameObject, "EventStart", startJudgObjName );
		}

		if( endEventType == EventType.Triger ) {
			EvolutionDungionEventTriger triger = endTrigerKeyObj.AddComponent<EvolutionDungionEventTriger>();
			triger.SetInfo(gameObject, "EventEnd", endJudgObjName );
		}
	}
	
	// Update is called once per frame
	void Update () {
		if( eventStart ) {
			foreach( EventComponent comp in eventComponents ) {
				if( comp != null ) {
					comp.EventStart(EventComponent.EventMode.Start, this);
				}
			}
			if( eventCamera != null ) {
				eventCamera.EventStart();
			}
			eventStart = false;
			// Moving to EndWait stops the start timer from firing again, and the end deadline
			// counts from when the start is handled.
			eventState = EventState.EndWait;

			if( endEventType == EventType.Time ) {
				eventStartTime = Time.fixedTime + endEventStartTime;
			}
		}
		else
			if( eventEnd ) {
			foreach( EventComponent comp in eventComponents ) {
				if( comp != null ) {
					comp.EventStart(EventComponent.EventMode.End, this);
				}
			}				
			eventEnd = false;
			// Loop returns to StartWait and re-arms the delay for a timed start; otherwise End
			// leaves FixedUpdate with nothing to check.
			if( eventPlayMode == EventPlayMode.Loop ) {
				eventState = EventState.StartWait;
				
				if( startEventType == EventType.Time ) {
					eventStartTime = Time.fixedTime + startEventStartTime;
				}
			}
			else {
				eventState = EventState.End;
				
			}
		}
	}

	void FixedUpdate() {
		// Trigger and Notice phases are not checked here; they arrive only through EventStart or
		// EventEnd.
		switch( eventState ) {
		case EventState.StartWait:
			if( startEventType == EventType.Time &&
				Time.fixedTime >= eventStartTime ) {
				EventStart();
			}

			break;

		case EventState.EndWait:
			if( endEventType == EventType.Time &&
				Time.fixedTime >= eventStartTime ) {
				EventEnd();
			}

			break;
		}
	}

	/// <summary>
	/// Only sets a flag; the components are notified in the next Update.
	/// </summary>
	public void EventStart() {
		eventStart = true;
	}

	public void EventEnd() {
		eventEnd = true;
	}
	
	public Coroutine ObjectShowExec( GameObject obj, float waitTime )
	{
		return StartCoroutine( objectShowExec ( obj, waitTime ) );
	}

	/// <summary>
	/// The wait runs on this manager, so it keeps counting while the target object is inactive.
	/// </summary>
	IEnumerator objectShowExec( GameObject obj, float waitTime )
	{
		yield return new WaitForSeconds( waitTime );
		CommonUtilBase.SetActiveRecursively(obj, true);
	}
}
