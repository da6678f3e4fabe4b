/*
 * A scroll-list row that names a guardian, filled either from a GuildGuardianElement or from a
 * nullable GuardianData. Its background switches between the selected and normal sprite and color
 * defined in ScrollBarBase. Start fixes the scroll range through GetPanelRange.
 */
using UnityEngine;

public class GuildGuardianMobBar : ScrollBarBase
{
	[SerializeField]
	protected UISprite m_BackSprite;

	GuildGuardianElement m_GuardianElem;
	GuardianData? m_GuardianData;
	
	public GuildGuardianElement GuardianElem{
		get{
			return m_GuardianElem;
		}
	}

	public GuardianData? GuardianData{
		get{
			return m_GuardianData;
		}
	}

	public static string ResPath
	{
		get{
			return "ui/GuildWindow/GuildGuardianMobBar";
		}
	}

	protected virtual void Awake()
	{
		
	}

	protected virtual void Start()
	{
		// スクロールできる範囲を確定
		GetPanelRange();
	}

	public void ChangeSelectColor()
	{
		m_BackSprite.spriteName = SELECT_SPRITE;
		m_BackSprite.color = SELECT_COLOR;
	}
	
	public void ChangeNormalColor()
	{
		m_BackSprite.spriteName = NON_SELECT_SPRITE;
		m_BackSprite.color = NON_SELECT_COLOR;
	}

	public void SetParameter(GuildGuardianElement elem)
	{
		m_GuardianElem = elem;
		if(m_GuardianElem != null){
			m_NameLabel.text = m_GuardianElem.name;
			// レア以外はモンスター名を表示する
			if(!m_GuardianElem.rare)
			{
				// The element's own name stays shown if no monster matches mob_no.
				Monster mob = GlobalResources.instance.monsterData.find(m_GuardianElem.mob_no);
				if(mob != null){
					m_NameLabel.text = mob.monster_jname;
				}
			}
		}
	}

	/// <summary>
	/// Each overload stores only its own field, so a row can hold both an element and data at once.
	/// The data argument must have a value, because reading Value on an empty nullable throws
	/// InvalidOperationException.
	/// </summary>
	public void SetParameter(GuardianData? data)
	{
		m_GuardianData = data;

		Monster mob = GlobalResources.instance.monsterData.find(data.Value.mob_no);
		if(mob != null){
			m_NameLabel.text = mob.monster_jname;
		}
	}
}
