/*
 * Builds the campaign menu panel from a prefab and routes its three buttons to caller-supplied
 * actions. Create instantiates the panel under the UI root and then fills in its texts. The
 * isRegisterd flag picks the wording of the register button. OnChildClick dispatches on the
 * clicked child's GameObject name. The close button and the back key both lead only to
 * onClickCloseCode, so this class never destroys the panel and the caller owns closing it. Any
 * action left unset is skipped.
 */
using System;
using UnityEngine;

public class UnitCampaignMenu : UiPanelControl
{
	//-----------------------------------------
	// members (protected)
	//-----------------------------------------
	[SerializeField]
	private UILabel _titleLabel;
	[SerializeField] 
	private UILabel _registButtonLabel;
	[SerializeField]
	private UILabel _applyButtonLabel;
	[SerializeField]
	private UILabel _closeButtonLabel;

	//-----------------------------------------
	// properties (protected)
	//-----------------------------------------
    protected virtual UILabel titleLabel
	{
		get { return this._titleLabel; }
	}

    protected virtual UILabel registButtonLabel
	{
		get { return this._registButtonLabel; }
	}

    protected virtual UILabel applyButtonLabel
	{
		get { return this._applyButtonLabel; }
	}

    protected virtual UILabel closeButtonLabel
	{
		get { return this._closeButtonLabel; }
	}

	//-----------------------------------------
	// other properites
	//-----------------------------------------
	public virtual Action onClickRegistCode { get; set; }
	public virtual Action onClickApplyCode { get; set; }
	public virtual Action onClickCloseCode { get; set; }
	
	//-----------------------------------------
	// methods (static)
	//-----------------------------------------
	public static UnitCampaignMenu Create(bool isRegisterd)
	{
		// The prefab's root must carry a UnitCampaignMenu component, because the GetComponent
		// result is used without a null check.
		UnitCampaignMenu instance = CommonApiBase.CreateUi(GameSystemBase.UIRoot.gameObject, null, "ui/UnitCampaign/UnitCampaignMenu").GetComponent<UnitCampaignMenu>();
		instance.SetText(isRegisterd);
		return instance;
	}

	//-----------------------------------------
	// methods (virtual)
	//-----------------------------------------
    public virtual void SetText(bool isRegisterd)
    {
		this.titleLabel.text = StringTable.GetStringTable(StringTable.TableData.UNITCAMPAIGN_MENU_TITLE);
		// For example, true gives the change-address text and false gives the register-address
		// text. The other labels do not depend on the flag.
		this.registButtonLabel.text = (isRegisterd) ? StringTable.GetStringTable(StringTable.TableData.UNITCAMPAIGN_MENU_CHANGE_ADDRESS) : StringTable.GetStringTable(StringTable.TableData.UNITCAMPAIGN_MENU_REGIST_ADDRESS);
		this.applyButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.UNITCAMPAIGN_MENU_APPLY);
		this.closeButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_CANCEL);
    }
	
	//-----------------------------------------
	// methods (Unity)
	//-----------------------------------------
	public override void OnChildClick(GameObject component)
	{
		// Matching is by the child GameObject's name, so renaming a button in the prefab silently
		// stops its case from firing. Names not listed here do nothing.
		switch(component.name)
		{
			case "RegistCodeButton":
				if(this.onClickRegistCode != null) { this.onClickRegistCode(); }
				break;
			
			case "ApplyButton":
				if(this.onClickApplyCode != null) { this.onClickApplyCode(); }
				break;
				
			case "CloseButton":
				// Routing through OnBackKey keeps the close button and the device back key on a
				// single path.
				OnBackKey();
				break;
		}
	}
	
	public override void OnBackKey()
    {
		if(this.onClickCloseCode != null) { this.onClickCloseCode(); }
    }
}
