/*
 * Static helpers that build and remove game UI on top of CommonUtilBase. Every CreateUi overload
 * funnels into one of two workers. Each worker finds a root object, reuses an existing copy by
 * prefab name or instantiates a new one, reparents it while keeping its local transform, and
 * pushes it to a z value below its siblings. The resource-path worker also fills child labels from
 * StringTable. The dialog helpers create UGUI dialogs and wrap them in IEnumerator tasks that
 * yield every frame until the dialog object is destroyed. The Start variants pass those tasks to
 * the base class's StartCoroutine.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System.Linq;

public class CommonApiBase : CommonUtilBase
{
	
	/// <summary>
	/// Static and shared by every caller: objects stay listed until AllDeleteUIObject destroys them
	/// and empties the list.
	/// </summary>
	private static List<GameObject> DeleteUIList = new List<GameObject>();

	///------------------------------------------------------
	///	ゲーム用の UI（prefab化したもの）を作成する
	///------------------------------------------------------
	public static GameObject CreateUi(string resoucePath)
	{
		return CreateUi(null, resoucePath, false);
	}

	public static GameObject CreateUi(string resoucePath, bool multipleOk)
	{
		return CreateUi(null, resoucePath, multipleOk);
	}

	public static GameObject CreateUi(string uiRootName, string resoucePath)
	{
		return CreateUi(uiRootName, resoucePath, false);
	}

	public static GameObject CreateUi(string uiRootName, string resoucePath, bool multipleOk)
	{
		return CreateUi(null, uiRootName, resoucePath, multipleOk);
	}

	public static GameObject CreateUi(GameObject parentObj, string uiRootName, string resoucePath)
	{
		return CreateUi(parentObj, uiRootName, resoucePath, false);
	}

	/// <summary>
	/// Root lookup order is parentObj if given, then the named object (default "GameSystem/UI Root
	/// (2D)"), then whatever FindUnityGameObject&lt;UIRoot&gt; returns. resoucePath must name an
	/// existing Resources asset, because Resources.Load returns null when nothing matches and
	/// prefab.name would then throw.
	/// </summary>
	public static GameObject CreateUi(GameObject parentObj, string uiRootName, string resoucePath, bool multipleOk)
	{
		GameObject uiRoot = parentObj;
		if(uiRoot == null)
		{
			uiRootName = (uiRootName != null) ? uiRootName : "GameSystem/UI Root (2D)";
			uiRoot = GameObject.Find(uiRootName);
		}
		
		if(uiRoot == null)
			uiRoot = FindUnityGameObject<UIRoot>();
		
		var prefab = Resources.Load(resoucePath);
		// Unless multipleOk is set, an active object already carrying the prefab's name is reused
		// instead of instantiated. GameObject.Find skips inactive objects, so a hidden copy does
		// not count and a second one is created. A reused object still goes through the z and text
		// steps below.
		var ui = multipleOk ? null : GameObject.Find(prefab.name);
		if (ui == null)
		{
			ui = (GameObject)GameObject.Instantiate(prefab);
			
			// Local scale, position and rotation are saved before reparenting because assigning
			// transform.parent keeps the world transform and rewrites the local values. Restoring
			// them applies the prefab's own local values relative to uiRoot.
			var scale = ui.transform.localScale;
			var position = ui.transform.localPosition;
			var eulerAngles = ui.transform.localEulerAngles;
			ui.name = prefab.name;
			ui.transform.parent = uiRoot.transform;
			ui.transform.localScale = scale;
			ui.transform.localPosition = position;
			ui.transform.localEulerAngles = eulerAngles;
		}
		
		// minZ starts at 0, so the result is never above -3, even with no siblings. Example:
		// counted siblings at z 0, -3 and -6 give minZ -6, and the UI is placed at -9, below every
		// counted sibling.
		float minZ = 0f;
		foreach(Transform uiChild in uiRoot.transform)
		{
			if(uiChild.gameObject == ui) continue;	//自身を除外
			if(uiChild.gameObject.name == "ConnectingDialog") continue;	//通信モーダルは除外
			if(uiChild.gameObject.name == "GainItemWindow") continue;	//獲得アイテムウインドウは除外
			minZ = Mathf.Min(minZ, uiChild.localPosition.z);
		}
		
		Vector3 localPosition = ui.transform.localPosition;
		localPosition.z = minZ - 3f;
		ui.transform.localPosition = localPosition;
		
		// Each child's key is "@<prefab name>/<child name>". After StringTable.GetDefined maps the
		// key, a hit in WordingDataDictionary is handed to UIUtil.SetUiChildStringValue for that
		// child, and a miss leaves the prefab's text as it is.
		GameObject [] childlist = UIUtil.GetUiChildList(ui);
		foreach(GameObject child in childlist)
		{
			string strDefined = string.Format("@{0}/{1}", prefab.name, child.name);
			string strUiText;
			if(StringTable.WordingDataDictionary.TryGetValue(StringTable.GetDefined(strDefined), out strUiText))
			{
				UIUtil.SetUiChildStringValue(ui, child.name, strUiText);
			}
		}

		return ui;
	}


	/// <summary>
	/// Same flow as the resource-path worker, but for an already loaded prefab. No wording is
	/// applied, and only the UI itself is left out of the z scan, so ConnectingDialog and
	/// GainItemWindow do count here.
	/// </summary>
	public static GameObject CreateUi (GameObject parentObj, GameObject uiPrefab, bool multipleOk)
	{
		GameObject uiRoot = parentObj;
		if (uiRoot == null) {
			var uiRootName = "GameSystem/UI Root (2D)";
			uiRoot = GameObject.Find (uiRootName);
		}
		
		if (uiRoot == null) {
			uiRoot = FindUnityGameObject<UIRoot>();
		}
		
		GameObject ui = multipleOk ? null : GameObject.Find (uiPrefab.name);
		if (ui == null) {
			ui = GameObject.Instantiate (uiPrefab);
			
			var scale = ui.transform.localScale;
			var position = ui.transform.localPosition;
			var eulerAngles = ui.transform.localEulerAngles;
			ui.name = uiPrefab.name;
			ui.transform.parent = uiRoot.transform;
			ui.transform.localScale = scale;
			ui.transform.localPosition = position;
			ui.transform.localEulerAngles = eulerAngles;
		}
		
		float minZ = 0f;
		foreach (Transform uiChild in uiRoot.transform) {
			if (uiChild.gameObject == ui) {
				continue;	//自身を除外
			}
			minZ = Mathf.Min (minZ, uiChild.localPosition.z);
		}
		
		Vector3 localPosition = ui.transform.localPosition;
		localPosition.z = minZ - 3f;
		ui.transform.localPosition = localPosition;
		
		return ui;
	}

	/// <summary>
	/// Instantiates under in_parent with worldPositionStays false, so the prefab's local transform
	/// is kept. Unlike CreateUi, there is no reuse check and no z adjustment.
	/// </summary>
	public static GameObject CreatePreUI(GameObject uiPre, Transform in_parent)
	{
		GameObject preUI = GameObject.Instantiate(uiPre);
		preUI.transform.SetParent(in_parent, false);
		
		return preUI;
	}

	//==========================================================
	///※ ウインドウプレハブ化する前に作った共通UI作成メソッド
    ///	（現在ほとんどの UI はプレハブ化されている）
	//==========================================================

    public static GameObject CreateGeneralUi(Action<GameObject, GameObject> handler, string path)
    {
		return CreateGeneralUi(handler, null, path);
	}

	/// <summary>
	/// Goes through CreateUi without multipleOk, so an existing panel of the same name is reused
	/// and its onClickAction is replaced by handler. GeneralPanelControl is added only when the
	/// object lacks one.
	/// </summary>
	public static GameObject CreateGeneralUi(Action<GameObject,GameObject> handler, string root, string path)
	{
        GameObject result = CreateUi(root, path);
        GeneralPanelControl ctrl = result.GetComponent<GeneralPanelControl>();
        if (ctrl == null) {
            ctrl = result.AddComponent<GeneralPanelControl>();
        }
        ctrl.onClickAction = handler;

        return result;
	}


	public static void AddDeleteUIObject(GameObject UIObject)
	{
		DeleteUIList.Add(UIObject);
	}

	public static void AllDeleteUIObject()
	{
	    // Unity performs Destroy at the end of the frame, so listed objects may still exist for
	    // the rest of the current frame, while the list itself is emptied right away.
	    for (int loop = 0; loop < DeleteUIList.Count; loop++) {
			GameObject.Destroy(DeleteUIList[loop].gameObject);
	        GameObject.Destroy(DeleteUIList[loop]);
			DeleteUIList[loop] = null;
	    }
		DeleteUIList.TrimExcess();
	    DeleteUIList.Clear();
	}

	
	/// <summary>
	/// Selected bars get the white frame tinted green at alpha 80/255; unselected bars get the
	/// black frame in plain white.
	/// </summary>
	public static void ChangeBarColor(UISprite sprite, bool is_selected)
	{
		string sp_name = "windowFrameBlack";
		Color col = Color.white;
		if (is_selected) {
			sp_name = "windowFrameWhite";
			col = new Color32(84, 255, 000, 80);
		}
		
		sprite.spriteName = sp_name;
		sprite.color = col;
		
	}

	/// コンテナコンポーネントに対しての処理.
	public static void SetLayer(Transform transform, int layer)
	{
		// The given transform is set first, then every descendant through recursion, so the whole
		// subtree ends up on layer.
		transform.gameObject.layer = layer;
	    for(int i=transform.childCount-1;i>=0;--i)
		{
			SetLayer(transform.GetChild(i), layer);
	    }
	}

	/// <summary>
	/// Visits descendants depth-first, each child before its own children, but never transform
	/// itself. Children are taken from the last index down, so the remaining indices stay valid if
	/// action detaches the current child.
	/// </summary>
	public static void DoActionRecursivelyChildren(Action<Transform> action, Transform transform)
	{
	    for(int i=transform.childCount-1;i>=0;--i)
		{
			Transform child = transform.GetChild(i);
			action(child);
			DoActionRecursivelyChildren(action, child);
	    }
	}

	/// <summary>
	/// Calls action on each ancestor in turn, from the immediate parent up to the root, excluding
	/// transform itself. On a root transform nothing is called.
	/// </summary>
	public static void DoActionRecursivelyParent(Action<Transform> action, Transform transform)
	{
		var parent = transform.parent;
		if (parent == null)	return;	//ルートノードだった
		action(parent);
		DoActionRecursivelyParent(action, parent);	//再帰
	}

	//==========================================================
	/// メッセージボックス
	//==========================================================
	public static Coroutine AlertBoxStart(string message)
	{
		// Alert variants pass isModal true, which gives the dialog a tinted background;
		// MessageBoxStart defaults to false.
		return StartCoroutine(MessageBoxTask(null, message, true));
	}

	public static Coroutine AlertBoxStart(System.Action act, string message)
	{
		return StartCoroutine(MessageBoxTask(act, message, true));
	}

	public static Coroutine MessageBoxStart(string message)
	{
		return StartCoroutine(MessageBoxTask(null, message, false));
	}

	public static Coroutine MessageBoxStart(string message, bool isModal)
	{
		return StartCoroutine(MessageBoxTask(null, message, isModal));
	}

	public static Coroutine MessageBoxStart(System.Action act, string title, string message, bool isModal)
	{
		return StartCoroutine(MessageBoxTask(act, title, message, isModal));
	}

	public static Coroutine MessageBoxStart(System.Action act, string message)
	{
		return StartCoroutine(MessageBoxTask(act, message, false));
	}

	public static IEnumerator MessageBoxTask(System.Action act, string message, bool isModal)
	{
		// Forms without a title pass an empty string, and the next form supplies the OkUI1 entry
		// of StringTable as the OK label.
		return MessageBoxTask(act, string.Empty, message, isModal);
	}

	public static IEnumerator MessageBoxTask(System.Action act, string title, string message, bool isModal)
	{
		return MessageBoxTask(act, title, message, isModal, null);
	}

	public static IEnumerator MessageBoxTask(System.Action act, string title, string message, bool isModal, GameObject parentObj)
	{
		return MessageBoxTask(act, title, message, StringTable.GetStringTable(StringTable.TableData.OkUI1), isModal, parentObj, null, true);
	}

	public static IEnumerator MessageBoxTask(System.Action act, string title, string message, string okLabel, bool isModal, GameObject parentObj, float? msgBgHeight = null, bool backKeyEnable = true)
	{
		GameObject obj = MessageBox_UGUI(act, title, message, okLabel, isModal, parentObj, msgBgHeight, backKeyEnable);
		// A destroyed UnityEngine.Object tests false, so this task yields once per frame and ends
		// only after the dialog object has been destroyed.
		while (obj)
		{
			yield return null;
		}
	}

	public static GameObject MessageBox_UGUI(System.Action act, string title, string message, string okLabel, bool isModal, GameObject parentObj, float? msgBgHeight, bool backKeyEnable = true)
	{
		Action<bool> act2 = null;
		// The caller's parameterless callback is wrapped to fit the dialog's Action<bool> and
		// ignores the bool; a null act stays null.
		if (act != null) act2 = (res) => { act(); };

		if (string.IsNullOrEmpty(okLabel)) okLabel = "OK";//空指定の場合はOKで作成する
		// isModal picks a tinted background over none, and the dialog is always created on the
		// Alert canvas layer.
		GameObject ret = UGUI.OkDialog.Create(act2, title, message, okLabel, isModal ? UGUI.DialogBase.BackgroundType.Tint : UGUI.DialogBase.BackgroundType.None, UGUI.CanvasManager.Layer.Alert).gameObject;

		return ret;

	}

	//==========================================================
	/// Yes/No ダイアログ
	//==========================================================
	public static Coroutine YesNoDialogStart(System.Action<bool> act, string message)
	{
		return StartCoroutine(YesNoDialogTask(act, null, message, false));
	}

	public static Coroutine YesNoDialogStart(System.Action<bool> act, string message, bool isModal)
	{
		return StartCoroutine(YesNoDialogTask(act, null, message, isModal));
	}

	public static Coroutine YesNoDialogStart(System.Action<bool> act, string title, string message)
	{
		return StartCoroutine(YesNoDialogTask(act, title, message, false));
	}

	public static Coroutine YesNoDialogStart(System.Action<bool> act, string title, string message, string yesLabel, string noLabel, bool isModal)
	{
		return StartCoroutine(YesNoDialogTask(act, title, message, yesLabel, noLabel, isModal, null));
	}

	public static Coroutine YesNoDialogStart(System.Action<bool> act, string title, string message, string yesLabel, string noLabel, bool isModal, GameObject parentObj)
	{
		return StartCoroutine(YesNoDialogTask(act, title, message, yesLabel, noLabel, isModal, parentObj));
	}

	public static Coroutine YesNoDialogStart(System.Action<bool> act, string title, string message, string yesLabel, string noLabel, bool isModal, GameObject parentObj, float? msgBgHeight, UIWidget.Pivot? msg_pivot)
	{
		return StartCoroutine(YesNoDialogTask(act, title, message, yesLabel, noLabel, isModal, parentObj, msgBgHeight, msg_pivot, true, true));
	}

	public static IEnumerator YesNoDialogTask(System.Action<bool> act, string message)
	{
		return YesNoDialogTask(act, null, message, false);
	}

	public static IEnumerator YesNoDialogTask(System.Action<bool> act, string title, string message, bool isModal)
	{
		// The shortest forms pass a null title and the literal labels "Yes" and "No", not
		// StringTable entries.
		return YesNoDialogTask(act, title, message, "Yes", "No", isModal, null);
	}

	public static IEnumerator YesNoDialogTask(System.Action<bool> act, string title, string message, string yesLabel, string noLabel, bool isModal = false, GameObject parentObj = null)
	{
		return YesNoDialogTask(act, title, message, yesLabel, noLabel, isModal, parentObj, null);
	}

	public static IEnumerator YesNoDialogTask(System.Action<bool> act, string title, string message, string yesLabel, string noLabel, bool isModal, GameObject parentObj, float? msgBgHeight)
	{
		return YesNoDialogTask(act, title, message, yesLabel, noLabel, isModal, parentObj, msgBgHeight, null, true, true);
	}

	public static IEnumerator YesNoDialogTask(System.Action<bool> act, string title, string message, string yesLabel, string noLabel, bool isModal, GameObject parentObj, float? msgBgHeight, UIWidget.Pivot? msg_pivot, bool backKeyEnable, bool backKeyAction = true)
	{
		GameObject obj = YesNoDialog_UGUI(act, title, message, yesLabel, noLabel, isModal, parentObj, msgBgHeight, msg_pivot, backKeyEnable, backKeyAction);
		// Like MessageBoxTask, this finishes once the dialog object is destroyed; the chosen
		// answer reaches the caller through act.
		while (obj)
		{
			yield return null;
		}
	}
	
	public static GameObject YesNoDialog_UGUI(
		System.Action<bool> act, 
		string title, 
		string message, 
		string yesLabel,
		string noLabel, 
		bool isModal,
		GameObject parentObj, 
		float? msgBgHeight,
		UIWidget.Pivot? msg_pivot,
		bool backKeyEnable,
		bool backKeyAction = true)
	{
		return UGUI.YesNoDialog.Create(
			act, 
			title, 
			message, 
			yesLabel, 
			noLabel, 
			isModal ? UGUI.DialogBase.BackgroundType.Tint : UGUI.DialogBase.BackgroundType.None, 
			UGUI.CanvasManager.Layer.Alert
		).gameObject;
	}

	//==========================================================
	/// 文字入力
	//==========================================================
	public static Coroutine InputTextStart(System.Action<string> act, string message, string text)
	{
		return StartCoroutine(InputTextTask(act, message, text));
	}

	public static IEnumerator InputTextTask(System.Action<string> act, string message, string text)
	{
		// The root is looked up by the plain name "UI Root (2D)", with UIRoot as the fallback. The
		// prefab must carry a TextInputControl in its hierarchy, or the next line throws on null.
		TextInputControl ui = CreateUi("UI Root (2D)", "ui/InputTextBox").GetComponentInChildren<TextInputControl>();
		ui.message = message;
		ui.title = string.Empty;
		ui.action = act;
		ui.inputText = text;
		while (ui)
		{
			yield return null;
		}
	}

	public static Coroutine InputDialogStart(System.Action<bool, string> act, string title, string message, string okLabel, string cancelLabel, int inputMaxChars, string initSelVal, UIInput.KeyboardType keyboardType, float? msgBgHeight, GameObject parent = null)
	{
		return StartCoroutine(InputDialogTask(act, title, message, okLabel, cancelLabel, inputMaxChars, initSelVal, keyboardType, msgBgHeight, parent));
	}

	public static IEnumerator InputDialogTask(System.Action<bool, string> act, string title, string message, string okLabel, string cancelLabel, int inputMaxChars, string initSelVal, UIInput.KeyboardType keyboardType, float? msgBgHeight, GameObject parent)
	{
		InputDialogControl ui = CreateUi(parent, "UI Root (2D)", "ui/InputDialog", false).GetComponentInChildren<InputDialogControl>();
		ui.action = act;
		ui.title = title;
		ui.message = message;
		// messageBgHeight is written only when a value is given, so null keeps whatever the
		// control already holds.
		if (msgBgHeight.HasValue)
		{
			ui.messageBgHeight = msgBgHeight.Value;
		}
		ui.inputMaxChars = inputMaxChars;
		ui.inputText = initSelVal;
		ui.inputKeyboardType = keyboardType;
		ui.SetButtonText(okLabel, cancelLabel);
		while (ui)
		{
			yield return null;
		}
	}

	public static string GetWebAPIResponseText(string text)
	{
		// Backslashes become percent signs before percent-decoding, and then "(br)" becomes a
		// newline. Example: A\20B(br)C turns into A%20B(br)C, then A B(br)C, then A B, a newline
		// and C. Because the "(br)" step runs after decoding, an encoded (br) also becomes a line
		// break.
		return Uri.UnescapeDataString(text.Replace("\\", "%")).Replace("(br)", "\n");
	}

}
