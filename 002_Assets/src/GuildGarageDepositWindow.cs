/*
 * Forwards clicks and submits from this deposit panel's child UI objects to the guild garage's
 * deposit object, which is fetched once in Start. Clicks are dispatched by the clicked object's
 * name inside a coroutine, and a submit from "Input" calls SubmitTask.
 */
using UnityEngine;
using System.Collections;

public class GuildGarageDepositWindow : UiPanelControl
{
    /// <summary>
    /// Assigned in Start, so every handler below relies on Start having run first.
    /// </summary>
    GuildGarageDepositExec deposit;

	// Use this for initialization
	void Start ()
    {
        deposit = GuildGarageManager.m_inst.garageDeposit;
	}

    /// <summary>
    /// ボタンが押された時の処理
    /// </summary>
    public override void OnChildClick(GameObject component)
    {
        StartCoroutine(OnClickTask(component));
    }

    IEnumerator OnClickTask(GameObject component)
    {
        // Names that match no case fall through to default and do nothing.
        switch (component.name)
        {
            case "CategoryButton":
                //カテゴリボタンが押されたら移動
                deposit.CategoryChange();
                // The sort runs after the category change.
                deposit.SortBar();
                break;
            case "CloseButton":
                //終了ボタンが押されたら初期状態に戻る
                GuildGarageManager.m_inst.AllDelete();
                break;
            case "LeftButton":
                //左ボタンが押されたらページを一つ減らす
                deposit.PageUpdate(deposit.numPage - 1);
                break;
            case "RightButton":
                //右ボタンが押されたらページを一つ増やす
                deposit.PageUpdate(deposit.numPage + 1);
                break;
            default:
                break;
        }
        // Ends at the first step without ever yielding a wait.
        yield break;
    }

    /// <summary>
    /// 送信するアイテムの数量を入力する窓の遷移先の指定
    /// </summary>
    public override void OnChildSubmit( GameObject component )
    {
	    if (component.name == "Input")
	    {
		    deposit.SubmitTask();
	    }
    }
}
