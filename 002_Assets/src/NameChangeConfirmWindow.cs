/*
 * Confirmation dialog for a name change, built from a prefab. Each label is a serialized field,
 * read through a protected virtual getter and written through a set-only string property. Create
 * instantiates the prefab and stores the callback, and Awake sets up cursor focus with ApplyButton
 * selected. Child clicks and the back key send the callback true only for ApplyButton.
 */
using System;
using UnityEngine;

public class NameChangeConfirmWindow : UiPanelControl
{
	/// <summary>
	/// The setters write through these virtual getters, so a subclass can supply other labels.
	/// </summary>
	protected virtual UILabel windowTitleLabel { get { return _windowTitleLabel; } }
	public virtual string windowTitleLabelText
	{
		set
		{
			this.windowTitleLabel.text = value;
		}
	}
	[SerializeField]
	private UILabel _windowTitleLabel;

	protected virtual UILabel beforeTitleLabel { get { return _beforeTitleLabel; } }
	public virtual string beforeTitleLabelText
	{
		set
		{
			this.beforeTitleLabel.text = value;
		}
	}
	[SerializeField]
	private UILabel _beforeTitleLabel;

	protected virtual UILabel beforeTextLabel { get { return _beforeTextLabel; } }
	public virtual string beforeTextLabelText
	{
		set
		{
			this.beforeTextLabel.text = value;
		}
	}
	[SerializeField]
	private UILabel _beforeTextLabel;
	
	protected virtual UILabel afterTitleLabel { get { return _afterTitleLabel; } }
	public virtual string afterTitleLabelText
	{
		set
		{
			this.afterTitleLabel.text = value;
		}
	}
	[SerializeField]
	private UILabel _afterTitleLabel;
	
	protected virtual UILabel afterTextLabel { get { return _afterTextLabel; } }
	public virtual string afterTextLabelText
	{
		set
		{
			this.afterTextLabel.text = value;
		}
	}
	[SerializeField]
	private UILabel _afterTextLabel;

	protected virtual UILabel infoTextLabel { get { return _infoTextLabel; } }
	public virtual string infoTextLabelText
	{
		set
		{
			this.infoTextLabel.text = value;
		}
	}
	[SerializeField]
	private UILabel _infoTextLabel;

	protected virtual UILabel applyButtonTextLabel { get { return _applyButtonTextLabel; } }
	public virtual string applyButtonTextLabelText
	{
		set
		{
			this.applyButtonTextLabel.text = value;
		}
	}
	[SerializeField]
	private UILabel _applyButtonTextLabel;

	protected virtual UILabel cancelButtonTextLabel { get { return _cancelButtonTextLabel; } }
	public virtual string cancelButtonTextLabelText
	{
		set
		{
			this.cancelButtonTextLabel.text = value;
		}
	}
	[SerializeField]
	private UILabel _cancelButtonTextLabel;

	private const string prefabName = "ui/CaracterNameChange/NameChangeConfirmWindow";

	/// <summary>
	/// Called on every child click, with no null check.
	/// </summary>
	private Action<bool> onConfirma {get;set;}

	public static NameChangeConfirmWindow Create(Action<bool> dest)
	{
		// The window's component is fetched from the object that UIUtil.CreateUi returns.
		var prefab = UIUtil.CreateUi(prefabName);

		var instance = prefab.GetComponent<NameChangeConfirmWindow>();

		instance.onConfirma = dest;
		return instance;
	}

	protected override void Awake()
	{
		base.Awake();
		SetFocus();
	}

	public override void OnChildClick(GameObject target)
	{
		bool result = false;
		// A click on any other named child also sends false.
		switch(target.name)
		{
		case "ApplyButton":
			result = true;
			break;
		case "CancelButton":
			result = false;
			break;
		default:break;
		}
		// The callback is invoked on each click; this window does not close or destroy itself
		// here.
		onConfirma(result);
	}

	public override void OnBackKey()
	{
		// The back key is handled as a click on CancelButton.
		var target = transform.Find("CancelButton").gameObject;
		OnChildClick(target);
	}

	private void SetFocus()
	{
		// Every child holding a Collider becomes focusable.
		var colliders = GetComponentsInChildren<Collider>();
		var gObj = Array.ConvertAll(colliders,(item) => { return item.gameObject;});
		var focus = UIFocusableComponent.CreateAndSetFocus(gObj,UIFocusableComponent.OperationMode.Cursor,gameObject);

		var cancelButton = transform.Find("CancelButton").gameObject;
		// The cancel key only moves focus to CancelButton and does not confirm or cancel.
		focus.onCancelKeyAction = () => {focus.SelectObject(cancelButton);};

		var applyButton = transform.Find("ApplyButton").gameObject;
		focus.SelectObject(applyButton);
	}
}
