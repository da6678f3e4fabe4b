/*
 * Shows one selectable feature button. Assigning element fills its label and sprites, isSelect
 * shows or hides the highlight sprite, and a click passes the element to onClick listeners.
 */
using UnityEngine;
using UnityEngine.Events;


public class JobSelectBar : ScrollBarBase
{
	#region serialize

	[SerializeField]
	UISprite _frameSprite;

	[SerializeField]
	UISprite _selectSprite;

	#endregion


	#region field

	UISprite frameSprite { get { return _frameSprite; } }

	UISprite selectSprite { get { return _selectSprite; } }

	FeaturesElement _element;

	bool _isSelect;

	JobSelectPanel.JobSelectEvent _onClick = new JobSelectPanel.JobSelectEvent();

	#endregion


	#region property

	public JobSelectPanel.JobSelectEvent onClick
	{
		get { return _onClick; }
	}

	#endregion


	#region mono behaviour

	void Awake()
	{
		// Each button starts with its highlight hidden.
		this.isSelect = false;
	}

	#endregion


	#region instance method

	public FeaturesElement element
	{
		get { return _element; }
		// Setting null keeps the current label and sprites. Otherwise the highlight sprite reuses
		// the atlas just given to the frame sprite.
		set 
		{
			// update data
			_element = value;

			// update option
			if( _element != null ) 
			{
				// set name
				this.m_NameLabel.text = _element.name;

				// set frame sprite
				AtlasResources.inst.SetFeatureButtonSpriteAtlas( this.frameSprite, "feature_button" + _element.id );

				// set select sprite
				this.selectSprite.SetSpriteAtlas( this.frameSprite.atlas, "feature_buttonframe" );
			}
		}
	}


	public bool isSelect
	{
		get { return _isSelect; }
		set 
		{
			_isSelect = value;
			if( value == true )
			{
				this.selectSprite.enabled = true;
			}
			else 
			{
				this.selectSprite.enabled = false;
			}
		}
	}


	void OnClick()
	{
		// Clicks that come before an element is assigned are ignored.
		if( this.element != null )
		{
			this.onClick.Invoke( this.element );
		}
	}


	void OnDestroy()
	{
		// Drops both atlas references when the button is destroyed.
		this.frameSprite.atlas = null;
		this.selectSprite.atlas = null;
	}
	#endregion
}
