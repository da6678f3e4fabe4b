/*
 * Confirmation window that gives the player a makeup stone already bought. Init fills the title,
 * button and text labels from the string table and shows the item's name, icon and frame. Pressing
 * EnterButton or the back key starts ClickEnterButtonTask. That coroutine shows the connecting
 * dialog and searches the shop mail for the first mail that carries this item. If none is found,
 * it shows a message and reports CANCEL; otherwise it claims one from that mail and reports OK.
 * Either way the window destroys itself, and m_IsItemBuy blocks the back key while the task runs.
 */
using System;

using UnityEngine;

/// <summary>
/// メイクアップストーン購入決定ウィンドウ.
/// </summary>
public class HairSalonMakeupStoneBuyEnterWindow : UiPanelControl
{
	// リソース上のリソース名.
	const string RESOURCE_PATH = "ui/HairSalonMenu/HairSalonMakeupStoneBuyEnterWindow";

	[SerializeField]
	UILabel m_TitleLabel;
	
	[SerializeField]
	UILabel m_EnterButtonLabel;

	[SerializeField]
	UILabel m_TextLabel;

	/// <summary>
	/// 購入アイテム名.
	/// </summary>
	[SerializeField]
	UILabel m_BuyItemNameLabel;
	
	/// <summary>
	/// 購入アイテムアイコン.
	/// </summary>
	[SerializeField]
	UISprite m_BuyItemIconTexture;
	
	/// <summary>
	/// 購入アイテムアイコンフレーム.
	/// </summary>
	[SerializeField]
	UISprite m_BuyItemFrameTexture;

	// 対象アイテム要素.
	private ItemElement m_Element;

	// ストアID.
	private int m_ProductId;

	// 購入ボタン操作中.
	private bool m_IsItemBuy = false;
	
	// 破棄許可.
	private bool m_isDestroy = false;

	// リザルトコールバック.
	public System.Action<GameConstants.WindowResult> m_Result;
	
	// HairSalonMakeupStoneBuyEnterWindow開く際に必要なデータ.
	private ACShopProductData m_ItemProductData;

	/// <summary>
	/// 購入決定ウィンドウを作成.
	/// </summary>
	/// <returns>決定ウィンドウ</returns>
	/// <param name="res">リザルトのコールバック.</param>
	/// <param name="product_id">ストアID.</param>
	/// <param name="product_item_id">アイテムID.</param>
	/// <param name="productData">HairSalonMakeupStoneBuyEnterWindow開く際に必要なデータ.</param>
	public static HairSalonMakeupStoneBuyEnterWindow Create(System.Action<GameConstants.WindowResult> res, int product_id, int product_item_id, ACShopProductData productData)
    {
        GameObject obj = CommonApi.CreateUi(GameConstants.UI_ROOT_PATH, RESOURCE_PATH);
        HairSalonMakeupStoneBuyEnterWindow window = obj.GetComponent<HairSalonMakeupStoneBuyEnterWindow>();
        window.Init(res, product_id, product_item_id, productData);
        return window;
    }
	
	protected override void Awake ()
	{
		base.Awake ();
		
		// フォーカス設定
		SetFocus ();
	}
	
	/// <summary>
	/// 初期化処理.
	/// </summary>
	private void Init(System.Action<GameConstants.WindowResult> res, int product_id, int product_item_id, ACShopProductData productData)
	{
		m_Result = res;

		// 購入アイテム情報を取得.
		m_Element = GlobalResources.instance.itemData.find(product_item_id);
		
		// 文言設定
		m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.HAIR_SALON_ITEM_CONFIRAMTIOIN_TITLE);
		m_EnterButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_USE_OK);
		m_TextLabel.text = StringTable.GetStringTable(StringTable.TableData.HAIR_SALON_CAN_BUY_ITEM_TEXT);

		// 購入アイテムの表示を設定する.
		m_BuyItemNameLabel.text = m_Element.jpName + " " + string.Format(StringTable.GetStringTable(StringTable.TableData.CONSTRACTOR_COUNTE_TEXT), 1);
		
		// アイテムアイコンセット.
		AtlasResources.inst.SetItemSpriteAtlas(m_BuyItemIconTexture, m_Element.iconPath);
		
		// アイテムフレーム.
		m_BuyItemFrameTexture.atlas = m_BuyItemIconTexture.atlas;
		// Weapon and armour kinds get the blue frame, and every other kind gets the plain frame.
		if ((m_Element.itemKind == (byte)ItemElementBase.NewItemKind.AVATAR_WEAPON) || (m_Element.itemKind == (byte)ItemElementBase.NewItemKind.AVATAR_ARMOR)) {
			m_BuyItemFrameTexture.spriteName = "waku_blue";
		} else {
			m_BuyItemFrameTexture.spriteName = "waku";
		}
		
		this.transform.localPosition = new Vector3(0f, 0f, -5f);
		
		m_ProductId = product_id;
		
		m_ItemProductData = productData;
	}

	/// <summary>
	/// 選択ボタンが押されたときに行う処理
	/// アイテムで購入する場合はアイテム購入処理.
	/// </summary>
	private System.Collections.IEnumerator ClickEnterButtonTask()
	{
		// アイテム購入処理.
		m_IsItemBuy = true;
		
		// ※サーバ送信中は接続中を表示する.
		CommonUtilBase.CreateConnectDialog();

		// 決済済みのアイテムの取得データを探す.
		MailInfo? mailInfo = null;
		// The search takes the first shop mail whose attached item number matches and whose count
		// is above zero; later matches are ignored, and mailInfo is checked after this yield.
		yield return CommonApi.MailLoadListStart(
			(MailInfo[] dst) => {
				// データ探す.
				foreach(MailInfo e in dst) {
					if (e.appended_item_count > 0 && e.appended_item_no == m_Element.itemNo) {
						mailInfo = e;
						break;
					}
				}
			},
			MailGroup.Shop
		);

		// データがなければ終了.
		if (!mailInfo.HasValue) {
			// The connecting dialog is removed before the message appears, and CANCEL is reported
			// only after the player dismisses the OK window.
			CommonUtilBase.DeleteConnectDialog();
			OkWindowExec.Create(
				(bool res) => {
					m_Result.Invoke(GameConstants.WindowResult.CANCEL);
					m_isDestroy = true;
					m_IsItemBuy = false;
					Destroy(this.gameObject);
				}
				,StringTable.GetStringTable(StringTable.TableData.COMMONWINDOW_TEXT_TITLE_CONFIRM)
				,StringTable.GetStringTable(StringTable.TableData.HAIR_SALON_NOT_MAKEUP_STONE_CONFIRM)
				,true
				,false
			);
			yield break;
		}

		// データがあったら決済アイテム送付処理.
		yield return CommonApi.MailGainItemStart (
			(ServerApiResult res) => {
				// 成功しても失敗しても何もしない.
			},
			MailGroup.Shop,
			mailInfo.Value.mail_no,
			1
		);

		// 同期を解除.
		CommonUtilBase.DeleteConnectDialog();
		// This point is reached whether or not the claim succeeded, because the claim callback
		// ignores its result, so OK is reported in both cases.
		m_isDestroy = true;
		m_Result.Invoke(GameConstants.WindowResult.OK);
		m_IsItemBuy = false;
		Destroy(this.gameObject);
	}
    
	/// <summary>
	/// 子のオブジェクトがクリックされた.
	/// </summary>
	/// <param name="component">クリックされたオブジェクト.</param>
	public override void OnChildClick(GameObject component)
    {
		// Only a child named EnterButton is handled; clicks on any other child do nothing.
		switch (component.name) {
			case "EnterButton":
				StartCoroutine(ClickEnterButtonTask());
				break;
		}
    }

	/// <summary>
	/// バックキー処理.
	/// </summary>
	public override void OnBackKey ()
	{
		// 購入処理中は抜けることができない.
		if (m_IsItemBuy) {
			// Outside a running task, the back key starts the same task as EnterButton, so it
			// never closes the window without the mail check.
			return;
		}

		StartCoroutine(ClickEnterButtonTask());
	}
	
	/// <summary>
	/// フォーカス設定.
	/// </summary>
	private void SetFocus()
	{
		// EnterButton is the only focusable target, and cursor mode is scoped to this window's
		// object.
		UIFocusableComponent.CreateAndSetFocus(new GameObject[]{
			this.transform.Find("EnterButton").gameObject,
		}, UIFocusableComponent.OperationMode.Cursor, this.gameObject);
	}
}
