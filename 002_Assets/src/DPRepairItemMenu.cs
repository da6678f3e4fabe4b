/*
 * Shows the dungeon-point repair panel: it loads DP and repair items through a DPControler,
 * refreshes the DP and repair-time labels every frame, and re-syncs DP with the server every
 * SYNC_TIME seconds while repair time remains. Tapping the item bar hides this panel and opens
 * DPRepairItemSelectMenu, whose callbacks hand the chosen Bag back through SetItem and show the
 * panel again. The repair button works only once an item is set; it runs UseItem, which confirms
 * locked items, asks the server to heal DP and reports the result. SetBackAction must be called
 * before either exit path, since both invoke m_BackAction and then destroy the panel.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class DPRepairItemMenu : UiPanelControl
{
    private const float SYNC_TIME = 15.0f;   // サーバーとDPを同期する間隔
    // タイトル表記用ラベル
    [SerializeField]
    private UILabel m_TitleLabel;
    // 警告表記用ラベル
    [SerializeField]
    private UILabel m_WarningLabel;
    // 修理に必要なアイテムの説明
    [SerializeField]
    private UILabel m_MessageLabel;
    /// <summary>
    /// Shows the DP string from m_DPCtrl; TimeUpdate rewrites it every frame.
    /// </summary>
    [SerializeField]
    private UILabel m_DPLabel;
    /// <summary>
    /// Shows the remaining repair time; TimeUpdate rewrites it every frame.
    /// </summary>
    [SerializeField]
    private UILabel m_RepairTimeLabel;
    // 戻るボタンのラベル
    [SerializeField]
    private UILabel m_BackButtonLabel;
    // 修理するボタンのラベル
    [SerializeField]
    private UILabel m_RepairButtonLabel;
    // 修理するボタンの背景
    [SerializeField]
    private UISprite m_RepairButtonBack;

    // アイテムのアイコン
    [SerializeField]
    private UISprite m_IconSprite;
    // アイテムのアイコンの枠
    [SerializeField]
    private UISprite m_IconFrameSprite;
    // アイテムの個数表記用ラベル
    [SerializeField]
    private UILabel m_ItemCountLabel;
    // アイテムの名称表記用ラベル
    [SerializeField]
    private UILabel m_ItemNameLabel;
    // アイテムが未指定の場合の文字列表記用ラベル
    [SerializeField]
    private UILabel m_TapMessageLabel;

    private DPControler m_DPCtrl;
    /// <summary>
    /// Gate for OnBackKey; UseItem clears it once an item is chosen, so the back key cannot close
    /// the panel while the confirmation, the request or the result window is pending.
    /// </summary>
    private bool m_IsBackKey = true;
    /// <summary>
    /// Item number sent to the server; 0 means no item is selected, and UseItem then exits at once.
    /// </summary>
    private int m_ItemNo;
    private string m_RepairItemName;
    /// <summary>
    /// Seconds left until the next server DP sync; it starts at 0, so the first frame with
    /// remaining repair time triggers a sync immediately.
    /// </summary>
    private float m_SyncTimeInterval;

    /// <summary>
    /// Called with false from the back button and with true after an item has been used, just
    /// before the panel is destroyed.
    /// </summary>
    private System.Action<bool> m_BackAction;
    private UIFocusableComponent m_FocusCom;
    /// <summary>
    /// Last Bag passed to SetItem; UseItem reads its locked flag.
    /// </summary>
    private InventoryListResponsePacket.Bag m_bag;

    /// <summary>
    /// 初期化
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        // Created first because Start, Update and ClickBar all read m_DPCtrl.
        m_DPCtrl = new DPControler();
        // An empty Bag takes SetItem's no-item branch when its itemUniqueNo is 0, greying out and
        // disabling the repair button until an item is chosen.
        SetItem(new InventoryListResponsePacket.Bag());
        SetText();
        SetFocus();
    }

    /// <summary>
    ///  処理前の初期化
    /// </summary>
    /// <returns>コルーチン</returns>
    private IEnumerator Start ()
    {
        // The connect dialog stays up across both requests, which run one after the other.
        CommonUtilBase.CreateConnectDialog();
        // 情報の取得
        yield return m_DPCtrl.UpdateDP();
        yield return m_DPCtrl.UpdateItem();
        CommonUtilBase.DeleteConnectDialog();
    }

    /// <summary>
    /// Update
    /// </summary>
    private void Update()
    {
        // Runs only while the panel is active, so while it is hidden for item selection there is
        // no label refresh and no sync.
        TimeUpdate();
    }

    /// <summary>
    /// ボタンのクリック
    /// </summary>
    /// <param name="component">クリックされたもの</param>
    public override void OnChildClick(GameObject component)
    {
        // ボタンの名称で判断
        switch (component.name)
        {
            // Clicks are routed by the clicked GameObject's name; names not listed here are
            // ignored.
            case "OKButton":
                ClickOKButton();
                break;
            case "BackButton":
                ClickBackButton();
                break;
            case "EvoDungeonItemBar":
                ClickBar();
                break;
        }
    }

    /// <summary>
    /// Androidバッグキーを押したら戻る処理を呼ぶ
    /// </summary>
    public override void OnBackKey()
    {
        if (m_IsBackKey)
        {
            ClickBackButton();
        }
    }

    /// <summary>
    /// アイテムのセット
    /// </summary>
    /// <param name="Item">アイテム</param>
    public void SetItem(InventoryListResponsePacket.Bag Item)
    {
        // itemUniqueNo, not itemNo, decides whether a real item was passed; the collider on the
        // repair button's parent is switched to match, so a click cannot reach ClickOKButton
        // without an item.
        if (Item.itemUniqueNo != 0)
        {
            // アイテム情報取得
            var itemData = GlobalResources.instance.itemData.find(Item.itemNo);
            m_IconSprite.enabled = true;
            m_IconFrameSprite.enabled = true;
            // スプライトセット
            AtlasResources.inst.SetItemSpriteAtlas(m_IconSprite, itemData.iconPath);
            m_RepairButtonLabel.color = Color.white;
            m_RepairButtonBack.color = Color.white;
            m_TapMessageLabel.enabled = false;
            m_ItemNameLabel.text = itemData.jpName;
            m_ItemCountLabel.text = string.Empty;
            m_RepairButtonLabel.transform.parent.GetComponent<Collider>().enabled = true;
            m_ItemNo = Item.itemNo;
            m_bag = Item;
        }
        else
        {
            m_ItemNameLabel.text = string.Empty;
            m_ItemCountLabel.text = string.Empty;
            m_IconSprite.enabled = false;
            m_IconFrameSprite.enabled = false;
            m_TapMessageLabel.enabled = true;
            // 文字色の変更
            m_RepairButtonLabel.color = Color.gray;
            m_RepairButtonBack.color = Color.gray;
            m_RepairButtonLabel.transform.parent.GetComponent<Collider>().enabled = false;
            // Clearing m_ItemNo to 0 is what makes UseItem stop without sending a request.
            m_ItemNo = 0;
            m_bag = Item;
        }

    }

    /// <summary>
    /// 警告タイトルのセット
    /// </summary>
    public void SetWarningMessage(string wmessage)
    {
        this.m_WarningLabel.text = wmessage;
    }

    /// <summary>
    /// タイトルのセット
    /// </summary>
    public void SetTitle(string title)
    {
        this.m_TitleLabel.text = title;
    }

    /// <summary>
    /// 戻る処理のセット
    /// </summary>
    /// <param name="backAction">戻る処理</param>
    public void SetBackAction(System.Action<bool> backAction)
    {
        this.m_BackAction = backAction;
    }

    #region プライベート関数

    /// <summary>
    /// 時間による更新
    /// </summary>
    private void TimeUpdate()
    {
        // 残りDPの表記
        m_DPLabel.text = m_DPCtrl.GetDPString();
        // 修理時間の表記
        m_RepairTimeLabel.text = m_DPCtrl.GetRepairTimeString();
        // With no repair time left, only the labels are refreshed; the countdown does not advance
        // and no sync is started.
        if (m_DPCtrl.RepairTime.TotalMilliseconds <= 0d)
        {
            return;
        }
        // 一定時間おきにサーバーと同期
        m_SyncTimeInterval -= Time.deltaTime;
        if (m_DPCtrl.RepairTime.TotalMilliseconds <= 0d || m_SyncTimeInterval <= 0f)
        {
            m_SyncTimeInterval = SYNC_TIME;

            // The sync runs as its own coroutine, so the frame does not wait for the server reply.
            StartCoroutine(m_DPCtrl.UpdateDP());
        }

    }

    /// <summary>
    /// 文字のセット
    /// </summary>
    private void SetText()
    {
        // タイトル
        m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.DP_REPAIR_ITEM_USE_TITLE);
        // 修理ボタン
        m_RepairButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.DP_REPAIR_OK);
        // 戻るボタン
        m_BackButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.DP_REPAIR_CANCEL);
        // タップしてください
        m_TapMessageLabel.text = StringTable.GetStringTable(StringTable.TableData.DP_SELECT_ITEM);
        // アイテムのDP情報
        var globalResources = GlobalResources.instance;
        ItemData itemData = globalResources.itemData;
        StringBuilder setumeiStr = new StringBuilder();  // アイテムの利用方法文字列
        ItemElement itemEle = null;
        // Each entry of the DUNGEON_POINT_REPAIR_ITEM constant list names one repair item by the
        // number in value[0].
        List<ConstElement> constList = GlobalResources.instance.constData.FindList(GameConstants.DUNGEON_POINT_REPAIR_ITEM);
        // The names are wrapped in NGUI color tags, red for the names and white afterwards; two
        // entries naming items A and B give "[FF0000]A,B[FFFFFF]".
        setumeiStr.Append("[FF0000]");
        if (constList != null)
        {
            for (int i = 0; i < constList.Count; ++i)
            {
                if (constList[i].value[0] != null)
                {
                    itemEle = itemData.find(int.Parse(constList[i].value[0]));

                    // A comma goes before the name of each entry after the first.
                    if (i != 0)
                    {
                        setumeiStr.Append(",");
                    }

                    setumeiStr.Append(itemEle.jpName);
                }
            }
        }
        setumeiStr.Append("[FFFFFF]");
        // The tagged name list is inserted into the DP_REPAIR_ITEM_IN_TITLE format string.
        m_MessageLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.DP_REPAIR_ITEM_IN_TITLE), setumeiStr.ToString());
        // Keeps the name of the last item looked up in the loop.
        m_RepairItemName = itemEle.jpName;
    }

    /// <summary>
    /// 修復ボタンが押されたとき
    /// </summary>
    private void ClickOKButton()
    {
        StartCoroutine(UseItem());
    }

    /// <summary>
    /// 戻るボタンが押されたとき
    /// </summary>
    private void ClickBackButton()
    {
        // The callback runs before Destroy, while this panel still exists.
        this.m_BackAction(false);
        Destroy(this.gameObject);
    }

    /// <summary>
    /// アイテム選択用のバーがクリックされたとき
    /// </summary>
    private void ClickBar()
    {
        // 持ち物一覧の表示
        this.gameObject.SetActive(false);
        // This panel is only deactivated, not destroyed, so its DP controller and selected item
        // survive while the select menu is open.
        var repairItemSelectMenu = CommonApiBase.CreateUi("UI Root (2D)", "ui/GuildDedicatedMap/DPRepairItemSelectMenu").GetComponent<DPRepairItemSelectMenu>();
        repairItemSelectMenu.Init(m_DPCtrl.RepairItemList);
        repairItemSelectMenu.SetBackAction(() =>
        {
            this.gameObject.SetActive(true);
        });
        // Choosing an item replaces the current Bag through SetItem, which also re-enables the
        // repair button, before the panel is shown again.
        repairItemSelectMenu.SetSelectAction(item =>
        {
            this.SetItem(item);
            this.gameObject.SetActive(true);
        });
    }

    /// <summary>
    /// アイテム使用
    /// </summary>
    /// <returns>コルーチン</returns>
    private IEnumerator UseItem()
    {
        // アイテムを選択していないなら使用解除
        if (m_ItemNo == 0)
        {
            yield break;
        }
        m_IsBackKey = false;
        bool itemUse = true;

        // 確認ワインドウ表示
        // ロックされていたら警告
        if (m_bag.locked)
        {
            YesNoExec window = YesNoExec.Create(
                (res) => { itemUse = res; },
                StringTable.GetStringTable(StringTable.TableData.DP_ITEM_LOCK_CONFILM_TITLE),
                StringTable.GetStringTable(StringTable.TableData.DP_ITEM_LOCK_CONFILM_MESSAGE)
                );
            // A destroyed Unity object compares as false, so this waits one frame at a time until
            // the confirmation window closes and its callback has set itemUse.
            while (window)
            {
                yield return null;
            }
            // 「いいえ」ならここで終了
            if (!itemUse)
            {
                yield break;
            }
        }

        // 使用実行
        CommonUtilBase.CreateConnectDialog();
        // Starts as GAMEAPIRESULT_OK, but only DP_RECOVERT counts as success below, so if the
        // callback never sets result, the error message is shown.
        ServerApiResult result = ServerApiResult.GAMEAPIRESULT_OK;
        // Sends m_ItemNo with the arguments 1 and true as given; the server result comes back
        // through the callback.
        yield return CommonApi.HealAdventurePoint(
            (arg1) => { result = arg1; },
            m_ItemNo,
            1,
            true);
        CommonUtilBase.DeleteConnectDialog();
        // 回復実行結果後の通知
        string title = StringTable.GetStringTable(StringTable.TableData.DP_ITEM_WINDOW_OK_TITLE); // 完了
        string msg = StringTable.GetStringTable(StringTable.TableData.DP_ITEM_WINDOW_OK_MESSAGE); // 修理完了
        // Any result other than DP_RECOVERT swaps in the error title and message.
        if (result != ServerApiResult.DP_RECOVERT) // DP回復エラー
        {
            title = StringTable.GetStringTable(StringTable.TableData.DP_ITEM_WINDOW_NG_TITLE); // エラー
            msg = StringTable.GetStringTable(StringTable.TableData.DP_ITEM_WINDOW_NG_MESSAGE);
        }
        var window_ok = OkWindowExec.Create(
            (res) => { },
            title,
            msg
            );
        // Waits until the result window is dismissed before the back key is restored and the panel
        // closes.
        while (window_ok)
        {
            yield return null;
        }
        m_IsBackKey = true;
        // ウインドウを開いた後でウインドウを閉じる
        m_BackAction(true);
        Destroy(this.gameObject);
    }

    /// <summary>
    /// フォーカスの生成とセット
    /// </summary>
    private void SetFocus()
    {
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(),
            UIFocusableComponent.OperationMode.Cursor, // 操作方法
            this.gameObject                            // Androidバッグボタン時に親の参照
            );
        // キャンセルキー時の処理
        m_FocusCom.onCancelKeyAction = () => {
            // もどる
            m_FocusCom.SelectObject(m_BackButtonLabel.transform.parent.gameObject, false);
        };
    }

    /// <summary>
    /// フォーカスの価値のあるオブジェクトリスト取得
    /// </summary>
    /// <returns>フォーカスの価値のあるオブジェクトリスト</returns>
    private List<GameObject> GetFocusObjList()
    {
        var objList = new List<GameObject>();
        // Finds the child named EvoDungeonItemBar, the same name OnChildClick routes to ClickBar;
        // each button is the parent of its label.
        objList.Add(base.transform.Find("EvoDungeonItemBar").gameObject);
        objList.Add(m_RepairButtonLabel.transform.parent.gameObject);
        objList.Add(m_BackButtonLabel.transform.parent.gameObject);

        return objList;
    }

    #endregion

}
