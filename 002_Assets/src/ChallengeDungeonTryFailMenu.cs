/*
 * Adapts FailInDungeonPointWindow to the challenge dungeon by sending its button actions and
 * try-state refresh to ChallengeDungeonMenuManager, but only when that manager exists.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChallengeDungeonTryFailMenu : FailInDungeonPointWindow {

	// 修理画面を変更
	private void Update(){
		// The labels are refreshed every frame; they show empty strings when no manager exists.
		string numString = "";
		string timeString = "";

		if(ChallengeDungeonMenuManager.inst != null){
			ChallengeDungeonMenuManager.inst.TimeUpdate(ref numString, ref timeString);
		}

		m_TryNumLabel.text = numString;
		m_RepairTimeLabel.text = timeString;
	}

	protected override void ClickOKButton(){
		StartCoroutine(UseItem());
	}

	protected override void ClickBackButton(){
		if(ChallengeDungeonMenuManager.inst != null){
			ChallengeDungeonMenuManager.inst.DeleteDPRepairWindow();
		}
	}

	protected override void ClickBar(){
		if(ChallengeDungeonMenuManager.inst != null){
			ChallengeDungeonMenuManager.inst.ChangeDPItemSelectWindow(isFailInDp);
		}
	}

	// 常に更新する状態
	protected override IEnumerator UpdateTryState(){
		// The try state is fetched first and the bag items after it, in that order.
		if(ChallengeDungeonMenuManager.inst != null){
			yield return ChallengeDungeonMenuManager.inst.GetNowTryState();
			yield return ChallengeDungeonMenuManager.inst.GetBagItem();
		}
	}
}
