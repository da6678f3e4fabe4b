/*
 * Shows one item under a buy title and, when the player confirms, collects that item and uses it
 * on the server. Create instantiates the prefab, and Init fills the title, text, item name and
 * icon from the item data. Pressing the enter button, or the back key, runs JudgeItemUseTask. That
 * task finds the shop mail carrying the item, collects it, finds the item's inventory stack and
 * sends the stack's unique number in the use request. Each outcome shows a notice whose callback
 * reports OK or NONE through m_Result and destroys the window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// チャレンジダンジョン 判定アイテム購入
/// </summary>
public class ChallengeDungeonJudgeItemBuyEnterWindow : UiPanelControl
{
    /// <summary> タイトルラベル </summary>
    [SerializeField]
    private UILabel m_TitleLabel = null;
    /// <summary> 決定ボタンラベル </summary>
    [SerializeField]
    private UILabel m_EnterButtonLabel = null;
    /// <summary> 文章ラベル </summary>
    [SerializeField]
    private UILabel m_TextLabel = null;
    /// <summary> 購入アイテム名ラベル </summary>
    [SerializeField]
    private UILabel m_BuyItemNameLabel = null;
    /// <summary> 購入アイテムアイコン </summary>
    [SerializeField]
    private UISprite m_BuyItemIconTexture;
    /// <summary> 購入アイテム枠 </summary>
    [SerializeField]
    private UISprite m_BuyItemFrameTexture;

    /// <summary> アイテム情報 </summary>
    private ItemElement m_Element = null;
    /// <summary> 商品ID </summary>
    private int m_ProductId;
    /// <summary> フロアno </summary>
    private int m_FloorNo;

    /// <summary> 結果 </summary>
    public Action<GameConstants.WindowResult> m_Result;

    /// <summary> 実行状態 </summary>
    private bool isExecuting { get; set; } = false;

    /// <summary>
    /// 生成
    /// </summary>
    /// <param name="res">結果を受け取るコールバック</param>
    /// <returns></returns>
    public static ChallengeDungeonJudgeItemBuyEnterWindow Create(Action<GameConstants.WindowResult> res, int product_id, int product_item_id, int in_FloorNo)
    {
        // product_item_id selects the item that is shown and used; product_id and in_FloorNo are
        // only stored.
        GameObject windowObj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/ChallengeDungeon/ChallengeDungeonJudgeItemBuyEnterWindow");
        ChallengeDungeonJudgeItemBuyEnterWindow window = windowObj.GetComponent<ChallengeDungeonJudgeItemBuyEnterWindow>();
        window.Init(res, product_id, product_item_id, in_FloorNo);
        return window;
    }

    /// <summary>
    /// 初期化
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        SetFocus();
    }

    /// <summary>
    /// 初期化...
    /// </summary>
    /// <param name="res"></param>
    private void Init(Action<GameConstants.WindowResult> res, int product_id, int product_item_id, int in_FloorNo)
    {
        m_Result = res;
        m_FloorNo = in_FloorNo;

        m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.BUY_ITEM_TITLE);
        m_EnterButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.UI_OK);
        m_TextLabel.text = StringTable.GetStringTable(StringTable.TableData.CHALLE_DUN_BUY_JUDGE_ITEM);

        m_Element = GlobalResources.instance.itemData.find(product_item_id);
        // The count format is filled with 1, so the label always shows a single unit.
        m_BuyItemNameLabel.text = m_Element.jpName + " " + string.Format(StringTable.GetStringTable(StringTable.TableData.BUY_ITEM_LABEL_COUNT), 1);
        AtlasResources.inst.SetItemSpriteAtlas(m_BuyItemIconTexture, m_Element.iconPath);
        // The frame takes the icon's atlas, which SetItemSpriteAtlas has just set, so both frame
        // sprite names resolve in that atlas.
        m_BuyItemFrameTexture.atlas = m_BuyItemIconTexture.atlas;
        // Avatar weapons and armour get the blue frame; every other item kind gets the plain
        // frame.
        if (m_Element.itemKind != (byte)ItemElementBase.NewItemKind.AVATAR_WEAPON &&
            m_Element.itemKind != (byte)ItemElementBase.NewItemKind.AVATAR_ARMOR)
        { m_BuyItemFrameTexture.spriteName = "waku"; }
        else
        { m_BuyItemFrameTexture.spriteName = "waku_blue"; }

        // Places the window at z = -5 in its parent's space.
        transform.localPosition = new Vector3(0.0f, 0.0f, -5f);
        m_ProductId = product_id;
    }

    /// <summary>
    /// 判定アイテム使用処理
    /// </summary>
    /// <returns></returns>
    private IEnumerator JudgeItemUseTask()
    {
        CommonUtilBase.CreateConnectDialog();

        // 送られたメールの取得
        MailInfo? mailInfo = null;
        // Takes the first shop mail that has at least one attached item with a matching item
        // number; break ends only the loop inside the callback.
        yield return CommonApi.MailLoadListStart(
            dst =>
            {
                foreach (var mail in dst)
                {
                    // アイテム受取
                    // メールに添付されているアイテムと使用したアイテムが同銘柄の場合、処理を挟む
                    if (mail.appended_item_count > 0 && mail.appended_item_no == m_Element.itemNo)
                    {
                        mailInfo = mail;
                        break;
                    }
                }
            },
            MailGroup.Shop);

        // The connect dialog is removed before each failure notice, and the window stays until the
        // notice's callback reports NONE and destroys it.
        if (!mailInfo.HasValue)
        {
            CommonUtilBase.DeleteConnectDialog();

            // 失敗
            OkWindowExec.Create(
                res2 =>
                {
                    m_Result(GameConstants.WindowResult.NONE);
                    Destroy(gameObject);
                },
                StringTable.GetStringTable(StringTable.TableData.CHALLE_DUN_FAIL_ITEM_USE),
                StringTable.GetStringTable(StringTable.TableData.CHALLE_DUN_FAIL_ITEM_USE_MSG),
                true,
                false);

            yield break;
        }

        // メールを受け取る
        yield return CommonApi.MailGainItemStart(
            res =>
            {
                // 成功にかかわらず進む
            },
            MailGroup.Shop,
            mailInfo.Value.mail_no,
            1);

        // アイテムスタックの取得
        InventoryListResponsePacket.Bag? item = null;
        // The inventory is read after the mail request whatever its outcome, and the first bag
        // entry with the matching item number is used.
        yield return CommonApi.GetInventoryItemListStart(
            obj =>
            {
                foreach (var i in obj.inBag)
                {
                    if (i.itemNo == m_Element.itemNo)
                    {
                        item = i;
                        break;
                    }
                }
            }
        );

        // If no stack has that item number, the flow ends with the same failure notice as a
        // missing mail.
        if (!item.HasValue)
        {
            CommonUtilBase.DeleteConnectDialog();

            // 失敗
            OkWindowExec.Create(
                res =>
                {
                    m_Result(GameConstants.WindowResult.NONE);
                    Destroy(gameObject);
                },
                StringTable.GetStringTable(StringTable.TableData.CHALLE_DUN_FAIL_ITEM_USE),
                StringTable.GetStringTable(StringTable.TableData.CHALLE_DUN_FAIL_ITEM_USE_MSG),
                true,
                false);

            yield break;
        }

        // Starts as ERROR, so a request that never calls back counts as a failure.
        ServerApiResult result = ServerApiResult.ERROR;
        //取得したスタックをAPIリクエストを投げる
        yield return CommonApi.ChallengeItemExpertStart(
            (arg1) => result = arg1,
            item.Value.itemUniqueNo);

        CommonUtilBase.DeleteConnectDialog();

        // Hides the window while the result notice is up; the notice's callback then reports the
        // result and destroys the window.
        gameObject.SetActive(false);

        // Only GAMEAPIRESULT_OK reports OK to the caller; every other result reports NONE.
        if (result == ServerApiResult.GAMEAPIRESULT_OK)
        {
            OkWindowExec.Create(
                res =>
                {
                    // 正常にアイテムを使用したので、１つ前に戻る
                    m_Result(GameConstants.WindowResult.OK);
                    Destroy(gameObject);
                },
                StringTable.GetStringTable(StringTable.TableData.CHALLE_DUN_SUCCESS_ITEM_USE),
                StringTable.GetStringTable(StringTable.TableData.CHALLE_DUN_SUCCESS_ITEM_USE_MSG));
        }
        else
        {
            OkWindowExec.Create(
                res =>
                {
                    m_Result(GameConstants.WindowResult.NONE);
                    Destroy(gameObject);
                },
                StringTable.GetStringTable(StringTable.TableData.CHALLE_DUN_FAIL_ITEM_USE),
                StringTable.GetStringTable(StringTable.TableData.CHALLE_DUN_FAIL_ITEM_USE_MSG));
        }
    }

    /// <summary>
    /// ボタンがクリックされた通知
    /// </summary>
    /// <param name="component"></param>
    public override void OnChildClick(GameObject component)
    {
        StartCoroutine(OnClickTask(component));
    }

    protected virtual IEnumerator OnClickTask(GameObject component)
    {
        // A click that arrives while a task is running is dropped; the flag is cleared only after
        // the task returns.
        if (isExecuting)
        {
            yield break;
        }
        isExecuting = true;

        switch (component.name)
        {
            case "EnterButton":
                // Only an object named EnterButton starts the item use.
                yield return JudgeItemUseTask();
                break;
        }

        isExecuting = false;
    }

    /// <summary>
    /// 戻るキーの通知
    /// </summary>
    public override void OnBackKey()
    {
        // The back key passes the enter button's object through the same path, so it also starts
        // the item use.
        StartCoroutine(OnClickTask(m_EnterButtonLabel.transform.parent.gameObject));
    }

    private void SetFocus()
    {
        List<GameObject> list = new List<GameObject>();
        list.Add(m_EnterButtonLabel.transform.parent.gameObject);

        // The enter button is the only focus target.
        UIFocusableComponent.CreateAndSetFocus(list.ToArray(), UIFocusableComponent.OperationMode.Cursor, gameObject);
    }
}
