/*
 * Shows one skill as a clickable icon inside a frame and passes clicks on as a skill click event
 * carrying its node. Setting element loads the icon and points the frame at the icon's atlas, so
 * element should be set before the frame is shown; isSelect tints the frame yellow or white.
 */
using UnityEngine;

public class JobChangeSkillIconBar : MonoBehaviour
{
	[SerializeField]
	private UISprite _iconSprite;
	[SerializeField]
	private UISprite _frameSprite;

	private UISprite iconSprite
	{
		get
		{
			return this._iconSprite;
		}
	}
	private UISprite frameSprite
	{
		get
		{
			return this._frameSprite;
		}
	}

	private JobSkillSelectPanel.SkillClickEvent _onClick = new JobSkillSelectPanel.SkillClickEvent();
	public JobSkillSelectPanel.SkillClickEvent onClick
	{
		get
		{
			return this._onClick;
		}
	}

	private SkillTreeNodeElement _element;
	public SkillTreeNodeElement element
	{
		get
		{
			return this._element;
		}
		set
		{
			this._element = value;
            AtlasResources.inst.SetSkillSpriteAtlas(this.iconSprite, value.skillItem.icon_texture_name);
            // The frame reuses whichever atlas the icon was loaded into, so that atlas must also
            // hold the "waku" sprite.
            this.frameSprite.atlas = this.iconSprite.atlas;
            this.frameSprite.spriteName = "waku";
		}
	}

	private bool _isSelect;
	public bool isSelect
	{
		get
		{
			return this._isSelect;
		}
		set
		{
			this._isSelect = value;
			this.frameSprite.color = value ? Color.yellow : Color.white;
		}
	}

	private void OnClick()
	{
		// Sends the current element, which is null if element was never set.
		onClick.Invoke(element);
	}
}
