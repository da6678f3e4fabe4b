/*
 * Shows a code-entry dialog whose OK button stays disabled until the input is non-empty and
 * differs from the address given to Create. Create instantiates the prefab, prefills the input
 * with that address and remembers it. Awake sets the texts and starts OK disabled, so the
 * prefilled address alone does not enable it. OnSubmit re-evaluates OK from the current text. OK
 * hands the text to onClickRegist and leaves the dialog open, while Cancel and the back key
 * destroy it.
 */
using System;
using UnityEngine;

public class UnitCampaignRegistCode : UiPanelControl
{
	//-----------------------------------------
	// members (protected inspecter)
	//-----------------------------------------
    [SerializeField]
	private UILabel _titleLabel;
	[SerializeField]
	private UILabel _descLabel;
	[SerializeField]
	private UIInput _codeInput;
	[SerializeField]
	private UILabel _okButtonLabel;
	[SerializeField]
	private Collider _okButtonCollider;
	[SerializeField]
	private UISprite _okButtonBackground;
	[SerializeField]
	private UILabel _cancelButtonLabel;
	
	//-----------------------------------------
	// members (properties)
	//-----------------------------------------
    protected virtual UILabel titleLabel
	{
		get { return this._titleLabel; }
	}
	
    protected virtual UILabel descLabel
	{
		get { return this._descLabel; }
	}
	
	protected virtual UIInput codeInput
	{
		get { return this._codeInput; }
	}
	
	protected virtual UILabel okButtonLabel
	{
		get { return this._okButtonLabel; }
	}
	
	protected virtual Collider okButtonCollider
	{
		get { return this._okButtonCollider; }
	}
	
	protected virtual UISprite okButtonBackground
	{
		get { return this._okButtonBackground; }
	}

	protected virtual UILabel cancelButtonLabel
	{
		get { return this._cancelButtonLabel; }
	}

    //-----------------------------------------
    // methods
    //-----------------------------------------
	public virtual Action<string> onClickRegist { get; set; }
	public virtual Action onClickCancel { get; set; }
	
	/// <summary>
	/// Holds the address passed to Create. OnSubmit compares against it, so submitting the
	/// unchanged address keeps OK disabled.
	/// </summary>
	protected virtual string registAddress { get; set; }

    //アドレスを取得して、入力欄を表示したままにしてあげる
	public static UnitCampaignRegistCode Create(string registAddress)
	{
		UnitCampaignRegistCode instance = CommonApiBase.CreateUi(GameSystemBase.UIRoot.gameObject, null, "ui/UnitCampaign/UnitCampaignRegistCode").GetComponent<UnitCampaignRegistCode>();
		instance.codeInput.text = registAddress; //入力した文字を残しておく
		instance.registAddress = registAddress;

		return instance;
	}
	
	//-----------------------------------------
	// unity methods
	//-----------------------------------------
	protected override void Awake()
    {
		base.Awake();
		
		this.codeInput.defaultText = StringTable.GetStringTable(StringTable.TableData.UNITCAMPAIGN_REGIST_INPUT_DEFAULT);
		this.titleLabel.text = StringTable.GetStringTable(StringTable.TableData.UNITCAMPAIGN_REGIST_TITLE);
		this.descLabel.text = StringTable.GetStringTable(StringTable.TableData.UNITCAMPAIGN_REGIST_DESCRIPTION);
		this.okButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.UNITCAMPAIGN_REGIST_OK);
		this.cancelButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_CANCEL);
		
		// Disabling the collider stops NGUI from delivering clicks to OK, and the gray background
		// is the visual cue. OnSubmit toggles both together, and any new path should do the same.
		this.okButtonCollider.enabled = false;
		this.okButtonBackground.color = Color.gray;
    }
	
	//-----------------------------------------
	// methods override (NGUI)
	//-----------------------------------------
	public override void OnChildClick(GameObject component)
	{
		switch(component.name)
		{
			case "OKButton":
				// The dialog is not closed here; the handler receives the raw input text and
				// decides what happens next.
				if(this.onClickRegist != null) { this.onClickRegist(this.codeInput.text); }
				break;
			
			case "CancelButton":
				OnBackKey();
				break;
		}
	}
	
	public override void OnBackKey()
    {
		// Cancel and the back key both destroy the dialog's whole GameObject rather than hiding
		// it.
		Destroy(this.gameObject);
    }
	
	//-----------------------------------------
	// callbacks (NGUI)
	//-----------------------------------------
	private void OnSubmit()
	{
		// Worked example: created with "abc", text "abc" leaves OK disabled, empty text leaves it
		// disabled, and "xyz" enables it. If Create received null, any non-empty text enables OK.
		if(!string.IsNullOrEmpty(this.codeInput.text) && this.registAddress != this.codeInput.text)
		{
			this.okButtonCollider.enabled = true;
			this.okButtonBackground.color = Color.white;
		}
		else
		{
			this.okButtonCollider.enabled = false;
			this.okButtonBackground.color = Color.gray;
		}
	}
}
