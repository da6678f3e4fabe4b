// Stand-in for NGUI's UICamera (the UI cameras that take input, with their input settings; no events are raycast here).
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	static readonly List<UICamera> mList = new List<UICamera>();

	// The enabled UI cameras, in the order they were enabled.
	public static List<UICamera> list { get { mList.RemoveAll(c => c == null); return mList; } }
	// The camera that sent the event being handled (none outside an event).
	public static Camera currentCamera = null;

	// The first enabled UI camera.
	public static UICamera eventHandler { get { return list.Count > 0 ? mList[0] : null; } }

	public static Camera mainCamera
	{
		get { UICamera c = eventHandler; return c != null ? c.GetComponent<Camera>() : null; }
	}

	public LayerMask eventReceiverMask = -1;
	public bool useMouse = true;
	public bool useTouch = true;
	public bool useKeyboard = true;
	public bool useController = true;
	public KeyCode submitKey0 = (KeyCode)13;
	public KeyCode submitKey1 = KeyCode.None;
	public KeyCode cancelKey0 = KeyCode.Escape;
	public KeyCode cancelKey1 = KeyCode.None;

	void OnEnable()
	{
		if (!mList.Contains(this)) mList.Add(this);
	}

	void OnDisable()
	{
		mList.Remove(this);
	}
}
