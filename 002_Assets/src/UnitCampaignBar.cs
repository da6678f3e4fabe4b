/*
 * Displays one selectable row for a campaign unit entry. Assigning data fills the name label and
 * shows or hides the applied marker. Select and NonSelect swap the background sprite and tint. A
 * click forwards the row's data to the onClick handler. Awake sets the marker's text once, so
 * later data changes only toggle whether it is visible.
 */
using System;
using UnityEngine;

public class UnitCampaignBar : MonoBehaviour
{
	//-----------------------------------------
	// constants
	//-----------------------------------------
	private readonly string NON_SELECT_SPRITE	= "windowFrameBlack";
	/// <summary>
	/// Select and NonSelect each set both a color and a sprite name, so the two constant pairs must
	/// be changed together to stay matched.
	/// </summary>
	private readonly Color NON_SELECT_COLOR		= new Color32(255, 255, 255, 255);
	private readonly string SELECT_SPRITE		= "windowFrameWhite";
	private readonly Color SELECT_COLOR			= new Color32( 84, 255, 0, 80 );
	
	//-----------------------------------------
	// members (inspecter)
	//-----------------------------------------
	[SerializeField]
	private UILabel _nameLabel;
	[SerializeField]
	private UILabel _alreadyLabel;
	[SerializeField]
	private UISprite _backSprite;

	//-----------------------------------------
	// properties
	//-----------------------------------------
	private UILabel nameLabel
	{
		get { return this._nameLabel; }
	}	
	
	private UILabel alreadyLabel
	{
		get { return _alreadyLabel; }
	}
	
	private UISprite backSprite
	{
		get { return _backSprite; }
	}
	
	private UnitCampaignControl.UnitCampaignBarData _data;
	public UnitCampaignControl.UnitCampaignBarData data
	{
		get { return _data; }
		// Assigning null shows the shared no-data text and hides the applied marker, which lets a
		// reused bar be cleared rather than keep a stale name.
		set
		{
			this._data = value;
			if(this._data != null)
			{
				this.nameLabel.text = this._data.element.name;
				this.alreadyLabel.gameObject.SetActive(this._data.isApplied);
			}
			else
			{
				this.nameLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_NODATA);
				this.alreadyLabel.gameObject.SetActive(false);
			}
		}
	}
	
	public virtual Action<UnitCampaignControl.UnitCampaignBarData> onClick { get; set; }
	
	//-----------------------------------------
	// methods (function)
	//-----------------------------------------
    void Awake()
	{
		this.alreadyLabel.text = StringTable.GetStringTable(StringTable.TableData.UNITCAMPAIGN_APPLY_LABEL);
    }
	
	public void Select()
	{
		this.backSprite.color = this.SELECT_COLOR;
		this.backSprite.spriteName = this.SELECT_SPRITE;
	}
	
	public void NonSelect()
	{
		this.backSprite.color = this.NON_SELECT_COLOR;
		this.backSprite.spriteName = this.NON_SELECT_SPRITE;
	}
	
	//----- NGUI CallBack -----
	private void OnClick()
	{
		// Clicks on a cleared bar are ignored, so the handler is only called with non-null data.
		if(this.data == null) { return; }
		this.onClick(this.data);
	}
}
