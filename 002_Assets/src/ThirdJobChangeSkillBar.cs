/*
 * A scroll-list row for one skill-tree node: it shows the node's icon, frame and name and switches
 * its background between selected and unselected looks.
 */
using UnityEngine;

public class ThirdJobChangeSkillBar : ScrollBarBase
{
	#region 変数

	/// <summary>スキルアイコン</summary>
	[SerializeField]
	private UISprite m_Icon;

	/// <summary>枠</summary>
	[SerializeField]
	private UISprite m_Frame;

	[SerializeField]
	private UISprite m_BackSprite;

	/// <summary>スキルデータ</summary>
	private SkillTreeNodeElement m_SkillNode;

	#endregion

	#region プロパティ

	public SkillTreeNodeElement SkillNode
	{
		get
		{
			return m_SkillNode;
		}

		set
		{
			m_SkillNode = value;
			// A null value or a node without a skill item throws here; the frame takes the icon's
			// atlas so that both sprites come from one atlas.
			AtlasResources.inst.SetSkillSpriteAtlas(this.m_Icon, value.skillItem.icon_texture_name);
			this.m_Frame.atlas = this.m_Icon.atlas;
			this.m_Frame.spriteName = "waku";
			this.NameLabel.text = value.skillItem.japanese_name;
		}
	}

	public UISprite Icon
	{
		get
		{
			return m_Icon;
		}

		set
		{
			m_Icon = value;
		}
	}
	#endregion

	#region その他関数

	private void Start()
	{
		this.GetPanelRange();
	}

	public void Select()
	{
		m_BackSprite.color = SELECT_COLOR;
		m_BackSprite.spriteName = SELECT_SPRITE;
	}

	public void NonSelect()
	{
		m_BackSprite.color = NON_SELECT_COLOR;
		m_BackSprite.spriteName = NON_SELECT_SPRITE;
	}

	#endregion
}
