using System;
using UnityEngine;

/// <summary>
/// チャットの発言入力。キーボードを開き、確定したら今の発言種別（ChatDatas.remarkType）で発言する。
/// GameSystem が毎フレーム Update を呼ぶ。
/// </summary>
public class RemarkWindow
{
	private TouchScreenKeyboard keyboard;
	private Action onClose;
	private int targetCharacterNo;

	/// <summary>
	/// 発言入力を開く（チャットメニューの発言ボタン）
	/// </summary>
	public void OpenWindow()
	{
		StartWindow();
	}

	public void StartWindow()
	{
		StartWindow(null, 0);
	}

	/// <summary>
	/// 発言入力を開く。characterNo を指定すると、そのキャラクターへの発言（ささやき）になる
	/// </summary>
	public void StartWindow(Action onClose, int characterNo)
	{
		if (keyboard != null)
		{
			return;
		}
		this.onClose = onClose;
		this.targetCharacterNo = characterNo;
		keyboard = TouchScreenKeyboard.Open(string.Empty, TouchScreenKeyboardType.Default, false, false, false, false, string.Empty);
	}

	public void Update()
	{
		if (keyboard == null || (!keyboard.done && !keyboard.wasCanceled))
		{
			return;
		}

		if (keyboard.done && !keyboard.wasCanceled && !string.IsNullOrEmpty(keyboard.text))
		{
			ChatType type = GameSystem.inst.chatDatas.remarkType;
			if (targetCharacterNo != 0)
			{
				CommonApi.ChatSay(targetCharacterNo, type, keyboard.text);
			}
			else
			{
				CommonApi.ChatSay(type, keyboard.text);
			}
		}
		keyboard = null;

		if (onClose != null)
		{
			Action action = onClose;
			onClose = null;
			action();
		}
	}
}
