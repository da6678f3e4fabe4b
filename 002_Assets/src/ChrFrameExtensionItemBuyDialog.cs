/*
 * Dialog that buys the character frame extension item through the web item buy flow of its base
 * class. Create instantiates the prefab under the UI root and calls Init, which stores the result
 * callback, stretches the back sprite over the screen, reads the item number from constant data
 * and starts the base InfoUpdate coroutine. ItemBuyEnterExec sends one consume request, and its
 * reply opens a message window; closing that window reports OK or CANCEL and destroys the dialog.
 * m_IsItemBuy links the two paths by making ItemAvailableCheck skip the buy task while a purchase
 * is in progress.
 */
using System;
using System.Collections;
using UnityEngine;

// キャラクターフレーム拡張品購入ダイアログ
// 購入できるかチェック
public class ChrFrameExtensionItemBuyDialog : IndividualWebItemBuyDialog
{

    [SerializeField]
    private UISprite m_BackFrameSprite;

    /// <summary>
    /// アイテム購入処理を行ったかどうか、もしくは行い完了まで到達したかどうか
    /// 
    /// (購入できた時はメッセージ送出以外はダイアログの削除を行ったほうがいいので、Enterの 1回しか購入処理は行っていけない)
    /// </summary>
    private bool m_IsItemBuy = false;

    /// <summary>
    //--- static method -----------------
    // 作成
    /// </summary>
    /// <returns></returns>
    public static ChrFrameExtensionItemBuyDialog Create(Action<GameConstants.WindowResult> res)
    {
        // The dialog is created and initialized in one step, so Init always receives the caller's
        // callback before InfoUpdate starts.
        var go = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/CharacterSelectWindow/ChrFrameExtensionItemBuyDialog");
        var inst = go.GetComponent<ChrFrameExtensionItemBuyDialog>();
        inst.Init(res);
        return inst;
    }

    /// <summary>
    /// 初期化
    /// </summary>
    protected void Init(Action<GameConstants.WindowResult> res)
    {
        m_Result = res;

        //UIルートから表示位置を合わせる
        transform.localPosition = new Vector3(0, 0, -50);
        //背後にメニュー等が写らないように黒い背景を出す
        m_BackFrameSprite.transform.localScale = new Vector3(GameSystemBase.UIRootWidth+10, GameSystemBase.UIRootHeight+10, 0);
        m_BackFrameSprite.gameObject.AddComponent<BoxCollider>();

        //購入アイテムデータ取得
        var constElem = GlobalResources.instance.constData.Find(GameConstants.CHR_FRAME_EXTENSION_ITEM_NO);
        // If the constant entry is missing, m_ItemNo keeps its previous value. The entry's first
        // value must parse as an integer, or int.Parse throws.
        if (constElem != null)
        {
            m_ItemNo = int.Parse(constElem.value[0]);
        }

        StartCoroutine(InfoUpdate());
    }

    protected override IEnumerator ItemAvailableCheck()
    {
        //購入処理を過去に行っていたら処理しない
        if (m_IsItemBuy)
        {
            yield break;
        }

        // The base ItemBuyTask runs only when no purchase has been started.
        yield return ItemBuyTask();
    }

    /// <summary>
    /// アイテム購入時に呼び出し -> Enterキー
    /// </summary>
    protected override void ItemBuyEnterExec()
    {
        //購入処理を行っていることをダイアログ側に通達する
        //処理を行っている時に.Enterが呼び出されてしまうため
        m_IsItemBuy = true;

        //購入処理
        CommonUtilBase.CreateConnectDialog();
        // The request consumes the product identified by m_ProductItem.game_product_id for
        // AccountInfo.inst. Its callback closes the connecting dialog opened above, whatever the
        // result.
        CommonApi.ShopProductConsumeAtTitleStartByGameProductId(
            (dst) => {
                //購入成功時
                if (dst == ServerApiResult.GET_P_PARSE_SUCCESS)
                {
                    CommonUtilBase.DeleteConnectDialog();

                    // The caller hears OK only when the player closes the success window, and the
                    // dialog destroys itself at that moment. The failure branch does the same with
                    // CANCEL.
                    OkWindowExec.Create((bool res) => {
                        //メッセージ送出
                        m_Result(GameConstants.WindowResult.OK);
                        //自分が削除を行う
                        Destroy(gameObject);
                    },
                    StringTable.GetStringTable(StringTable.TableData.CHR_FRAME_EXTENSION_SUCCESS),
                    StringTable.GetStringTable(StringTable.TableData.CHR_FRAME_EXTENSION_SUCCESS_BUTTON),
                    true, false);
                } else
                {
                    CommonUtilBase.DeleteConnectDialog();
                    OkWindowExec.Create((bool res) => {
                        m_Result(GameConstants.WindowResult.CANCEL);
                        Destroy(gameObject);
                    },
                    StringTable.GetStringTable(StringTable.TableData.CHR_FRAME_EXTENSION_FAILURE),
                    StringTable.GetStringTable(StringTable.TableData.CHR_FRAME_EXTENSION_FAILURE_BUTTON),
                    true, false);
                }

                //購入処理を行っていないことをダイアログ側に通達する
                //（問題は無いが、飾り的な意味で）
                m_IsItemBuy = false;
            },
            AccountInfo.inst,
            m_ProductItem.game_product_id,
            0);
    }
}
