using UnityEngine;

// ターゲット（ロックオン）中のキャラクターを保持する
public class TargetCameraWork : MonoBehaviour
{
	// ロックオン中のキャラクター
	public FieldPlayerController target { get; private set; }

	public GameObject targetObject
	{
		get { return target ? target.gameObject : null; }
	}

	// ターゲット中か
	public bool isEnabled
	{
		get { return enabled && target; }
	}

	public void SetTarget(FieldPlayerController newTarget)
	{
		target = newTarget;
	}

	public void TargetInit()
	{
		target = null;
	}
}
