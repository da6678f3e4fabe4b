// Stand-in for NGUI's NGUITools (helper functions for building and finding UI objects).
using System.Text;
using UnityEngine;

public static class NGUITools
{
	// Adds an empty child object under the parent, on the parent's layer.
	public static GameObject AddChild(GameObject parent)
	{
		GameObject go = new GameObject();
		Attach(go, parent);
		return go;
	}

	// Instantiates the prefab as a child of the parent, on the parent's layer.
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab);
		if (go != null) go.name = prefab.name;
		Attach(go, parent);
		return go;
	}

	// Adds a child object named after the component type and gives it that component.
	public static T AddChild<T>(GameObject parent) where T : Component
	{
		GameObject go = AddChild(parent);
		go.name = typeof(T).Name;
		return go.AddComponent<T>();
	}

	static void Attach(GameObject go, GameObject parent)
	{
		if (go == null || parent == null) return;
		Transform t = go.transform;
		t.parent = parent.transform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		go.layer = parent.layer;
	}

	// Adds a child sprite of the atlas, drawn above the widgets already under the parent.
	public static UISprite AddSprite(GameObject go, UIAtlas atlas, string spriteName)
	{
		UISprite sprite = AddChild<UISprite>(go);
		sprite.depth = CalculateNextDepth(go);
		sprite.atlas = atlas;
		sprite.spriteName = spriteName;
		return sprite;
	}

	static int CalculateNextDepth(GameObject go)
	{
		int depth = -1;
		foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>(true))
			if (w.depth > depth) depth = w.depth;
		return depth + 1;
	}

	// Adds (or resizes) a box collider that covers the widgets under the object.
	public static BoxCollider AddWidgetCollider(GameObject go)
	{
		if (go == null) return null;
		BoxCollider box = Find<BoxCollider>(go);
		if (box == null) box = go.AddComponent<BoxCollider>();
		Bounds b = UIWidget.CalculateRelativeBounds(go.transform, go.transform);
		box.center = b.center;
		box.size = new Vector3(b.size.x, b.size.y, 0f);
		return box;
	}

	public static T FindInParents<T>(GameObject go) where T : Component
	{
		if (go == null) return null;
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			T comp = Find<T>(t.gameObject);
			if (comp != null) return comp;
		}
		return null;
	}

	public static bool GetActive(GameObject go)
	{
		return go != null && go.activeInHierarchy;
	}

	public static void Destroy(Object obj)
	{
		if (obj == null) return;
		GameObject go = obj as GameObject;
		if (go != null) go.transform.parent = null;
		Object.Destroy(obj);
	}

	// Replaces every NGUI colour code ("[rrggbb]", "[-]") in the text with the given string.
	public static string StripSymbols(string text, string replacement)
	{
		if (text == null) return null;
		StringBuilder sb = new StringBuilder(text.Length);
		for (int i = 0; i < text.Length; )
		{
			int len = SymbolLength(text, i);
			if (len > 0) { sb.Append(replacement); i += len; }
			else sb.Append(text[i++]);
		}
		return sb.ToString();
	}

	// Length of the colour code starting at index (0 when there is none).
	internal static int SymbolLength(string text, int index)
	{
		if (text[index] != '[') return 0;
		if (index + 2 < text.Length && text[index + 1] == '-' && text[index + 2] == ']') return 3;
		if (index + 7 < text.Length && text[index + 7] == ']')
		{
			for (int i = 1; i <= 6; i++)
				if (!System.Uri.IsHexDigit(text[index + i])) return 0;
			return 8;
		}
		return 0;
	}

	// Reads the six hex digits "rrggbb" at the offset as an opaque colour.
	public static Color ParseColor(string text, int offset)
	{
		int r = System.Convert.ToInt32(text.Substring(offset, 2), 16);
		int g = System.Convert.ToInt32(text.Substring(offset + 2, 2), 16);
		int b = System.Convert.ToInt32(text.Substring(offset + 4, 2), 16);
		return new Color(r / 255f, g / 255f, b / 255f);
	}

	// The first component of type T on the object, without adding one.
	internal static T Find<T>(GameObject go) where T : Component
	{
		if (go == null) return null;
		T[] comps = go.GetComponents<T>();
		return comps.Length > 0 ? comps[0] : null;
	}

	// NGUI's way of calling back a receiver by name: a message that may go unheard.
	internal static void Send(GameObject receiver, string functionName, object arg)
	{
		if (receiver != null && !string.IsNullOrEmpty(functionName))
			receiver.SendMessage(functionName, arg, SendMessageOptions.DontRequireReceiver);
	}
}
