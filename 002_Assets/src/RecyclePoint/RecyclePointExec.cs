/*
 * Runs the recycle point flows as Unity coroutines that open a menu or dialog and poll every frame
 * until it is gone. Exec sets up the manager, runs the top menu, then tears the manager down. The
 * other flows read RecyclePointManager.instance for the point limit and balance. ConvertItemExec
 * checks the point limit, asks for confirmation, warns about valuable items, sends the conversion
 * and refreshes local data. TradePointExec confirms a purchase, then TradeExec sends it and shows
 * the new balance or a failure message chosen by result code. Callbacks report the outcome because
 * coroutines cannot return values.
 */
using Recycle;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace RecyclePoint
{
    /// <summary>
    /// RecyclePoint実行クラス.
    /// </summary>
    public class RecyclePointExec
    {
        /// <summary>
        /// Recyclepoint実行処理.
        /// </summary>
        /// <returns>The exec.</returns>
		public static IEnumerator Exec()
		{
            // The manager must be initialised before any menu opens, because the menus and later
            // steps read its data.
            RecyclePointManager manager = RecyclePointManager.Create();
            yield return CommonUtilBase.StartCoroutine(manager.Init());

            // The top menu drives the rest of the flow, so the manager stays alive until that menu
            // has closed.
            yield return CommonUtilBase.StartCoroutine(TopMenuExec(()=> { }));

			manager.Destroy();
			manager = null;
        }

        /// <summary>
        /// RecyclePointトップメニュー実行処理.
        /// </summary>
        /// <param name="res">Res.</param>
        public static IEnumerator TopMenuExec(Action res)
		{
			var topMenu = RecyclePointTopMenu.Create();

			// Polls once per frame; Unity's overloaded equality makes a destroyed object compare
			// equal to null, which ends the wait.
			while (topMenu != null)
			{
				yield return null;
			}

            res();
        }

        /// <summary>
        /// RecyclePointリサイクルメニュー実行処理.
        /// </summary>
        /// <param name="res">リサイクル結果.</param>
		public static IEnumerator ConvertMenuExec(Action res)
		{
			var convertMenu = RecyclePointConvertMenu.Create();

			while (convertMenu != null)
			{
				yield return null;
			}

            // Unlike TopMenuExec, this tolerates a null callback.
            res?.Invoke();
        }

        /// <summary>
        /// RecyclePointトレードメニュー実行処理.
        /// </summary>
        /// <param name="res">トレード結果.</param>
        public static IEnumerator TradeMenuExec(Action res)
		{
			var tradeMenu = RecyclePointTradeMenu.Create();

			while (tradeMenu != null)
			{
				yield return null;
			}

            res?.Invoke();
        }

        /// <summary>
        /// Recyclepoint変換実行処理.
        /// </summary>
        /// <param name="res">変換結果.</param>
        /// <param name="convertBagList">変換アイテム情報(インベントリ).</param>
        /// <param name="convertWarehouseList">変換アイテム情報(倉庫).</param>
        /// <param name="convertAvatarGarageList">変換アイテム情報(パペットバス).</param>
        public static IEnumerator ConvertItemExec(Action<bool> res, List<InventoryListResponsePacket.Bag> convertBagList, List<InventoryListResponsePacket.Bag> convertWarehouseList, List<InventoryListResponsePacket.Bag> convertAvatarGarageList)
        {
            // A null callback is swapped for a no-op, so every exit path below can call res
            // directly.
            if(res == null)
            {
                res = _res => { };
            }

            // The limit check runs before any dialog, so totals that would go over the cap never
            // reach the confirmation step.
            if (!CheckConvertPointLimited(convertBagList, convertWarehouseList, convertAvatarGarageList))
            {
                OKWindowWithFrame okWindow = OKWindowWithFrame.Create(false);
                okWindow.SetModal();
                // The third string is a format string filled with the manager's point cap.
                okWindow.SetMsg(StringTable.GetStringTable(StringTable.TableData.recyclePointConvertString1)
                    , StringTable.GetStringTable(StringTable.TableData.recyclePointConvertString4)
                    , string.Format(StringTable.GetStringTable(StringTable.TableData.recyclePointConvertString5),RecyclePointManager.instance.RecyclePointLimit));

                while (okWindow != null)
                {
                    yield return null;
                }

                // The limit-exceeded path reports false only after the user has dismissed the
                // warning.
                res(false);
                yield break;
            }

            // One flag is shared by the confirmation window and the valuable-item check, and each
            // step overwrites it before it is tested.
            bool isConfirm = false;
            GameObject ConfirmWindow = RecyclePointConfirmConvertItemMenu.Create(response => { isConfirm = response; }, convertBagList, convertWarehouseList, convertAvatarGarageList);

            while (ConfirmWindow != null)
            {
                yield return null;
            }

            if (!isConfirm)
            {
                res(false);
                yield break;
            }

            // CheckValuableItem reports true when no valuable items are found, so only an explicit
            // cancel in its dialog stops the flow here.
            yield return CommonUtilBase.StartCoroutine(CheckValuableItem(response => { isConfirm = response; }, convertBagList, convertWarehouseList, convertAvatarGarageList));
            if (!isConfirm)
            {
                res(false);
                yield break;
            }

            // The connect dialog stays up from here until a success or failure branch removes it.
            CommonUtilBase.CreateConnectDialog();

            // The three lists are passed by reference, so the call may replace them; the bag list
            // used by DeleteRegsterItem below is the one left after this call.
            var convertItemInfoArray = RecyclePointManager.CreateConvertItemData(ref convertBagList, ref convertWarehouseList, ref convertAvatarGarageList);

            RecycleExchageItemForPointResponsePacket packet = null;
            // The API coroutine is yielded directly, and packet is read only after it finishes and
            // the callback has set it.
            yield return CommonApi.RecyclePointConvertPoint(response => { packet = response; }, convertItemInfoArray);

            if (packet.Result == ServerApiResult.GAMEAPIRESULT_OK)
            {
                // 処理成功
                yield return CommonUtilBase.StartCoroutine(RecyclePointManager.instance.RefreshData());
                // The local data is refreshed first, so the result window below shows the balance
                // after conversion.
                yield return CommonUtilBase.StartCoroutine(DeleteRegsterItem(convertBagList));
                CommonUtilBase.DeleteConnectDialog();

                // The result panel is a GameObject; once OK or back destroys it, the loop ends and
                // success is reported.
                GameObject resultWindow = RecyclePointConvertResultMenu.Create(RecyclePointManager.instance.PossessionRecyclePoint, StringTable.GetStringTable(StringTable.TableData.recyclePointConvertResultString2));
                while (resultWindow != null)
                {
                    yield return null;
                }
                res(true);
            }
            else
            {
                // 処理失敗
                CommonUtilBase.DeleteConnectDialog();
                // On failure the server result code is not examined here; a generic error message
                // is shown before false is reported.
                var ok = OkWindowExec.Create(
                    response =>{}, 
                    StringTable.GetStringTable(StringTable.TableData.recyclePointConvertString7),
                    StringTable.GetStringTable(StringTable.TableData.recyclePointErrorMessage));

                while (ok != null)
                {
                    yield return null;
                }

                res?.Invoke(false);
            }

            yield break;
        }
        
        /// <summary>
        /// 変換ポイント上限チェック処理.
        /// </summary>
        /// <param name="bagList">Bag list.</param>
        /// <param name="warehouseList">Warehouse list.</param>
        /// <param name="avatarGarageList">Avatar garage list.</param>
        /// <returns>The convert point limited.</returns>
        private static bool CheckConvertPointLimited(List<InventoryListResponsePacket.Bag> bagList, List<InventoryListResponsePacket.Bag> warehouseList, List<InventoryListResponsePacket.Bag> avatarGarageList)
        {
            // Starts from the current balance and adds each entry's point value times its count
            // across all three sources. For example, a balance of 900, a bag entry worth 10×5 and
            // a warehouse entry worth 20×3 give 1010; with a limit of 1000 this returns false.
            int convertedRecyclePoint = RecyclePointManager.instance.PossessionRecyclePoint;

            for (int i = 0; i < bagList.Count; i++)
            {
                convertedRecyclePoint += (bagList[i].itemElement.recyclePoint * bagList[i].itemCount);
            }

            for (int i = 0; i < warehouseList.Count; i++)
            {
                convertedRecyclePoint += (warehouseList[i].itemElement.recyclePoint * warehouseList[i].itemCount);
            }

            for (int i = 0; i < avatarGarageList.Count; i++)
            {
                convertedRecyclePoint += (avatarGarageList[i].itemElement.recyclePoint * avatarGarageList[i].itemCount);
            }

            // A total exactly equal to the limit is still allowed; only a total strictly above it
            // fails.
            if (convertedRecyclePoint > RecyclePointManager.instance.RecyclePointLimit)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 交換個数指定メニュー呼出処理.
        /// </summary>
        /// <param name="res">数量.</param>
        /// <param name="selectItem">交換するアイテム情報.</param>
        /// <param name="initNum">初期数量.</param>
        /// <param name="selectMax">最大数量.</param>
        /// <returns></returns>
        public static IEnumerator SelectItemNumExec(Action<int> res, InventoryListResponsePacket.Bag selectItem, int initNum, int selectMax)
        {
            RecyclePointSelectItemNumMenu menu = null;
            // The menu variant depends on the manager's flags: the detail check wins, and the
            // count-only menu is used only when detail is off and count selection is on.
            if (RecyclePointManager.instance.checkDispDetail)
            {
                menu = RecyclePointSelectItemNumMenu.CreateNormal();
            }
            else if (RecyclePointManager.instance.checkSelectNum)
            {
                menu = RecyclePointSelectItemNumMenu.CreateCountOnly();
            }

            // 交換するアイテムを指定メニュー
            int selectNum = 0;
            // Init receives a callback that records the chosen amount, and selectNum stays 0
            // unless that callback runs.
            yield return CommonUtilBase.StartCoroutine(menu.Init(num => { selectNum = num; },
                                                     selectItem,
                                                     initNum,
                                                     selectMax));
            // Waits for the menu to close before passing on the amount, so callers get the final
            // choice.
            while (menu != null)
            {
                yield return null;
            }

            res?.Invoke(selectNum);
        }

        /// <summary>
        /// 貴重品お知らせ処理.
        /// </summary>
        /// <param name="dst">貴重品か否か.</param>
        /// <param name="convertBagItem">交換対象アイテム情報(インベントリ).</param>
        /// <param name="convertWarehouseItem">交換対象アイテム情報(倉庫).</param>
        /// <param name="convertAvatarGarageItem">交換対象アイテム情報(パペットバス).</param>
        private static IEnumerator CheckValuableItem(Action<bool> dst, List<InventoryListResponsePacket.Bag> convertBagItem, List<InventoryListResponsePacket.Bag> convertWarehouseItem, List<InventoryListResponsePacket.Bag> convertAvatarGarageItem)
        {
            if(dst == null)
            {
                dst = res => { };
            }

            // A connect dialog covers the item lookups below and is removed before any
            // confirmation appears.
            CommonUtilBase.CreateConnectDialog();

            // One id list is reused for each source and cleared between them, and each source is
            // looked up with its own inventory type.
            var uniqueList = new List<long>();
            for (int i = 0; i < convertBagItem.Count; i++)
            {
                uniqueList.Add(convertBagItem[i].itemUniqueNo);
            }

            List<FullItemInfo> items = new List<FullItemInfo>();
            if (uniqueList.Count > 0)
            {
                // Each lookup is skipped when its source list is empty, so no request goes out for
                // an empty source.
                yield return CommonUtil.ConvertUniqueIdsToFullItemInfos(uniqueList.ToArray(), InventoryType.BAG,
                    result =>
                    {
                        var finder = new ItemFinderDirector();
                        var valuable_finder = finder.Create(new ValuableItemFinderBuilder());
                        
                        for (int i = 0; i < result.Length; i++)
                        {
                            // Each result is paired with the list entry at the same index, so the
                            // lookup must return items in the order of the ids sent; the counts
                            // are copied so the warning can show amounts.
                            result[i].item_amount = convertBagItem[i].itemCount;
                        }
                        // Only items the valuable finder selects are kept, and they are gathered
                        // from all three sources into one list.
                        items.AddRange(valuable_finder.FindItems(result));
                    }
                    );
            }

            uniqueList.Clear();
            for (int i = 0; i < convertWarehouseItem.Count; i++)
            {
                uniqueList.Add(convertWarehouseItem[i].itemUniqueNo);
            }

            if (uniqueList.Count > 0)
            {
                yield return CommonUtil.ConvertUniqueIdsToFullItemInfos(uniqueList.ToArray(), InventoryType.GARAGE,
                    result =>
                    {
                        var finder = new ItemFinderDirector();
                        var valuable_finder = finder.Create(new ValuableItemFinderBuilder());
                        
                        for (int i = 0; i < result.Length; i++)
                        {
                            result[i].item_amount = convertWarehouseItem[i].itemCount;
                        }
                        items.AddRange(valuable_finder.FindItems(result));
                    }
                    );
            }

            uniqueList.Clear();
            for (int i = 0; i < convertAvatarGarageItem.Count; i++)
            {
                uniqueList.Add(convertAvatarGarageItem[i].itemUniqueNo);
            }

            if (uniqueList.Count > 0)
            {
                yield return CommonUtil.ConvertUniqueIdsToFullItemInfos(uniqueList.ToArray(), InventoryType.AVATAR_GARAGE,
                    result =>
                    {
                        var finder = new ItemFinderDirector();
                        var valuable_finder = finder.Create(new ValuableItemFinderBuilder());
                        
                        for (int i = 0; i < result.Length; i++)
                        {
                            result[i].item_amount = convertAvatarGarageItem[i].itemCount;
                        }
                        items.AddRange(valuable_finder.FindItems(result));
                    }
                    );
            }

            CommonUtilBase.DeleteConnectDialog();

            // The warning dialog appears only if at least one valuable item was found; its answer
            // becomes the result.
            if (items.Count > 0)
            {
                bool isOK = false;
                yield return CommonUtilBase.StartCoroutine(ValuableItemConfirmationExec(res => { isOK = res; }, items.ToArray()));

                dst(isOK);
                yield break;
            }

            // With no valuable items the flow goes on without asking.
            dst(true);
        }

        /// <summary>
        /// 貴重品お知らせメニュー呼出処理.
        /// </summary>
        /// <param name="dst">貴重品お知らせ結果.</param>
        /// <param name="items">貴重品お知らせ対象のアイテム情報.</param>
        private static IEnumerator ValuableItemConfirmationExec(Action<bool> dst, FullItemInfo[] items)
        {
            // Cleared by the window's callback, which reports true only for kConfirmationOK; the
            // loop below waits on this flag instead of on a window reference.
            bool isExec = true;

            CommonUtil.CreateValuableItemConfirmationWindow(
                confirmation_result=>{dst(confirmation_result == ValuableItemConfirmationResult.kConfirmationOK);isExec = false; },
                StringTable.GetStringTable(StringTable.TableData.recyclePointConvertString8),
                StringTable.GetStringTable(StringTable.TableData.recyclePointConvertString9),
                StringTable.GetStringTable(StringTable.TableData.recyclePointConvertString10),
                StringTable.GetStringTable(StringTable.TableData.commonButtonOK),
                items,
                RecyclePointManager.instance.gameObject,
                false
                );
                
            while (isExec)
            {
                yield return null;
            }
        }

        /// <summary>
        /// Recyclepoint交換実行処理.
        /// </summary>
        /// <param name="res">交換結果.</param>
        /// <param name="tradeShopElement">交換対象アイテム.</param>
        /// <param name="tradeCount">交換個数.</param>
        public static IEnumerator TradePointExec(Action res, RecycleShopElement tradeShopElement, int tradeCount, ItemElement item)
        {
            // A null callback becomes a no-op, and res runs on both the cancel path and the
            // completion path.
            if (res == null)
            {
                res = () => { };
            }
            bool isOK = false;
            // The confirmation shows the total cost as needPoint times count, e.g. 50 points × 3 =
            // 150, together with the item name and count.
            var wnd = YesNoExec.Create(yes =>
            {
                isOK = yes;
            }, StringTable.GetStringTable(StringTable.TableData.recyclePointTradeString9),
            string.Format(StringTable.GetStringTable(StringTable.TableData.recyclePointTradeString10), tradeShopElement.needPoint * tradeCount, item.jpName, tradeCount));

            while (wnd != null)
            {
                yield return null;
            }

            if (!isOK)
            {
                res();
                yield break;
            }

            // Trade errors are handled and shown inside TradeExec, so this method does not report
            // success or failure.
            yield return CommonUtilBase.StartCoroutine(TradeExec(tradeShopElement, tradeCount, item));

            res();
        }

        /// <summary>
        /// Recyclepoint交換操作実行処理.
        /// </summary>
        /// <param name="ele">Ele.</param>
        /// <param name="count">Count.</param>
        private static IEnumerator TradeExec(RecycleShopElement ele, int count, ItemElement item)
        {
            RecycleExchagePointForItemResponsePacket response = null;
            CommonUtilBase.CreateConnectDialog();
            // The count is sent as a byte, so it must be between 0 and 255.
            yield return CommonApi.RecyclePointTradeItem(res => { response = res; }, ele.productID, (byte)count);
            CommonUtilBase.DeleteConnectDialog();

            // Failures skip the data refresh and only show a message picked from the result code.
            if (response.Result != ServerApiResult.GAMEAPIRESULT_OK)
            {
                yield return CommonUtilBase.StartCoroutine(TradeFailureExec(response.Result, item));
                yield break;
            }

            // A second connect dialog covers the refresh and, for items with isUseItem set, the
            // shortcut update for that item number.
            CommonUtilBase.CreateConnectDialog();
            yield return CommonUtilBase.StartCoroutine(RecyclePointManager.instance.RefreshData());

            if (item.isUseItem)
            {
                yield return CommonUtilBase.StartCoroutine(ShortCutManager.m_inst.ItemShortCutUpdate(item.itemNo));
            }

            CommonUtilBase.DeleteConnectDialog();

            // The success message is built after the refresh, and the panel shows the refreshed
            // balance.
            string message = GetTradeSuccessMessage(ref item, ref count);
            var result = RecyclePointConvertResultMenu.Create(RecyclePointManager.instance.PossessionRecyclePoint, message);
            while (result != null)
            {
                yield return null;
            }
        }

        /// <summary>
        /// Recyclepoint交換成功メッセージを取得.
        /// </summary>
        /// <returns>The trade success message.</returns>
        /// <param name="tradeItem">トレードアイテム.</param>
        /// <param name="tradeNum">トレード数量.</param>
        private static string GetTradeSuccessMessage(ref ItemElement tradeItem, ref int tradeNum)
        {
            // Pets are checked first, then furniture; only the plain item message includes the
            // count.
            if(tradeItem.isPet == true)
            {
                return string.Format(StringTable.GetStringTable(StringTable.TableData.recyclePointTradeSuccessMessageForPet), tradeItem.jpName);
            }

            if (tradeItem.isFurniture == true)
            {
                return string.Format(StringTable.GetStringTable(StringTable.TableData.recyclePointTradeSuccessMessageForHome), tradeItem.jpName);
            }

            return string.Format(StringTable.GetStringTable(StringTable.TableData.recyclePointTradeSuccessMessageForItem), tradeItem.jpName, tradeNum);
        }

        /// <summary>
        /// Recyclepoint交換失敗メッセージ表示処理.
        /// </summary>
        /// <param name="result">結果.</param>
        /// <param name="tradeItem">トレードアイテム.</param>
        private static IEnumerator TradeFailureExec(ServerApiResult result, ItemElement tradeItem)
        {
            string message = GetTradeFailureMessage(ref result, ref tradeItem);
            var wnd = OkWindowExec.Create(res => { }, StringTable.GetStringTable(StringTable.TableData.recyclePointConvertString7), message);
            while (wnd != null)
            {
                yield return null;
            }
        }

        /// <summary>
        /// Recyclepoint交換失敗メッセージTextを取得.
        /// </summary>
        /// <returns>The trade failure message.</returns>
        /// <param name="result">結果.</param>
        /// <param name="tradeItem">トレードアイテム.</param>
        private static string GetTradeFailureMessage(ref ServerApiResult result, ref ItemElement tradeItem)
        {
            // Point and stock shortages each choose a message by item kind, the item limit has its
            // own message, and any other code falls back to the generic error.
            switch (result)
            {
                case ServerApiResult.RECYCLE_POINT_SHORT:
                    if(tradeItem.isPet == true)
                    {
                        return StringTable.GetStringTable(StringTable.TableData.recyclePointTradeErrorMessageForPetPoint);
                    }
                    if (tradeItem.isFurniture == true)
                    {
                        return StringTable.GetStringTable(StringTable.TableData.recyclePointTradeErrorMessageForHomePoint);
                    }
                    return StringTable.GetStringTable(StringTable.TableData.recyclePointTradeErrorMessageForItemPoint);
                case ServerApiResult.RECYCLE_STOCK_SHORT:
                    if (tradeItem.isPet == true)
                    {
                        return StringTable.GetStringTable(StringTable.TableData.recyclePointTradeErrorMessageForPetPoint);
                    }
                    if (tradeItem.isFurniture == true)
                    {
                        return StringTable.GetStringTable(StringTable.TableData.recyclePointTradeErrorMessageForHomePoint);
                    }

                    return StringTable.GetStringTable(StringTable.TableData.recyclePointTradeErrorMessageForItemStock);
                case ServerApiResult.ITEM_LIMIT_OVER:
                    return StringTable.GetStringTable(StringTable.TableData.httpStatusFailed1748);
                default:
                    return StringTable.GetStringTable(StringTable.TableData.recyclePointErrorMessage);
            }
        }

        /// <summary>
        /// 交換したアイテムを削除処理.
        /// </summary>
        /// <param name="updateItemList">Update item list.</param>
        private static IEnumerator DeleteRegsterItem(List<InventoryListResponsePacket.Bag> updateItemList)
        {
            // Use items are collected by item number and equipment by unique number, each without
            // duplicates, so each shortcut is refreshed once.
            var uniqueList = new List<long>();
            var itemIDList = new List<int>();
            for (var i = 0; i < updateItemList.Count; i++)
            {
                ItemElement ie = updateItemList[i].itemElement;
                if (ie.isUseItem)
                {
                    if (!itemIDList.Contains(ie.itemNo))
                    {
                        itemIDList.Add(ie.itemNo);
                    }
                }
                else if (ie.isEquipItem)
                {
                    if (!uniqueList.Contains(updateItemList[i].itemUniqueNo))
                    {
                        uniqueList.Add(updateItemList[i].itemUniqueNo);
                    }
                }

                // Every converted entry lowers the quest target count by its count, whatever its
                // item kind.
                SceneManager.questProgressManager.SetTargetItemInfo(
                        ie.itemNo,
                        -updateItemList[i].itemCount
                    );
            }
            // The item-number update is yielded directly, while the unique-number update runs
            // through StartCoroutine.
            yield return ShortCutManager.m_inst.itemShortCutUpdate(itemIDList.ToArray());
            yield return CommonUtilBase.StartCoroutine(ShortCutManager.m_inst.ItemShortCutUpdate(uniqueList.ToArray()));
        }
    }
}
