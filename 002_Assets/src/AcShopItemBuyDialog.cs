/*
 * Builds the item purchase confirmation dialog from its prefab and sets it up with a result
 * callback, a situation code and an item number. On confirmation it hides itself and opens a
 * follow-up window. It then passes that window's OK or exec result to the stored callback, or
 * CANCEL for any other result, and destroys itself.
 */
using UnityEngine;

// 個別商品購入確認ダイアログ
public class AcShopItemBuyDialog : IndividualWebItemBuyDialog
{
    // インスタンス取得
	public static new AcShopItemBuyDialog Create(System.Action<GameConstants.WindowResult> res, ProductSituationCodeType _situationCodeType, int _item_no)
	{
		AcShopItemBuyDialog acShopItemBuyDialog = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/Common/AcShopItemBuyDialog").GetComponent<AcShopItemBuyDialog>();
		// Init hides the base Init with new, so it must be called through this type for this setup
		// to run.
		acShopItemBuyDialog.Init(res, _situationCodeType, _item_no);
		return acShopItemBuyDialog;
	}

    // 初期化
    protected new void Init(System.Action<GameConstants.WindowResult> res, ProductSituationCodeType _situationCodeType, int _item_no)
    {
        m_Result = res;
        transform.localPosition = new Vector3(0f, 0f, -5f);
        m_ItemNo = _item_no;
        SetStuetion(_situationCodeType);
        StartCoroutine(InfoUpdate());
    }

    // 購入確定時の実行内容
    protected override void ItemBuyEnterExec()
	{
        // The dialog is only hidden here, so m_Result and m_ProductItem stay usable inside the
        // follow-up window's callback. Each branch below destroys the dialog once it has reported.
        gameObject.SetActive(false);
        // 職獲得ウィンドウ開く
        SecondJobChangeUnlockItemBuyEnterWindow.Create((res) => {
            if (res == GameConstants.WindowResult.OK)
            {
                m_Result(GameConstants.WindowResult.OK);
                Destroy(gameObject);
            }
            else if (res == GameConstants.WindowResult.exec)
            {
                m_Result(GameConstants.WindowResult.exec);
                Destroy(gameObject);
            }
            else
            {
                // Any result other than OK or exec is reported as CANCEL.
                m_Result(GameConstants.WindowResult.CANCEL);
                Destroy(gameObject);
            }
        }, m_ProductItem.product_id, m_ProductItem.game_id, m_ProductItem);
	}
}
