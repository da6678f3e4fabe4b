/*
 * Window shown when try or repair counts run short. Each frame it copies count text from the quest
 * detail menu into two labels. Its back and bar presses hand control back to that menu, and its
 * item button starts the inherited item-use coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// トライ/リペア残数不足画面
/// </summary>
public class QuestTryFailMenu : FailInDungeonPointWindow 
{
	/// <summary>
	/// 残数を更新する
	/// </summary>
	void Update()
	{
		// These empty defaults stay in place when the quest detail menu is absent, so both labels
		// are blanked that frame.
		string tryInfo = string.Empty;
		string repairInfo = string.Empty;

		if(QuestDetailMenu.instance != null)
		{
			QuestDetailMenu.instance.DpTimeUpdate(out tryInfo, out repairInfo);
		}
		
		m_TryNumLabel.text = tryInfo;
		m_RepairTimeLabel.text = repairInfo;
	}
	
	/// <summary>
	/// アイテム使用ボタンを押したとき
	/// </summary>
	protected override void ClickOKButton()
	{
		StartCoroutine(UseItem());
	}
	
	/// <summary>
	/// 戻るキー又は戻るボタンを押したとき
	/// </summary>
	protected override void ClickBackButton()
	{
		if(QuestDetailMenu.instance != null)
		{
			QuestDetailMenu.instance.ReturnRecoverWindow();
		}
	}
	
	/// <summary>
	/// バーを押したとき
	/// </summary>
	protected override void ClickBar()
	{
		if(QuestDetailMenu.instance != null)
		{
			QuestDetailMenu.instance.ChangeDpRecoverItemSelectWindow();
		}
	}

	/// <summary>
	/// トライ状態を更新
	/// </summary>
	/// <returns></returns>
	protected override IEnumerator UpdateTryState()
	{
		if(QuestDetailMenu.instance != null)
		{
			// Refreshes bag contents only while the quest detail menu exists; otherwise the
			// coroutine ends at once without waiting.
			yield return QuestUtil.UpdateBagItem();
		}
	}
}
