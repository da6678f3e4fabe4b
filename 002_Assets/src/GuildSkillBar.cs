using UnityEngine;

public class GuildSkillBar : MonoBehaviour
{
	[SerializeField]
	private UISprite m_BackSprite;

	[SerializeField]
	private UISprite m_SkillIconSprite;

	[SerializeField]
	private UILabel m_SkillNameLabel;

	[SerializeField]
	private UILabel m_SkillLevelLabel;

	[SerializeField]
	private UILabel m_CoolTimeLabel;

	private GameObject m_eventSendObj;

	private string m_eventName = string.Empty;

	private GuildSkillElement m_element;

	private GuildSkillInfo? m_skillInfo;

	private bool m_learnFlag;

	private readonly Color32 NON_SELECT_COLOR = new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue);

	private readonly Color32 SELECT_COLOR = new Color32(84, byte.MaxValue, 0, byte.MaxValue);

	public void InfoUpdate(GuildSkillMenu menu, string eventName, GuildSkillElement ele, GuildSkillInfo? skillInfo, bool learn)
	{
		m_eventSendObj = menu.gameObject;
		m_eventName = eventName;
		m_element = ele;
		m_skillInfo = skillInfo;
		m_learnFlag = learn;
		m_SkillNameLabel.text = ele.skill_name;
		m_SkillLevelLabel.text = learn ? ("Lv" + ele.effect_level) : string.Empty;
		AtlasResources.inst.SetSkillSpriteAtlas(m_SkillIconSprite, ele.icon_path);
		System.TimeSpan coolTime = GetCoolTime();
		m_CoolTimeLabel.text = (coolTime.TotalSeconds > 0.0) ? CommonApi.GetRestTimeText(coolTime, false) : string.Empty;
		GetComponent<Collider>().enabled = true;
	}

	public void DummyInfoUpdate()
	{
		m_eventSendObj = null;
		m_eventName = string.Empty;
		m_element = null;
		m_skillInfo = null;
		m_learnFlag = false;
		m_SkillNameLabel.text = string.Empty;
		m_SkillLevelLabel.text = string.Empty;
		m_CoolTimeLabel.text = string.Empty;
		m_SkillIconSprite.spriteName = string.Empty;
		GetComponent<Collider>().enabled = false;
	}

	public GuildSkillElement GetElement()
	{
		return m_element;
	}

	public bool GetLearnFlag()
	{
		return m_learnFlag;
	}

	// 効果の残り時間（使用中のアクティブスキルのみ）
	public System.TimeSpan GetCoolTime()
	{
		if (!m_skillInfo.HasValue || m_skillInfo.Value.enable_time.Ticks <= 0)
		{
			return System.TimeSpan.Zero;
		}
		System.TimeSpan rest = m_skillInfo.Value.enable_time - System.DateTime.Now;
		return (rest.TotalSeconds > 0.0) ? rest : System.TimeSpan.Zero;
	}

	public void BackColorCheck(short effect_kind)
	{
		m_BackSprite.color = (m_element != null && m_element.effect_kind == effect_kind) ? SELECT_COLOR : NON_SELECT_COLOR;
	}

	private void OnClick()
	{
		if (m_eventSendObj != null)
		{
			m_eventSendObj.SendMessage(m_eventName, this, SendMessageOptions.DontRequireReceiver);
		}
	}
}
