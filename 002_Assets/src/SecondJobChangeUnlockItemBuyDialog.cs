/*
 * Buy dialog for the second-job-unlock item. Create loads the prefab, and Init picks the item
 * number by how many jobs are already unlocked, then starts the base class's product info update.
 * Confirming hides this dialog and opens the enter window, whose result is passed on to the caller
 * before this dialog destroys itself.
 */
using UnityEngine;

public class SecondJobChangeUnlockItemBuyDialog : IndividualWebItemBuyDialog  {

    public static SecondJobChangeUnlockItemBuyDialog Create(System.Action<GameConstants.WindowResult> res, int unlockJobCnt)
    {
        var p = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/SecondJobChangeMenu/SecondJobChangeUnlockItemBuyDialog").GetComponent<SecondJobChangeUnlockItemBuyDialog>();
        p.Init(res, unlockJobCnt);
        return p;
    }

    protected void Init(System.Action<GameConstants.WindowResult> res, int unlockJobCnt)
    {
        m_Result = res;
        transform.localPosition = new Vector3(0, 0, -5);

        ConstElement element = null;
        element = GlobalResources.instance.constData.Find(GameConstants.SECOND_JOBCHANGE_UNLOCK_ITEM_NO);

        // The constant holds two item numbers: value[0] for the first unlock (count 0) and
        // value[1] for any later one. If the constant is missing, m_ItemNo keeps its earlier
        // value.
        if (unlockJobCnt == 0)
        {
            if (element != null){
                m_ItemNo = int.Parse(element.value[0]);   
            }      
        }
        else {
            if (element != null) {
                m_ItemNo = int.Parse(element.value[1]);
            }
        }

        SetStuetion(ProductSituationCodeType.second_job_change);
        StartCoroutine(InfoUpdate());
    }

    protected override void ItemBuyEnterExec()
    {
        gameObject.SetActive(false);
        SecondJobChangeUnlockItemBuyEnterWindow.Create(res =>
        {
            // YES and BuyAfterback are passed on as they are. Any other result is reported as NO.
            // Each outcome destroys this dialog.
            if (res == GameConstants.WindowResult.YES)
            {
                m_Result(GameConstants.WindowResult.YES);
                Destroy(gameObject);
            }
            else if (res == GameConstants.WindowResult.BuyAfterback)
            {
                m_Result(GameConstants.WindowResult.BuyAfterback);
                Destroy(gameObject);
            }
            else
            {
                m_Result(GameConstants.WindowResult.NO);
                Destroy(gameObject);
            }
        }, m_ProductItem.product_id, m_ProductItem.game_id, m_ProductItem);
    }
}
