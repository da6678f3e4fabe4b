/*
 * Builds a reusable text-input dialog with a title, three description lines and left and right
 * buttons. Create instantiates the prefab, and the caller then fills in texts and actions through
 * write-only properties. Each button click and the back key hand the current input text to the
 * matching action. Nothing in this class closes the dialog, so the caller's actions have to handle
 * that.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// テキストの入力ウィンドウ
/// </summary>
public class InputWindowExec : UiPanelControl
{
	[SerializeField]
	private UIInput input;
	[SerializeField]
	private UILabel titleLabel;
	[SerializeField]
	private UILabel desc1Label;
	[SerializeField]
	private UILabel desc2Label;
	[SerializeField]
	private UILabel desc3Label;
	[SerializeField]
	private GameObject leftButton;
	[SerializeField]
	private UILabel leftButtonLabel;
	[SerializeField]
	private GameObject rightButton;
	[SerializeField]
	private UILabel rightButtonLabel;
	private UIFocusableComponent focus;
	/// <summary>
	/// No-op defaults mean an unset button does nothing; the null checks below also cover actions
	/// set to null.
	/// </summary>
	private Action<string> _leftButtonAction = (inputText) => {};
	private Action<string> _rightButtonAction = (inputText) => {};
	private Action<string> _backKeyAction = (inputText) => {};

	public string titleLabelText { set { titleLabel.text = value; } }
	public string desc1LabelText { set { desc1Label.text = value; } }
	public string desc2LabelText { set { desc2Label.text = value; } }
	public string desc3LabelText { set { desc3Label.text = value; } }
	public string leftButtonLabelText { set { leftButtonLabel.text = value; } }
	public string rightButtonLabelText { set { rightButtonLabel.text = value; } }
	public Action<string> leftButtonAction { set { _leftButtonAction = value; } }
	public Action<string> rightButtonAction { set { _rightButtonAction = value; } }
	public Action<string> backKeyAction { set { _backKeyAction = value; } }

	/// <summary>
	/// 生成関数
	/// </summary>
	public static InputWindowExec Create()
	{

		// Instantiates the prefab under the root named "UI Root (2D)" and returns its component.
		InputWindowExec ui = CommonApiBase.CreateUi("UI Root (2D)", "ui/common/InputWindowExec").GetComponent<InputWindowExec>();

		return ui;
	}

	protected override void Awake()
	{
		base.Awake();
		SetFocus();
	}

	public override void OnChildClick(GameObject component)
	{
		switch (component.name)
		{
			// The case labels must match the button object names in the prefab.
			case "LeftButton":

				if(_leftButtonAction != null)
				{
					_leftButtonAction(input.text);
				}
				break;
			case "RightButton":
				if (_rightButtonAction != null)
				{
					_rightButtonAction(input.text);
				}
				break;
			default:
				break;
		}
	}

	public override void OnBackKey()
	{
		if(_backKeyAction != null)
		{
			_backKeyAction(input.text);
		}
	}

	private void SetFocus()
	{
		focus = UIFocusableComponent.CreateAndSetFocus(
			GetFocusObjList().ToArray(),
			UIFocusableComponent.OperationMode.Cursor,
			this.gameObject
		);
		// Adds an explicit cursor link between the right button, the input field and the left
		// button.
		focus.AddItemLinkElem(new UIFocusableItemLinkElem(rightButton, input.gameObject, null, leftButton, leftButton));
		// The focus component's cancel key moves the cursor to the right button.
		focus.onCancelKeyAction = () =>
		{
			focus.selectedObject = rightButton;
		};
	}

	/// <summary>
	/// The input field comes first in the focus list, followed by the left and right buttons.
	/// </summary>
	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		list.Add(input.gameObject);
		list.Add(leftButton);
		list.Add(rightButton);
		return list;
	}

}
