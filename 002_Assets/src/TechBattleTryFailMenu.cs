/*
 * Fits the DP failure window to the tech battle: back, bar and try-state actions go to
 * TechBattleManager.Inst and are skipped when it is null. Update copies the try count and repair
 * time strings from TimeUpdate into the labels every frame, leaving both blank when the manager is
 * gone.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TechBattleTryFailMenu : FailInDungeonPointWindow
{
	protected override void ClickOKButton()
	{
		StartCoroutine(UseItem());
	}

	protected override void ClickBackButton()
	{
		if (TechBattleManager.Inst != null)
		{
			TechBattleManager.Inst.DeleteDPRepairWindow();
		}
		// the window that asked for the recovery takes its buttons back
		if (dstFnc != null)
		{
			dstFnc();
		}
	}

	protected override void ClickBar()
	{
		if (TechBattleManager.Inst != null)
		{
			TechBattleManager.Inst.ChangeDPItemSelectWindow(isFailInDp);
		}
	}

	protected override IEnumerator UpdateTryState()
	{
		if (TechBattleManager.Inst != null)
		{
			yield return TechBattleManager.Inst.GetNowTryState();
			yield return TechBattleManager.Inst.GetBagItem();
		}
	}

	private void Update()
	{
		string empty = string.Empty;
		string empty2 = string.Empty;
		if (TechBattleManager.Inst != null)
		{
			int @int = 0;
			TimeSpan timeSpan = default(TimeSpan);
			TechBattleManager.Inst.TimeUpdate(ref empty, ref empty2, ref @int, ref timeSpan);
		}
		m_TryNumLabel.text = empty;
		m_RepairTimeLabel.text = empty2;
	}
}
