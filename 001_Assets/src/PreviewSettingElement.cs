/*
 * Holds one camera preview setting. PreviewSetting applies its position, rotation, projection mode
 * and view size to a camera, and to a UIViewport on the same object when one exists.
 */
using UnityEngine;

public class PreviewSettingElement  {
	public int id;
	public bool is_orthographic;
	public float view_size;
	public Vector3 camera_position;
	public Vector3 camera_rotation;
	public float DollyInLimit;
	public float DollyOutLimit;

	//#####################################################
	public void PreviewSetting(Camera camera)
	{
		camera.transform.localPosition = camera_position;
		camera.transform.eulerAngles = camera_rotation;
		camera.orthographic = is_orthographic;
		// view_size is written to fieldOfView whether or not the camera is orthographic.
		camera.fieldOfView = view_size;

		// The viewport is optional. Without one, only the camera itself is changed.
		var viewport = camera.GetComponent<UIViewport>();
		if( viewport != null )
		{
			viewport.fullSize = view_size;
		}
	}
}
