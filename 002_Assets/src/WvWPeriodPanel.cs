/*
 * Shows a period heading and a start-to-end period line on two UI labels, both built from string
 * table entries.
 */
using UnityEngine;

public class WvWPeriodPanel : MonoBehaviour {
	
	[SerializeField] private UILabel m_PeriodLabl;
	[SerializeField] private UILabel m_PeriodTextLabel;
	
	public string PeriodNameText { get { return this.m_PeriodLabl.text; } set { this.m_PeriodLabl.text = value; } }
	public string PeriodText { get { return this.m_PeriodTextLabel.text; } set { this.m_PeriodTextLabel.text = value; } }
	
	public void Init()
	{
		this.m_PeriodLabl.text		= StringTable.GetStringTable( StringTable.TableData.UI_WvW_Period );
		
		// Both ends read as dashes until SetPeriod is called again.
		this.SetPeriod("---", "---");
	}
	
	public void SetPeriod( string start, string end )
	{
		// The table entry serves as the format string, with start passed as argument 0 and end as
		// argument 1.
		this.m_PeriodTextLabel.text	= string.Format(StringTable.GetStringTable( StringTable.TableData.UI_WvW_PeriodTime ), start, end);
	}
}
