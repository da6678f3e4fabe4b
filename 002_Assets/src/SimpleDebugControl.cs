/*
 * Builds a debug menu from its own methods. Start reflects over the class's declared instance
 * methods, renames a child button "Button0" to "Button9" after each one not in the ignore list,
 * and hides the unused buttons. A click reaches OnChildClick with the button's name. "Close"
 * destroys the panel; any other name is looked up and invoked by reflection. The button names set
 * in Start are therefore what link each click to its method.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Reflection;
using UnityEngine.Serialization;
using Object = UnityEngine.Object;

public class SimpleDebugControl : UiPanelControl {
	private void Start()
	{
		// Only names listed here are kept off the menu; any other method found by the reflection
		// call below gets a button.
		string[] IGNORE_METHOD = new string[] { "Start", "Update", "Awake", "Finalize", "obj_address", "MemberwiseClone", "OnChildClick" };

		int c = 0;
		MethodInfo[] a = GetType().GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
		foreach (MethodInfo m in a)
		{
			if (Array.IndexOf(IGNORE_METHOD, m.Name) >= 0)
				continue;
			// Buttons are filled in the order reflection returns the methods. For example, the
			// fifth listed method takes Button4, so a child with that name must exist for it.
			GameObject go = transform.Find("Button" + c).gameObject;
			c++;
			go.name = m.Name;
			go.GetComponentInChildren<UILabel>().text = m.Name;
		}
		// Hides the slots left over up to ten. With five methods, Button5 to Button9 are hidden.
		for(; c<10; c++)
		{
			GameObject go = transform.Find("Button" + c).gameObject;
			CommonUtilBase.SetActiveRecursively(go, false);
		}
	}

	private void Update()
	{
		if(Input.GetMouseButtonUp(2))
		{
			DestroyImmediate(gameObject, true);
		}
	}

	public override void OnChildClick(GameObject component)
	{
		bool	doClose = false;
		switch (component.name)
		{
		case "Close":
			doClose = true;
			break;
		default:
			// The button's name is the method name because Start renamed it, so an exact-name
			// lookup finds the method.
			MethodInfo m = GetType().GetMethod(component.name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
			// Invoking an iterator method only creates the enumerator, so it has to be passed to
			// StartCoroutine for its body to run.
			if (m.ReturnType == typeof(IEnumerator)) {
				IEnumerator en = (IEnumerator)m.Invoke(this, new object[] { });
				CommonUtilBase.StartCoroutine(en);
			} else {
				m.Invoke(this, new object[] { });
			}
			break;
		}

		if (doClose)
		{
			DestroyImmediate(gameObject, true);
		}
	}

	protected void summonghost()
	{
		CommonApi.YesNoDialogStart((bool obj) =>
		                           {
			if (obj)
			{
				GameCommandApi.RequestDebugCommand("summonghost");
			}
		}, string.Empty, "ランダムにゴーストを召喚しますか？");
	}

	protected void force_crash()
	{
		CommonApi.YesNoDialogStart((bool obj) =>
		{
			if (obj)
			{
				var mat = new Material((Shader)Resources.Load("Shaders/charashader/AVA_BumpedDiffuse"));
				mat.GetFloat(null);
			}
		}, string.Empty, "強制的にアプリをクラッシュさせますか？");
	}

	protected IEnumerator ShoutAsGameMaster()
	{
		string text = null;
		// Waits for the input dialog. The text is sent only if the callback supplied a value and
		// the player then answers yes.
		yield return CommonApi.InputTextStart((string obj) =>
		{
			text = obj;
		} , "GM発言を入力してください", string.Empty);
		if (text != null)
		{
			CommonApi.YesNoDialogStart((bool obj) =>
			{
				if (obj)
				{
					NetManager.inst.SendPacket(new ChatRequestPacket("<GM>", text, 5, 0), true);
				}
			}, "GMとして発言しますよ？", text);
		}
	}

	protected IEnumerator SayWvWFixed()
	{
		string text = null;
		// "9" is the value the input field starts with.
		yield return CommonApi.InputTextStart((string obj) =>
		{
			text = obj;
		} , "定型文番号を入力してください", "9");

		if (text != null)
		{
			CommonApi.ChatSay(ChatType.WVWFIXED, text, 0);
		}
	}


	protected void GetMobBookList()
	{
		StartCoroutine(CommonApi.MobBookListGetAll((ServerApiResult arg1, MobBookListGetResponse.MobInfo[] arg2) =>
		{
			for (int i = 0; i < arg2.Length; i++)
			{
				
			}
		}));
	}

}
