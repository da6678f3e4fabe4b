using UnityEngine;

/// <summary>
/// Transform のローカル座標を1軸だけ書き換える
/// </summary>
public static class TransformExtend
{
	public static void SetLocalPosY(this Transform transform, float y)
	{
		Vector3 localPosition = transform.localPosition;
		localPosition.y = y;
		transform.localPosition = localPosition;
	}

	public static void SetLocalPosZ(this Transform transform, float z)
	{
		Vector3 localPosition = transform.localPosition;
		localPosition.z = z;
		transform.localPosition = localPosition;
	}
}
