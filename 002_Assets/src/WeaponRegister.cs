/*
 * Shows a confirmation window with a title, a message and left, right and cancel buttons, and
 * reports the closing choice through result: 1 for left, 2 for right, -1 for cancel or the back
 * key. Both Create overloads instantiate the prefab, set the callback and text, and move it to z
 * -600; one overload can also switch to a translucent background. Awake fills default button
 * labels and sets existFlag, which OnDestroy clears. The SetLabel overloads chain, each adding one
 * more setting.
 */
using System.Collections.Generic;
using UnityEngine;

using System;

/// <summary>
/// 武器登録出来るべストなんとかの注意喚起ウィンドウ用
/// </summary>
public class WeaponRegister : UiPanelControl 
{
	/// <summary>
	/// Static and shared by every instance: set in Awake and cleared in OnDestroy.
	/// </summary>
	public static bool existFlag = false;

	[SerializeField]
	private UILabel titleLabel = null;

	[SerializeField] 
	private UILabel messageLabel = null;

	[SerializeField]
	private UILabel leftButtonLabel = null;

	[SerializeField]
	private UILabel rightButtonLabel = null;

	[SerializeField]
	private UILabel cancelButtonLabel = null;

	[SerializeField]
	private UISlicedSprite background = null;

	[SerializeField]
	private BoxCollider m_Collider;

	/// <summary>
	/// May be null; each closing path checks it before calling.
	/// </summary>
	public Action<int> result = null;

	/// <summary>
	/// ウィンドウ作成
	/// </summary>
	/// <param name="result">ウィンドウ閉じた後の結果を受け取り</param>
	/// <param name="title">上部テキストに表示する文言</param>
	/// <param name="message">中央テキストに表示する文言</param>
	public static WeaponRegister Create(Action<int> result, string title, string message)
	{
		WeaponRegister register = CommonApiBase.CreateUi(
				"UI Root (2D)",
				"ui/ItemBag/WeaponRegisterWindow"
			).GetComponent<WeaponRegister>();

		// Set after the prefab's Awake, so the default labels from Awake are already in place.
		register.result = result;

		register.SetLabel(title, message);

		Vector3 localPos = register.transform.localPosition;
		// Moves the window in front of other UI at the same x and y.
		register.transform.localPosition = new Vector3(localPos.x, localPos.y, -600);

		return register;
	}

	/// <summary>
	/// ウィンドウ作成
	/// </summary>
	/// <param name="result">ウィンドウ閉じた後の結果を受け取り</param>
	/// <param name="title">上部テキストに表示する文言</param>
	/// <param name="message">中央テキストに表示する文言</param>
	/// <param name="opacity">
	///		true	: 透明度有りの背景のみを表示<br />
	///		false	: 背景無し(後ろにウィンドウがある状態で生成する場合はこっち)
	/// </param>
	public static WeaponRegister Create(Action<int> result, string title, string message, bool opacity)
	{
		WeaponRegister register = CommonApiBase.CreateUi(
				"UI Root (2D)",
				"ui/ItemBag/WeaponRegisterWindow"
			).GetComponent<WeaponRegister>();

		register.result = result;

		register.SetLabel(title, message);

		// With false, the prefab background is left unchanged.
		if (opacity)
		{
			register.BackgroundOpacity();
		}

		Vector3 localPos = register.transform.localPosition;
		register.transform.localPosition = new Vector3(localPos.x, localPos.y, -600);	// 適当に手前にもっていく

		return register;
	}

	protected override void Awake()
	{
		base.Awake();

		// Defaults that the longer SetLabel overloads or SetButtonText can replace.
		leftButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMAND_OK);
		rightButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMAND_CANCEL);
		cancelButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_CANSEL_MESSAGE);

		existFlag = true;

		SetFocus();
	}

	private void OnDestroy()
	{
		existFlag = false;
	}

	public override void OnChildClick(GameObject component)
	{
		switch (component.name)
		{
			case ("Left"):
				if (result != null)
				{
					// The callback runs before the window is destroyed, so it can still read this
					// object.
					result(1);
				}
				// Destroys immediately, passing true for Unity's allowDestroyingAssets flag.
				GameObject.DestroyImmediate(gameObject, true);
				break;
			case ("Right"):
				if (result != null)
				{
					result(2);
				}
				GameObject.DestroyImmediate(gameObject, true);
				break;
			case ("Cancel"):
				if (result != null)
				{
					result(-1);
				}
				GameObject.DestroyImmediate(gameObject, true);
				break;
		}
	}

	public override void OnBackKey()
	{
		if (result != null)
		{
			result(-1);
		}
		GameObject.DestroyImmediate(gameObject, true);
	}

	/// <summary>
	/// 上部テキストと中央テキストの設定
	/// </summary>
	/// <param name="title"></param>
	/// <param name="message"></param>
	public void SetLabel(string title, string message)
	{
		this.titleLabel.text = title;
		this.messageLabel.text = message;
		// Resizes the collider on every label change.
		ColliderSet();
	}

	/// <summary>
	/// すべて設定
	/// それぞれのボタンに表示させたい文字を出力可能
	/// </summary>
	/// <param name="title">上部テキストの文言</param>
	/// <param name="message">中央テキストの文言</param>
	/// <param name="leftLabel">左のボタンの文言</param>
	/// <param name="rightLabel">右ボタンの文言</param>
	/// <param name="cancelLabel">下部ボタンの文言</param>
	public void SetLabel(string title, string message, string leftLabel, string rightLabel, string cancelLabel)
	{
		SetLabel(title, message);

		this.leftButtonLabel.text = leftLabel;
		this.rightButtonLabel.text = rightLabel;
		this.cancelButtonLabel.text = cancelLabel;
	}

	/// <summary>
	/// 中央テキストの位置設定できる
	/// </summary>
	/// <param name="title">上部テキストの文言</param>
	/// <param name="message">中央テキストの文言</param>
	/// <param name="leftLabel">左のボタンの文言</param>
	/// <param name="rightLabel">右ボタンの文言</param>
	/// <param name="cancelLabel">下部ボタンの文言</param>
	/// <param name="pivot">テキストの基準位置</param>
	public void SetLabel(string title, string message, string leftLabel, string rightLabel, string cancelLabel, UIWidget.Pivot pivot)
	{
		SetLabel(title, message, leftLabel, rightLabel, cancelLabel);
		this.messageLabel.pivot = pivot;
	}

	/// <summary>
	/// 中央テキストの位置設定できる
	/// </summary>
	/// <param name="title">上部テキストの文言</param>
	/// <param name="message">中央テキストの文言</param>
	/// <param name="leftLabel">左のボタンの文言</param>
	/// <param name="rightLabel">右ボタンの文言</param>
	/// <param name="cancelLabel">下部ボタンの文言</param>
	/// <param name="pivot">テキストの基準位置</param>
	public void SetLabel(string title, string message, string leftLabel, string rightLabel, string cancelLabel, UIWidget.Pivot pivot, Vector3 messagePos)
	{
		SetLabel(title, message, leftLabel, rightLabel, cancelLabel, pivot);
		messageLabel.transform.localPosition = messagePos;
	}

	/// <summary>
	/// 中央テキストの基準位置設定
	/// </summary>
	/// <param name="pivot"></param>
	public void SetPivot(UIWidget.Pivot pivot)
	{
		this.messageLabel.pivot = pivot;
	}

	/// <summary>
	/// ボタンの文言設定
	/// </summary>
	/// <param name="leftText"></param>
	/// <param name="rightText"></param>
	/// <param name="cancelText"></param>
	public void SetButtonText(string leftText, string rightText, string cancelText)
	{
		this.leftButtonLabel.text = leftText;
		this.rightButtonLabel.text = rightText;
		this.cancelButtonLabel.text = cancelText;
	}

	/// <summary>
	/// 背景に透明度設定
	/// </summary>
	public void BackgroundOpacity()
	{
		// The original background becomes the matte layer. A child copy with the frame sprite at
		// depth 1 is drawn above it at the same scale.
		this.background.spriteName = "bg_matte";
		UISlicedSprite clone = NGUITools.AddChild(gameObject, background.gameObject).GetComponent<UISlicedSprite>();
		clone.spriteName = "windowFrame";
		clone.depth = 1;
		clone.transform.localScale = this.background.transform.localScale;
	}

	private void ColliderSet()
	{
		// Makes the collider span the whole UI root, so taps anywhere on screen land on this
		// window.
		this.m_Collider.size = new Vector3(GameSystemBase.UIRootWidth, GameSystemBase.UIRootHeight, 0);
	}

	/// <summary>
	/// フォーカスのセット(WeaponRegister)
	/// </summary>
	protected void SetFocus()
	{
		List<GameObject> focusObj = new List<GameObject>();
		// Each label's parent object is the button itself. Focus order is left, right, cancel.
		focusObj.Add(leftButtonLabel.transform.parent.gameObject);
		focusObj.Add(rightButtonLabel.transform.parent.gameObject);
		focusObj.Add(cancelButtonLabel.transform.parent.gameObject);

		UIFocusableComponent.CreateAndSetFocus(focusObj.ToArray(),
			UIFocusableComponent.OperationMode.Cursor, this.gameObject);
	}
}
