/*
 * Shows a pooled row of skill icons plus the title and description of one selected skill.
 * SetSkills grows or hides icons to match the given list and assigns their elements. It then
 * selects the first skill, or clears the text when the list is empty. Clicking an icon only raises
 * onClickSkillIcon; the selection changes when a caller passes the element back into SetSelect.
 * Awake must run before either method, since it creates the event and the icon list and loads the
 * prefab.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;


public class JobSkillSelectPanel : MonoBehaviour
{
	#region define

	public class SkillClickEvent : UnityEvent<SkillTreeNodeElement>
	{ }

	#endregion


	#region serialize

	[SerializeField]
	UILabel _titleLabel;

	[SerializeField]
	UILabel _descriptionLabel;

	[SerializeField]
	UIDraggablePanel _iconDragPanel;

	[SerializeField]
	UIDraggablePanel _descriptionDragPanel;

	[SerializeField]
	UIGrid _iconRoot;

	#endregion


	#region field

	UILabel titleLabel { get { return _titleLabel; } }

	UILabel descriptionLabel { get { return _descriptionLabel; } }

	UIDraggablePanel iconDragPanel { get { return _iconDragPanel; } }

	UIDraggablePanel descriptionDragPanel { get { return _descriptionDragPanel; } }

	UIGrid iconRoot { get { return _iconRoot; } }

	#endregion


	#region property

	List<JobChangeSkillIconBar> iconList
	{
		get;
		set;
	}

	public GameObject[] iconObjects
	{
		// Includes every pooled icon, hidden ones too, in pooling order.
		get { return iconList.ConvertAll( ( icon ) => { return icon.gameObject; } ).ToArray(); }
	}

	JobChangeSkillIconBar iconPrefab
	{
		get;
		set;
	}

	public SkillTreeNodeElement selectedSkillElement
	{
		get;
		private set;
	}

	public JobSkillSelectPanel.SkillClickEvent onClickSkillIcon
	{
		get;
		private set;
	}

	#endregion


	#region mono behaviour

	void Awake()
	{
		this.onClickSkillIcon = new SkillClickEvent();
		this.iconList = new List<JobChangeSkillIconBar>();
		this.iconPrefab = Resources.Load<JobChangeSkillIconBar>( "ui/JobChange/SkillIconBar" );
	}

	#endregion


	#region event listener

	void OnClickIcon( SkillTreeNodeElement element )
	{
		this.onClickSkillIcon.Invoke( element );

	}

	#endregion


	#region public method

	public void SetSelect( SkillTreeNodeElement element )
	{
		this.selectedSkillElement = element;
		// Reads element.skillItem, so element must not be null here.
		SkillDescription skillDescription = new SkillDescription( element.skillItem );
		this.titleLabel.text = element.skillItem.japanese_name;
		this.descriptionLabel.text = skillDescription.GetDescriptionText();

		for( int iconIndex = 0; iconIndex < this.iconList.Count; iconIndex++ )
		{
			this.iconList[iconIndex].isSelect = this.iconList[iconIndex].element == element;
		}

		// Scrolls the description back to its start after the text is replaced.
		descriptionDragPanel.ResetPosition();
	}

	public void SetSkills( List<SkillTreeNodeElement> skillList )
	{
		// Example: 2 pooled icons and 4 skills give diff 2, so two icons are created and all four
		// are then filled.
		int diff = skillList.Count - this.iconList.Count;
		// create
		if( diff > 0 ) 
		{
			for( int createIndex = 0; createIndex < diff; createIndex++ )
			{
				// create icon
				JobChangeSkillIconBar icon = GameObject.Instantiate( this.iconPrefab );
				icon.transform.SetParent( this.iconRoot.transform, false );

				// add event listener
				icon.onClick.AddListener( OnClickIcon );

				// add icon list
				this.iconList.Add( icon );
			}
		}
		// hide surplus
		else if( diff < 0 )
		{
			for( int deleteIndex = skillList.Count; deleteIndex < this.iconList.Count; deleteIndex++ )
			{
				// hide icon
				this.iconList[deleteIndex].gameObject.SetActive( false );
			}
		}

		// set icon state
		for( int iconIndex = 0; iconIndex < skillList.Count; iconIndex++ )
		{
			// get icon compo
			JobChangeSkillIconBar icon = this.iconList[iconIndex];

			// get element
			SkillTreeNodeElement element = skillList[iconIndex];

			// show icon
			icon.gameObject.SetActive( true );

			// set option
			icon.element = element;
			icon.isSelect = false;
		}

		this.iconRoot.repositionNow = true;

		// SetSelect takes the element just assigned to icon 0, which is skillList[0].
		if( skillList.Count > 0 )
		{
			SetSelect( this.iconList[0].element );
		}
		else
		{
			this.selectedSkillElement = null;
			this.titleLabel.text = string.Empty;
			this.descriptionLabel.text = string.Empty;
		}

		// Both scroll areas return to their start after any refill.
		iconDragPanel.ResetPosition();
		descriptionDragPanel.ResetPosition();
	}

	#endregion
}
