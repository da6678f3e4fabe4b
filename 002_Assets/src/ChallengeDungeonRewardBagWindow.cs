/*
 * Shows the player's bag as a paged list of item bars, so that an item can be picked and handed to
 * a count dialog alongside a companion challenge-dungeon reward box window. Create builds the
 * window and the box and sets up focus. Awake prepares the lists and labels. Start builds the
 * category and item bars and then runs the Init coroutine. Init fetches the equipped items and the
 * inventory, drops equipped and locked entries, and sorts the rest into per-category lists.
 * BarInit and UpdateBar then show one page of the selected category, and category clicks and page
 * changes redraw through those two methods.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static GameConstants;

public class ChallengeDungeonRewardBagWindow : UiPanelControl
{
    // 文字列
    [SerializeField] private UILabel m_TitleLabel;
    [SerializeField] private UILabel m_CategoryButtonLabel;
    [SerializeField] private UILabel m_CloseButtonLabel;
    [SerializeField] private UILabel m_WeightLabel;
    [SerializeField] private UILabel m_WeightTextLabel;
    [SerializeField] private UILabel m_FrameLabel;
    [SerializeField] private UILabel m_FrameTextLabel;
    [SerializeField] private UILabel m_CategoryTextLabel;

    // バー
    [SerializeField]
    private UIGrid m_BarGrid;
    [SerializeField]
    private UIDraggablePanel m_DraggablePanel;
    /// <summary>
    /// Holds exactly MAX_BAR_COUNT reusable bars once CreateBar has run; pages are shown by
    /// rebinding these same bars, never by creating more.
    /// </summary>
    private List<ItemInfoBar> m_BarList;
    private GameObject m_BarPrefab;

    //  表示文字列
    private readonly string[] m_CategoryNames = {
        StringTable.GetStringTable(217),
        StringTable.GetStringTable(218),
        StringTable.GetStringTable(219),
        StringTable.GetStringTable(220),
        StringTable.GetStringTable(221),
        StringTable.GetStringTable(222),
        StringTable.GetStringTable(223)
    };

    // アイテム情報リスト(種類ごと)
    List<List<InventoryListResponsePacket.Bag>> m_ItemInfoList;

    // カテゴリー
    [SerializeField]
    private UIGrid m_CategoryGrid;
    [SerializeField]
    private TweenScale m_TweenScale;
    [SerializeField]
    private BoxCollider m_FullCollider;

    // 選択中のカテゴリ
    private ItemBagUIManager.ItemCategory m_CategoryIndex;

    // カテゴリバーのリスト
    private CategoryBar[] m_CategoryBarArray;

    // ページ制御
    [SerializeField] private BarPageControl m_BarPageCtrl;
    // 最大バー表示数
    private readonly int MAX_BAR_COUNT = 10;

    // 武器のユニーク情報.
    private CompactDictionary<long, CommonUtilBase.WeaponUniqueInfos> m_WeaponUniqueInfoList;
    // 防具のユニーク情報.
    private CompactDictionary<long, CommonUtilBase.ClothUniqueInfos> m_ClothUniqueInfoList;
    // 装備中のアイテム
    private EquipListResponsePacket m_EQListPacket;

    // 関数名
    private readonly string SELECT_METHOD_NAME = "SelectExec";
    private readonly string EVENT_METHOD_NAME = "CategorySort";

    // パネルの初期位置
    private readonly Vector3 DEFAULT_PANEL_POS = new Vector3(-15.0f, 0.0f, -1.0f);
    private readonly Vector4 DEFAULT_PANEL_CLIPRANGE = new Vector4(0.0f, 0.0f, 480.0f, 400.0f);

    // Windowが閉じた時の処理.
    private Action<GameConstants.WindowResult> m_Result;

    protected Action<GameConstants.WindowResult> window_result { set { m_Result = value; } }

    // ボックスウィンドウの参照
    private ChallengeDungeonRewardBoxWindow m_CDRewardBox;

    // 参照
    protected ChallengeDungeonRewardBoxWindow cd_reward_box { set { m_CDRewardBox = value; } }

    // UIフォーカス制御
    private UIFocusableComponent m_FocusCom;
    private UIFocusableComponent m_CatFocusCom;

    /// <summary>
    /// Loads the window prefab under the 2D UI root, then wires the result callback and the reward
    /// box through Init before returning the component.
    /// </summary>
    public static ChallengeDungeonRewardBagWindow Create(Action<GameConstants.WindowResult> res, int in_floor_no)
    {
        GameObject obj = CommonApiBase.CreateUi("UI Root (2D)", "ui/ChallengeDungeon/ChallengeDungeonRewardBagWindow");
        ChallengeDungeonRewardBagWindow window = obj.GetComponent<ChallengeDungeonRewardBagWindow>();
        window.Init(res,in_floor_no);
        return window;
    }

    /// <summary>
    /// Runs from Create, so it happens before Start: the box is created first because SetFocus
    /// reads the box's focus list.
    /// </summary>
    private void Init(Action<GameConstants.WindowResult> res, int in_floor_no)
    {
        // 戻ったときに呼ぶ関数.
        m_Result = res;

        // 報酬ボックスウィンドウ作成
        m_CDRewardBox = ChallengeDungeonRewardBoxWindow.Create(this, in_floor_no);

        // At this point Start has not built the item or category bars yet, so their focus entries
        // are empty or skipped here; UpdateFocus and CategoryBarCreate add them later.
        SetFocus();

    }
    // Use this for initialization
    protected override void Awake()
    {
        base.Awake();

        // Hides the main UI while this window exists.
        UIManager.MainUIVisible = false;

        m_BarList = new List<ItemInfoBar>();

        // バープレハブのロード
        m_BarPrefab = Resources.Load("ui/EvolutionDungeonController/EvolutionRewardItemBar") as GameObject;

        // アイテム情報リストの初期化
        m_ItemInfoList = new List<List<InventoryListResponsePacket.Bag>>();
        // One list per category name, so m_ItemInfoList[i] lines up with m_CategoryNames[i].
        for (int i = 0; i < m_CategoryNames.Length; ++i)
        {
            m_ItemInfoList.Add(new List<InventoryListResponsePacket.Bag>());
        }

        m_CategoryBarArray = new CategoryBar[m_CategoryNames.Length];

        // ユニーク情報用.
        m_WeaponUniqueInfoList = new CompactDictionary<long, CommonUtilBase.WeaponUniqueInfos>();
        m_ClothUniqueInfoList = new CompactDictionary<long, CommonUtilBase.ClothUniqueInfos>();

        // フルサイズの白枠に合わせてコライダの大きさを変える
        m_FullCollider.size = new Vector3(GameSystemBase.UIRootWidth, GameSystemBase.UIRootHeight, 0.0f);
        m_FullCollider.enabled = false;

        // 各オブジェクト名の設定
        m_TitleLabel.text = StringTable.GetStringTable(830);
        m_CategoryButtonLabel.text = m_CategoryNames[0];
        m_CloseButtonLabel.text = StringTable.GetStringTable(0);
        m_WeightTextLabel.text = StringTable.GetStringTable(214);
        m_FrameTextLabel.text = StringTable.GetStringTable(215);
        m_CategoryTextLabel.text = StringTable.GetStringTable(216);

        // フルサイズの白枠に合わせてコライダの大きさを変える
        m_FullCollider.size = new Vector3(GameSystemBase.UIRootWidth, GameSystemBase.UIRootHeight, 0.0f);
        m_FullCollider.enabled = false;

        // 画面端に持っていく.
        Vector3 pos = this.transform.localPosition;
        // Moves the window toward the left screen edge; the x offset is measured from half the UI
        // root width.
        this.transform.localPosition = new Vector3(-GameSystemBase.UIRootWidth * 0.5f + 265.0f, pos.y, 0.0f);

        // ページ更新処理追加
        m_BarPageCtrl.UpdateFunc = (int page) =>
        {
            // バー更新処理
            UpdateBar(page);
        };
    }

    // Use this for initialization
    private IEnumerator Start()
    {
        // ページ
        m_BarPageCtrl.NowPage = 1;

        // カテゴリーバー作成
        CategoryBarCreate();
        // バー作成
        CreateBar();

        // カテゴリーの初期化
        m_TweenScale.enabled = false;
        // Resets the category tween to its start and keeps the collider off, so the category list
        // starts closed and CategoryOpen's first toggle opens it.
        m_TweenScale.Reset(false);
        m_FullCollider.enabled = false;

        // アイテム情報の取得
        yield return Init();

        // 非アクティブにする
        CommonUtilBase.SetActiveRecursively(m_TweenScale.gameObject, false);

    }

    // ウィンドウを閉じる際に呼ばれる関数.
    public void DestroyObj()
    {
        // Reports RETURN, unlike the close button and back key, which report QUIT; both paths also
        // destroy the reward box window.
        m_Result(GameConstants.WindowResult.RETURN);
        Destroy(m_CDRewardBox.gameObject);
        Destroy(gameObject);
    }

    // リストをクリア
    private void AllListClear()
    {
        // Empties every category list, including slot 0, so a repeated Init does not append
        // duplicates.
        for (int i = 0; i < m_CategoryNames.Length; ++i)
        {
            m_ItemInfoList[i].Clear();
        }
        // Cleared together with the item lists because Init re-adds every weapon and armour key;
        // adding a key that was left over from an earlier run would collide.
        m_WeaponUniqueInfoList.Clear();
        m_ClothUniqueInfoList.Clear();
    }

    // 初期化
    public IEnumerator Init()
    {
        int weight = 0;

        AllListClear();

        DraggablePanelReset();

        // 接続ダイアログ 表示
        CommonUtilBase.CreateConnectDialog();

        // 装備アイテムの情報の取得
        yield return NetManager.inst.ExchangePacket<EquipListResponsePacket>((EquipListResponsePacket obj) =>
        {
            m_EQListPacket = obj;
        }, new EquipListRequestPacket());

        // インベントリアイテムマスターの取得.
        yield return CommonApi.GetInventoryItemListStart((InventoryListResponsePacket obj) =>
        {
            m_ItemInfoList[0].AddRange(obj.inBag);
            // Shows the bag's used count over its frame count, both taken from the response.
            m_FrameLabel.text = obj.inBagItemCount + "/" + obj.inBagFrameCount;
        });

        // 種類ごとに分ける
        for (int i = 0; i < m_ItemInfoList[0].Count; ++i)
        {
            ItemElement element = GlobalResources.instance.itemData.find(m_ItemInfoList[0][i].itemNo);
            // Weight is added before the equipped and locked checks, so items that are then
            // dropped from the list still count toward the displayed total.
            weight += element.weight * m_ItemInfoList[0][i].itemCount;
            // Equipped weapons and armour are matched against inEquipItemList, while avatar gear
            // is matched against avatarItemList.
            if (element.itemKind == (int)ItemBagUIManager.ItemCategory.WEAPON ||
                element.itemKind == (int)ItemBagUIManager.ItemCategory.ARMOR)
            {
                // 装備中か
                if (Array.FindIndex(m_EQListPacket.inEquipItemList, id => m_ItemInfoList[0][i].itemUniqueNo == id) >= 0)
                {
                    // 装備中の場合は対象から外す
                    m_ItemInfoList[0].Remove(m_ItemInfoList[0][i]);
                    --i;
                    continue;
                }
            }
            else if (element.itemKind == (int)ItemElement.NewItemKind.AVATAR_WEAPON ||
                    element.itemKind == (int)ItemElement.NewItemKind.AVATAR_ARMOR)
            {
                // 装備中か
                if (Array.FindIndex(m_EQListPacket.avatarItemList, id => m_ItemInfoList[0][i].itemUniqueNo == id) >= 0)
                {
                    // 装備中の場合は対象から外す
                    m_ItemInfoList[0].Remove(m_ItemInfoList[0][i]);
                    --i;
                    continue;
                }
            }

            // ロックされているか
            if (m_ItemInfoList[0][i].locked)
            {
                m_ItemInfoList[0].Remove(m_ItemInfoList[0][i]);
                --i;
                continue;
            }

            // Item kinds not listed here stay only in slot 0. Weapon and armour use the category
            // enum values as indices; the other kinds go to fixed slots.
            switch (element.itemKind)
            {
                case (int)ItemBagUIManager.ItemCategory.WEAPON:
                    m_ItemInfoList[(int)ItemBagUIManager.ItemCategory.WEAPON].Add(m_ItemInfoList[0][i]);
                    // ユニーク情報の取得
                    CommonUtil.GetWeaponUniqueInfoNotSever(m_ItemInfoList[0][i], weapon =>
                    {
                        // Keyed by the unique number in the weapon packet, which UpdateBar later
                        // looks up by the bag's itemUniqueNo.
                        m_WeaponUniqueInfoList.Add(weapon.wepPacket.inUniqueNo, weapon);
                    }, true);
                    break;
                case (int)ItemBagUIManager.ItemCategory.ARMOR:
                    m_ItemInfoList[(int)ItemBagUIManager.ItemCategory.ARMOR].Add(m_ItemInfoList[0][i]);
                    // ユニーク情報の取得
                    CommonUtil.GetClothUniqueInfoNotSever(m_ItemInfoList[0][i], cloth =>
                    {
                        m_ClothUniqueInfoList.Add(cloth.clothPacket.inUniqueNo, cloth);
                    }, true);
                    break;
                case (int)ItemElement.NewItemKind.USE:
                    m_ItemInfoList[(int)ItemBagUIManager.ItemCategory.USE].Add(m_ItemInfoList[0][i]);
                    break;
                case (int)ItemElement.NewItemKind.COLLECTION:
                    m_ItemInfoList[6].Add(m_ItemInfoList[0][i]);
                    break;
                case (int)ItemElement.NewItemKind.AVATAR_WEAPON:
                    m_ItemInfoList[4].Add(m_ItemInfoList[0][i]);
                    break;
                case (int)ItemElement.NewItemKind.AVATAR_ARMOR:
                    m_ItemInfoList[5].Add(m_ItemInfoList[0][i]);
                    break;
            }
        }
        // Shows the accumulated weight against the player's maximum weight.
        m_WeightLabel.GetComponent<UILabel>().text = weight + "/" + PlayerController.inst.playerStatus.maxWeight;

        // バーの初期化
        BarInit();

        // 接続ダイアログ 非表示
        CommonUtilBase.DeleteConnectDialog();
    }

    // バーの初期化
    private void BarInit()
    {
        // 現在のカテゴリ内のアイテムの情報
        int categoryItemCount = m_ItemInfoList[(int)m_CategoryIndex].Count;


        // ページの最大値 : バーの出力の数
        int maxPage = (categoryItemCount / MAX_BAR_COUNT) + 1;
        // 10で割り切れる場合は余分にページが出来てしまう
        if (maxPage > 1 &&
        categoryItemCount % MAX_BAR_COUNT == 0)
        {
            --maxPage;
        }
        m_BarPageCtrl.MaxPage = maxPage;


        // nowPageが、max値を超えていた場合は最後のページ表示に変更
        if (m_BarPageCtrl.NowPage > maxPage)
        {
            m_BarPageCtrl.NowPage = maxPage;
        }

        // バー更新
        UpdateBar(m_BarPageCtrl.NowPage);
    }

    // バー更新
    private void UpdateBar(int nowPage)
    {
        // 現在のバーの開始番号
        int offset = (nowPage - 1) * MAX_BAR_COUNT;

        // 現在のカテゴリ内のアイテムの情報
        List<InventoryListResponsePacket.Bag> inCategoryItemList = m_ItemInfoList[(int)m_CategoryIndex];

        for (int i = 0; i < MAX_BAR_COUNT; ++i)
        {
            // 参照番号がリストを超えていないか(超えていない場合はバーを表示する.)
            if (offset + i < inCategoryItemList.Count)
            {
                // 現在参照中の番号
                int index = offset + i;
                InventoryListResponsePacket.Bag item = inCategoryItemList[index];

                m_BarList[i].gameObject.SetActive(true);

                m_BarList[i].SetBag(item);
                ItemElement element = m_BarList[i].Element;
                // Weapon and armour bars also get stats from the unique-info maps and an equipped
                // mark; avatar gear gets only the mark; usable items that allow shortcuts get a
                // shortcut mark; everything else has its mark cleared.
                if (element.itemKind == (int)ItemBagUIManager.ItemCategory.WEAPON ||
                    element.itemKind == (int)ItemBagUIManager.ItemCategory.ARMOR)
                {
                    m_BarList[i].SetLabel(element.jpName, string.Empty);
                    // 装備中か
                    bool isEquip = Array.FindIndex(m_EQListPacket.inEquipItemList, id => item.itemUniqueNo == id) >= 0;
                    m_BarList[i].SetEquipMark(isEquip, "E", new Color32(255, 0, 0, 255), new Color32(0, 0, 0, 255));
                    if (element.itemKind == (int)ItemBagUIManager.ItemCategory.WEAPON)
                    {
                        // Indexing throws if this item's unique number was not added in Init.
                        m_BarList[i].SetWeaponInfo(m_WeaponUniqueInfoList[item.itemUniqueNo]);
                    }
                    else
                    {
                        m_BarList[i].SetArmorInfo(m_ClothUniqueInfoList[item.itemUniqueNo]);
                    }
                }
                else if (element.itemKind == (int)ItemElement.NewItemKind.AVATAR_WEAPON ||
                        element.itemKind == (int)ItemElement.NewItemKind.AVATAR_ARMOR)
                {
                    m_BarList[i].SetLabel(element.jpName, string.Empty);
                    // 装備中か
                    bool isEquip = Array.FindIndex(m_EQListPacket.avatarItemList, id => item.itemUniqueNo == id) >= 0;
                    m_BarList[i].SetEquipMark(isEquip, "E", new Color32(255, 0, 0, 255), new Color32(0, 0, 0, 255));
                }
                else if (element.itemKind == (int)ItemElement.NewItemKind.USE && element.isShortCut > 0)
                {
                    // ショートカットか
                    bool isShortCut = ShortCutManager.m_inst.myCharaShortcut.IsShortCut(item.itemUniqueNo);
                    m_BarList[i].SetLabel(element.jpName, string.Empty);
                    m_BarList[i].SetEquipMark(isShortCut, "S", new Color32(0, 200, 255, 255), new Color32(0, 0, 255, 255));
                }
                else
                {
                    m_BarList[i].SetLabel(element.jpName, string.Empty);
                    m_BarList[i].SetEquipMark(false, string.Empty, Color.white, Color.white);
                }
            }
            else
            {
                m_BarList[i].gameObject.SetActive(false);
            }
        }

        // 表示アイテムが1つも無い場合(→Active状態を保つため、一番上のバーはActiveさせておく)
        if (0 >= inCategoryItemList.Count)
        {
            m_BarList[0].gameObject.SetActive(true);
            m_BarList[0].SetOffMode();
        }

        // 生成したオブジェクトを並べる
        m_BarGrid.Reposition();

        // ドラッグ可能エリアを初期化
        m_DraggablePanel.transform.localPosition = DEFAULT_PANEL_POS;
        m_DraggablePanel.panel.clipRange = DEFAULT_PANEL_CLIPRANGE;
        m_DraggablePanel.DisableSpring();

        // フォーカス情報更新
        UpdateFocus();
    }

    // 表示するバーを作成
    private void CreateBar()
    {
        for (int i = 0; i < MAX_BAR_COUNT; ++i)
        {

            // バーの複製
            GameObject obj = CommonApiBase.CreatePreUI(m_BarPrefab, m_BarGrid.transform);

            // スクロールビューと連動するバーか
            UIDragPanelContents dragPanelContents = obj.AddComponent<UIDragPanelContents>();
            dragPanelContents.draggablePanel = m_DraggablePanel;

            // コンポーネント取得
            ItemInfoBar bar = obj.GetComponent<ItemInfoBar>();

            bar.WindowHalfSize = 200.0f;

            // 更新関数登録
            bar.SetEventReceiver(this.gameObject, SELECT_METHOD_NAME);

            // 表示しない
            bar.SetEquipMark(false, string.Empty, Color.white, Color.white);
            obj.gameObject.SetActive(false);

            // リストに格納する
            m_BarList.Add(bar);
        }

        // 生成したオブジェクトを並べる
        m_BarGrid.Reposition();
    }

    // アイテム選択時の処理
    private void SelectExec(InventoryListResponsePacket.Bag bag)
    {
        m_CDRewardBox.gameObject.SetActive(false);
        this.gameObject.SetActive(false);
        var dialog = EvolutionItemCountWindow.Create((GameConstants.WindowResult res) =>
        {
            m_CDRewardBox.gameObject.SetActive(true);
            this.gameObject.SetActive(true);
            if (res == GameConstants.WindowResult.SPEND_ITEM_YES)
            {
                StartCoroutine(Init());
                m_CDRewardBox.infoUpdate();
            }
        }, bag, EvolutionItemCountWindow.Type.Destroy);
        Vector3 d = dialog.transform.localPosition;
        // Keeps the dialog's x and y but sets z to 0.
        dialog.transform.localPosition = new Vector3(d.x, d.y, 0.0f);
    }

    // ドラッグ可能領域初期化
    public void DraggablePanelReset()
    {
        m_DraggablePanel.transform.localPosition = DEFAULT_PANEL_POS;
        m_DraggablePanel.panel.clipRange = DEFAULT_PANEL_CLIPRANGE;
    }

    //////////////////////////////////////////////////
    // Category関連ここから

    public void CategoryBarCreate()
    {
        GameObject CategoryBarPrefab;

        // カテゴリバーのロード
        CategoryBarPrefab = Resources.Load("ui/ItemBag/CategoryBar") as GameObject;

        // One bar per category name, numbered by its index, so CategoryNo maps straight back to an
        // m_ItemInfoList slot in CategorySort.
        for (int i = 0; i < m_CategoryBarArray.Length; ++i)
        {
            m_CategoryBarArray[i] = CommonApiBase.CreatePreUI(CategoryBarPrefab, m_CategoryGrid.transform).GetComponent<CategoryBar>();

            // カテゴリ名の指定
            m_CategoryBarArray[i].CategoryNo = i;
            m_CategoryBarArray[i].CategoryName = m_CategoryNames[i];

            // 並び位置、スケール設定
            // CategoryGridで設定した並びを無視しないようになります.
            m_CategoryBarArray[i].transform.parent = m_CategoryGrid.transform;
            m_CategoryBarArray[i].transform.localPosition = Vector3.zero;
            m_CategoryBarArray[i].transform.localScale = Vector3.one;

            // Event先を代入
            m_CategoryBarArray[i].eventReceiver = this.gameObject;
            m_CategoryBarArray[i].callWhenSelected = EVENT_METHOD_NAME;
        }

        // 並び替え
        m_CategoryGrid.Reposition();

        // フォーカス対象を追加する.
        if (m_CatFocusCom != null)
        {
            m_CatFocusCom.SetParts(GetCatFocusObjList(), true);
        }
    }

    /// <summary>
    /// Called by name from a category bar; this closes the list through CategoryOpen's toggle, then
    /// redraws the chosen category from page 1.
    /// </summary>
    private void CategorySort(CategoryBar bar)
    {
        // ボタンのラベルの名前を変える
        m_CategoryButtonLabel.text = bar.CategoryName;

        // カテゴリインデックスを更新する
        m_CategoryIndex = (ItemBagUIManager.ItemCategory)bar.CategoryNo;

        CategoryOpen();

        m_DraggablePanel.DisableSpring();


        // 表示部分初期化.
        DraggablePanelReset();

        // ページ切り替え中の対処としてページを1にしておく
        m_BarPageCtrl.NowPage = 1;

        // 選択したカテゴリ内のバーを表示する
        BarInit();
    }

    /// <summary>
    /// Toggles both ways: each call flips the tween and the full-screen collider, so the same
    /// method opens and closes the list.
    /// </summary>
    public void CategoryOpen()
    {
        // アクティブ状態にして画面内に表示
        CommonUtilBase.SetActiveRecursively(m_TweenScale.gameObject, true);
        m_TweenScale.Toggle();


        // カテゴリリストを開いた際back_buttonで閉じれるように
        if (!m_FullCollider.enabled)
        {
            // While the list is open, the full-screen collider catches clicks outside it;
            // OnChildClick sends a "Collider" click back here to close the list.
            m_FullCollider.enabled = true;
        }
        else
        {
            m_FullCollider.enabled = false;
        }

        // カテゴリ選択フォーカス処理も有効化を切り替え.
        if (m_CatFocusCom != null)
        {
            m_CatFocusCom.enabled = m_FullCollider.enabled;
        }
    }

    /// <summary>
    /// Hides the category bars only when the collider is off, which means the tween that just ended
    /// was a close.
    /// </summary>
    public void CategotyTweenEnd()
    {
        // tween終了後、カテゴリリストを選択したときしか表示をさせないようにしたい
        if (!m_FullCollider.enabled)
        {
            foreach (CategoryBar bar in m_CategoryBarArray)
            {
                CommonUtilBase.SetActiveRecursively(bar.gameObject, false);
            }
        }
    }


    // Category関連ここまで
    //////////////////////////////////////////////////

    public override void OnChildClick(GameObject component)
    {
        // Dispatches by the clicked object's name, so these cases depend on the names of the
        // objects in the prefab.
        switch (component.name)
        {
            // 戻る
            case "CloseButton":
                CloseButtonTask();
                break;
            case "CategoryButton":
                CategoryOpen();
                break;
            case "Collider":
                CategoryOpen();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Virtual so derived windows can change closing; the base version reports QUIT and destroys
    /// both windows.
    /// </summary>
    protected virtual void CloseButtonTask()
    {
        m_Result(WindowResult.QUIT);
        Destroy(m_CDRewardBox.gameObject);
        Destroy(gameObject);
    }

    public override void OnBackKey()
    {
        // The back key does nothing while an overlay panel exists.
        if (OverlayUiPanelControl.isExist)
        {
            return;
        }

        CloseButtonTask();
    }


    /// <summary>
    /// フォーカス制御初期化
    /// </summary>
    public void SetFocus()
    {
        // Combines this window's focus targets with the reward box's targets into one cursor
        // group.
        List<GameObject> objList = new List<GameObject>();
        objList.AddRange(GetFocusObjList());
        objList.AddRange(m_CDRewardBox.GetFocusObjList());

        // フォーカス制御登録.
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(
            objList.ToArray(),
            UIFocusableComponent.OperationMode.Cursor,
            this.gameObject);
        // カテゴリリスト表示を行う
        m_FocusCom.onSubmitKeyAction = (GameObject obj) =>
        {
            // Submitting on the category button hands focus to the category group.
            if (obj != null && obj.name == "CategoryButton") {
                if (m_CatFocusCom != null) {
                    m_CatFocusCom.enabled = true;
                }
            }
        };

        // カテゴリのフォーカス制御.
        m_CatFocusCom = UIFocusableComponent.CreateAndSetFocus(
            GetCatFocusObjList().ToArray(),
            UIFocusableComponent.OperationMode.Cursor,
            this.gameObject);
        // 開閉
        m_CatFocusCom.onSubmitKeyAction = (GameObject obj) =>
        {
            // Any confirmed category gives focus back, so the category group turns itself off.
            if (obj != null)
            {
                // 確定でフォーカス解除.
                m_CatFocusCom.enabled = false;
            }
        };

        // デフォルトは選べないようにしておく.
        m_CatFocusCom.enabled = false;
    }

    /// <summary>
    /// フォーカス更新
    /// </summary>
    public void UpdateFocus()
    {
        List<GameObject> objList = new List<GameObject>();
        objList.AddRange(GetFocusObjList());
        objList.AddRange(m_CDRewardBox.GetFocusObjList());

        if (m_FocusCom != null)
        {
            m_FocusCom.SetParts(objList, false);
        }
    }

    /// <summary>
    /// The order here sets the cursor order: the category button, each bar, the paging controls,
    /// then the close button.
    /// </summary>
    private List<GameObject> GetFocusObjList()
    {

        List<GameObject> objList = new List<GameObject>();

        // 表示選択ボタン.
        objList.Add(m_CategoryButtonLabel.transform.parent.gameObject);

        // アイテム一覧.
        foreach (ItemInfoBar bar in m_BarList)
        {
            objList.Add(bar.gameObject);
        }

        // ページング
        objList.AddRange(m_BarPageCtrl.GetFocusObjList());

        // 戻る
        objList.Add(m_CloseButtonLabel.transform.parent.gameObject);

        return objList;
    }

    /// <summary>
    /// Skips empty slots, because this runs from SetFocus before CategoryBarCreate has filled the
    /// array.
    /// </summary>
    private List<GameObject> GetCatFocusObjList()
    {
        List<GameObject> objList = new List<GameObject>();

        foreach (CategoryBar elem in m_CategoryBarArray)
        {
            if (elem != null)
            {
                objList.Add(elem.gameObject);
            }
        }

        return objList;
    }

}
