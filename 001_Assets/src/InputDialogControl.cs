using System;
using UnityEngine;

/// <summary>
/// 文字入力ダイアログ（タイトル・メッセージ・入力欄・OK / キャンセル）
/// </summary>
public class InputDialogControl : UiPanelControl
{
	[HideInInspector]
	public Action<bool, string> action;
	public string title = string.Empty;
	public string message = string.Empty;
	public float messageBgHeight = 0f;
	public int inputMaxChars = 0;
	public string inputText = string.Empty;
	/// <summary>ソフトウェアキーボードの種類（タッチ端末のみ）</summary>
	public UIInput.KeyboardType inputKeyboardType;

	private string okButtonText = null;
	private string cancelButtonText = null;
	private UIInput input;

	private void Start()
	{
		transform.Find("Title").gameObject.GetComponentInChildren<UILabel>().text = title;
		transform.Find("Message").gameObject.GetComponentInChildren<UILabel>().text = message;
		if (messageBgHeight >= 0.01f)
		{
			Transform messageBg = transform.Find("MessageBg");
			Vector3 scale = messageBg.localScale;
			scale.y = messageBgHeight;
			messageBg.localScale = scale;
		}

		input = gameObject.GetComponentInChildren<UIInput>();
		input.maxChars = inputMaxChars;
		input.text = inputText ?? string.Empty;

		if (okButtonText != null)
		{
			transform.Find("Enter/Label").gameObject.GetComponent<UILabel>().text = okButtonText;
		}
		if (cancelButtonText != null)
		{
			transform.Find("Cancel/Label").gameObject.GetComponent<UILabel>().text = cancelButtonText;
		}
	}

	/// <summary>
	/// ボタンの文言（Start で反映する）
	/// </summary>
	public void SetButtonText(string okText, string cancelText)
	{
		okButtonText = okText;
		cancelButtonText = cancelText;
	}

	public override void OnChildClick(GameObject component)
	{
		switch (component.name)
		{
		case "Enter":
			if (action != null)
			{
				action(true, input.text);
			}
			DestroyImmediate(gameObject, true);
			break;
		case "Cancel":
			if (action != null)
			{
				action(false, null);
			}
			DestroyImmediate(gameObject, true);
			break;
		}
	}

	public override void OnBackKey()
	{
		if (action != null)
		{
			action(false, null);
		}
		DestroyImmediate(gameObject, true);
	}
}
