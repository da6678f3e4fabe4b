/*
 * Hosts the job-change preview screen and exposes its avatar preview, button, skill, description
 * and job selection panels for outside code to drive. Awake enlarges the top UI camera on taller
 * screens. It also records the scroll panel's default position, clip range and scroll bar scale.
 * SetDesc shrinks the scroll area to make room for an unlock description, and RemoveDesc restores
 * those saved values. The avatar camera runs only while both the window and the preview are
 * visible, and the back key is passed on through onBackKey.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Events;

public class PreviewJobChangeWindow : UiPanelControl
{
	#region define

	/// <summary>
	/// Camera size reached at a height-to-width ratio of 0.75 (4:3); adjustment starts at ratio
	/// 0.625, and ratios in between get a size interpolated between 1.0 and this value.
	/// </summary>
	private const float targetSize4to3 = 1.2f;
	private const float ratio4to3 = 0.75f;
	private const float adjustStartRatio = 0.625f;

	#endregion

	#region serialize

	[SerializeField]
	SkillAvatarPreview _avatarPreview;

	[SerializeField]
	JobChangeButtonPanel _buttonPanel;

	[SerializeField]
	JobSkillSelectPanel _skillPanel;

	[SerializeField]
	JobDescriptionPanel _descriptionPanel;

	[SerializeField]
	JobSelectPanel _selectPanel;

	[SerializeField]
	Camera _topUiCamera;

	[SerializeField]
	GameObject _topUiObject;

	[SerializeField]
	UILabel _cautionLabel;

	[SerializeField]
	ItemDescPanel _lockLabel;

	[SerializeField]
	UIPanel _scrollPanel;

	[SerializeField]
	Transform _scrollBarBackground;

	private Vector3 defaultSelectPanelPosition;

	private Vector4 defaultSelectPanelClippRange;

	private Vector3 defaultScrollBarScale;

	#endregion

	#region field

	UnityEvent _onBackKey = new UnityEvent();

	#endregion

	#region property

	public SkillAvatarPreview avatarPreview { get { return _avatarPreview; } }

	public JobChangeButtonPanel buttonPanel { get { return _buttonPanel; } }

	public JobSkillSelectPanel skillPanel { get {return _skillPanel; } }

	public JobDescriptionPanel descriptionPanel { get { return _descriptionPanel; } }

	public JobSelectPanel selectPanel { get { return _selectPanel; } }

	public Camera topUiCamera { get { return _topUiCamera; } }

	GameObject topUiObject { get { return _topUiObject; } }

	UILabel cautionLabel { get { return _cautionLabel; } }

	ItemDescPanel lockLabel { get { return _lockLabel; } }

	UIPanel ScrollPanel { get { return this._scrollPanel; } }

	Transform ScrollBarBackground { get { return this._scrollBarBackground; } }

	public UnityEvent onBackKey { get { return _onBackKey; } }

	/// <summary>
	/// Kept separately so the preview can be hidden while the window stays visible.
	/// </summary>
	bool _previewVisible = true;

	public bool visible
	{
		get
		{
			return this.gameObject.activeSelf;
		}
		set
		{
			this.gameObject.SetActive( value );
			// Both setters recompute CameraActive from both flags, so the camera is on only when
			// the window is active and the preview is wanted.
			this.avatarPreview.CameraActive = this.previewVisible && value;
		}
	}

	public bool previewVisible
	{
		get
		{
			return this._previewVisible;
		}

		set
		{
			this._previewVisible = value;
			this.avatarPreview.CameraActive = this.visible && value;
		}
	}

	public bool topUiVisible
	{
		get
		{
			return ( this.topUiCamera.enabled && this.topUiObject.activeInHierarchy );
		}
		set
		{
			this.topUiCamera.enabled = value;
			this.topUiObject.SetActive( value );

			// Touch on the avatar follows the top UI, so it is disabled whenever the top UI is
			// hidden.
			this.avatarPreview.isTouchEnabled = value;
		}
	}

	#endregion


	#region method
	public override void OnBackKey()
	{
		this.onBackKey.Invoke();
	}
	#endregion


	#region mono behaviour

	protected override void Awake()
	{
		base.Awake();

		this.avatarPreview.isTouchEnabled = true;
		
		// Example: ratio 0.6875 gives normalize (0.6875-0.625)/0.125 = 0.5 and size 1.1. Ratios at
		// or above 0.75 are clamped and give 1.2. Below 0.625 the camera keeps its size.
		float screenRatio = GameSystemBase.UIRootHeight / GameSystemBase.UIRootWidth;
		if ( screenRatio >= adjustStartRatio )
		{
			screenRatio = screenRatio > ratio4to3 ? ratio4to3 : screenRatio;
			float normalize = ( screenRatio - adjustStartRatio ) / ( adjustStartRatio * 0.2f );
			float targetSize = 1.0f + ( targetSize4to3 - 1.0f ) * normalize;
			topUiCamera.orthographicSize = targetSize;
		}
		
		this.cautionLabel.text = StringTable.GetStringTable( StringTable.TableData.Data_0078 );
		// These defaults are what SetDesc scales from and RemoveDesc restores, so Awake must run
		// before either.
		this.defaultSelectPanelPosition = this._scrollPanel.transform.localPosition;
		this.defaultSelectPanelClippRange = this._scrollPanel.clipRange;
		this.defaultScrollBarScale = this._scrollBarBackground.localScale;

	}

	#endregion
	public void SetFocus()
	{
		List<GameObject> focusList = new List<GameObject>();

		focusList.Add( buttonPanel.backButton );
		focusList.AddRange( skillPanel.iconObjects );
		focusList.Add( buttonPanel.helpButton );
		focusList.AddRange( selectPanel.barGameObjects );
		focusList.Add( buttonPanel.okayButton );

		// Cursor order is back, skill icons, help, job bars, okay; call this after the skill and
		// job panels are filled so their objects are included.
		var focus = UIFocusableComponent.CreateAndSetFocus( focusList.ToArray(), UIFocusableComponent.OperationMode.Cursor, this.gameObject );
	}

	#region public method

	public void SetDesc( FeaturesElement jobInfo )
	{
		this.lockLabel.gameObject.SetActive( true );
		this._scrollPanel.transform.localPosition = this.defaultSelectPanelPosition;
		// Keeps x and z of the default clip range, sets y to a quarter of the default height and
		// halves the height; a default of (0,0,400,600) becomes (0,150,400,300).
		this._scrollPanel.clipRange = new Vector4( this.defaultSelectPanelClippRange.x, this.defaultSelectPanelClippRange.w / 4f,
		 													this.defaultSelectPanelClippRange.z, this.defaultSelectPanelClippRange.w / 2f );
		// The scroll bar background is halved in y to match the halved clip height.
		this._scrollBarBackground.localScale = new Vector3( this.defaultScrollBarScale.x, this.defaultScrollBarScale.y / 2, this.defaultScrollBarScale.z );
		SecondFeatureSettingElement element = GlobalResources.instance.secondFeatureSettingData.find( jobInfo.id );
		string desc = string.Empty;
		// The text is the formatted unlock level, then the Data_0081 string, then one "name x
		// count" line per required item.
		desc = string.Format( StringTable.GetStringTable( StringTable.TableData.Data_0138 ), element.unlockLevel );
		desc += StringTable.GetStringTable( StringTable.TableData.Data_0081 );
		foreach ( int itemId in element.unlockItemDict.Keys )
		{
			ItemElement itemData = GlobalResources.instance.itemData.find( itemId );
			int number = element.unlockItemDict[itemId];
			desc += string.Format( "{0}x{1}\n", itemData.jpName, number );
		}
		this.lockLabel.DescText = desc;
	}
	
	public void RemoveDesc()
	{
		this._scrollPanel.transform.localPosition = this.defaultSelectPanelPosition;
		this._scrollPanel.clipRange = this.defaultSelectPanelClippRange;
		this._scrollBarBackground.localScale = this.defaultScrollBarScale;
		this.lockLabel.DescText = string.Empty;
		this.lockLabel.gameObject.SetActive( false );
	}
	#endregion
}
