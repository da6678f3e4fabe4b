/*
 * Shows one help entry in a list. SetLabel copies the name from Element, and the New label is
 * visible only while ReleaseState is NEW.
 */
using UnityEngine;

public class HelpItemBar : MonoBehaviour
{
	[SerializeField]
	UILabel m_HelpName;
	[SerializeField]
	UILabel m_NewLabel;

	HelpBookManager.ReleaseState m_ReleaseState;
    public HelpBookManager.ReleaseState ReleaseState
	{
		get { return m_ReleaseState; }
		set {
			m_ReleaseState = value;
			if ( m_ReleaseState == HelpBookManager.ReleaseState.NEW )
			{
				m_NewLabel.enabled = true;
			}
			else
			{
				m_NewLabel.enabled = false;
			}
		}
	}

	HelpBookElement m_Element;
    public HelpBookElement Element
	{
        get { return m_Element; }
        set { m_Element = value; }
	}

	private void Awake()
	{
		// The text is set once and stays hidden until the ReleaseState setter enables it.
		m_NewLabel.text = StringTable.GetStringTable( StringTable.TableData.HELPUI_3);
		m_NewLabel.enabled = false;
	}

	public void SetLabel()
	{
        if ( m_Element == null)
            return;

        m_HelpName.text = m_Element.helpItemName;
	}
}
