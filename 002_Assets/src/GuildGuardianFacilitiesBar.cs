/*
 * A scroll-list row showing a facility element's name and an experience amount. Its background
 * switches between the selected and normal sprite and color defined in ScrollBarBase. Start fixes
 * the scroll range through GetPanelRange.
 */
using UnityEngine;

public class GuildGuardianFacilitiesBar : ScrollBarBase
{
	[SerializeField]
	protected UISprite m_BackSprite;
	[SerializeField]
	protected UILabel m_ExpLabel;

	GuildGuardianFacilityElement m_FacilityElem;
	long m_ExpLong;

	public GuildGuardianFacilityElement FacilityElem{
		get{
			return m_FacilityElem;
		}
	}

	public long ExpLong{
		get{
			return m_ExpLong;
		}
	}

	public static string ResPath
	{
		get{
			return "ui/GuildWindow/GuildGuardianFacilitiesBar";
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

	/// <summary>
	/// Both values are stored even when elem is null, but the labels are then left with their
	/// previous text. An exp of 1200 shows as "1200Exp".
	/// </summary>
	public void SetParameter(GuildGuardianFacilityElement elem, long exp)
	{
		m_FacilityElem = elem;
		m_ExpLong = exp;
		if(m_FacilityElem != null){
			m_NameLabel.text = m_FacilityElem.name;
			m_ExpLabel.text = exp.ToString() + "Exp";
		}
	}
}
