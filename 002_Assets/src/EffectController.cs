/*
 * Keeps an effect object on a bound GameObject each frame and destroys it when its tracked player
 * dies or, for condition effects, when the condition ends or the player is gone; OnDestroy then
 * releases instanced materials on child renderers.
 */
using UnityEngine;

public class EffectController : MonoBehaviour {
	public float stayTime = 1.0f;
	public float startTime;
	public float stayStartTime;
	public bool autoDestroy = true;

	[HideInInspector] public GameObject bind_target = null;
	[HideInInspector] public Quaternion bind_rotation;
	[HideInInspector] public Vector3 bind_offset;

	private FieldPlayerController targetController;

	private bool isConditionEffect = false;
	private bool m_is_bind_rotation = true;

	public bool is_bind_rotation {
		set { m_is_bind_rotation = value; }
	}

	public void Show(){
		if(!gameObject.activeSelf){
			CommonUtilBase.SetActiveRecursively(gameObject, true);
		}
	}
	void Update () {
		// Unity's overloaded null check also treats a destroyed target as missing, so following
		// stops.
		if(bind_target != null && bind_target){
			transform.position = bind_target.transform.position + bind_offset;
			if(m_is_bind_rotation){
				// bind_rotation multiplies on the right, so it acts in the target's local frame.
				transform.rotation = bind_target.transform.rotation * bind_rotation;
			}
		}
		// A condition effect whose controller was never set or was destroyed is removed on the
		// first Update.
		bool is_destroy = isConditionEffect && targetController == null;
		if(targetController != null)
		{
			is_destroy |= targetController.isDead;
			is_destroy |= isConditionEffect && !targetController.IsCondtion();
		}

		if(is_destroy){
			DestroyImmediate(gameObject);
		}
	}

	public void SetTargetController(FieldPlayerController in_target)
	{
		targetController = in_target;
	}

	/// <summary>
	/// With isCondition true, the effect lives only while IsCondtion() returns true.
	/// </summary>
	public void SetTargetController(FieldPlayerController in_target, bool isCondition)
	{
		targetController = in_target;
		isConditionEffect = isCondition;
		return;
	}

	private void OnDestroy()
	{
		Renderer[] renderer = GetComponentsInChildren<Renderer>();
		for(int cnt = 0 ; cnt < renderer.Length; ++cnt)
		{
			AvatarUtil.DestroyInstancedMaterials(renderer[cnt]);
		}
	}

}
