/*
 * Purchase dialog for the makeup stone, built on IndividualWebItemBuyDialog. Create instantiates
 * the prefab and calls Init, which stores the result callback, reads the item number from a
 * constant, sets the hair_salon situation and starts the base InfoUpdate coroutine. When the base
 * class calls ItemBuyEnterExec, the dialog hides itself and opens the enter window, then maps that
 * window's result onto its own callback.
 */
using UnityEngine;

/// <summary>
/// メイクアップストーン購入ダイアログクラス
/// </summary>
public class HairSalonMakeupStoneBuyDialog : IndividualWebItemBuyDialog
{
	/// <summary>
	/// 購入ダイアログを作成.
	/// </summary>
	/// <returns>購入ダイアログ</returns>
	/// <param name="res">リザルトのコールバック.</param>
	public static HairSalonMakeupStoneBuyDialog Create(System.Action<GameConstants.WindowResult> res)
	{
		GameObject obj = CommonApi.CreateUi(GameConstants.UI_ROOT_PATH, "ui/HairSalonMenu/HairSalonMakeUpStoneBuyDialog");
		HairSalonMakeupStoneBuyDialog dialog = obj.GetComponent<HairSalonMakeupStoneBuyDialog>();
		dialog.Init(res);
		return dialog;
	}
	
	/// <summary>
	/// 初期化処理.
	/// </summary>
	/// <param name="res">リザルトのコールバック.</param>	
	protected void Init(System.Action<GameConstants.WindowResult> res)
	{
		m_Result = res;

		this.transform.localPosition = new Vector3(0f, 0f, -5f);

		// 決済アイテムの設定.
		ConstElement constEle = GlobalResources.instance.constData.Find(GameConstants.HAIR_SALON_MAKEUP_STONE_NO);
		if (constEle != null) {
			// int.Parse throws if the value is not an integer; a missing constant leaves m_ItemNo
			// unchanged.
			m_ItemNo = int.Parse(constEle.value[0]);
		}
		
		// 使用場所の識別を設定.
		SetStuetion(ProductSituationCodeType.hair_salon);
		
		// コルーチン開始.
		StartCoroutine(InfoUpdate());
	}

	/// <summary>
	/// 購入決定画面を開く.
	/// </summary>
	protected override void ItemBuyEnterExec()
	{
		// The dialog is hidden rather than destroyed so it is still alive to receive the enter
		// window's result.
		gameObject.SetActive(false);
		HairSalonMakeupStoneBuyEnterWindow.Create(
			(GameConstants.WindowResult res) => 
			{
				// OK and DIRECT pass through unchanged, any other result such as CANCEL becomes
				// Close, and each branch then destroys the dialog.
				if (res == GameConstants.WindowResult.OK) {
					m_Result.Invoke(GameConstants.WindowResult.OK);
					Destroy(this.gameObject);
				} else if (res == GameConstants.WindowResult.DIRECT) {
					m_Result.Invoke(GameConstants.WindowResult.DIRECT);
					Destroy(this.gameObject);
				} else {
					m_Result.Invoke(GameConstants.WindowResult.Close);
					Destroy(this.gameObject);
				}
			}
			,m_ProductItem.product_id
			,m_ProductItem.game_id
			,m_ProductItem		//Controller内でMailInfoを作成したい場合	
		);
	}
}
