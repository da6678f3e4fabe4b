/*
 * Shows a mission description under a quest-type heading, and hides the panel whenever the
 * description is empty or showing is not permitted.
 */
using UnityEngine;

public class GuideLineMissionDescPanel : MonoBehaviour
{
	[SerializeField]
	private UILabel m_coronLabel;

	[SerializeField]
	private UILabel m_descLabel;

	[SerializeField]
	private UILabel m_typeLabel;

	private bool m_isPermitShow = true;

	public bool IsPermitShow
	{
		get
		{
			return m_isPermitShow;
		}
		set
		{
			m_isPermitShow = value;
			SetActive(value);
		}
	}

	public float DisplayHeight => m_typeLabel.relativeSize.y * m_typeLabel.transform.localScale.y + m_descLabel.relativeSize.y * m_descLabel.transform.localScale.y;

	public bool visible => base.gameObject.activeSelf;

	public void SetActive(bool enable)
	{
		// Empty text or a withheld permission hides the panel even when enable is true.
		if (!string.IsNullOrEmpty(m_descLabel.text) && m_isPermitShow)
		{
			base.gameObject.SetActive(enable);
		}
		else
		{
			base.gameObject.SetActive(value: false);
		}
	}

	public void Init(string missionDesc, bool isPermit)
	{
		if ((bool)m_coronLabel)
		{
			m_coronLabel.text = ":";
		}
		m_descLabel.text = missionDesc;
		m_typeLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_QUEST_UI);
		// Unlike the IsPermitShow setter, this does not change visibility, so SetActive has to be
		// called afterwards.
		m_isPermitShow = isPermit;
	}
}
