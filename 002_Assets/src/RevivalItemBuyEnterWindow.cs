/*
 * Shows a confirmation window for a revival item. When the player confirms while still dead, it
 * claims the bought item from the shop mailbox, finds it in the inventory and uses it to revive.
 * Create instantiates the prefab and calls Init, which fills the labels and icon from the item
 * table. The Enter button or the Back key then starts OnClickTask, which hands off to the online
 * revive coroutine. m_IsItemBuy blocks Update and the Back key while the network steps run, and
 * m_isDestroy stops Update once another path has reported. Each path that destroys the window
 * first reports a WindowResult through m_Result.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 蘇生アイテム確認ウィンドウ
/// </summary>
public class RevivalItemBuyEnterWindow : UiPanelControl
{
    [SerializeField]
    UILabel m_TitleLabel;
    [SerializeField]
    UILabel m_EnterButtonLabel;
    [SerializeField]
    UILabel m_TextLabel;
    [SerializeField]
    UILabel m_BuyItemNameLabel;
    [SerializeField]
    UISprite m_BuyItemIconTexture;
    [SerializeField]
    UISprite m_BuyItemFrameTexture;

    /// <summary>
    /// Item table entry for the product's item; its itemNo is the key for both the mail search and
    /// the inventory search.
    /// </summary>
    ItemElement m_Element = null;

    /// <summary>
    /// Set by Init. Update invokes it without a null check, so it must be assigned before the first
    /// Update.
    /// </summary>
    public System.Action<GameConstants.WindowResult> m_Result;

    int m_ProductId;

    /// <summary>
    /// True while the revive coroutine runs; Update and OnBackKey do nothing while it is set.
    /// </summary>
    bool m_IsItemBuy;

    /// <summary>
    /// Set once a path has reported its result and is closing, so Update cannot report a second
    /// result.
    /// </summary>
    bool m_isDestroy = false;

    private ACShopProductData m_ItemProductData;

    /// <summary>
    /// 生成
    /// </summary>
    /// <param name="res">返り値</param>
    /// <returns>生成元</returns>
    public static RevivalItemBuyEnterWindow Create(System.Action<GameConstants.WindowResult> res, int product_id, int product_item_id, ACShopProductData productData)
    {
        // Init runs right after instantiation, so the callback and labels are set before the first
        // Update.
        RevivalItemBuyEnterWindow retValue = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/ReturnHomePointDialog/RevivalItemBuyEnterWindow").GetComponent<RevivalItemBuyEnterWindow>();
        retValue.Init(res, product_id, product_item_id, productData);

        return retValue;
    }

    protected override void Awake()
    {
        base.Awake();
        // Focus needs only the Enter button, which already exists in the prefab, so it can be set
        // up here before Init.
        SetFocus();
    }

    protected virtual void Update()
    {
        if (m_IsItemBuy) return;

        if (m_isDestroy) return;

        // フィールド設置の復活アイテムを使用して 復活ボタンを押して復活に成功してしまった時、閉じる
        if (!PlayerController.inst.IsDead)
        {
            // Reports OK, the same outcome as a successful purchase, then closes. Destroy takes
            // effect at the end of the frame, so this cannot fire twice.
            m_Result(GameConstants.WindowResult.OK);
            if (gameObject != null)
            {
                Destroy(gameObject);
            }
        }
    }

    /// <summary>
    /// 画面構築
    /// </summary>
    /// <param name="res">返り値</param>
    /// <param name="product_id">商品ID</param>
    /// <param name="product_item_id">アイテムID</param>
    /// <param name="data">商品データ</param>
    void Init(System.Action<GameConstants.WindowResult> res, int product_id, int product_item_id, ACShopProductData data)
    {
        m_Result = res;

        m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.SREVIVAL_ITEM_WINDOW_TITLE);
        m_EnterButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ENTER);
        m_TextLabel.text = StringTable.GetStringTable(StringTable.TableData.REVIVAL_ITEM_BUY_MESSAGE);

        // The item is looked up by product_item_id, not by product_id.
        m_Element = GlobalResources.instance.itemData.find(product_item_id);
        // Item name followed by a purchase-quantity text formatted with a count of 1, matching the
        // single item claimed from the mailbox later.
        m_BuyItemNameLabel.text = m_Element.jpName + " " + string.Format(StringTable.GetStringTable(StringTable.TableData.BUY_PURCHASE_REQUEST)
            , 1);

        AtlasResources.inst.SetItemSpriteAtlas(m_BuyItemIconTexture, m_Element.iconPath);
        m_BuyItemFrameTexture.atlas = m_BuyItemIconTexture.atlas;
        // Both experience-booster kinds get a distinct frame sprite, and every other item kind
        // gets the default frame.
        if (m_Element.itemKind != GameConstants.ItemKind.BoosterEXP &&
            m_Element.itemKind != GameConstants.ItemKind.BoosterSEXP)
        {
            m_BuyItemFrameTexture.spriteName = "waku";
        }
        else
        {
            m_BuyItemFrameTexture.spriteName = "waku_blue";
        }

        this.transform.localPosition = new Vector3(0.0f, 0.0f, -5.0f);

        m_ProductId = product_id;

        m_ItemProductData = data;
    }

    /// <summary>
    /// アイテム購入 -> 復活タスク
    /// </summary>
    /// <param name="product_id">商品ID</param>
    /// <returns>コルーチン</returns>
    IEnumerator ReviveTask(int product_id)
    {
        // Set before any network step, so the Back key and the alive check in Update are ignored
        // until a result path clears it.
        m_IsItemBuy = true;

        yield return OnlineReviveTask();
    }

    /// <summary>
    /// オンラインでの復活タスク
    /// </summary>
    /// <returns>コルーチン</returns>
    IEnumerator OnlineReviveTask()
    {
        // The connecting dialog stays up through the mail, gain, inventory and use requests. Each
        // exit path removes it before showing a result dialog or closing.
        CommonUtilBase.CreateConnectDialog();

        MailInfo? mailInfo = null;

        // プレゼントBOXに入っている物を検索
        // 購入時に通常のプレゼントBOXからの取得だとアプリ強制終了しても復活するのでここから検索
        yield return CommonApi.MailLoadListStart((MailInfo[] dst) =>
        {
            // Takes the first shop mail whose attachment count is positive and whose attached item
            // matches. mailInfo stays null if none matches or the list is empty.
            foreach (var it in dst)
            {
                if (it.appended_item_count > 0 && it.appended_item_no == m_Element.itemNo)
                {
                    mailInfo = it;
                    break;
                }
            }
        }, MailGroup.Shop);

        bool mailExists = mailInfo.HasValue;
        // Without a matching mail there is nothing to claim. After the player acknowledges, the
        // window reports RevivalItemError; m_IsItemBuy stays set until then, so Update and Back
        // stay idle.
        if (!mailExists)
        {
            CommonUtilBase.DeleteConnectDialog();

            var title = StringTable.GetStringTable(StringTable.TableData.REVIVAL_ITEM_BUY_NOT_FOUND_TITLE);
            var message = StringTable.GetStringTable(StringTable.TableData.REVIVAL_ITEM_BUY_NOT_FOUND_MESSAGE);
            
            OkWindowExec.Create((bool res) =>
            {
                m_Result(GameConstants.WindowResult.RevivalItemError);
                m_isDestroy = true;
                m_IsItemBuy = false;
                Destroy(this.gameObject);
            }, title, message);
            yield break;
        }

        // プレゼントBOXから取得
        yield return CommonApi.MailGainItemStart((ServerApiResult res) =>
        {
        }, MailGroup.Shop, mailInfo.Value.mail_no, 1);

        // 所持しアイテム一覧から取得
        InventoryListResponsePacket.Bag? item = null;
        // The gain result is ignored; success is judged by whether the item then appears in the
        // inventory. The first bag with the same item number is used, which may be a stack the
        // player already had.
        yield return CommonApi.GetInventoryItemListStart((InventoryListResponsePacket obj) =>
        {
            foreach (InventoryListResponsePacket.Bag bag in obj.inBag)
            {
                if (bag.itemNo == m_Element.itemNo)
                {
                    item = bag;
                    break;
                }
            }
        });
        // Same handling as the missing-mail case, reporting RevivalItemError after
        // acknowledgement.
        if (!item.HasValue)
        {
            CommonUtilBase.DeleteConnectDialog();

            var title = StringTable.GetStringTable(StringTable.TableData.REVIVAL_ITEM_BUY_NOT_FOUND_TITLE);
            var message = StringTable.GetStringTable(StringTable.TableData.REVIVAL_ITEM_BUY_NOT_FOUND_MESSAGE);

            OkWindowExec.Create((bool res) =>
            {
                m_Result(GameConstants.WindowResult.RevivalItemError);
                m_isDestroy = true;
                m_IsItemBuy = false;
                Destroy(this.gameObject);
            }, title, message);
            yield break;
        }

        // アイテムを使用して蘇生
        InventoryUseResponsePacket.Result Result = InventoryUseResponsePacket.Result.OK;
        // Asks the server to use that bag entry by its unique number; the response overwrites
        // Result.
        yield return NetManager.inst.ExchangePacket<InventoryUseResponsePacket>((InventoryUseResponsePacket obj) =>
        {
            Result = obj.inResult;
        }, new InventoryUseRequestPacket(item.Value.itemUniqueNo, true));
        CommonUtilBase.DeleteConnectDialog();

        // Only an OK result revives the player locally. m_isDestroy is set before the callback, so
        // Update stays silent while the window closes.
        if (Result == InventoryUseResponsePacket.Result.OK)
        {
            // 成功
            m_isDestroy = true;
            m_Result(GameConstants.WindowResult.OK);

            PlayerController.inst.Revival(true);

            m_IsItemBuy = false;
            Destroy(this.gameObject);
        }
        else
        {
            // A failed use reports CANCEL instead of RevivalItemError, so the two failures stay
            // distinguishable to the caller.
            var title = StringTable.GetStringTable(StringTable.TableData.REVIVAL_ITEM_BUY_NOT_FOUND_TITLE);
            var message = StringTable.GetStringTable(StringTable.TableData.REVIVAL_ITEM_BUY_NOT_FOUND_MESSAGE);

            OkWindowExec.Create((bool res) =>
            {
                m_isDestroy = true;
                m_Result(GameConstants.WindowResult.CANCEL);
                m_IsItemBuy = false;
                Destroy(this.gameObject);
            }, title, message);
        }

        m_IsItemBuy = false;
    }

    public override void OnChildClick(GameObject component)
    {
        // Clicks run as a coroutine so that the Enter path can wait on the network steps.
        StartCoroutine(OnClickTask(component));
    }

    protected virtual IEnumerator OnClickTask(GameObject component)
    {
        switch (component.name)
        {
            // A player who is already alive at confirmation just gets OK and the window closes.
            // Only a dead player goes through the claim-and-use steps.
            case "EnterButton":
                {
                    // 蘇生アイテム使用
                    if (!PlayerController.inst.IsDead)
                    {
                        m_isDestroy = true;
                        m_Result(GameConstants.WindowResult.OK);
                        Destroy(this.gameObject);
                    }
                    else
                    {
                        yield return ReviveTask(m_ProductId);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Back acts like pressing Enter, because the button is the parent of its label, unless a
    /// revive is already in progress.
    /// </summary>
    public override void OnBackKey()
    {
        if (m_IsItemBuy)
        {
            return;
        }
        StartCoroutine(OnClickTask(m_EnterButtonLabel.transform.parent.gameObject));
    }

    /// <summary>
    /// フォーカス制御の追加に伴う処理
    /// </summary>
    private void SetFocus()
    {
        // Only the Enter button is focusable, navigated with a cursor.
        UIFocusableComponent.CreateAndSetFocus(
            new GameObject[]
            {
                transform.Find("EnterButton").gameObject,
            },
            UIFocusableComponent.OperationMode.Cursor,
            gameObject);
    }
}
