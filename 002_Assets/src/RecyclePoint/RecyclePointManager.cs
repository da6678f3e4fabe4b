/*
 * Keeps one scene-wide cache of the player's bag, warehouse and avatar garage contents plus the
 * recycle shop catalogue, and answers the list, sort and filter queries of the recycle screens.
 * Create builds the host object and sets the static instance, and Awake then builds empty per-kind
 * item lists, the sort-label table and the constant limits. Init, and RefreshData after a recycle,
 * fetch each location from the server in turn and route every item through ItemAllocation into
 * per-kind lists and unique-info tables. They then fetch the point total, and Init also fetches
 * equipment. The query methods only read that cached state, so they reflect the last completed
 * Init or RefreshData.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace RecyclePoint
{
    /// <summary>
    /// Unity component used as a singleton; other screens reach it through instance, which stays
    /// null until Create runs.
    /// </summary>
    public class RecyclePointManager : MonoBehaviour
    {
        // == 定数

        public enum BagKind
        {
            /// <summary>
            /// Storage locations; GetFilteringList maps each one to its own item dictionary, and
            /// BagKindLength counts these members (3).
            /// </summary>
            Bag,
            Warehouse,
            AvatarGarage
        }
        /// <summary>
        /// Keys of the per-location item lists: ALL receives every item, and one other key receives
        /// items of a matching kind. MAX is only the loop bound used to create the lists, so a new
        /// kind must be placed before MAX.
        /// </summary>
        public enum ItemKind
        {
            ALL,
            USE,
            WEAPON,
            CLOTH,
            AVATAR_WEAPON,
            AVATAR_CLOTH,
            COLLECT,

            MAX
        }

        /// <summary>
        /// Shop orderings; each needs a label in CreateTradeSortDic, and all but Filtering have a
        /// case in GetShopElement.
        /// </summary>
        public enum TradeSortKind
        {
            Default,
            Point_Desc,
            Point_Asc,
            Sale,
            LimitedTime,
            Filtering,
        }


        /// <summary>
        /// Sprite names handed out by noneSelectButtonSpriteName and selectButtonSpriteName for
        /// unselected and selected item buttons.
        /// </summary>
        private const string NONE_SELECT_BUTTON_NAME = "windowFrameBlack";
        private const string SELECT_BUTTON_NAME = "windowFrameWhite";

        // == 変数

        private static RecyclePointManager inst;

        //--------------------------------------------------
        // 指定アイテム一覧
        //--------------------------------------------------
        private CompactDictionary<ItemKind, List<InventoryListResponsePacket.Bag>> bagItemDic = null;
        /// <summary>
        /// Same layout as the bag dictionary, with one list per ItemKind; UpdateWarehouseList
        /// refills it, and UpdateAvatarGarageList refills the avatar garage one below.
        /// </summary>
        private CompactDictionary<ItemKind, List<InventoryListResponsePacket.Bag>> warehouseItemDic = null;
        private CompactDictionary<ItemKind, List<InventoryListResponsePacket.Bag>> avatarGarageItemDic = null;

        //--------------------------------------------------
        // ユニークアイテム一覧
        //--------------------------------------------------
        private CompactDictionary<long, CommonUtilBase.WeaponUniqueInfos> weaponUniqueDic = null;
        /// <summary>
        /// Keyed by the item's unique number; ItemAllocation fills it for non-accessory armor, and
        /// CheckAddItem and GetClothUniqueInfo read it, while weaponUniqueDic does the same for
        /// weapons.
        /// </summary>
        private CompactDictionary<long, CommonUtilBase.ClothUniqueInfos> clothUniqueDic = null;

        //--------------------------------------------------
        // 装備情報
        //--------------------------------------------------
        private EquipListResponsePacket equipListPacket = null;

        //--------------------------------------------------
        // 保有ポイント
        //--------------------------------------------------
        private int possessionRecyclePoint = 0;

        //--------------------------------------------------
        // 選択ボタンカラー
        //--------------------------------------------------
        private readonly Color32 SELECT_COLOR = new Color32(84, 255, 0, 80);

        //--------------------------------------------------
        // 詳細表示
        //--------------------------------------------------
        private bool isDispDetail = false;

        //--------------------------------------------------
        // 選択数表示
        //--------------------------------------------------
        private bool isSelectedNum = false;

        //--------------------------------------------------
        // 強化アイテム表示
        //--------------------------------------------------
        private bool isDispUpgradeItem = false;

        //--------------------------------------------------
        // ソート用
        //--------------------------------------------------
        private CompactDictionary<TradeSortKind, string> sortKindDic = null;

        //--------------------------------------------------
        // 自室サイズ
        //--------------------------------------------------
        private int myRoomSize = 2;

        //--------------------------------------------------
        // 回収ポイント限界数
        //--------------------------------------------------
        private int recyclePointLimit = 0;

        //--------------------------------------------------
        // 回収ポイント変換限界数
        //--------------------------------------------------
        private int recyclePointConvertLimit = 0;
        //--------------------------------------------------
        // リサイクルショップの商品一覧
        //--------------------------------------------------
        private RecycleShopElement[] shopElements = null;

        /// <summary>
        /// Cache for BagKindLength; -1 means the enum has not been counted yet.
        /// </summary>
        private int bagKindLength = -1;

        // == プロパティ
        public static RecyclePointManager instance { get { return inst; } }
        public string noneSelectButtonSpriteName { get { return NONE_SELECT_BUTTON_NAME; } }
        public string selectButtonSpriteName { get { return SELECT_BUTTON_NAME; } }
        /// <summary>
        /// Tints for unselected, selected and disabled item buttons; the selected tint is green
        /// with an alpha of 80 out of 255.
        /// </summary>
        public Color32 noneSelectButtonColor { get { return Color.white; } }
        public Color32 selectButtonColor { get { return SELECT_COLOR; } }
        public Color32 desableButtonColor { get { return Color.gray; } }
        /// <summary>
        /// Last value fetched by UpdatePossessionRecyclePoint; it is 0 until the first fetch
        /// completes.
        /// </summary>
        public int PossessionRecyclePoint { get { return possessionRecyclePoint; } }
        public bool checkDispDetail { get { return isDispDetail; } set { isDispDetail = value; } }
        public bool checkSelectNum { get { return isSelectedNum; } set { isSelectedNum = value; } }
        /// <summary>
        /// Write-only switch; when true, CheckAddItem stops hiding upgraded or experienced
        /// equipment.
        /// </summary>
        public bool checkDispUpgradeItem { set { isDispUpgradeItem = value; } }
        public int MyRoomSize { get { return myRoomSize; } }
        /// <summary>
        /// Both limits are read from constants in Awake and stay 0 when the entry is missing.
        /// </summary>
        public int RecyclePointLimit { get { return recyclePointLimit; } }
        public int RecyclePointConvertLimit { get { return recyclePointConvertLimit; } }
        public int BagKindLength 
        { 
            get 
            { 
                // Counts the enum names once by reflection and caches the result; with the three
                // BagKind members this yields 3.
                if (bagKindLength < 0)
                    return bagKindLength = Enum.GetNames (typeof(BagKind)).Length;
                return bagKindLength;
            }
        }

        public BagKind DefaultBagKind { get { return BagKind.Bag; } }

        /// <summary>
        /// 生成
        /// </summary>
        ///------------------------------------------------------------------------------------
        public static RecyclePointManager Create()
        {
            // AddComponent runs Awake at once on this new active object, so the empty lists, sort
            // labels and limits exist when Create returns; Init must still run before the lists
            // hold any data.
            GameObject obj = new GameObject("RecyclePointManager");
            inst = obj.AddComponent<RecyclePointManager>();
            return inst;
        }

        //------------------------------------------------------------------------------------
        /*!
        \brief	Awake
        */
        //---------------------------------------------------------------------------
        private void Awake()
        {
            // アイテム一覧生成
            bagItemDic = new CompactDictionary<ItemKind, List<InventoryListResponsePacket.Bag>>();
            warehouseItemDic = new CompactDictionary<ItemKind, List<InventoryListResponsePacket.Bag>>();
            avatarGarageItemDic = new CompactDictionary<ItemKind, List<InventoryListResponsePacket.Bag>>();

            // Casting every index below MAX gives each real ItemKind its own empty list in all
            // three dictionaries, so later lookups by kind always find a list.
            for (int index = 0; index < (int)ItemKind.MAX; index++)
            {
                bagItemDic.Add((ItemKind)index, new List<InventoryListResponsePacket.Bag>());
                warehouseItemDic.Add((ItemKind)index, new List<InventoryListResponsePacket.Bag>());
                avatarGarageItemDic.Add((ItemKind)index, new List<InventoryListResponsePacket.Bag>());
            }

            // ユニークアイテム一覧生成
            weaponUniqueDic = new CompactDictionary<long, CommonUtilBase.WeaponUniqueInfos>();
            clothUniqueDic = new CompactDictionary<long, CommonUtilBase.ClothUniqueInfos>();

            // リサイクルソート辞書の生成
            CreateTradeSortDic();

            // 定数データの取得
            LoadConst();
        }

        //------------------------------------------------------------------------------------
        /*!
        \brief	定数データの取得
        */
        //---------------------------------------------------------------------------
        private void LoadConst()
        {
            // 自室データの取得
            ConstElement myRoomData = GlobalResources.instance.constData.Find("ACShopPreviewMyRoomSize");
            // Each constant takes its first value. A missing entry keeps the field's initializer
            // (2 here, 0 for both limits), while int.TryParse writes 0 when the value cannot be
            // parsed.
            if (null != myRoomData)
            {
                int.TryParse(myRoomData.value[0], out myRoomSize);
            }

            // リサイクルポイントの取得
            ConstElement recyclePointData = GlobalResources.instance.constData.Find("RecyclePointLimit");
            if (null != recyclePointData)
            {
                int.TryParse(recyclePointData.value[0], out recyclePointLimit);
            }

            // サルベージ屋換金数の取得
            ConstElement recyclePointConvertData = GlobalResources.instance.constData.Find("RecyclePointExchangeLimit");
            if (null != recyclePointConvertData)
            {
                int.TryParse(recyclePointConvertData.value[0], out recyclePointConvertLimit);
            }
        }

        //------------------------------------------------------------------------------------
        /*!
        \brief	リサイクルショップのソート辞書の生成
        */
        //---------------------------------------------------------------------------
        private void CreateTradeSortDic()
        {
            sortKindDic = new CompactDictionary<TradeSortKind, string>();
            // Pairs each sort kind with its localized label; StringToTradeSortKind maps a chosen
            // label back to its kind, so the labels must differ from one another.
            sortKindDic.Add(TradeSortKind.Default, StringTable.GetStringTable(StringTable.TableData.ID_RECYCLE_SORT_DEFAULT));
            sortKindDic.Add(TradeSortKind.Point_Asc, StringTable.GetStringTable(StringTable.TableData.ID_RECYCLE_SORT_POINT_ASC));
            sortKindDic.Add(TradeSortKind.Point_Desc, StringTable.GetStringTable(StringTable.TableData.ID_RECYCLE_SORT_POINT_DESC));
            sortKindDic.Add(TradeSortKind.Sale, StringTable.GetStringTable(StringTable.TableData.ID_RECYCLE_SORT_SALE));
            sortKindDic.Add(TradeSortKind.LimitedTime, StringTable.GetStringTable(StringTable.TableData.ID_RECYCLE_SORT_LIMITED_TIME));
            sortKindDic.Add(TradeSortKind.Filtering, StringTable.GetStringTable(StringTable.TableData.ID_ITEM_SORT_FILTER));
        }

        //------------------------------------------------------------------------------------
        /*!
        \brief	初期化
        */
        //---------------------------------------------------------------------------
        public IEnumerator Init()
        {
            // ユニークを生成したものはこの時点で取得
            weaponUniqueDic.Clear();
            // Cleared before the lists are rebuilt, because ItemAllocation adds a fresh entry for
            // each weapon and non-accessory armor it meets.
            clothUniqueDic.Clear();

            // The connect dialog stays up across every server call below and is removed only after
            // the last one finishes.
            CommonUtilBase.CreateConnectDialog();

            // リサイクルショップのリスト初期化
            shopElements = GlobalResources.instance.recycleShopData.findArray(SceneManager.serverTimeManager.SeverTime);

            // バッグリスト・倉庫リストを生成
            yield return UpdateBagList();
            // The three locations are fetched one after another; each Update method waits for its
            // own request before clearing and refilling its dictionary.
            yield return UpdateWarehouseList();
            yield return UpdateAvatarGarageList();

            // 装備情報を取得
            yield return UpdateEquipData();

            // 所持リサイクルポイント取得
            yield return UpdatePossessionRecyclePoint();

            CommonUtilBase.DeleteConnectDialog();
        }

        //------------------------------------------------------------------------------------
        /*!
        \brief	リサイクルに追加された際にリフレッシュする
        */
        //---------------------------------------------------------------------------
        public IEnumerator RefreshData()
        {
            // 装備品のユニークを生成したものはこの時点で取得
            weaponUniqueDic.Clear();
            // Unlike Init, a refresh keeps the shop catalogue and equipment data from the last
            // Init and reloads only the inventories and points.
            clothUniqueDic.Clear();

            // バッグリスト・倉庫リストを生成
            yield return UpdateBagList();
            yield return UpdateWarehouseList();
            yield return UpdateAvatarGarageList();

            // 所持リサイクルポイント取得
            yield return UpdatePossessionRecyclePoint();
        }

        //------------------------------------------------------------------------------------
        /*!
        \brief	バッグの一覧を再リストアップ
        */
        //---------------------------------------------------------------------------
        IEnumerator UpdateBagList()
        {
            // Starts as an empty array, so if the callback never sets it, allocation sees zero
            // items rather than null.
            InventoryListResponsePacket.Bag[] itemList = new InventoryListResponsePacket.Bag[0];

            yield return CommonApi.GetInventoryItemListStart((InventoryListResponsePacket obj) => 
            {
                // Only the bag part of the inventory response is used here.
                itemList = obj.inBag;
            });

            if (0 < bagItemDic.Count)
            {
                // The lists are emptied in place after the fetch, so the dictionary keeps the same
                // List objects.
                for (int index = 0; index < bagItemDic.Count; index++)
                {
                    bagItemDic[(ItemKind)index].Clear();
                }
            }

            // Allocation runs after the clear, so entries from the previous fetch do not pile up.
            yield return ItemAllocation(bagItemDic, itemList);

            yield break;
        }

        //------------------------------------------------------------------------------------
        /*!
        \brief	倉庫の一覧を再リストアップ
        */
        //---------------------------------------------------------------------------
        IEnumerator UpdateWarehouseList()
        {
            InventoryListResponsePacket.Bag[] itemList = new InventoryListResponsePacket.Bag[0];

            // The callback also receives a garage capacity, which is not kept.
            yield return CommonApi.ListupGarageStart((InventoryListResponsePacket.Bag[] list, int capccity) =>
            {
                itemList = list;
            });

            if (0 < warehouseItemDic.Count)
            {
                for (int index = 0; index < (int)ItemKind.MAX; index++)
                {
                    warehouseItemDic[(ItemKind)index].Clear();
                }
            }

            yield return ItemAllocation(warehouseItemDic, itemList);

            yield break;
        }

        //------------------------------------------------------------------------------------
        /*!
        \brief	アバター装備収納箱の一覧を再リストアップ
        */
        //---------------------------------------------------------------------------
        IEnumerator UpdateAvatarGarageList()
        {
            InventoryListResponsePacket.Bag[] itemList = new InventoryListResponsePacket.Bag[0];

            // Avatar garage contents go through the same clear-then-allocate sequence.
            yield return CommonApi.ListupAvatarGarageStart((InventoryListResponsePacket.Bag[] list, int capccity) =>
            {
                itemList = list;
            });

            if (0 < avatarGarageItemDic.Count)
            {
                for (int index = 0; index < (int)ItemKind.MAX; index++)
                {
                    avatarGarageItemDic[(ItemKind)index].Clear();
                }
            }

            yield return ItemAllocation(avatarGarageItemDic, itemList);
            yield break;
        }

        //------------------------------------------------------------------------------------
        /*!
        \brief	アイテムの分配
        */
        //---------------------------------------------------------------------------
        IEnumerator ItemAllocation(CompactDictionary<ItemKind, List<InventoryListResponsePacket.Bag>> destDic, InventoryListResponsePacket.Bag[] itemArray)
        {
            // Every item goes into the ALL list and, when its kind matches a case below, into one
            // typed list as well; items of any other kind appear only in ALL.
            for (int index = 0; index < itemArray.Length; index++)
            {
                // Bag is a value type, so the item definition is written into the array element
                // before the Add calls below. The copies stored in the lists then carry
                // itemElement, which CheckAddItem and the filters read.
                itemArray[index].itemElement = GlobalResources.instance.itemData.find(itemArray[index].itemNo);

                destDic[ItemKind.ALL].Add(itemArray[index]);

                switch (itemArray[index].itemElement.itemKind)
                {
                    case (int)ItemElementBase.NewItemKind.WEAPON:
                        {
                            destDic[ItemKind.WEAPON].Add(itemArray[index]);

                            // Weapons also have their unique info recorded under the weapon's
                            // unique number, which CheckAddItem and GetWeaponUniqueInfo look up
                            // later.
                            CommonUtil.GetWeaponUniqueInfoNotSever(itemArray[index], (CommonUtilBase.WeaponUniqueInfos weapon) =>
                            {
                                weaponUniqueDic.Add(weapon.wepPacket.inUniqueNo, weapon);
                            }, true);
                            break;
                        }

                    case (int)ItemElementBase.NewItemKind.ARMOR:
                        {
                            destDic[ItemKind.CLOTH].Add(itemArray[index]);

                            // アクセサリ以外のユニーク情報を取得する
                            if (!itemArray[index].itemElement.isAccessory)
                            {
                                CommonUtil.GetClothUniqueInfoNotSever(itemArray[index], (CommonUtilBase.ClothUniqueInfos cloth) =>
                                {
                                    clothUniqueDic.Add(cloth.clothPacket.inUniqueNo, cloth);
                                }, true);
                            }
                            break;
                        }

                    // Avatar equipment gets a typed list but no unique-info entry.
                    case (int)ItemElementBase.NewItemKind.AVATAR_WEAPON:
                        {
                            destDic[ItemKind.AVATAR_WEAPON].Add(itemArray[index]);
                            break;
                        }

                    case (int)ItemElementBase.NewItemKind.AVATAR_ARMOR:
                        {
                            destDic[ItemKind.AVATAR_CLOTH].Add(itemArray[index]);
                            break;
                        }

                    case (int)ItemElementBase.NewItemKind.USE:
                        {
                            destDic[ItemKind.USE].Add(itemArray[index]);
                            break;
                        }

                    case (int)ItemElementBase.NewItemKind.COLLECTION:
                        {
                            destDic[ItemKind.COLLECT].Add(itemArray[index]);
                            break;
                        }
                }
            }

            // The body runs without waiting; the yield lets callers chain it like the fetch steps.
            yield break;
        }

        //------------------------------------------------------------------------------------
        /*!
        \brief	ユニーク武器情報の取得
        */
        //---------------------------------------------------------------------------
        public CommonUtilBase.WeaponUniqueInfos? GetWeaponUniqueInfo(long uniqueNo)
        {
            // Returns null for any unique number that the last allocation did not record.
            if (!weaponUniqueDic.ContainsKey(uniqueNo))
            {
                return null;
            }

            return weaponUniqueDic[uniqueNo];
        }

        //------------------------------------------------------------------------------------
        /*!
        \brief	ユニーク装着情報の取得
        */
        //---------------------------------------------------------------------------
        public CommonUtilBase.ClothUniqueInfos? GetClothUniqueInfo(long uniqueNo)
        {
            // Accessories are never recorded, so they get null here.
            if (!clothUniqueDic.ContainsKey(uniqueNo))
            {
                return null;
            }

            return clothUniqueDic[uniqueNo];
        }

        //------------------------------------------------------------------------------------
        /*!
        \brief	EquipListResponsePacketの取得
        */
        //---------------------------------------------------------------------------
        Coroutine UpdateEquipData()
        {
            // The response replaces equipListPacket as a whole; only Init requests it.
            return NetManager.inst.ExchangePacket<EquipListResponsePacket>((EquipListResponsePacket obj) =>
            {
                equipListPacket = obj;
            }, new EquipListRequestPacket());
        }

        //------------------------------------------------------------------------------------
        /*!
        \brief	装備品か判別する
        */
        //---------------------------------------------------------------------------
        public bool CheckEquip(long checkUniqueID)
        {
            // Until the equipment response arrives, no item counts as equipped.
            if (null == equipListPacket)
            {
                return false;
            }

            // FindIndex returns -1 when the number is absent, so an index of 0 or more means the
            // unique number is in the equipped list.
            return 0 <= Array.FindIndex(equipListPacket.inEquipItemList, id => id == checkUniqueID);
        }
        public bool CheckEquipAvatarItem(long checkUniqueID)
        {
            if (null == equipListPacket)
            {
                return false;
            }

            // Same check, run against the avatar item list.
            return 0 <= Array.FindIndex(equipListPacket.avatarItemList, id => id == checkUniqueID);
        }

        //------------------------------------------------------------------------------------
        /*!
        \brief	所持リサイクルポイントの取得
        */
        //---------------------------------------------------------------------------
        public IEnumerator UpdatePossessionRecyclePoint()
        {
            // Public so callers can refresh only the point total without reloading the
            // inventories.
            yield return CommonApi.RecyclePointGetPoint ((Recycle.RecycleGetInfoResponsePacket res) =>
            {
                possessionRecyclePoint = res.RecyclePiont;
            });
        }

        //------------------------------------------------------------------------------------
        /*!
        \brief	アイテム変換用データの生成
        */
        //---------------------------------------------------------------------------
        public static Recycle.ExchangeItemInfo[] CreateConvertItemData(ref List<InventoryListResponsePacket.Bag> convertBagList, ref List<InventoryListResponsePacket.Bag> convertWarehouseList, ref List<InventoryListResponsePacket.Bag> convertAvatarGarageList)
        {
            // Builds one exchange entry per selected stack, in list order: bag entries first, then
            // warehouse, then avatar garage. Each count is cast to a byte; the ref lists are read
            // but not changed.
            List<Recycle.ExchangeItemInfo> convertListData = new List<Recycle.ExchangeItemInfo>();

            for (int bagIndex = 0; bagIndex < convertBagList.Count; bagIndex++)
            {
                Recycle.ExchangeItemInfo convertInfo = new Recycle.ExchangeItemInfo(convertBagList[bagIndex].itemUniqueNo, (byte)convertBagList[bagIndex].itemCount);
                convertListData.Add(convertInfo);
            }

            for (int warehouseIndex = 0; warehouseIndex < convertWarehouseList.Count; warehouseIndex++)
            {
                Recycle.ExchangeItemInfo convertInfo = new Recycle.ExchangeItemInfo(convertWarehouseList[warehouseIndex].itemUniqueNo, (byte)convertWarehouseList[warehouseIndex].itemCount);
                convertListData.Add(convertInfo);
            }

            for (int avatarGarageIndex = 0; avatarGarageIndex < convertAvatarGarageList.Count; avatarGarageIndex++)
            {
                Recycle.ExchangeItemInfo convertInfo = new Recycle.ExchangeItemInfo(convertAvatarGarageList[avatarGarageIndex].itemUniqueNo, (byte)convertAvatarGarageList[avatarGarageIndex].itemCount);
                convertListData.Add(convertInfo);
            }

            return convertListData.ToArray();
        }

        //------------------------------------------------------------------------------------
        /*!
        \brief	ソート用の名前リストを取得する
        */
        //---------------------------------------------------------------------------
        public List<string> GetTradeSortNameList()
        {
            List<string> names = new List<string>();

            // Labels come out in the dictionary's own enumeration order.
            foreach(string name in sortKindDic.Values)
            {
                names.Add(name);
            }

            return names;
        }

        //------------------------------------------------------------------------------------
        /*!
        \brief	ソート用名前から区分に変換する
        */
        //---------------------------------------------------------------------------
        public TradeSortKind StringToTradeSortKind(ref string name)
        {
            // Reverse lookup by label: the first pair whose label equals name wins, and a label
            // that matches none gives Default.
            foreach(KeyValuePair<TradeSortKind, string> pair in sortKindDic)
            {
                if(name == pair.Value)
                {
                    return pair.Key;
                }
            }

            return TradeSortKind.Default;
        }

        //------------------------------------------------------------------------------------
        /*!
        \brief	ソートに対応するリサイクルショップの商品一覧を返す
        */
        //---------------------------------------------------------------------------
        public RecycleShopElement[] GetShopElement(TradeSortKind kind)
        {
            // Filtering has no case here and falls through to null; filtered shop lists come from
            // GetFilteringShopElementList instead.
            switch (kind)
            {
                case TradeSortKind.Default:
                    {
                        // Default returns the stored array itself, not a copy, in the catalogue
                        // order read at Init.
                        return shopElements;
                    }

                case TradeSortKind.Point_Desc:
                    {
                        return GetPointSortShopElementArray(false);
                    }

                case TradeSortKind.Point_Asc:
                    {
                        return GetPointSortShopElementArray(true);
                    }

                case TradeSortKind.Sale:
                    {
                        return GetSaleShopElementArray();
                    }

                case TradeSortKind.LimitedTime:
                    {
                        return GetLimitedTimeShopElementArray();
                    }
            }

            return null;
        }

        //------------------------------------------------------------------------------------
        /*!
        \brief	半額アイテムのみの取得
        */
        //---------------------------------------------------------------------------
        private RecycleShopElement[] GetSaleShopElementArray()
        {
            List<RecycleShopElement> saleElements = new List<RecycleShopElement>();

            // Sale items keep their catalogue order.
            for (int index = 0; index < shopElements.Length; index++)
            {
                if (shopElements[index].isSale)
                {
                    saleElements.Add(shopElements[index]);
                }
            }

            return saleElements.ToArray();
        }

        //------------------------------------------------------------------------------------
        /*!
        \brief	入手期限限定アイテムのみの取得
        */
        //---------------------------------------------------------------------------
        private RecycleShopElement[] GetLimitedTimeShopElementArray()
        {
            List<RecycleShopElement> limitedTimeElements = new List<RecycleShopElement>();

            // Limited-time items keep their catalogue order.
            for (int index = 0; index < shopElements.Length; index++)
            {
                if (shopElements[index].isLimitedTime)
                {
                    limitedTimeElements.Add(shopElements[index]);
                }
            }

            return limitedTimeElements.ToArray();
        }

        //------------------------------------------------------------------------------------
        /*!
        \brief	必要ポイントでソートしたリサイクルショップの商品一覧を返す
        */
        //---------------------------------------------------------------------------
        private RecycleShopElement[] GetPointSortShopElementArray(bool isAsc)
        {
            // Sorting a copy leaves shopElements in its default order. Ascending puts needPoint
            // 100 before 300 because 100 - 300 is negative, and descending swaps the operands;
            // List.Sort is not stable, so equal points can come out in either order.
            List<RecycleShopElement> sortElements = new List<RecycleShopElement>(shopElements);
            if (isAsc)
            {
                sortElements.Sort((RecycleShopElement a, RecycleShopElement b) => a.needPoint - b.needPoint);
            }
            else
            {
                sortElements.Sort((RecycleShopElement a, RecycleShopElement b) => b.needPoint - a.needPoint);
            }

            return sortElements.ToArray();
        }

        //------------------------------------------------------------------------------------
        /*!
        \brief	絞り込みソートの結果を返す
        */
        //---------------------------------------------------------------------------
        public InventoryListResponsePacket.Bag[] GetFilteringList(BagKind type, ItemSortFilterWindow.SortFilterSettings filterData)
        {
            List<SortFilterUtil.SortItemInfo> sortItemList = new List<SortFilterUtil.SortItemInfo>();
            CompactDictionary<ItemKind, List<InventoryListResponsePacket.Bag>> targetDic = null;
            // Picks the cached dictionary for the requested location; any other value leaves
            // targetDic null and gives an empty result.
            switch (type)
            {
                case BagKind.Bag:
                    {
                        targetDic = bagItemDic;
                        break;
                    }

                case BagKind.Warehouse:
                    {
                        targetDic = warehouseItemDic;
                        break;
                    }

                case BagKind.AvatarGarage:
                    {
                        targetDic = avatarGarageItemDic;
                        break;
                    }
            }

            if (null != targetDic)
            {
                // Only the ALL list is scanned, so items of every kind are considered and
                // CheckAddItem decides which stay.
                foreach (InventoryListResponsePacket.Bag item in targetDic[ItemKind.ALL])
                {
                    if (!CheckAddItem(item))
                    {
                        continue;
                    }

                    // The Bag is boxed into metaData so it can be recovered after sorting.
                    sortItemList.Add(new SortFilterUtil.SortItemInfo(item.index, item.itemElement, item));
                }
            }

            // 並び替え処理
            SortFilterUtil.ExecFilterSort(ref sortItemList, filterData);

            // ExecFilterSort has reordered and possibly trimmed sortItemList; each entry is
            // unboxed back to a Bag, and one whose metaData is not a Bag is skipped.
            List<InventoryListResponsePacket.Bag> listupBag = new List<InventoryListResponsePacket.Bag>();
            for (int index = 0; index < sortItemList.Count; index++)
            {
                InventoryListResponsePacket.Bag? item_out = sortItemList[index].metaData as InventoryListResponsePacket.Bag?;
                if (item_out != null)
                {
                    listupBag.Add(item_out.Value);
                }
            }

            return listupBag.ToArray();
        }

        //------------------------------------------------------------------------------------
        /*!
        \brief	アイテムを格納対象にするかチェックする
        */
        //---------------------------------------------------------------------------
        private bool CheckAddItem(InventoryListResponsePacket.Bag checkItem)
        {
            // リサイクル可能かチェックする
            if (0 >= checkItem.itemElement.recyclePoint)
            {
                // Items worth zero or fewer recycle points are never listed, even when upgraded
                // items are shown.
                return false;
            }

            // 強化可能アイテムかチェックする
            if (isDispUpgradeItem)
            {
                // With upgraded items shown, any item with recycle points is accepted.
                return true;
            }

            if (!checkItem.itemElement.isEquipUniqueInfo)
            {
                // Items without per-instance equipment data have no upgrade state to check.
                return true;
            }

            if (checkItem.itemElement.isWeapon)
            {
                // Accepted only when the upgrade count is at most 1 and no experience has been
                // gained, so a weapon with inUpgradeCount 2, or one with Exp 5, is hidden. The
                // lookup expects the entry that ItemAllocation recorded.
                return (weaponUniqueDic[checkItem.itemUniqueNo].wepPacket.inUpgradeCount <= 1)
                    && (!(weaponUniqueDic[checkItem.itemUniqueNo].wepPacket.Exp > 0));
            }
            else
            {
                // Non-weapon unique items follow the same rule through the armor table.
                return (clothUniqueDic[checkItem.itemUniqueNo].clothPacket.inUpgradeCount <= 1)
                    && (!(clothUniqueDic[checkItem.itemUniqueNo].clothPacket.Exp > 0));
            }
        }

        /// <summary>
        /// Wraps each catalogue entry with its item definition, keyed by productID, so the shared
        /// filter sort can run on shop items; entries whose itemID has no definition are left out.
        /// </summary>
        public RecycleShopElement[] GetFilteringShopElementList(ItemSortFilterWindow.SortFilterSettings settings)
        {
            List<SortFilterUtil.SortItemInfo> sortItemList = new List<SortFilterUtil.SortItemInfo>();

            for (int index = 0; index < shopElements.Length; index++)
            {
                ItemElement item = GlobalResources.instance.itemData.find(shopElements[index].itemID);
                if (null == item)
                {
                    continue;
                }

                sortItemList.Add(new SortFilterUtil.SortItemInfo(shopElements[index].productID, item, shopElements[index]));
            }

            // 並び替え処理
            SortFilterUtil.ExecFilterSort(ref sortItemList, settings);

            List<RecycleShopElement> resultElements = new List<RecycleShopElement>();
            for (int index = 0; index < sortItemList.Count; index++)
            {
                // metaData holds the RecycleShopElement set above, and any other entry is skipped.
                RecycleShopElement shopElement = sortItemList[index].metaData as RecycleShopElement;
                if (null == shopElement)
                {
                    continue;
                }

                resultElements.Add(shopElement);
            }

            return resultElements.ToArray();
        }

        /// <summary>
        /// Returns how many more of an item the bag can take, based on the first bag stack with the
        /// same itemNo. For example, maxStack 99 with a stack of 40 gives 59, and with no stack at
        /// all it gives the full 99.
        /// </summary>
        public int GetPossibleTradeNum(ItemElement itemInfo)
        {
            List<InventoryListResponsePacket.Bag> bagItemList = bagItemDic[ItemKind.ALL];

            for (int index = 0; index < bagItemList.Count; index++)
            {
                if (bagItemList[index].itemNo != itemInfo.itemNo)
                {
                    continue;
                }

                return  itemInfo.maxStack - bagItemList[index].itemCount;
            }

            return itemInfo.maxStack;
        }
        

        //------------------------------------------------------------------------------------
        /*!
        \brief	リサイクルポイントマネージャの破棄
        */
        //---------------------------------------------------------------------------
        public void Destroy()
        {
            // Calls UnityEngine.Object.Destroy on the host object; the argument selects that
            // overload rather than this method, so the call does not recurse.
            Destroy(gameObject);
        }
    }
}
