/*
 * Shows a scrolling list of the skills that belong to one job, with the selected skill's name,
 * icon and description beside it. Create instantiates the window. Awake sets the fixed text and a
 * first focus list. Init must then be called with the job and a close callback; it builds the bars
 * and enables the back key. Clicks and the back key share the isClick flag so only one action runs
 * at a time, and both ClickBackButton and ClickBar clear it when done. The current selection is
 * held in nowSelectBar, which CreateBar points at the first bar.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class JobChangeSkillListWindow : UiPanelControl {

	#region SerializeField

	[SerializeField]
	UILabel leftTitleLabel;

	[SerializeField]
	UILabel rightTitleLabel;

	[SerializeField]
	UILabel backButtonLabel;

	[SerializeField]
	ItemDescPanel skillDescPanel;

	[SerializeField]
	UILabel skillNameLabel;

	[SerializeField]
	UISprite skillIconSprite;

	[SerializeField]
	UISprite skillFrameSprite;

	[SerializeField]
	ScrollBarPanel scrollBarPanel;

	#endregion


	#region Field

	/// <summary>
	/// Set while a click or the back key is being handled; OnChildClick and OnBackKey ignore input
	/// while it is true.
	/// </summary>
	bool isClick;
	/// <summary>
	/// False until Init runs, so the back key does nothing before the bars and the close callback
	/// exist.
	/// </summary>
	bool isBackKey;

	FeaturesElement jobInfo;
	List<SecondJobChangeSkillBar> skillBarList;

	SecondJobChangeSkillBar nowSelectBar;

	UIFocusableComponent focusCom;

	/// <summary>
	/// Callback given to Init; ClickBackButton runs it before destroying the window.
	/// </summary>
	Action dstClose;

	#endregion


	#region UiPanelControl

	public static JobChangeSkillListWindow Create()
	{
		var obj = CommonApiBase.CreateUi(
			GameConstants.UI_ROOT_PATH,
			"ui/JobWindow/JobChangeSkillListWindow" );
		
		return obj.GetComponent<JobChangeSkillListWindow>();
	}


	protected override void Awake() {
		base.Awake();
		isBackKey = false;
		skillBarList = new List<SecondJobChangeSkillBar>();

		SetText();
		// This runs before any bars exist, so the focus list holds only the back button and the
		// description panel objects; Init replaces it through SetParts once the bars are built.
		SetFocus();
	}


	public void Init( FeaturesElement selectJob, Action dstClose )
	{
		jobInfo = selectJob;

		CreateBar();
		focusCom.SetParts( GetFocsuObjList(), true );
		isBackKey = true;
		this.dstClose = dstClose;
	}

	void SetText()
	{
		leftTitleLabel.text = StringTable.GetStringTable( StringTable.TableData.Data_2237 );
		backButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.Data_0001 );
	}

	public override void OnChildClick( GameObject component )
	{
		if ( isClick == true )
		{
			return;
		}

		isClick = true;
		// Dispatches on the GameObject name, so the back button and every skill bar instance must
		// keep these exact names.
		switch ( component.name ) {

			case "BackButton":
				ClickBackButton();
				break;

			case "SecondJobChangeSkillBar":

				ClickBar( component );

				break;	
		}
	}

	public override void OnBackKey() {

		if ( isBackKey == true && isClick == false )
		{
			isClick = true;
			ClickBackButton();
		}
	}

	#endregion


	#region Window event

	void ClickBackButton()
	{
		this.dstClose();
		this.isClick = false;
		Destroy( this.gameObject );
	}

	void ClickBar( GameObject obj )
	{
		// Clicking the bar that is already selected only releases the click lock.
		if ( obj == nowSelectBar.gameObject )
		{
			isClick = false;
			return;
		}

		var bar = obj.GetComponent<SecondJobChangeSkillBar>();
		bar.Select();
		nowSelectBar.NonSelect();
		nowSelectBar = bar;
		SetSkillDesc( bar.SkillNode );

		isClick = false;
	}
	#endregion

	List<SkillTreeNodeElement> GetDispSkillList()
	{
		var result = new List<SkillTreeNodeElement>();
		// Keeps every skill tree node whose jobNo equals the chosen job's id, in the global list's
		// order.
		foreach ( var skill in GlobalResources.instance.skillTreeNodeList )
		{
			if ( skill.jobNo == jobInfo.id )
			{
				result.Add( skill );
			}
		}

		return result;
	}

	#region Set
	void CreateBar()
	{
		// Clears the list before rebuilding, so calling CreateBar again does not keep bars from a
		// previous job.
		BarDestroy();

		var dispList = GetDispSkillList();
		foreach ( var item in dispList )
		{
			// Nodes without a skill item, or with condition_display equal to 1, get no bar.
			if ( item.skillItem == null || item.skillItem.condition_display == 1 )
			{
				continue;
			}

			var obj = CommonApiBase.CreateUi(
				GameConstants.UI_ROOT_PATH,
				"ui/SecondJobChangeMenu/SecondJobChangeSkillBar",
				true );
			
			var bar = obj.GetComponent<SecondJobChangeSkillBar>();
			bar.SkillNode = item;
			scrollBarPanel.AddBar( bar.gameObject, this );
			skillBarList.Add( bar );

			//High settings are not applied if it is not inactive
			bar.gameObject.SetActive( false );
			bar.gameObject.SetActive( true );
		}

		scrollBarPanel.ScrollReset( false );

		// With at least one bar, the first one is selected and shown; with none, the detail area
		// falls back to empty text and placeholder sprites.
		if ( skillBarList.Count != 0 )
		{
			skillBarList[0].Select();
			SetSkillDesc( skillBarList[0].SkillNode );
			nowSelectBar = skillBarList[0];
		}
		else
		{
			SetSkillDesc( null );
		}
	}

	void SetSkillDesc( SkillTreeNodeElement ele )
	{
		if ( ele == null )
		{
			skillDescPanel.DescText = string.Empty;
			skillNameLabel.text = string.Empty;
			// The null case leaves rightTitleLabel unchanged.
			skillIconSprite.atlas = AtlasResources.inst.novice_atlas1;
			skillIconSprite.spriteName = "skill";
			skillFrameSprite.atlas = AtlasResources.inst.novice_atlas1;
			skillFrameSprite.spriteName = "waku";
		}
		else
		{
			var data = new SkillDescription( ele.skillItem );
			rightTitleLabel.text = ele.skillItem.japanese_name;
		
			skillDescPanel.DescText = data.GetDescriptionText();
			skillNameLabel.text = ele.skillItem.japanese_name;
			AtlasResources.inst.SetSkillSpriteAtlas( skillIconSprite, ele.skillItem.icon_texture_name );
			// The frame reuses whatever atlas SetSkillSpriteAtlas chose for the icon, so both
			// sprites come from one atlas.
			skillFrameSprite.atlas = skillIconSprite.atlas;
			skillFrameSprite.spriteName = "waku";
		}
	}

	void BarDestroy()
	{
		skillBarList.Clear();
		scrollBarPanel.AllBarDestroy();
	}

	void SetFocus()
	{
		focusCom = UIFocusableComponent.CreateAndSetFocus(
		GetFocsuObjList().ToArray(),
		UIFocusableComponent.OperationMode.Cursor, gameObject );
	}

	List< GameObject > GetFocsuObjList()
	{
		var objList = new List<GameObject>();

		foreach ( var item in skillBarList )
		{
			objList.Add( item.gameObject );
		}

		// Focus order is the skill bars first, then the back button label's parent object, then
		// the description panel's own focusable objects.
		objList.Add( backButtonLabel.transform.parent.gameObject );
		objList.AddRange( skillDescPanel.GetFocusObjList() );

		return objList;
	}
	#endregion
}
