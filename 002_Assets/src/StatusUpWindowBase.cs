/*
 * Base for windows that share a point pool, currentStatusPt, across StatusUpBar rows capped at
 * STATUS_CAP; bars call UpdateStatusPt after each change, and the helpers switch plus buttons,
 * skipping capped bars when enabling.
 */
using System.Collections.Generic;

public abstract class StatusUpWindowBase : UiPanelControl
{
	public int STATUS_CAP = 150;

	public short currentStatusPt;

	protected List<StatusUpBar> m_BarList;

	protected override void Awake()
	{
		base.Awake();
	}

	public abstract void UpdateStatusPt();

	protected void AllOffPlusButton()
	{
		for (int i = 0; i < this.m_BarList.Count; i++)
		{
			this.m_BarList[i].PlusOff();
		}
	}

	protected void AllOnPlusButton()
	{
		for (int i = 0; i < this.m_BarList.Count; i++)
		{
			if (this.m_BarList[i].m_NowValue < this.STATUS_CAP)
			{
				this.m_BarList[i].PlusOn();
			}
		}
	}
}
