using UnityEngine;

/// <summary>
/// Transform のローカル座標・スケールを1軸だけ書き換える
/// </summary>
public static class TransformExtend
{
	public static void SetLocalPosX(this Transform transform, float x)
	{
		Vector3 localPosition = transform.localPosition;
		localPosition.x = x;
		transform.localPosition = localPosition;
	}

	public static void SetLocalPosY(this Transform transform, float y)
	{
		Vector3 localPosition = transform.localPosition;
		localPosition.y = y;
		transform.localPosition = localPosition;
	}

	public static void SetLocalPosZ(this Transform transform, float z = 0f)
	{
		Vector3 localPosition = transform.localPosition;
		localPosition.z = z;
		transform.localPosition = localPosition;
	}

	public static void AddLocalPosX(this Transform transform, float x)
	{
		Vector3 localPosition = transform.localPosition;
		localPosition.x += x;
		transform.localPosition = localPosition;
	}

	public static void AddLocalPosY(this Transform transform, float y)
	{
		Vector3 localPosition = transform.localPosition;
		localPosition.y += y;
		transform.localPosition = localPosition;
	}

	public static void SetLocalScaleX(this Transform transform, float x)
	{
		Vector3 localScale = transform.localScale;
		localScale.x = x;
		transform.localScale = localScale;
	}

	public static void SetLocalScaleY(this Transform transform, float y)
	{
		Vector3 localScale = transform.localScale;
		localScale.y = y;
		transform.localScale = localScale;
	}
}
