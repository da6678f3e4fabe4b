/*
 * Keeps client-side copies of three item collections (bag, warehouse and avatar warehouse) and
 * moves avatar items between them through server requests run as Unity coroutines. Exec builds the
 * manager, fetches all three lists and the equipped-item numbers, then runs the top menu until it
 * closes and destroys the object. Each refresh fetches a raw item array, and ItemAllocation files
 * it into per-kind lists, which GetAvatarList copies, filters and sorts for the menus. The
 * deposit, take-out and shop-transfer flows show a connect dialog around their server calls,
 * refresh the lists after a change, and finish with a message window before invoking the caller's
 * callback.
 */
namespace AvatarWareHouse
{
    using AvatarGarage;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// A MonoBehaviour so that coroutines can run on it. One instance lives on its own GameObject
    /// for as long as Exec runs and is reachable through Instance.
    /// </summary>
    public class AvatarWarehouseManager : MonoBehaviour
    {
        /// <summary>
        /// Assigned only by Exec and cleared when Exec ends, so Instance is null outside that run.
        /// Create alone does not set it.
        /// </summary>
        private static AvatarWarehouseManager inst;
        /// <summary>
        /// Largest number of items sent in one deposit request; DepositAvatarWarehouse splits
        /// bigger selections into batches of this size. Init reads it from the constants table and
        /// uses 30 when the constant is absent.
        /// </summary>
        private int one_transferLimit;
        /// <summary>
        /// Only used to format the shop-transfer messages. Init reads it from the constants table
        /// and uses 50 when the constant is absent.
        /// </summary>
        private int shopToAvatarWareHouse_One_transferLimit;
        /// <summary>
        /// Raw flag from the constants table, 0 when absent; IsDispShopBoxTransferButton treats
        /// only the value 1 as on.
        /// </summary>
        private int isDispTransferButton;
        [SerializeField]
        public CompactDictionary<AvatarKind, List<InventoryListResponsePacket.Bag>> bagItemDic;
        /// <summary>
        /// Bag capacity as reported by the inventory response, not counted from the lists.
        /// </summary>
        private int bagMaxFrame;
        /// <summary>
        /// Used bag slots as reported by the server, which can differ from the number of filed
        /// entries because ItemAllocation skips non-avatar items.
        /// </summary>
        private int bagUseFrame;
        /// <summary>
        /// Sum of weight times count over every bag entry, avatar or not, recomputed on each
        /// UpdateBagList.
        /// </summary>
        private int weight;
        [SerializeField]
        public CompactDictionary<AvatarKind, List<InventoryListResponsePacket.Bag>> warehouseItemDic;
        /// <summary>
        /// Warehouse capacity from the garage listing. The matching used count is the length of the
        /// returned array, including items that ItemAllocation leaves out.
        /// </summary>
        private int warehouseMaxFrame;
        private int warehouseUseFrame;
        [SerializeField]
        public CompactDictionary<AvatarKind, List<InventoryListResponsePacket.Bag>> avatarWarehouseItemDic;
        /// <summary>
        /// Capacity and used count come from the garage info response. DepositAvatarWarehouse
        /// checks their difference before it sends anything.
        /// </summary>
        private int avatarWarehouseMaxFrame;
        private int avatarWarehouseUseFrame;
        /// <summary>
        /// Unique numbers of equipped avatar items. The field is null until UpdateEquipList
        /// completes, and CheckEquip scans it.
        /// </summary>
        private long[] equipList;

        /// <summary>
        /// Looks up each entry's item data and appends avatar items to the matching per-kind lists.
        /// It only appends, so the callers clear the lists first. Entries whose item is not found
        /// or is not an avatar item go into no list, though their itemElement is still set.
        /// </summary>
        private void ItemAllocation(CompactDictionary<AvatarKind, List<InventoryListResponsePacket.Bag>> dstList, InventoryListResponsePacket.Bag[] list)
        {
            for (int i = 0; i < list.Length; i++)
            {
                // The looked-up data is stored on the entry itself, so names, weights and sort
                // keys are read later without another lookup.
                list[i].itemElement = GlobalResources.instance.itemData.find(list[i].itemNo);
                if ((list[i].itemElement != null) && list[i].itemElement.isAvatar)
                {
                    // Every avatar item goes into All, whatever its category, which is why a
                    // filter on All shows everything.
                    dstList[AvatarKind.All].Add(list[i]);
                    // The weapon test runs first and ends in continue, so an item flagged both as
                    // weapon and as armor is filed only as a weapon.
                    if (list[i].itemElement.isAvatarWeapon)
                    {
                        dstList[AvatarKind.Weapon].Add(list[i]);
                        // Sub-kind numbers mean different things per category: weapon sub-kind 3
                        // goes to Two_Hand_Sword, while armor sub-kind 3 goes to Under_Body. A
                        // weapon sub-kind with no case stays only in All and Weapon. Example:
                        // sub-kind 0x12 lands in All, Weapon and Knuckle.
                        switch (list[i].itemElement.ItemSubKindId)
                        {
                            case 1:
                                dstList[AvatarKind.Short_Sword].Add(list[i]);
                                break;

                            case 2:
                                dstList[AvatarKind.Sword].Add(list[i]);
                                break;

                            case 5:
                                dstList[AvatarKind.Ax].Add(list[i]);
                                break;

                            case 6:
                                dstList[AvatarKind.Gun].Add(list[i]);
                                break;

                            case 8:
                                dstList[AvatarKind.Cane].Add(list[i]);
                                break;

                            case 0x12:
                                dstList[AvatarKind.Knuckle].Add(list[i]);
                                break;

                            case 3:
                                dstList[AvatarKind.Two_Hand_Sword].Add(list[i]);
                                break;

                            case 7:
                                dstList[AvatarKind.Two_Hand_Bow].Add(list[i]);
                                break;

                            case 10:
                                dstList[AvatarKind.Two_Hand_Gun].Add(list[i]);
                                break;

                            case 13:
                                dstList[AvatarKind.Two_Hand_Spear].Add(list[i]);
                                break;

                            case 4:
                                dstList[AvatarKind.Blunt].Add(list[i]);
                                break;

                            case 0x11:
                                dstList[AvatarKind.MagicTool].Add(list[i]);
                                break;

                            case 14:
                                dstList[AvatarKind.Spear].Add(list[i]);
                                break;

                            case 0x13:
                                dstList[AvatarKind.One_Hand_Cane].Add(list[i]);
                                break;
                        }
                        continue;
                    }
                    if (list[i].itemElement.isAvatarArmor)
                    {
                        dstList[AvatarKind.Cloth].Add(list[i]);
                        // An armor sub-kind with no case stays only in All and Cloth.
                        switch (list[i].itemElement.ItemSubKindId)
                        {
                            case 3:
                                dstList[AvatarKind.Under_Body].Add(list[i]);
                                break;

                            case 0x3d:
                                dstList[AvatarKind.CompositeHTU].Add(list[i]);
                                break;

                            case 0x3e:
                                dstList[AvatarKind.CompositeHT].Add(list[i]);
                                break;

                            case 0x3f:
                                dstList[AvatarKind.CompositeTU].Add(list[i]);
                                break;

                            case 1:
                                dstList[AvatarKind.Head].Add(list[i]);
                                break;

                            case 4:
                                dstList[AvatarKind.Accessory].Add(list[i]);
                                break;

                            case 0x34:
                                dstList[AvatarKind.Shield].Add(list[i]);
                                break;

                            case 2:
                                dstList[AvatarKind.Top_Body].Add(list[i]);
                                break;

                            case 0x48:
                                dstList[AvatarKind.CompositeAll].Add(list[i]);
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Makes a new GameObject carrying the manager and runs Init on it, so the dictionaries and
        /// limits are ready before any refresh.
        /// </summary>
        public static AvatarWarehouseManager Create()
        {
            GameObject target = new GameObject("AvatarWarehouseManager");
            AvatarWarehouseManager component = target.AddComponent<AvatarWarehouseManager>();
            component.Init();
            return component;
        }

        /// <summary>
        /// Deposits bag items, then warehouse items, into the avatar warehouse. Each side is sent
        /// in batches of at most one_transferLimit. The method then refreshes the lists and reports
        /// the outcome in an OK window before calling dst. Both arrays must be non-null, and either
        /// may be empty.
        /// </summary>
        public IEnumerator DepositAvatarWarehouse(Action dst, InventoryListResponsePacket.Bag[] depositBagList, InventoryListResponsePacket.Bag[] depositWarehouseList)
        {
            // An empty callback stands in, so the later dst() calls need no null checks.
            if (dst == null)
            {
                dst = () => {
                };
            }
            // Refuses the whole deposit without contacting the server when the free slots can't
            // hold everything. Example: capacity 100 with 95 used, and 3 bag items plus 4
            // warehouse items to deposit. Only 5 slots are free and 7 are needed, so only the
            // error window appears.
            if ((this.AvatarWarehouseMaxFrame - this.AvatarWarehouseUseFrame) < (depositBagList.Length + depositWarehouseList.Length))
            {
                OkWindowExec wnd = OkWindowExec.Create(delegate (bool res) {
                }, StringTable.GetStringTable((StringTable.TableData)5449), StringTable.GetStringTable((StringTable.TableData)5452));
                while (wnd != null)
                {
                    yield return null;
                }
                dst();
                yield break;
            }
            CommonUtilBase.CreateConnectDialog();
            // Starts as ERR when there is something to send, so it turns OK only if a request
            // reports OK. With nothing to send it counts as success for the final message.
            ServerApiResult errorCode = (depositBagList.Length > 0) ? ServerApiResult.ERR : ServerApiResult.GAMEAPIRESULT_OK;
            // One buffer is shared by all full batches of both lists. DepositReqest copies the
            // unique numbers into its own request list before yielding, so refilling the buffer
            // for the next batch leaves an already-sent request unchanged.
            InventoryListResponsePacket.Bag[] transfer = null;
            if (depositBagList.Length > 0)
            {
                if (depositBagList.Length > this.one_transferLimit)
                {
                    if (transfer == null)
                    {
                        transfer = new InventoryListResponsePacket.Bag[this.one_transferLimit];
                    }
                    // Example with a limit of 30 and 65 items: two full batches cover indexes 0–29
                    // and 30–59, then the remainder step sends the last 5.
                    int transferNum = depositBagList.Length / this.one_transferLimit;
                    for (int i = 0; i < transferNum; i++)
                    {
                        System.Array.Copy(depositBagList, i * this.one_transferLimit, transfer, 0, this.one_transferLimit);
                        yield return this.DepositReqest(delegate (ServerApiResult res) {
                            errorCode = res;
                        }, transfer, InventoryType.BAG);
                        // Stops at the first failing batch. The remainder step below is then
                        // skipped as well, and the failing result is kept for the message.
                        if (errorCode != ServerApiResult.GAMEAPIRESULT_OK)
                        {
                            break;
                        }
                    }
                    if (errorCode == ServerApiResult.GAMEAPIRESULT_OK)
                    {
                        // When the length is an exact multiple of the limit, the remainder is 0.
                        // DepositReqest then returns at once without calling its callback, so
                        // errorCode keeps the OK from the last full batch.
                        int remainingNum = depositBagList.Length % this.one_transferLimit;
                        InventoryListResponsePacket.Bag[] remainingItem = new InventoryListResponsePacket.Bag[remainingNum];
                        System.Array.Copy(depositBagList, transferNum * this.one_transferLimit, remainingItem, 0, remainingNum);
                        yield return this.DepositReqest(delegate (ServerApiResult res) {
                            errorCode = res;
                        }, remainingItem, InventoryType.BAG);
                    }
                }
                else
                {
                    yield return this.DepositReqest(delegate (ServerApiResult res) {
                        errorCode = res;
                    }, depositBagList, InventoryType.BAG);
                }
            }
            // Warehouse items follow the same batching with errorCode2 and InventoryType.GARAGE,
            // and they are sent even if the bag deposit failed.
            ServerApiResult errorCode2 = (depositWarehouseList.Length > 0) ? ServerApiResult.ERR : ServerApiResult.GAMEAPIRESULT_OK;
            if (depositWarehouseList.Length > 0)
            {
                if (depositWarehouseList.Length > this.one_transferLimit)
                {
                    if (transfer == null)
                    {
                        transfer = new InventoryListResponsePacket.Bag[this.one_transferLimit];
                    }
                    int num3 = depositWarehouseList.Length / this.one_transferLimit;
                    for (int i = 0; i < num3; i++)
                    {
                        System.Array.Copy(depositWarehouseList, i * this.one_transferLimit, transfer, 0, this.one_transferLimit);
                        yield return this.DepositReqest(delegate (ServerApiResult res) {
                            errorCode2 = res;
                        }, transfer, InventoryType.GARAGE);
                        if (errorCode2 != ServerApiResult.GAMEAPIRESULT_OK)
                        {
                            break;
                        }
                    }
                    if (errorCode2 == ServerApiResult.GAMEAPIRESULT_OK)
                    {
                        int num4 = depositWarehouseList.Length % this.one_transferLimit;
                        InventoryListResponsePacket.Bag[] bagArray3 = new InventoryListResponsePacket.Bag[num4];
                        System.Array.Copy(depositWarehouseList, num3 * this.one_transferLimit, bagArray3, 0, num4);
                        yield return this.DepositReqest(delegate (ServerApiResult res) {
                            errorCode2 = res;
                        }, bagArray3, InventoryType.GARAGE);
                    }
                }
                else
                {
                    yield return this.DepositReqest(delegate (ServerApiResult res) {
                        errorCode2 = res;
                    }, depositWarehouseList, InventoryType.GARAGE);
                }
            }
            // The lists are refreshed whether or not a batch failed, so the lists and counts
            // reflect the server's state after a partial deposit as well.
            yield return this.UpdateAvatarItemList();
            CommonUtilBase.DeleteConnectDialog();
            string titleText = StringTable.GetStringTable((StringTable.TableData)5434);
            string messageText = string.Empty;
            // Any failure gives the error title with a text chosen by GetDepositErrorText. On
            // success, a total below 2 formats the item's name into the message, and larger totals
            // format the combined count.
            if ((errorCode != ServerApiResult.GAMEAPIRESULT_OK) || (errorCode2 != ServerApiResult.GAMEAPIRESULT_OK))
            {
                titleText = StringTable.GetStringTable((StringTable.TableData)5449);
                messageText = this.GetDepositErrorText(errorCode, errorCode2);
            }
            else if ((depositBagList.Length + depositWarehouseList.Length) < 2)
            {
                string itemName = (depositBagList.Length == 0) ? depositWarehouseList[0].itemElement.jpName : depositBagList[0].itemElement.jpName;
                messageText = string.Format(StringTable.GetStringTable((StringTable.TableData)5450), itemName);
            }
            else
            {
                messageText = string.Format(StringTable.GetStringTable((StringTable.TableData)5451), depositBagList.Length + depositWarehouseList.Length);
            }
            OkWindowExec okWindow = OkWindowExec.Create(delegate (bool res) {
            }, titleText, messageText);
            while (okWindow != null)
            {
                yield return null;
            }
            dst();
        }

        /// <summary>
        /// Sends one put request to the given inventory type, listing each entry as its unique
        /// number with quantity 1, and passes the server's result to dst. An empty array returns at
        /// once without calling dst, so the caller keeps its previous result.
        /// </summary>
        private IEnumerator DepositReqest(Action<ServerApiResult> dst, InventoryListResponsePacket.Bag[] depositList, InventoryType type)
        {
            if (depositList.Length <= 0)
            {
                yield break;
            }
            if (dst == null)
            {
                dst = res => {
                };
            }
            List<AvatarInventoryRequestInfo> reqList = new List<AvatarInventoryRequestInfo>();
            for (int i = 0; i < depositList.Length; i++)
            {
                AvatarInventoryRequestInfo item = new AvatarInventoryRequestInfo(depositList[i].itemUniqueNo, 1);
                reqList.Add(item);
            }
            // Stays ERR unless the response callback runs and overwrites it.
            ServerApiResult result = ServerApiResult.ERR;
            yield return NetManager.inst.ExchangePacket<AvatarGaragePutItemResponsePacket>(delegate (AvatarGaragePutItemResponsePacket obj) {
                result = obj.Result;
            }, new AvatarGaragePutItemRequestPacket(type, reqList.ToArray()));
            dst(result);
        }

        /// <summary>
        /// Opens the deposit menu and waits until its object no longer exists, then calls res,
        /// which must be non-null.
        /// </summary>
        public IEnumerator DepositMenuTask(Action res)
        {
            GameObject obj2 = AvatarWarehouseDepositMenu.Create();
            while (obj2 != null)
            {
                yield return null;
            }
            res();
        }

        /// <summary>
        /// Takes items out of the avatar warehouse into the bag or the warehouse, depending on
        /// type, with a single request whatever the count. drawerList needs at least one entry
        /// because the success message names its first item. The lists are refreshed only on
        /// success.
        /// </summary>
        public IEnumerator DrawerAvatarWarehouse(Action dst, InventoryListResponsePacket.Bag[] drawerList, InventoryType type)
        {
            if (dst == null)
            {
                dst = () => {
                };
            }
            List<AvatarInventoryRequestInfo> reqList = new List<AvatarInventoryRequestInfo>();
            for (int i = 0; i < drawerList.Length; i++)
            {
                AvatarInventoryRequestInfo item = new AvatarInventoryRequestInfo(drawerList[i].itemUniqueNo, 1);
                reqList.Add(item);
            }
            CommonUtilBase.CreateConnectDialog();
            ServerApiResult result = ServerApiResult.ERR;
            yield return NetManager.inst.ExchangePacket<AvatarGarageTakeOutItemResponsePacket>(obj => {
                result = obj.Result;
            }, new AvatarGarageTakeOutItemRequestPacket(type, reqList.ToArray()));
            string titleText = StringTable.GetStringTable((StringTable.TableData)5456);
            string messageText = string.Empty;
            if (result == ServerApiResult.GAMEAPIRESULT_OK)
            {
                // On success the connect dialog is closed only after the reload, so it stays up
                // while the three lists refresh.
                yield return this.UpdateAvatarItemList();
                CommonUtilBase.DeleteConnectDialog();
                if (type == InventoryType.BAG)
                {
                    messageText = string.Format(StringTable.GetStringTable((StringTable.TableData)5458), drawerList[0].itemElement.jpName);
                }
                else
                {
                    messageText = string.Format(StringTable.GetStringTable((StringTable.TableData)5459), drawerList[0].itemElement.jpName);
                }
            }
            else
            {
                CommonUtilBase.DeleteConnectDialog();
                titleText = StringTable.GetStringTable((StringTable.TableData)5449);
                // A capacity-over result picks a text by destination. A weight-over result uses
                // the same text as the bag capacity case for either type. Any other failure leaves
                // the message empty under the error title.
                if (result == ServerApiResult.AVATAR_GARAGE_BAG_CAPACITY_OVER)
                {
                    messageText = (type == InventoryType.BAG) ? StringTable.GetStringTable((StringTable.TableData)5460) : StringTable.GetStringTable((StringTable.TableData)5461);
                }
                else if (result == ServerApiResult.AVATAR_GARAGE_WEIGHT_OVER)
                {
                    messageText = StringTable.GetStringTable((StringTable.TableData)5460);
                }
            }
            OkWindowExec okWindow = OkWindowExec.Create(delegate (bool res) {
            }, titleText, messageText);
            while (okWindow != null)
            {
                yield return null;
            }
            dst();
        }

        /// <summary>
        /// Opens the take-out menu, waits until its object no longer exists, then calls res.
        /// </summary>
        public IEnumerator DrawerMenuTask(Action res)
        {
            GameObject obj2 = AvatarWarehouseDrawerMenu.Create();
            while (obj2 != null)
            {
                yield return null;
            }
            res();
        }

        /// <summary>
        /// Runs a whole session. It sets the static instance, loads the item lists and then the
        /// equip list under one connect dialog, and runs the top menu. When the menu closes it
        /// destroys the manager and clears Instance. The loading comes before the menu because
        /// menus read the lists and CheckEquip needs equipList.
        /// </summary>
        public static IEnumerator Exec()
        {
            inst = Create();
            inst.Init();
            CommonUtilBase.CreateConnectDialog();
            yield return inst.StartCoroutine(inst.UpdateAvatarItemList());
            yield return inst.StartCoroutine(inst.UpdateEquipList());
            CommonUtilBase.DeleteConnectDialog();
            yield return inst.StartCoroutine(inst.TopMenuExec(delegate {
            }));
            UnityEngine.Object.Destroy(inst.gameObject);
            inst = null;
        }

        /// <summary>
        /// Opens the filter menu with the current settings and hands dst to the menu. This
        /// coroutine never calls dst itself; it only waits until the menu object is gone.
        /// </summary>
        public IEnumerator FilterMenuTask(Action<FilterData, bool> dst, FilterData nowData)
        {
            GameObject obj2 = AvatarWarehouseFilterMenu.Create(dst, nowData);
            while (obj2 != null)
            {
                yield return null;
            }
        }

        /// <summary>
        /// A default FilterData means kind All, no search word and no sort, so this returns the
        /// whole All list in stored order.
        /// </summary>
        public InventoryListResponsePacket.Bag[] GetAvatarList(AvatarListType listType)
        {
            return this.GetAvatarList(listType, new FilterData());
        }

        /// <summary>
        /// Builds a new array from the chosen dictionary's list for filter.kind. The entries are
        /// copied into a fresh list first, so the search and sort leave the stored lists untouched.
        /// The search and the sort are applied only when they are set.
        /// </summary>
        public InventoryListResponsePacket.Bag[] GetAvatarList(AvatarListType listType, FilterData filter)
        {
            List<InventoryListResponsePacket.Bag> list = new List<InventoryListResponsePacket.Bag>();
            switch (listType)
            {
                case AvatarListType.Bag:
                    list.AddRange(this.bagItemDic[filter.kind]);
                    break;

                case AvatarListType.Warehouse:
                    list.AddRange(this.warehouseItemDic[filter.kind]);
                    break;

                case AvatarListType.AvatarWarehouse:
                    list.AddRange(this.avatarWarehouseItemDic[filter.kind]);
                    break;
            }
            // An empty search word skips searching, whatever the search type.
            if (filter.searchWord != string.Empty)
            {
                // KeyWord keeps names that contain the word, and Match keeps only exact names.
                // Example: the word "Sword" keeps "Long Sword" under KeyWord but only "Sword"
                // under Match.
                if (filter.search == FilterData.SearchType.KeyWord)
                {
                    list.RemoveAll(delegate (InventoryListResponsePacket.Bag arg) {
                        InventoryListResponsePacket.Bag bag = arg;
                        return !bag.itemElement.jpName.Contains(filter.searchWord);
                    });
                }
                else
                {
                    list.RemoveAll(delegate (InventoryListResponsePacket.Bag arg) {
                        InventoryListResponsePacket.Bag bag = arg;
                        return bag.itemElement.jpName != filter.searchWord;
                    });
                }
            }
            // The sort key is hurigana, falling back to jpName when hurigana is empty.
            // string.Compare here is culture-sensitive. Ties are broken by ascending index, which
            // gives equal names a fixed order even though List.Sort is not stable.
            if (filter.sort != FilterData.SortType.None)
            {
                if (filter.sort == FilterData.SortType.AtoZ)
                {
                    list.Sort(delegate (InventoryListResponsePacket.Bag obj1, InventoryListResponsePacket.Bag obj2) {
                        string hurigana = (obj1.itemElement.hurigana != string.Empty) ? obj1.itemElement.hurigana : obj1.itemElement.jpName;
                        string b = (obj2.itemElement.hurigana != string.Empty) ? obj2.itemElement.hurigana : obj2.itemElement.jpName;
                        int num = string.Compare(hurigana, b);
                        if (num == 0)
                        {
                            num = obj1.index - obj2.index;
                        }
                        return num;
                    });
                }
                else
                {
                    list.Sort(delegate (InventoryListResponsePacket.Bag obj1, InventoryListResponsePacket.Bag obj2) {
                        string str = (obj1.itemElement.hurigana != string.Empty) ? obj1.itemElement.hurigana : obj1.itemElement.jpName;
                        string strB = (obj2.itemElement.hurigana != string.Empty) ? obj2.itemElement.hurigana : obj2.itemElement.jpName;
                        // The arguments are swapped to sort descending, but the tie-break below
                        // still orders by ascending index.
                        int num = string.Compare(strB, str);
                        if (num == 0)
                        {
                            num = obj1.index - obj2.index;
                        }
                        return num;
                    });
                }
            }
            return list.ToArray();
        }

        /// <summary>
        /// Picks the error text for a deposit in which at least one side failed. A capacity-over
        /// result on either side wins, whether one or both sides failed. Two failures of other
        /// kinds share one text. A single failure of another kind gives a text for the bag side or
        /// the warehouse side.
        /// </summary>
        private string GetDepositErrorText(ServerApiResult bagResult, ServerApiResult warehouseResult)
        {
            if ((bagResult != ServerApiResult.GAMEAPIRESULT_OK) && (warehouseResult != ServerApiResult.GAMEAPIRESULT_OK))
            {
                if ((bagResult == ServerApiResult.AVATAR_GARAGE_BAG_CAPACITY_OVER) || (warehouseResult == ServerApiResult.AVATAR_GARAGE_BAG_CAPACITY_OVER))
                {
                    return StringTable.GetStringTable((StringTable.TableData)5452);
                }
                return StringTable.GetStringTable((StringTable.TableData)5453);
            }
            if ((bagResult == ServerApiResult.AVATAR_GARAGE_BAG_CAPACITY_OVER) || (warehouseResult == ServerApiResult.AVATAR_GARAGE_BAG_CAPACITY_OVER))
            {
                return StringTable.GetStringTable((StringTable.TableData)5452);
            }
            if (bagResult != ServerApiResult.GAMEAPIRESULT_OK)
            {
                return StringTable.GetStringTable((StringTable.TableData)5454);
            }
            return StringTable.GetStringTable((StringTable.TableData)5455);
        }

        /// <summary>
        /// Creates a list for each of the 26 kinds (0x1a is 26, All through CompositeAll, with MAX
        /// excluded) in all three dictionaries, then reads the limits. This must run before any
        /// refresh or lookup because ItemAllocation and GetAvatarList index the dictionaries
        /// directly. Calling it again replaces them with empty ones.
        /// </summary>
        public void Init()
        {
            this.bagItemDic = new CompactDictionary<AvatarKind, List<InventoryListResponsePacket.Bag>>();
            this.warehouseItemDic = new CompactDictionary<AvatarKind, List<InventoryListResponsePacket.Bag>>();
            this.avatarWarehouseItemDic = new CompactDictionary<AvatarKind, List<InventoryListResponsePacket.Bag>>();
            for (int i = 0; i < 0x1a; i++)
            {
                this.bagItemDic.Add((AvatarKind)i, new List<InventoryListResponsePacket.Bag>());
                this.warehouseItemDic.Add((AvatarKind)i, new List<InventoryListResponsePacket.Bag>());
                this.avatarWarehouseItemDic.Add((AvatarKind)i, new List<InventoryListResponsePacket.Bag>());
            }
            ConstElement element = GlobalResources.instance.constData.Find(GameConstants.AVATAR_WAREHOUSE_ONE_TRANSFER_MAX);
            // Only the first value of the constant is parsed as an int; for example "40" gives a
            // limit of 40.
            this.one_transferLimit = (element != null) ? int.Parse(element.value[0]) : 30;
            ConstElement element2 = GlobalResources.instance.constData.Find(GameConstants.AVATAR_WAREHOUSE_SHOP_BUTTON_FLAG);
            this.isDispTransferButton = (element2 != null) ? int.Parse(element2.value[0]) : 0;
            ConstElement element3 = GlobalResources.instance.constData.Find(GameConstants.AVATAR_WAREHOUSE_SHOP_ONE_TRANSFER_MAX);
            this.shopToAvatarWareHouse_One_transferLimit = (element3 != null) ? int.Parse(element3.value[0]) : 50;
        }

        /// <summary>
        /// Linear scan of the equipped unique numbers. It requires UpdateEquipList to have run,
        /// since equipList starts out null.
        /// </summary>
        public bool CheckEquip(long uniqueNo)
        {
            for (int i = 0; i < this.equipList.Length; i++)
            {
                if (this.equipList[i] == uniqueNo)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Opens the top menu, waits until its object no longer exists, then calls res.
        /// </summary>
        public IEnumerator TopMenuExec(Action res)
        {
            GameObject obj2 = AvatarWarehouseTopMenu.Create();
            while (obj2 != null)
            {
                yield return null;
            }
            res();
        }

        /// <summary>
        /// Asks for confirmation, then asks the server to move items from the shop box into the
        /// avatar warehouse. It refreshes the lists on success and reports the result in an OK
        /// window before calling res.
        /// </summary>
        public IEnumerator TransferShopBoxToAvatarWarehouseExec(Action res)
        {
            if (res == null)
            {
                res = () => {
                };
            }
            bool isOK = false;
            YesNoWindow wnd = YesNoWindow.Create(delegate (bool result) {
                isOK = result;
            });
            string messageText = string.Format(StringTable.GetStringTable((StringTable.TableData)5463), this.shopToAvatarWareHouse_One_transferLimit);
            wnd.SetText(StringTable.GetStringTable((StringTable.TableData)5508), messageText);
            wnd.SetButtonText(StringTable.GetStringTable((StringTable.TableData)11), StringTable.GetStringTable((StringTable.TableData)2));
            // Waits for the window to deactivate once it has been answered, then destroys it here.
            while (wnd.gameObject.activeSelf)
            {
                yield return null;
            }
            UnityEngine.Object.Destroy(wnd.gameObject);
            // Declining sends no request and only calls res.
            if (!isOK)
            {
                res();
                yield break;
            }
            CommonUtilBase.CreateConnectDialog();
            AvatarGarageMoveFromShopResponsePacket response = null;
            yield return NetManager.inst.ExchangePacket<AvatarGarageMoveFromShopResponsePacket>(obj => {
                response = obj;
            }, new AvatarGarageMoveFromShopRequestPacket());
            // Lists are reloaded only when the move succeeded, and the connect dialog stays up
            // during the reload.
            if (response.Result == ServerApiResult.GAMEAPIRESULT_OK)
            {
                yield return this.UpdateAvatarItemList();
            }
            CommonUtilBase.DeleteConnectDialog();
            string text = string.Empty;
            string titleText = string.Empty;
            switch (response.Result)
            {
                case ServerApiResult.GAMEAPIRESULT_OK:
                    titleText = StringTable.GetStringTable((StringTable.TableData)5508);
                    break;

                case ServerApiResult.AVATAR_GARAGE_BAG_CAPACITY_OVER:
                    titleText = StringTable.GetStringTable((StringTable.TableData)5449);
                    text = StringTable.GetStringTable((StringTable.TableData)5452);
                    break;

                default:
                    titleText = StringTable.GetStringTable((StringTable.TableData)5449);
                    text = StringTable.GetStringTable((StringTable.TableData)5465);
                    break;
            }
            // On success the title from the switch stays and the text is replaced. Zero moved
            // formats the per-transfer limit into the text; otherwise the moved count is used, so
            // SuccessCount 12 formats 12.
            if (response.Result == ServerApiResult.GAMEAPIRESULT_OK)
            {
                if (response.SuccessCount == 0)
                {
                    text = string.Format(StringTable.GetStringTable((StringTable.TableData)5466), this.shopToAvatarWareHouse_One_transferLimit);
                }
                else
                {
                    text = string.Format(StringTable.GetStringTable((StringTable.TableData)5464), response.SuccessCount);
                }
            }
            OkWindowExec okWindow = OkWindowExec.Create(delegate (bool dst) {
            }, titleText, text);
            while (okWindow != null)
            {
                yield return null;
            }
            res();
        }

        /// <summary>
        /// Reloads in a fixed order: bag, then warehouse, then avatar warehouse. Each step waits
        /// for its response before the next begins.
        /// </summary>
        public IEnumerator UpdateAvatarItemList()
        {
            yield return this.UpdateBagList();
            yield return this.UpdateWarehouseList();
            yield return this.UpdateAvatarWarehouseList();
        }

        /// <summary>
        /// Sets the capacity and used count from the response, then clears and refills the per-kind
        /// lists. If the response callback never runs, bagArray stays empty and so do the lists.
        /// </summary>
        public IEnumerator UpdateAvatarWarehouseList()
        {
            InventoryListResponsePacket.Bag[] bagArray = new InventoryListResponsePacket.Bag[0];
            yield return NetManager.inst.ExchangePacket<AvatarGarageGetInfoResponsePacket>(delegate (AvatarGarageGetInfoResponsePacket obj) {
                this.avatarWarehouseMaxFrame = obj.Capacity;
                this.avatarWarehouseUseFrame = obj.GarageItems.Length;
                bagArray = obj.GarageItems;
            }, new AvatarGarageGetInfoRequestPacket());
            if (this.avatarWarehouseItemDic.Count > 0)
            {
                // Clears all 26 kind lists before refilling. ItemAllocation only appends, so
                // without this every refresh would duplicate entries.
                for (int i = 0; i < 0x1a; i++)
                {
                    this.avatarWarehouseItemDic[(AvatarKind)i].Clear();
                }
            }
            this.ItemAllocation(this.avatarWarehouseItemDic, bagArray);
        }

        public IEnumerator UpdateBagList()
        {
            // Bag entries and both frame counts come from the inventory list response. The array
            // defaults to empty, so a callback that never runs leaves the lists and the weight at
            // zero.
            InventoryListResponsePacket.Bag[] bagArray = new InventoryListResponsePacket.Bag[0];
            yield return CommonApi.GetInventoryItemListStart(delegate (InventoryListResponsePacket obj) {
                bagArray = obj.inBag;
                this.bagUseFrame = obj.inBagItemCount;
                this.bagMaxFrame = obj.inBagFrameCount;
            });
            if (this.bagItemDic.Count > 0)
            {
                for (int i = 0; i < 0x1a; i++)
                {
                    this.bagItemDic[(AvatarKind)i].Clear();
                }
            }
            this.ItemAllocation(this.bagItemDic, bagArray);
            // Example: an entry of weight 3 with count 4 and one of weight 5 with count 1 give a
            // weight of 17.
            this.weight = 0;
            for (int j = 0; j < bagArray.Length; j++)
            {
                this.weight += bagArray[j].itemElement.weight * bagArray[j].itemCount;
            }
        }

        /// <summary>
        /// Replaces equipList with the equipped avatar numbers that CheckEquip searches.
        /// </summary>
        public IEnumerator UpdateEquipList()
        {
            yield return NetManager.inst.ExchangePacket<EquipListResponsePacket>(delegate (EquipListResponsePacket obj) {
                this.equipList = obj.avatarItemList;
            }, new EquipListRequestPacket());
        }

        /// <summary>
        /// The garage listing supplies both the entries and the capacity. The used count is taken
        /// as the array length.
        /// </summary>
        public IEnumerator UpdateWarehouseList()
        {
            InventoryListResponsePacket.Bag[] bagArray = new InventoryListResponsePacket.Bag[0];
            yield return CommonApi.ListupGarageStart(delegate (InventoryListResponsePacket.Bag[] list, int capacity) {
                this.warehouseMaxFrame = capacity;
                this.warehouseUseFrame = list.Length;
                bagArray = list;
            });
            if (this.warehouseItemDic.Count > 0)
            {
                for (int i = 0; i < 0x1a; i++)
                {
                    this.warehouseItemDic[(AvatarKind)i].Clear();
                }
            }
            this.ItemAllocation(this.warehouseItemDic, bagArray);
        }

        public bool IsDispShopBoxTransferButton
        {
            get
            {
                // True only for the value 1; any other value, including the missing-constant
                // default of 0, hides the button.
                return ((this.isDispTransferButton == 1) ? true : false);
            }
        }

        public static AvatarWarehouseManager Instance
        {
            get
            {
                // Non-null only while Exec is running.
                return inst;
            }
        }

        public int BagMaxFrame
        {
            get
            {
                return this.bagMaxFrame;
            }
        }

        public int BagUseFrame
        {
            get
            {
                return this.bagUseFrame;
            }
        }

        public int BagWeight
        {
            get
            {
                return this.weight;
            }
        }

        public int WarehouseMaxFrame
        {
            get
            {
                return this.warehouseMaxFrame;
            }
        }

        public int WarehouseUseFrame
        {
            get
            {
                return this.warehouseUseFrame;
            }
        }

        public int AvatarWarehouseMaxFrame
        {
            get
            {
                return this.avatarWarehouseMaxFrame;
            }
        }

        public int AvatarWarehouseUseFrame
        {
            get
            {
                return this.avatarWarehouseUseFrame;
            }
        }

        /// <summary>
        /// Values 0 to 25 key the per-kind lists. MAX equals 26, the count used by the 0x1a loops,
        /// and has no list of its own.
        /// </summary>
        public enum AvatarKind
        {
            All,
            Weapon,
            Cloth,
            Short_Sword,
            Sword,
            Two_Hand_Sword,
            Blunt,
            Ax,
            Gun,
            Two_Hand_Bow,
            Cane,
            Two_Hand_Gun,
            Spear,
            Two_Hand_Spear,
            Knuckle,
            One_Hand_Cane,
            MagicTool,
            Shield,
            Head,
            Top_Body,
            Under_Body,
            Accessory,
            CompositeHTU,
            CompositeHT,
            CompositeTU,
            CompositeAll,
            MAX
        }

        /// <summary>
        /// Chooses which of the three dictionaries GetAvatarList reads.
        /// </summary>
        public enum AvatarListType
        {
            Bag,
            Warehouse,
            AvatarWarehouse
        }

        /// <summary>
        /// Filter settings passed between the filter menu and GetAvatarList. The defaults mean no
        /// filtering.
        /// </summary>
        public class FilterData
        {
            public AvatarWarehouseManager.AvatarKind kind = AvatarWarehouseManager.AvatarKind.All;
            public AvatarWarehouseManager.FilterData.SearchType search = AvatarWarehouseManager.FilterData.SearchType.KeyWord;
            public string searchWord = string.Empty;
            public AvatarWarehouseManager.FilterData.SortType sort = AvatarWarehouseManager.FilterData.SortType.None;

            public FilterData()
            {
            }

            /// <summary>
            /// Copies each field, so later edits to the copy leave setData as it was.
            /// </summary>
            public FilterData(AvatarWarehouseManager.FilterData setData)
            {
                this.kind = setData.kind;
                this.search = setData.search;
                this.searchWord = setData.searchWord;
                this.sort = setData.sort;
            }

            public bool IsFiler
            {
                get
                {
                    // True when a setting would change the list. The search type alone doesn't
                    // count, because it is ignored while searchWord is empty.
                    return ((this.kind != AvatarWarehouseManager.AvatarKind.All) || ((this.searchWord != string.Empty) || (this.sort != AvatarWarehouseManager.FilterData.SortType.None)));
                }
            }

            public enum SearchType
            {
                Match,
                KeyWord
            }

            public enum SortType
            {
                None,
                AtoZ,
                ZtoA
            }
        }
    }
}
