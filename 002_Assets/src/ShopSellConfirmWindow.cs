/*
 * Drives a shop confirmation panel that lists the items chosen for sale, then sells them or turns
 * them into guild points. It asks the server first and reports the outcome through IsEnd and
 * SelectKind. SetManager must be called before Start, and Boot before each use. Update steps
 * through eExecState: an OK click runs OKButtonClick, which may show a valuable-item check before
 * OKButtonState starts SendSellItem. When SendSellItem sets m_IsEndSendSellItem, Update clears the
 * manager's sell list and requests a reload. It reports Ok once the manager says loading is
 * complete. Every branch reads the manager's SellItemInfoList and IsGuildPointGet.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class ShopSellConfirmWindow : UiPanelControl
{
    [SerializeField]
    private UILabel m_TitleLabel;	// 「確認」

    [SerializeField]
    private BoxCollider						m_ButtonDisableCollision;	//!< ボタン無効用当たり判定

    [SerializeField]
    private UIScrollBar m_ScrollBar;	// スクロールバー

    [SerializeField]
    private GameObject m_DragObject;	// ドラッグオブジェクト（無くても動くけど分かりやすいように）

    [SerializeField]
    private GameObject m_DescriptionLabel;	// 売却するアイテム

    [SerializeField]
    private GameObject m_OkButton;	    // OKボタン

    [SerializeField]
    private GameObject m_CancelButton;	// キャンセルボタン

    [SerializeField]
    private UILabel m_OkButtonLabel;    // OKボタンテキスト

    [SerializeField]
    private UILabel m_CancelButtonLabel;// キャンセルボタンテキスト

    [SerializeField]
    private UILabel m_ConfirmLabel;     // 売却に関しての説明

    [SerializeField]
    private BoxCollider						m_IgnoreButtonCollision;	//!< OKボタンを押した後の当たり判定削除用

    [SerializeField]
    private GameObject m_Description;	// DescriptionLabel を管理するオブジェクト

    [SerializeField]
    private GameObject m_DescriptionBack;	// m_Description の背景で表示で使われているオブジェクト

    [SerializeField]
    private BoxCollider						m_DragObjCollision;	//!< DragObject用当たり判定

    [SerializeField]
    private GameObject m_ScrollBarFore;	// スクロールバー

    [SerializeField]
    private GameObject m_ScrollBarBack;	// スクロールバー

    /// <summary> 動作状態 </summary>
    private enum eExecState
    {
        Main,		//!< 売却選択中
        Ok_Start,	//!< 売却中
        Ok_Wait,	//!< 売却中
        Ok_End,	    //!< 売却後更新中
        Cancel,		//!< キャンセルした
    }

    /// <summary> 戻り値 </summary>
    public enum eSelect
    {
        Invalid,	//!< 動作中
        Ok,			//!< 売却した
        Cancel,		//!< キャンセルした
    }

    /// <summary>
    /// Set only through SetManager; Start, Update and the send coroutines read it without a null
    /// check, so it must be assigned before the panel first becomes active.
    /// </summary>
    private ShopWindowManager					m_Manager = null;	//!< ショップ全体管理者
    private eSelect								m_Select = eSelect.Invalid;
    /// <summary>
    /// Raised by Boot and cleared by Update after one rebuild, so the description text is rebuilt
    /// once per Boot rather than every frame.
    /// </summary>
    private bool								m_IsUpdate = false;		//!< 更新を行ったか

    private eExecState							m_ExecState;	//!< 動作状態
    /// <summary>
    /// Handshake flag: SendSellItem sets it true only after its result window is closed, and Update
    /// waits in Ok_Wait until then.
    /// </summary>
    private bool								m_IsEndSendSellItem;

    /// <summary> 戻り値を返す </summary>
    public bool IsEnd
    {
        // Callers poll this: it stays false while m_Select is Invalid, which Boot resets, and
        // turns true once Update moves to Ok or Cancel.
        get { return m_Select != eSelect.Invalid; }
    }

    /// <summary> 戻り値を返す </summary>
    public eSelect SelectKind
    {
        get { return m_Select; }
    }

    private UIFocusableComponent m_FocusCom;            // フォーカス管理コンポーネント

    private UIAtlas m_atlas;

    /// <summary> 開始処理 </summary>
    protected override void Awake()
    {
        base.Awake();
        UISlicedSprite spriteDescriptionBack = m_DescriptionBack.GetComponent<UISlicedSprite>();
        // The atlas of the description background is kept so the guild point rows added later by
        // ShopUtil.AddGuildPointUI draw from the same atlas.
        m_atlas = spriteDescriptionBack.atlas;
    }

    /// <summary> 開始処理 </summary>
    void Start()
    {
        // Labels get the plain selling texts first; in guild point mode the title, OK button and
        // confirm label are then overwritten, while the cancel text is kept.
        m_TitleLabel.text = m_Manager.m_TextDict[65];             // 「売却確認」
        m_OkButtonLabel.text = m_Manager.m_TextDict[12];          // 売却する
        m_CancelButtonLabel.text = m_Manager.m_TextDict[14];      // キャンセル
        m_ConfirmLabel.text = m_Manager.m_TextDict[67];           // 「以下のアイテムを売却しますか？」

        if (m_Manager.IsGuildPointGet == true)
        {
            m_TitleLabel.text = m_Manager.m_TextDict[82];         // 「確認」
            m_OkButtonLabel.text = m_Manager.m_TextDict[15];      // はい
            m_ConfirmLabel.text = m_Manager.m_TextDict[83];       // 「以下のアイテムをギルドポイントにしますか？」
        }
        SetFocus();
    }

    /// <summary> 更新処理 </summary>
    void Update()
    {
        // Ok_Start has no case and falls to default, so nothing happens here while OKButtonClick
        // is still converting ids or showing its check window.
        switch (m_ExecState)
        {
            case eExecState.Main:        // 売却選択中、または売却中

                // 更新状態０以外は他の制御で更新している筈
                if (m_IsUpdate == true)
                {
                    // 一度処理したら更新を止める
                    m_IsUpdate = false;

                    // In guild point mode the layout is reshaped before the list is filled, so the
                    // new clip range and scroll size apply to the rebuilt text.
                    if (m_Manager.IsGuildPointGet == true)
                    {
                        ChangeGuildPointGetDisp();
                    }

                    // 全ての説明を合わせる
                    string text = string.Empty;
                    // Builds one line per entry, for example a released item with count 3 becomes
                    // its coloured name followed by " x3" and a newline. An empty list leaves the
                    // label blank.
                    foreach (ShopWindowManager.SellItemInfo _info in m_Manager.SellItemInfoList)
                    {
                        // アイテムの情報を取得する
                        ItemElement item = GlobalResources.instance.itemData.find(_info.itemNo);

                        // テキストを作る
                        string tmpText = string.Empty;

                        // 名前
                        tmpText = item.jpName;

                        // 覚醒中のみ名前を緑色にする
                        if (_info.isReleaseLv == true)
                        {
                            // The trailing tag sets the colour back to white so the count suffix
                            // and later lines are not tinted.
                            tmpText = "[00FF00]" + tmpText + "[FFFFFF]";
                        }
                        
                        // 個数つける
                        tmpText += " x" + _info.count.ToString();

                        // 間隔つける
                        tmpText += "\n";

                        // 下に追加する
                        text += tmpText;
                    }


                    // 説明を更新する
                    m_DescriptionLabel.GetComponent<UILabel>().text = text;

                    // 表示している説明の場所を修正する
                    m_Description.GetComponent<UIDraggablePanel>().ResetPosition();
                }

                break;

            case eExecState.Ok_Wait:		// 売却中

                // Stays in Ok_Wait until SendSellItem finishes, including waiting for the player
                // to close any result window.
                if (m_IsEndSendSellItem == false)
                {
                    break;
                }

                // アイテム情報リスト削除
                m_Manager.SellItemInfoList.Clear();

                // パケットロード
                m_Manager.RequestLoadPacket();

                // 添字加算
                m_ExecState = eExecState.Ok_End;

                break;

            case eExecState.Ok_End:		// 売却後更新中

                // 更新が終わっている
                if (m_Manager.IsLoadComplete == true)
                {
                    // 制御を終了
                    m_Select = eSelect.Ok;
                }
                break;

            case eExecState.Cancel:

                // Cancel is reported on the next Update, so a cancel from a click, the back key or
                // the valuable-item check all end up here.
                m_Select = eSelect.Cancel;

                break;

            default:
                break;
        }
    }

    /// <summary> 子供オブジェクトがクリックされた通知 </summary>
    public override void OnChildClick(GameObject _component)
    {
        // Clicks are taken only in Main, so a second OK or Cancel press during selling is ignored.
        if (m_ExecState != eExecState.Main)
        {
            return;
        }

        switch (_component.name)
        {
            // 「売却する」
            case "ButtonOk":

                // Leaving Main at once blocks further clicks before the coroutine has yielded even
                // once.
                m_ExecState = eExecState.Ok_Start;

                StartCoroutine(OKButtonClick());

                break;

            // 「キャンセル」
            case "ButtonCancel":

                m_ExecState = eExecState.Cancel;

                break;

            default:
                break;
        }
    }

    /// <summary> 売却OKボタンを押したイベント </summary>
    private IEnumerator OKButtonClick()
    {
        CommonUtilBase.CreateConnectDialog();

        // The unique ids are copied by index, so position i in unique_ids matches entry i of
        // SellItemInfoList.
        long[] unique_ids = new long[m_Manager.SellItemInfoList.Count];
        for (int i = unique_ids.Length - 1; i >= 0; --i)
        {
            unique_ids[i] = m_Manager.SellItemInfoList[i].itemUniqueNo;
        }
        // Starts empty so that, if the callback never sets it, no valuable-item check is shown and
        // selling goes ahead.
        FullItemInfo[] items = new FullItemInfo[0];

        yield return CommonUtil.ConvertUniqueIdsToFullItemInfos(unique_ids, InventoryType.BAG, (FullItemInfo[] result) =>
        {
            for (int i = result.Length - 1; i >= 0; --i)
            {
                // Amounts are copied by index, so the converted results must line up with
                // SellItemInfoList. The count being sold replaces the stored amount before the
                // valuable-item search.
                result[i].item_amount = m_Manager.SellItemInfoList[i].count;
            }

            // The finder returns the subset of result that counts as valuable; a non-empty subset
            // triggers the confirmation window below.
            ItemFinderDirector director = new ItemFinderDirector();
            ItemFinder finder = director.Create(new ValuableItemFinderBuilder());
            items = finder.FindItems(result);
        });

        CommonUtilBase.DeleteConnectDialog();

        string title_text;
        string white_message_text;
        string red_message_text;
        string ok_button_text;

        // The title, message and button texts for the check window follow the same sell or guild
        // point split as Start.
        if (m_Manager.IsGuildPointGet == false)
        {
            // 確認ウィンドウに売却の文字
            title_text = StringTable.GetStringTable(4483); // 「アイテム売却確認」
            white_message_text = StringTable.GetStringTable(4484);
            red_message_text = StringTable.GetStringTable(4485);
            ok_button_text = StringTable.GetStringTable(1776); // 売却する
        }
        else
        {
            // 確認ウィンドウにギルドポイントへ
            title_text = StringTable.GetStringTable(4486); // 「ギルドポイント確認」
            white_message_text = StringTable.GetStringTable(4487);
            red_message_text = StringTable.GetStringTable(4488);
            ok_button_text = StringTable.GetStringTable(4489); // ギルドポイントへ変換する
        }

        // 貴重なアイテムがあるか
        if (items.Length > 0)
        {
            CommonUtil.CreateValuableItemConfirmationWindow((ValuableItemConfirmationResult confirmation_result) =>
            {
                // Only an explicit OK goes on to selling; any other result becomes Cancel, which
                // Update turns into eSelect.Cancel.
                if (confirmation_result == ValuableItemConfirmationResult.kConfirmationOK)
                {
                    OKButtonState();
                }
                else
                {
                    m_ExecState = eExecState.Cancel;
                }
            }, title_text, white_message_text, red_message_text, ok_button_text, items, this.gameObject);
        }
        else
        {
            OKButtonState();
        }
    }

    /// <summary>
    /// Okボタンを押して処理に入る
    /// </summary>
    void OKButtonState()
    {
        // 売却パケット通信を行う
        StartCoroutine(SendSellItem());

        // The panel is shrunk out of sight rather than deactivated, because deactivating the
        // GameObject would stop the SendSellItem coroutine started on it.
        transform.localScale = new Vector3(0.001f, 0.001f, 0.001f);

        // 状態を売却中に
        m_ExecState = eExecState.Ok_Wait;
    }

    /// <summary>
    /// BackSpaceが押された際の処理
    /// </summary>
    override public void OnBackKey()
    {
        // The back key is ignored only while selling is being started or awaited; in any other
        // state it cancels.
        if (m_ExecState == eExecState.Ok_Start
            || m_ExecState == eExecState.Ok_Wait)
        {
            return;
        }

        m_ExecState = eExecState.Cancel;
    }

    /// <summary> 売却送信 </summary>
    private IEnumerator SendSellItem()
    {
        // ブロック
        m_IsEndSendSellItem = false;

        // One connecting dialog covers every request below, including the shortcut refresh and
        // guild info fetch, and is removed once they finish.
        CommonUtilBase.CreateConnectDialog();
        string _textTitle = m_Manager.m_TextDict[34];	// 「ショップ」
        string _textMsg = string.Empty;
        ServerApiResult _result = ServerApiResult.Unknown;

        // Guild point mode sends all entries in one request. In that mode a failure does not stop
        // the later refresh and result window.
        if (m_Manager.IsGuildPointGet == true)
        {
            // ギルドポイント取得時の通信
            List<ShopWindowManager.SellItemInfo> sell_items = m_Manager.SellItemInfoList;

            // 送る物を作る
            GuildPaymentListRequest.ListInfo[] send_list = new GuildPaymentListRequest.ListInfo[sell_items.Count];
            for (int i = 0; i < sell_items.Count; ++i)
            {
                send_list[i] = new GuildPaymentListRequest.ListInfo(sell_items[i].itemUniqueNo, sell_items[i].count);
            }

            // ギルドポイントへ変換する
            yield return CommonApi.PaymentListGuildStart
                (
                    (obj) => { _result = obj; },
                    send_list
                );

            // 失敗したら
            if (_result != ServerApiResult.GAMEAPIRESULT_OK)
            {
                // On failure no entries are passed to UpdateSellItemInfo; on success each sent
                // entry is.
                _textMsg = StringTable.GetStringTable(850); // 個数を減らしてみてください
            }
            else
            {
                _textMsg = string.Empty;

                foreach (ShopWindowManager.SellItemInfo sell_item in sell_items)
                {
                    // 売却したアイテムが資産対象か？
                    UpdateSellItemInfo(sell_item.itemNo, sell_item.count, sell_item.itemUniqueNo);
                }
            }
        }
        else
        {
            // Defaults to 1, so a missing constant or a first value that does not parse as an int
            // selects the one-request-per-item path.
            int bundleCount = 1;
            ConstElement ele = GlobalResources.instance.constData.Find(GameConstants.SELL_ITEM_NUM);
            if (ele != null)
            {
                int count;
                if (int.TryParse(ele.value[0], out count))
                {
                    bundleCount = count;
                }
            }

            // For example, a value of "10" sends lists from GetSellItemList(10) instead of one
            // request per item. A value of 0 or below still uses the per-item path.
            if (bundleCount <= 1)
            {
                // Items are sold one at a time; the first failure breaks out, so only items sold
                // before it are passed to UpdateSellItemInfo.
                foreach (ShopWindowManager.SellItemInfo _sellItem in m_Manager.SellItemInfoList)
                {
                    // 売却する
                    yield return CommonApi.SelItemStart
                        (
                            (result) => { _result = result; },
                            _sellItem.itemUniqueNo,
                            _sellItem.count
                        );

                    // エラー報告
                    if (_result != ServerApiResult.GAMEAPIRESULT_OK)
                    {
                        _textMsg = m_Manager.m_TextDict[32];	// "売却に失敗しました";
                        break;
                    }

                    // 売却したアイテムが資産対象か？
                    UpdateSellItemInfo(_sellItem.itemNo, _sellItem.count, _sellItem.itemUniqueNo);
                }
            }
            else
            {
                foreach (List<ItemUidAndAmount> sellItemData in m_Manager.GetSellItemList(bundleCount))
                {
                    var sellResponse = new SellSomeItemsResponsePacket();

                    // 売却する
                    yield return CommonApi.SelSomeItemsStart
                        (
                            (res) => { sellResponse = res; },
                            sellItemData
                        );
                    // The default packet created above is replaced by the callback; its Result
                    // decides whether to stop at this batch.
                    _result = sellResponse.Result;

                    // エラー報告
                    if (_result != ServerApiResult.GAMEAPIRESULT_OK)
                    {
                        _textMsg = m_Manager.m_TextDict[32];	// "売却に失敗しました";
                        break;
                    }

                    // 売却したアイテムが資産対象か？
                    foreach (SellItemData itemData in sellResponse.SuccessSellItems)
                    {
                        // Only the items the server lists as sold successfully are reported, using
                        // the amounts from the response rather than from the request.
                        UpdateSellItemInfo(itemData.itemNo, itemData.amount, itemData.itemUid);
                    }
                }
            }
        }

        // アイテムを更新
        yield return ShortCutManager.m_inst.AllItemShortCutUpdate();

        // Filled only in guild point mode from the guild's deliveryPoint, and shown as the
        // remaining points on success.
        long GP = 0;

        if (m_Manager.IsGuildPointGet == true)
        {
            yield return CommonApi.GetGuildInfoStart((GuildInfo in_info, GuildMemberInfo[] in_memberInfo) =>
            {
                GP = in_info.deliveryPoint;
            }, 0, false);
        }

        CommonUtilBase.DeleteConnectDialog();

        GameObject okWindow = null;

        if (m_Manager.IsGuildPointGet == true)
        {
            // ギルポ専用ウィンドウ
            okWindow = GuildManager.CreateOkWindow(m_Manager.m_TextDict[86], m_Manager.m_TextDict[87],
                UIWidget.Pivot.Center, new Vector3(0f, 65f, -1f));

            // An empty message means success, so the remaining points row is added; otherwise the
            // window shows the error text instead.
            if (string.IsNullOrEmpty(_textMsg) == true)
            {
                // 残りのギルポ追加で返す
                ShopUtil.AddGuildPointUI(okWindow, m_atlas, new Vector3(0f, -20f, 0f), new Vector3(550f, 60f, 1f)
                    , m_TitleLabel.gameObject, m_Manager.m_TextDict[84] + "：", new Vector3(-245f, -20f, -1f), new Vector3(25f, 25f, 1f)
                    , CommonUtil.GetTextOfMoneyAmount(GP, false), new Vector3(260f, -20f, -1f), new Vector3(25f, 25f, 1f));
            }
            else
            {
                //　空のウィンドウの場合ラベルを入れて渡す
                okWindow.GetComponent<OkWindowExec>().SetLabel(m_Manager.m_TextDict[86], _textMsg);
            }
        }
        else
        {
            // 音コール
            UISoundManager.PlaySound(UISoundManager.SoundType.Buy);

            // エラーを報告する場合
            if (string.IsNullOrEmpty(_textMsg) == false)
            {
                // ウィンドウを作る
                okWindow = CommonApiBase.CreateUi("UI Root (2D)", "ui/PlayerTower/EditTowerMember/OKWindow");
                OKWindow _okWindow = okWindow.AddComponent<OKWindow>();
                _okWindow.SetButtonText(m_Manager.m_TextDict[15]);	// 「はい」
                _okWindow.SetText(_textTitle, _textMsg);
            }
        }

        // OKを押すまで待機
        while (okWindow != null && okWindow.activeSelf == true)
        {
            // Polls each frame until the result window is destroyed or deactivated by the player's
            // OK press.
            yield return null;
        }

        // A window that was only deactivated still exists, so it is destroyed here before
        // signalling the end.
        if (okWindow != null)
        {
            // バグ対策でごみを消しときます
            DestroyImmediate(okWindow);
        }

        // 送信を終了
        m_IsEndSendSellItem = true;

        yield break;
    }


    private void UpdateSellItemInfo(int itemNo, int itemCount, long itemUniqueNo)
    {
        // The count is passed negated, for example selling 3 of item 5 calls SetTargetItemInfo(5,
        // -3), so quest tracking sees the items leave.
        SceneManager.questProgressManager.SetTargetItemInfo(itemNo, -itemCount);
    }


    /// <summary> セットアップ </summary>
    public void SetManager(ShopWindowManager _manager)
    {
        m_Manager = _manager;
    }

    /// <summary> 起動 </summary>
    public void Boot()
    {
        // 存在させる
        CommonUtilBase.SetActiveRecursively(gameObject, true);

        // 動作側が利用する変数を初期化等しておく
        m_Select = eSelect.Invalid;	// 戻り値
        // Scroll and description are reset here so each Boot starts at the top with a freshly
        // built list from Update.
        m_ScrollBar.scrollValue = 0.0f;
        m_IsUpdate = true;// 説明の更新を行う

        m_IsEndSendSellItem = false;

        // Returns the state machine to Main, which also re-enables click handling in OnChildClick.
        m_ExecState = eExecState.Main;

        // 表示状態にする
        transform.localScale = Vector3.one;

        // ボタンの当たり判定サイズ更新
        m_IgnoreButtonCollision.size = new Vector3(GameSystemBase.UIRootWidth * 1.5f, GameSystemBase.UIRootHeight * 1.5f, 1f);

        // 当たり判定を取る
        m_IgnoreButtonCollision.enabled = true;
    }

    /// <summary> 終了 </summary>
    public void End()
    {
        // Deactivating the object also stops any coroutine still running on it.
        CommonUtilBase.SetActiveRecursively(gameObject, false);
    }

    /// <summary>
    /// ギルドポイント取得用に表示を変更していく
    /// </summary>
    void ChangeGuildPointGetDisp()
    {
        // 背景
        m_DescriptionBack.transform.localPosition = new Vector3(-10f, 106f, -1f);
        m_DescriptionBack.transform.localScale = new Vector3(450f, 250f, 1f);

        // オリジナル
        m_Description.transform.localPosition = new Vector3(0f, 100f, -1f);
        UIPanel panel = m_Description.GetComponent<UIPanel>();
        // The clip range keeps the same width and height as the new background (450 by 250), so
        // the list scrolls within the enlarged box.
        panel.clipRange = new Vector4(-10f, 5f, 450f, 250f);

        // ギルポの足しとくか
        int guildPoint = 0;
        // Items not found in item data are skipped rather than stopping the sum.
        foreach (ShopWindowManager.SellItemInfo _sellItem in m_Manager.SellItemInfoList)
        {
            ItemElement item = GlobalResources.instance.itemData.find(_sellItem.itemNo);
            if (item == null)
            {
                continue;
            }

            // Expected points add up as paymentValue times count, for example 20 × 3 plus 5 × 2
            // gives 70.
            guildPoint += item.paymentValue * _sellItem.count;
        }

        // ギルドポイント表示
        ShopUtil.AddGuildPointUI(gameObject, m_atlas, new Vector3(0f, -80f, -1f), new Vector3(400f, 50f, 1f)
            , m_TitleLabel.gameObject, m_Manager.m_TextDict[85] + "：", new Vector3(-180f, -80f, -1f), new Vector3(20f, 20f, 1f)
            , CommonUtil.GetTextOfMoneyAmount(guildPoint, false), new Vector3(190f, -80f, -1f), new Vector3(20f, 20f, 1f));

        // 当たり判定
        m_DragObjCollision.transform.localPosition = new Vector3(-10f, 106f, -1f);
        // The drag collider is moved and resized to match the enlarged background so dragging
        // works across the whole list area.
        m_DragObjCollision.size = new Vector3(450f, 250f, 1f);

        // スクロールバー
        m_ScrollBarFore.transform.localScale = new Vector3(30f, 250f, 1f);
        m_ScrollBarBack.transform.localScale = new Vector3(30f, 250f, 1f);
    }

    /// <summary>
    /// フォーカスを設定
    /// </summary>
    private void SetFocus()
    {
        // Focus order follows the list built in GetFocusObjList: the drag area, then OK, then
        // Cancel.
        UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(),
            UIFocusableComponent.OperationMode.Cursor,
            gameObject);
    }

    /// <summary>
    /// フォーカスするオブジェクトリストを取得
    /// </summary>
    /// <returns>フォーカスするオブジェクトリスト</returns>
    private List<GameObject> GetFocusObjList()
    {
        List<GameObject> list = new List<GameObject>();

        // A child named "DragObj" must exist directly under this transform, or Find returns null
        // and the gameObject access throws.
        list.Add(transform.Find("DragObj").gameObject);
        list.Add(m_OkButton);
        list.Add(m_CancelButton);
        return list;
    }
}
