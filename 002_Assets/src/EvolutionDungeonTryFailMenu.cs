using System.Collections;
using UnityEngine;

/// <summary>
/// 進化ダンジョンのトライ/リペア残数不足画面
/// </summary>
public class EvolutionDungeonTryFailMenu : FailInDungeonPointWindow
{
	private void Update()
	{
		string tryInfo = string.Empty;
		string repairInfo = string.Empty;

		if (EvolutionDungeonMenuManager.Instance != null)
		{
			EvolutionDungeonMenuManager.Instance.TimeUpdate(ref tryInfo, ref repairInfo);
		}

		m_TryNumLabel.text = tryInfo;
		m_RepairTimeLabel.text = repairInfo;
	}

	protected override void ClickOKButton()
	{
		StartCoroutine(UseItem());
	}

	protected override void ClickBackButton()
	{
		if (EvolutionDungeonMenuManager.Instance != null)
		{
			EvolutionDungeonMenuManager.Instance.ReturnFailWindow();
		}
	}

	protected override void ClickBar()
	{
		if (EvolutionDungeonMenuManager.Instance != null)
		{
			EvolutionDungeonMenuManager.Instance.ChangeRepairItemSelect(isFailInDp);
		}
	}

	protected override IEnumerator UpdateTryState()
	{
		if (EvolutionDungeonMenuManager.Instance != null)
		{
			yield return EvolutionDungeonMenuManager.Instance.GetNowTryState();
			yield return EvolutionDungeonMenuManager.Instance.UpdateBagItem();
		}
	}
}
