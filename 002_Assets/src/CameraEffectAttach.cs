/*
 * While enabled, points the player camera at a target and applies this component's fixed distance
 * and rotation limits; a static counter shared by all instances saves the camera distance when the
 * first one wakes and restores it once the count falls to zero on disable.
 */
using UnityEngine;

public class CameraEffectAttach : MonoBehaviour {

	Transform _target;
	public Transform target {
		get{
			// Falls back to this object's own transform when no target was assigned.
			return _target ? _target : transform;
		}
		set{
			_target = value;
		}
	}
	public float fixedDistance { get; set; }
	public float fixedRotateXMin { get; set; }
	public float fixedRotateXMax { get; set; }
	public float fixedDistanceMin { get; set; }
	public float fixedDistanceMax { get; set; }

	static int effectAttachCounter = 0;

	void Awake(){
		if(effectAttachCounter==0){
			PlayerCamera.inst.SaveCurrentDistance();
		}
		effectAttachCounter++;
	}

	protected void OnEnable() {
		PlayerCamera.inst.SetEventTarget(target);
		PlayerCamera.inst.SetFixedCameraData(fixedDistance,fixedRotateXMin,fixedRotateXMax,fixedDistanceMin,fixedDistanceMax);
	}
	
	protected void OnDisable(){
		effectAttachCounter--;
		PlayerCamera.inst.CheckFixedCameraMode(NetManager.inst.channelFieldNo);
		// Resets to zero so the count never stays negative.
		if(effectAttachCounter<=0){
			PlayerCamera.inst.LoadSavedDistance();
			effectAttachCounter = 0;
		}
		PlayerCamera.inst.SetEventTarget(null);
	}
}
