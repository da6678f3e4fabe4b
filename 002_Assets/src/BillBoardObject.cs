using UnityEngine;

/// <summary>
/// 常にカメラの方を向く板ポリゴン（指定がなければメインカメラを向く）
/// </summary>
public class BillBoardObject : MonoBehaviour
{
	public Camera TargetCamera { get; set; }

	void LateUpdate()
	{
		Camera targetCamera = TargetCamera ? TargetCamera : Camera.main;
		if (targetCamera)
		{
			transform.rotation = targetCamera.transform.rotation;
		}
	}
}
