/*
 * Builds a purchase dialog from a UI prefab, storing the caller's result callback, an item number
 * and a floor number before starting the inherited info coroutine. On confirmation it hides
 * itself, opens a follow-up window with the product's ids and the floor, and then passes that
 * window's outcome back to the caller before destroying itself.
 */
using System;
using UnityEngine;

/// <summary>
/// チャレンジダンジョン 判定アイテム購入
/// </summary>
public class ChallengeDungeonJudgeItemBuyDialog : IndividualWebItemBuyDialog
{
    /// <summary> フロアno </summary>
    private int m_FloorNo;

    /// <summary>
    /// チャレンジダンジョン 判定アイテム購入 生成
    /// </summary>
    public static ChallengeDungeonJudgeItemBuyDialog Create(Action<GameConstants.WindowResult> in_result, int in_JudgeItemNo, int in_FloorNo)
    {
        GameObject menuObj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/ChallengeDungeon/ChallengeDungeonJudgeItemBuyDialog");
        // Init is private, so Create is the only way to set up this dialog.
        ChallengeDungeonJudgeItemBuyDialog menu = menuObj.GetComponent<ChallengeDungeonJudgeItemBuyDialog>();
        menu.Init(in_result, in_JudgeItemNo, in_FloorNo);
        return menu;
    }

    /// <summary>
    /// Init
    /// </summary>
    /// <param name="in_result">戻り先</param>
    private void Init(Action<GameConstants.WindowResult> in_result, int in_JudgeItemNo, int in_FloorNo)
    {
        m_Result = in_result;
        m_ItemNo = in_JudgeItemNo;
        m_FloorNo = in_FloorNo;

        StartCoroutine(InfoUpdate());
    }

    /// <summary>
    /// アイテム購入処理
    /// </summary>
    protected override void ItemBuyEnterExec()
    {
        // The dialog is hidden rather than destroyed, because the callback below still runs on
        // this object.
        gameObject.SetActive(false);
        ChallengeDungeonJudgeItemBuyEnterWindow.Create(
            res =>
            {
                if (res == GameConstants.WindowResult.OK)
                {
                    // 正常にアイテムを使用したので、１つ前に戻る
                    m_Result(GameConstants.WindowResult.OK);
                    Destroy(gameObject);
                }
                else
                {
                    // Any result other than OK is passed to the caller as NONE.
                    m_Result(GameConstants.WindowResult.NONE);
                    Destroy(gameObject);
                }
            },
            m_ProductItem.product_id,
            m_ProductItem.game_id,
            m_FloorNo);
    }
}
