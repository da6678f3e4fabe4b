using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// アソビマーケット（預かり所）の管理
/// マーケットナビNPCが "ui/SyvoDex/SyvoDexManager" を生成し、破棄されるまで待つ
/// </summary>
public class SyvoDexUIManager : MonoBehaviour
{
    /// <summary>
    /// 預け入れ一覧のカテゴリ（カテゴリバーの並び）
    /// </summary>
    public enum ItemKind
    {
        ALL,
        USE,
        WEAPON,
        ARMOR,
        COLLECTION,
        AVATAR_WEAPON,
        AVATAR_ARMOR,
        SORT_FILTER,
    }

    /// <summary>
    /// 預かり所のアイテム
    /// </summary>
    public struct SyvoDexData
    {
        public InventoryListResponsePacket.Bag bag;
        public string serialCode;
    }

    public static SyvoDexUIManager inst { get; private set; }

    /// <summary> 通信などの処理中 </summary>
    public bool IsWait { get; set; }

    /// <summary> 預かりボックスの使用数（未取得は-1） </summary>
    public int DepositUseSlot { get; private set; }

    /// <summary> 預かりボックスの格納上限（未取得は-1） </summary>
    public int DepositLimit { get; private set; }

    // 預け入れできるアイテム（手荷物か倉庫）
    List<InventoryListResponsePacket.Bag> itemBagInfos = new List<InventoryListResponsePacket.Bag>();

    // 預かり所のアイテム
    List<SyvoDexData> syvoDexDatas = new List<SyvoDexData>();

    // 預け入れ一覧が手荷物か
    bool isDepositBag = true;

    void Awake()
    {
        inst = this;
        DepositUseSlot = -1;
        DepositLimit = -1;
        UIManager.MainUIVisible = false;
    }

    void Start()
    {
        SyvoDexSelectWindow.Create();
    }

    void OnDestroy()
    {
        if (inst == this)
        {
            inst = null;
        }
        UIManager.MainUIVisible = true;
    }

    //===========================================================================
    // 預け入れウィンドウを開く
    public IEnumerator CreateDepositWindow()
    {
        yield return DepositInit(true);
        SyvoDexDepositWindow.Create(res => SyvoDexSelectWindow.Create());
    }

    // 受け取りウィンドウを開く
    public IEnumerator CreateRetrieveWindow()
    {
        yield return RetrieveInit();
        SyvoDexRetrieveWindow.Create(res => SyvoDexSelectWindow.Create());
    }

    // 終了
    public void AllDelete()
    {
        Destroy(gameObject);
    }

    //===========================================================================
    // 預け入れ情報の取得（isBag: 手荷物から預けるか、falseなら倉庫）
    public Coroutine DepositInit(bool isBag)
    {
        return StartCoroutine(DepositInitTask(isBag));
    }

    IEnumerator DepositInitTask(bool isBag)
    {
        isDepositBag = isBag;
        CommonUtilBase.CreateConnectDialog();

        yield return NetManager.inst.ExchangePacket<SyvodexUiOpenResponsePacket>(res =>
        {
            DepositUseSlot = res.useSlot;
            DepositLimit = res.depositLimit;
        }, new SyvodexUiOpenRequestPacket());

        InventoryListResponsePacket.Bag[] bags = new InventoryListResponsePacket.Bag[0];
        if (isBag)
        {
            yield return CommonApi.GetInventoryItemListStart(res => bags = res.inBag);
        }
        else
        {
            yield return CommonApi.ListupSyvoDexItemGarageStart(res => bags = res.dataS);
        }

        itemBagInfos.Clear();
        foreach (var bag in bags)
        {
            if (IsDepositable(bag))
            {
                var info = bag;
                info.index = itemBagInfos.Count;
                info.itemElement = GlobalResources.instance.itemData.find(bag.itemNo);
                itemBagInfos.Add(info);
            }
        }

        CommonUtilBase.DeleteConnectDialog();
    }

    // 預け入れできるアイテム（取引できて、ロック・覚醒・モンスターの無いもの）
    static bool IsDepositable(InventoryListResponsePacket.Bag bag)
    {
        if (bag.locked || bag.monster_type > 0 || bag.tradeState > 1)
        {
            return false;
        }
        if (bag.arousal_count.HasValue && bag.arousal_count.Value > 0)
        {
            return false;
        }
        ItemElement element = GlobalResources.instance.itemData.find(bag.itemNo);
        return element != null && element.isTradeMaster;
    }

    // カテゴリの預け入れできるアイテム
    public List<InventoryListResponsePacket.Bag> GetItemBagInfos(ItemKind kind)
    {
        return itemBagInfos.FindAll(bag => IsKindOf(bag, kind));
    }

    public int GetItemBagInfosCount(ItemKind kind)
    {
        return itemBagInfos.FindAll(bag => IsKindOf(bag, kind)).Count;
    }

    // アイテム種別とカテゴリ（クエストの種別を飛ばして並ぶ）
    static bool IsKindOf(InventoryListResponsePacket.Bag bag, ItemKind kind)
    {
        if (kind == ItemKind.ALL || kind == ItemKind.SORT_FILTER)
        {
            return true;
        }
        int itemKind = bag.itemElement.itemKind;
        if (itemKind > (int)ItemElementBase.NewItemKind.COLLECTION)
        {
            itemKind--;
        }
        return itemKind == (int)kind;
    }

    // 預け入れ
    public IEnumerator ItemDepositTask(InventoryListResponsePacket.Bag bag, Action onComplete)
    {
        IsWait = true;
        CommonUtilBase.CreateConnectDialog();

        ServerApiResult result = ServerApiResult.GAMEAPIRESULT_FAIL;
        yield return NetManager.inst.ExchangePacket<SyvodexDepositResponsePacket>(res =>
        {
            result = res.result;
        }, new SyvodexDepositRequestPacket(bag.itemUniqueNo));

        CommonUtilBase.DeleteConnectDialog();
        if (result == ServerApiResult.GAMEAPIRESULT_OK)
        {
            yield return DepositInit(isDepositBag);
            onComplete();
        }
        else
        {
            yield return ErrorTask();
        }
        IsWait = false;
    }

    //===========================================================================
    // 預かり所のアイテム取得
    IEnumerator RetrieveInit()
    {
        CommonUtilBase.CreateConnectDialog();
        yield return LoadSyvoDexDataTask();
        CommonUtilBase.DeleteConnectDialog();
    }

    IEnumerator LoadSyvoDexDataTask()
    {
        List<SyvodexItemListResponsePacket.RetrieveItem> items = null;
        yield return NetManager.inst.ExchangePacket<SyvodexItemListResponsePacket>(res =>
        {
            if (res.result == ServerApiResult.GAMEAPIRESULT_OK)
            {
                items = res.retrieveItems;
            }
        }, new SyvodexItemListRequestPacket());

        syvoDexDatas.Clear();
        if (items == null)
        {
            yield break;
        }
        foreach (var item in items)
        {
            var data = new SyvoDexData();
            data.bag.itemNo = item.itemNo;
            data.bag.itemCount = 1;
            data.bag.itemElement = GlobalResources.instance.itemData.find(item.itemNo);
            data.serialCode = item.serialCode;
            syvoDexDatas.Add(data);
        }
    }

    public List<SyvoDexData> GetSyvoDexData()
    {
        return new List<SyvoDexData>(syvoDexDatas);
    }

    // 受け取り
    public IEnumerator ItemRetrieveTask(string serialCode, Action onComplete)
    {
        IsWait = true;
        CommonUtilBase.CreateConnectDialog();

        ServerApiResult result = ServerApiResult.GAMEAPIRESULT_FAIL;
        yield return RetrieveTask(res => result = res, serialCode);

        CommonUtilBase.DeleteConnectDialog();
        if (result == ServerApiResult.GAMEAPIRESULT_OK)
        {
            onComplete();
        }
        else
        {
            yield return ErrorTask();
        }
        IsWait = false;
    }

    // 一括受け取り（呼ばれるごとに先頭の1つを受け取る。結果, エラーのタイトル, エラーの本文）
    public IEnumerator ItemBulkRetrieveTask(List<SyvoDexData> list, Action<ServerApiResult, string, string> dst)
    {
        if (list.Count <= 0)
        {
            dst(ServerApiResult.GAMEAPIRESULT_OK, string.Empty, string.Empty);
            yield break;
        }

        ServerApiResult result = ServerApiResult.GAMEAPIRESULT_FAIL;
        yield return RetrieveTask(res => result = res, list[0].serialCode);
        dst(result, StringTable.SystemUI38, StringTable.SystemUI1);
    }

    // 受け取りの通信（成功したら預かり所のアイテムを取り直す）
    IEnumerator RetrieveTask(Action<ServerApiResult> dst, string serialCode)
    {
        ServerApiResult result = ServerApiResult.GAMEAPIRESULT_FAIL;
        yield return NetManager.inst.ExchangePacket<SyvodexRetrieveResponsePacket>(res =>
        {
            result = res.result;
        }, new SyvodexRetrieveRequestPacket(serialCode));

        if (result == ServerApiResult.GAMEAPIRESULT_OK)
        {
            yield return LoadSyvoDexDataTask();
        }
        dst(result);
    }

    // 失敗の表示
    IEnumerator ErrorTask()
    {
        var window = OkWindowExec.Create(res => { }, StringTable.SystemUI38, StringTable.SystemUI1);
        yield return new WaitWhile(() => window);
    }
}
