/*
 * Displays one guild skill as a clickable icon. InitInfo stores a target object, a message name
 * and a skill element, then loads the skill's icon atlas and gives the frame that same atlas.
 * ResetInfo restores the default sprites and clears everything. SelectExec tints the frame and
 * shows the skill name. OnClick forwards this component to the target by SendMessage.
 */
using UnityEngine;

public class GuildStatusActiveSkillIcon : MonoBehaviour
{
	[SerializeField]
	private UISprite m_SkillFrameSprite;

	[SerializeField]
	private UISprite m_SkillIconSprite;

	[SerializeField]
	private UILabel m_SkillNameLabel;

	private GameObject m_eventSendObj;

	private GuildSkillElement m_skill_element;

	private string m_eventName = string.Empty;

	private readonly string DEFAULT_FRAME_SPRITE = "waku";

	private readonly string DEFAULT_ICON_SPRITE = "skill";

	private readonly Color32 NON_SELECT_COLOR = new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue);

	private readonly Color32 SELECT_COLOR = new Color32(84, byte.MaxValue, 0, byte.MaxValue);

	public void InitInfo(GameObject _eventSendObj, string _eventName, GuildSkillElement _skill_element)
	{
		m_eventSendObj = _eventSendObj;
		m_eventName = _eventName;
		m_skill_element = _skill_element;
		AtlasResources.inst.SetSkillSpriteAtlas(m_SkillIconSprite, m_skill_element.icon_path);
		// The frame keeps its current spriteName, so that name is now looked up in the skill
		// icon's atlas.
		m_SkillFrameSprite.atlas = m_SkillIconSprite.atlas;
	}

	public void ResetInfo()
	{
		m_SkillIconSprite.atlas = AtlasResources.inst.novice_atlas1;
		m_SkillFrameSprite.atlas = AtlasResources.inst.novice_atlas1;
		m_SkillFrameSprite.spriteName = DEFAULT_FRAME_SPRITE;
		m_SkillIconSprite.spriteName = DEFAULT_ICON_SPRITE;
		m_SkillNameLabel.text = string.Empty;
		m_eventSendObj = null;
		m_eventName = string.Empty;
		m_skill_element = null;
	}

	public void SelectExec(bool _select)
	{
		// Selecting reads m_skill_element, so after ResetInfo it needs another InitInfo first, or
		// this throws.
		if (_select)
		{
			m_SkillFrameSprite.color = SELECT_COLOR;
			m_SkillNameLabel.text = m_skill_element.skill_name;
		}
		else
		{
			// Deselecting only recolours the frame; the name label keeps the last shown skill
			// name.
			m_SkillFrameSprite.color = NON_SELECT_COLOR;
		}
	}

	private void OnClick()
	{
		if (m_eventSendObj != null)
		{
			// The receiver gets this icon and can read its skill, and a target without a method of
			// that name raises no error.
			m_eventSendObj.SendMessage(m_eventName, this, SendMessageOptions.DontRequireReceiver);
		}
	}
}
