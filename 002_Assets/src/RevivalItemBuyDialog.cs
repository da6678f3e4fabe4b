/*
 * Specializes the web item purchase dialog for the revival item. Create builds the prefab and
 * calls Init with the result callback. Init places the dialog and reads the revival item number
 * from constant data before starting the info update. On confirming, the dialog hides itself,
 * opens the purchase entry window and passes its outcome on as One, Two or Zero, destroying itself
 * in every case.
 */
using UnityEngine;
using UnityEngine.UI;

public class RevivalItemBuyDialog : IndividualWebItemBuyDialog
{
    static public RevivalItemBuyDialog Create(System.Action<GameConstants.WindowResult> res)
    {
        RevivalItemBuyDialog window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/ReturnHomePointDialog/RevivalItemBuyDialog").GetComponent<RevivalItemBuyDialog>();

        window.Init(res);

        return window;
    }

    protected void Init(System.Action<GameConstants.WindowResult> res)
    {
        m_Result = res;
        transform.localPosition = new Vector3(0, 0, -5.0f);

        var constEle = GlobalResources.instance.constData.Find(GameConstants.REVIVAL_ITEM_NO);
        if(constEle != null)
        {
            // If the constant entry is missing, m_ItemNo keeps whatever value it already had.
            m_ItemNo = int.Parse(constEle.value[0]);
        }
        // 　StartCoroutineにすることでバックキーによる破棄が出来る
        StartCoroutine(InfoUpdate());
    }

    protected override void ItemBuyEnterExec()
    {
        // Hidden rather than destroyed, so it can still deliver m_Result when the entry window
        // answers.
        gameObject.SetActive(false);

        RevivalItemBuyEnterWindow.Create((res) =>
        {
            if(res == GameConstants.WindowResult.One) //購入成功
            {
                m_Result(GameConstants.WindowResult.One);
                Destroy(gameObject);
            }
            else if (res == GameConstants.WindowResult.Two) //リトライ
            {
                m_Result(GameConstants.WindowResult.Two);
                Destroy(gameObject);

            }
            else
            {
                // Any result other than One or Two is reported as Zero.
                m_Result(GameConstants.WindowResult.Zero);
                Destroy(gameObject);
            }
        }, m_ProductItem.product_id, m_ProductItem.game_id, m_ProductItem);
    }
}
