/*
 * Wraps client-to-server packet exchanges for rooms, items, rebirth, banking, defense and ranking
 * rooms, and adds a few UI and camera helpers. Most methods build one request packet, pass it to
 * NetManager.inst.ExchangePacket and either hand the whole response to the caller's callback or
 * unwrap one result field first. The returned Coroutine lets callers yield until that exchange
 * finishes. Several coroutines chain such calls in order: item counting queries the inventory and
 * then the garage, and sub-bag clearing lists the bag and then dumps each entry. Logout and
 * return-home flows hide the main UI while a yes/no dialog is open and restore it according to the
 * answer.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandardAssets.ImageEffects;
using UGUI.DungeonController;

public partial class CommonApi : CommonUtil
{
    // 家開放人数の指定
    public static Coroutine ChangeMyRoomProfileOpen(Action<ServerApiResult> dst, int person)
    {
        // The response is unwrapped so the caller only receives its Result code. The rest of the
        // response packet is dropped.
        return NetManager.inst.ExchangePacket<MyRoomRegistCapacityResponsePacket>
                (obj => { dst(obj.Result); }
                , new MyRoomRegistCapacityRequestPacket(person));
    }

    // 家アイテム作成にかかる時間・失敗の情報を取得（家サーバーに接続する前に叩く）
    public static Coroutine GetMyRoomCreateInfo(Action<MyRoomGetCreateInfoResponsePacket> dst)
    {
        // The caller's callback is passed straight through, so it receives the full response
        // packet rather than a result code.
        return NetManager.inst.ExchangePacket<MyRoomGetCreateInfoResponsePacket>(
            dst, new MyRoomGetCreateInfoRequestPacket());
    }

    // 作業所の情報を取得（家サーバーに接続する前に叩く）
    public static Coroutine GetMyRoomDeliveryInfo(Action<MyRoomGetDeliveryInfoResponsePacket> dst)
    {
        // Like GetMyRoomCreateInfo, this passes dst through unchanged so the whole delivery-info
        // response reaches the caller.
        return NetManager.inst.ExchangePacket<MyRoomGetDeliveryInfoResponsePacket>(
            dst, new MyRoomGetDeliveryInfoRequestPacket());
    }

    // 作業所でアイテム受け渡し
    public static Coroutine MyRoomDeliveryItem(Action<ServerApiResult> dst,
                                                    int recipe_id, MyRoomDeliveryItemInfo[] delivery_items)
    {
        // The recipe id and the delivery item array go into the request as given, and only the
        // response's Result comes back to dst.
        return NetManager.inst.ExchangePacket<MyRoomDeliveryItemResponsePacket>(
            obj => { dst(obj.Result); }
            , new MyRoomDeliveryItemRequestPacket(recipe_id, delivery_items));
    }

    // 家アイテムの作成開始
    public static Coroutine CreateStartMyRoomRecipe(Action<ServerApiResult> dst,
                                                    int recipe_id, int slot_id)
    {
        // The recipe and slot pair the recipe with a slot. Only the Result code is forwarded to
        // the caller.
        return NetManager.inst.ExchangePacket<MyRoomStartCreateResponsePacket>(
            obj => { dst(obj.Result); }
            , new MyRoomStartCreateRequestPacket(recipe_id, slot_id));
    }

    // 家アイテムの受け取り
    public static Coroutine AcceptMyRoomRecipe(Action<ServerApiResult> dst, int slot_id)
    {
        // Only the slot id is sent, so the server works out which item sits in that slot. dst
        // receives just the Result.
        return NetManager.inst.ExchangePacket<MyRoomReceiveCreateItemResponsePacket>(
            obj => { dst(obj.Result); }
            , new MyRoomReceiveCreateItemRequestpacket(slot_id));
    }

    /// <summary>
    /// This shorthand overload passes true for exclude_lock_item, so locked stacks are left out of
    /// the totals by default.
    /// </summary>
    public static Coroutine GetItemStacksStart(Action<CompactDictionary<int, int>> dst)
    {
        // Starts the counting coroutine on the shared runner. The returned Coroutine completes
        // after dst has been called.
        return CommonUtilBase.StartCoroutine(GetItemStacksTask(dst, true));
    }
    /// <summary>
    /// Use this overload to choose whether locked stacks are counted. With false, every stack in
    /// the bag and the garage is summed.
    /// </summary>
    public static Coroutine GetItemStacksStart(Action<CompactDictionary<int, int>> dst, bool exclude_lock_item)
    {
        // Same runner as the one-argument overload, with the caller's choice of lock filtering
        // passed through.
        return CommonUtilBase.StartCoroutine(GetItemStacksTask(dst, exclude_lock_item));
    }
    /// <summary>
    /// Builds one total per item number across two sources, waiting for the inventory list before
    /// querying the garage. dst is called once, after both yields, with the combined dictionary.
    /// </summary>
    public static IEnumerator GetItemStacksTask(Action<CompactDictionary<int, int>> dst, bool exclude_lock_item)
    {
        // 個数情報を作成する
        var result = new CompactDictionary<int, int>();
        // The inventory list comes first. Its callback adds to the shared result dictionary before
        // the garage request is made.
        yield return GetInventoryItemListStart((InventoryListResponsePacket obj) =>
            {
                // Several stacks can share an itemNo, so their counts are added together instead
                // of overwriting one another.
                foreach (var bag in obj.inBag)
                {
                    // Locked stacks are skipped only when exclude_lock_item is true.
                    if (bag.locked && exclude_lock_item) continue;

                    // count starts at 0, and TryGetValue replaces it with the running total if the
                    // item was already seen. Example: inventory stacks of 3 and 4 for item 10 give
                    // 7.
                    int count = 0;
                    result.TryGetValue(bag.itemNo, out count);
                    count += bag.itemCount;
                    result[bag.itemNo] = count;
                }
            });
        // The garage stacks are added to the same dictionary. With the example above, a garage
        // stack of 2 for item 10 makes its total 9. The second callback argument is not used.
        yield return ListupGarageStart((InventoryListResponsePacket.Bag[] obj, int num) =>
            {
                foreach (var bag in obj)
                {
                    if (bag.locked && exclude_lock_item) continue;

                    int count = 0;
                    result.TryGetValue(bag.itemNo, out count);
                    count += bag.itemCount;
                    result[bag.itemNo] = count;
                }
            });

        // dst gets the merged totals. An item found in neither source has no key at all, rather
        // than a zero entry.
        dst(result);
    }
    /// <summary>
    /// サブバックの中身を全て捨てる
    /// </summary>
    public static IEnumerator AllDumpInSubbagItem()
    {
        // Stays null until the list callback runs. The check below then skips dumping if no list
        // arrived.
        InventoryListResponsePacket.Bag[] subbag = null; 
        // The sub-bag contents are requested and awaited before any dump is sent. The capacity
        // argument is ignored.
        yield return ListupSubBagStart((in_bags, cap) => 
        {
            subbag = in_bags;
        }, InventoryType.SUBBAG);

        // An empty or missing list means there is nothing to dump.
        if (subbag != null && subbag.Length > 0)
        {
            // Holds the code of the most recent dump. It starts as SUCCESS and is overwritten by
            // each callback.
            InventoryItemDumpResponsePacket.Result result = InventoryItemDumpResponsePacket.Result.SUCCESS;
            // Entries are dumped one at a time, and each request is awaited before the next one
            // starts.
            for (int i = 0; i < subbag.Length; i++)
            {
                // サブバック内のアイテムを廃棄する
                yield return InventoryItemDump(res =>
                {
                    result = res;
                }, subbag[i].itemUniqueNo, subbag[i].itemCount, InventoryType.SUBBAG);
                // Every listed code only breaks out of the switch, and any other code falls
                // through too. The loop goes on to the next entry in all cases, so a failed dump
                // does not stop the rest.
                switch (result)
                {
                    case InventoryItemDumpResponsePacket.Result.SUCCESS:         // 成功
                    case InventoryItemDumpResponsePacket.Result.BAG_NOT_FOUND:   // アイテムがない
                    case InventoryItemDumpResponsePacket.Result.IS_BATTLE:       // 戦闘中は削除しない
                    case InventoryItemDumpResponsePacket.Result.INVALID_ITEM:    // 廃棄できないアイテム
                        {
                            break;
                        }
                }
            }
        }
    }

    // 転生実行
    public static Coroutine ReincarnationExecStart(Action<ReinCarnationExecResponsePacket> dst, short reinItemCount = 0)
    {
        // The optional reinItemCount defaults to 0 when the caller leaves it out. The whole
        // response is forwarded.
        return NetManager.inst.ExchangePacket<ReinCarnationExecResponsePacket>
                (obj => { dst(obj); }
                , new ReinCarnationExecRequestPacket(reinItemCount));
    }

    // 転生履歴取得リクエスト
    public static Coroutine ReincarnationHistoryStart(Action<ReinCarnationHistoryResponsePacket> dst)
    {
        // Needs no parameters. The full history response goes to dst.
        return NetManager.inst.ExchangePacket<ReinCarnationHistoryResponsePacket>
                (obj => { dst(obj); }
                , new ReinCarnationHistoryRequestPacket());
    }

    // 転生ボーナススキル書き換え
    public static Coroutine ReincarnationBonusSkillChangeStart(Action<ReinCarnationChangeBonusSkillResponsePacket> dst, 
                                                               long itemUID, int srcBonusSkillItemNo, int changeBonusSkillItemNo)
    {
        // The item unique id and two bonus-skill item numbers are sent as given. The response is
        // forwarded whole so the caller can read its fields.
        return NetManager.inst.ExchangePacket<ReinCarnationChangeBonusSkillResponsePacket>
                (obj => { dst(obj); }
                , new ReinCarnationChangeBonusSkillRequestPacket(itemUID, srcBonusSkillItemNo, changeBonusSkillItemNo));
    }

    // 転生ボーナススキル習得数取得
    public static Coroutine ReincarnationBonusSkillLearningStart(Action<ReinCarnationLearningBonusSkillResponsePacket> dst)
    {
        // This is a parameterless query, and dst receives the complete response.
        return NetManager.inst.ExchangePacket<ReinCarnationLearningBonusSkillResponsePacket>
                (obj => { dst(obj); }
                , new ReinCarnationLearningBonusSkillRequestPacket());
    }

    // 転生ボーナススキルチェンジ可能チェック
    public static Coroutine ReincarnationBonusSkillChangeCheckStart(Action<ReinCarnationChangeCheckBonusSkillResponsePacket> dst)
    {
        // Another parameterless query. The caller reads the outcome from the forwarded response.
        return NetManager.inst.ExchangePacket<ReinCarnationChangeCheckBonusSkillResponsePacket>
                (obj => { dst(obj); }
                , new ReinCarnationChangeCheckBonusSkillRequestPacket());
    }

    /// <summary>
    /// [通信]醜態騎士団戦/順位情報取得
    /// </summary>
    public static Coroutine WvWGetRankInfo(Action<WvWGetRankInfoResponsePacket> dst)
    {
        // dst is passed directly as the exchange callback, with no wrapper lambda.
        return NetManager.inst.ExchangePacket<WvWGetRankInfoResponsePacket>(dst
                                                                            , new WvWGetRankInfoRequestPacket());
    }

    /// <summary>
    /// [通信]醜態騎士団戦/称号変更
    /// </summary>
    public static Coroutine WvWRegisterRank(Action<ServerApiResult> dst, int rank_id)
    {
        // Unlike the neighbouring methods, this one forwards only the response's Result.
        return NetManager.inst.ExchangePacket<WvWRegisterRankResponsePacket>( response => dst(response.Result)
                                                                            , new WvWRegisterRankRequestPacket(rank_id));
    }

    /// <summary>
    /// [通信]醜態騎士団戦/ワールド間移動
    /// </summary>
    public static Coroutine WvWMoveStart(Action<WvWMoveResponsePacket> dst, int wvw_move_id)
    {
        // The move id is sent unchanged, and the full response reaches dst.
        return NetManager.inst.ExchangePacket<WvWMoveResponsePacket>(dst
                                                                    , new WvWMoveRequestPacket(wvw_move_id));
    }

    /// <summary>
    /// [通信]アイテム交換処理
    /// </summary>
    public static Coroutine ItemExchangeStart( Action<ItemExchangeExecResponsePacket> dst, int item_exchagne_id )
    {
        // The exchange id is sent as given, and dst receives the whole response.
        return NetManager.inst.ExchangePacket<ItemExchangeExecResponsePacket>( dst
                                                                             , new ItemExchangeExecRequestPacket( item_exchagne_id ) );
    }


    /// <summary>
    /// [通信]エレメンタルケース：武器・防具を指定の数格納
    /// </summary>
    public static Coroutine ElementCaseInStart(Action<ServerApiResult> dst, 
                                               long item_uid, int amount, InventoryType src_inventory)
    {
        // This response type exposes a lowercase result field, and only that field is forwarded.
        // src_inventory tells the server which inventory the item comes from.
        return NetManager.inst.ExchangePacket<ElementCaseInResponse>( obj => dst(obj.result)
                                                                    , new ElementCaseInRequest(item_uid, amount, src_inventory));
    }

    /// <summary>
    /// [通信]エレメンタルケース：武器・防具を指定の数取り出し
    /// </summary>
    public static Coroutine ElementCaseOutStart(Action<ServerApiResult> dst,
                                                long item_uid, int amount, InventoryType dst_inventory)
    {
        // This mirrors ElementCaseInStart, but dst_inventory names the inventory that receives the
        // item.
        return NetManager.inst.ExchangePacket<ElementCaseOutResponse>(obj => dst(obj.result)
                                                                    , new ElementCaseOutRequest(item_uid, amount, dst_inventory));
    }

    /// <summary>
    /// [通信]エレメンタルケース：一覧取得
    /// </summary>
    public static Coroutine ListupElementCaseStart(Action<InventoryListResponsePacket.Bag[], int> dst)
    {
        // The response is split into its data array and capacity, matching the two-argument
        // callback shape that ListupGarageStart also uses.
        return NetManager.inst.ExchangePacket<ElementCaseListResponse>( obj => dst(obj.dataS, obj.capacity)
                                                                      , new ElementCaseListRequest());
    }

    /// <summary>
    /// [通信]エレメンタルケース：拡張情報
    /// </summary>
    public static Coroutine ElementCaseGetAddStatusStart(Action<ElementCaseGetAddStatusResponse> dst)
    {
        // Wraps dst in a lambda that forwards the whole response. This has the same effect as
        // passing dst directly.
        return NetManager.inst.ExchangePacket<ElementCaseGetAddStatusResponse>( obj => dst(obj)
                                                                              , new ElementCaseGetAddStatusRequest());
    }

    /// <summary>
    /// [通信]リサイクルポイント：情報取得
    /// </summary>
    public static Coroutine RecyclePointGetPoint(Action<Recycle.RecycleGetInfoResponsePacket> dst)
    {
        // The whole info response is forwarded, so point values are read by the caller.
        return NetManager.inst.ExchangePacket<Recycle.RecycleGetInfoResponsePacket>( obj => dst(obj)
                                                                                   , new Recycle.RecycleGetInfoRequestPacket());
    }

    /// <summary>
    /// [通信]リサイクルポイント：リサイクル
    /// </summary>
    public static Coroutine RecyclePointConvertPoint(Action<Recycle.RecycleExchageItemForPointResponsePacket> dst, Recycle.ExchangeItemInfo[] changeItems)
    {
        // The array of items to convert is sent as passed in.
        return NetManager.inst.ExchangePacket<Recycle.RecycleExchageItemForPointResponsePacket>(
                                        obj => dst(obj), new Recycle.RecycleExchageItemForPointRequestPacket(changeItems));
    }

    /// <summary>
    /// [通信]リサイクルポイント：交換
    /// </summary>
    public static Coroutine RecyclePointTradeItem(Action<Recycle.RecycleExchagePointForItemResponsePacket> dst, int shopItemID, byte tradeCount)
    {
        // tradeCount is a byte, so a single request can trade at most 255 units.
        return NetManager.inst.ExchangePacket<Recycle.RecycleExchagePointForItemResponsePacket>(
                                obj => dst(obj), new Recycle.RecycleExchagePointForItemRequestPacket((shopItemID), tradeCount));
    }

    /// <summary>
    /// [通信]預かり金：預け入れ
    /// </summary>
    public static Coroutine BankDepositStart(Action<BankDepositResponse> dst, int depositMoney)
    {
        // The amount is an int and is sent as given.
        return NetManager.inst.ExchangePacket<BankDepositResponse>(
                                obj => dst(obj), new BankDepositRequest(depositMoney));
    }

    /// <summary>
    /// [通信]預かり金：引き出し
    /// </summary>
    public static Coroutine BankWithdrawStart(Action<BankWithdrawResponse> dst, int withdrawMoney)
    {
        // Like the deposit call, this sends the int amount unchanged and forwards the full
        // response.
        return NetManager.inst.ExchangePacket<BankWithdrawResponse>(
                                obj => dst(obj), new BankWithdrawRequest(withdrawMoney));
    }

    /// <summary>
    /// [通信]預かり金：情報取得
    /// </summary>
    public static Coroutine BankGetStatusStart(Action<BankStatusResponse> dst)
    {
        // Parameterless status query, whose response goes to dst whole.
        return NetManager.inst.ExchangePacket<BankStatusResponse>(
                                obj => dst(obj), new BankStatusRequest());
    }

    /// <summary>
    /// [通信]パーティバフ：情報取得
    /// </summary>
    public static Coroutine PartyGetBonusInfoStart(Action<PartyGetBonusInfoResponse> dst)
    {
        // Parameterless query that forwards the full response.
        return NetManager.inst.ExchangePacket<PartyGetBonusInfoResponse>(
                                obj => dst(obj), new PartyGetBonusInfoRequest());
    }

    // [通信]救護室：情報設定
    public static Coroutine ReliefSetting(Action<ReliefSetingsResponsePacket> dst, long roomUid, bool relief)
    {
        // Sends the room uid with the on/off flag.
        return NetManager.inst.ExchangePacket<ReliefSetingsResponsePacket>(
                                obj => dst(obj), new ReliefSetingsRequestPacket(roomUid, relief));
    }

    // [通信]救護室：情報取得
    public static Coroutine ReliefList(Action<ReliefListResponsePacket> dst)
    {
        // Parameterless list query whose response is forwarded whole.
        return NetManager.inst.ExchangePacket<ReliefListResponsePacket>(
                                obj => dst(obj), new ReliefListRequestPacket());
    }

    /// <summary>
    /// Builds and shows a logout confirmation. dst always hears the answer, and a yes also starts
    /// logout afterwards.
    /// </summary>
    public static YesNoExec CreateLogoutDialog(Action<bool> dst)
    {
        string form = string.Empty;
        // The message depends on the current world number. That world type gets its own single
        // message, and all other worlds get the standard message plus a note on a second line.
        if (GameConstants.IsWvWServer(ServerInfo.currentServerInfo.worldNo))
        {
            form = StringTable.GetStringTable(StringTable.TableData.WvWLogoutConfirmMessage);
        }
        else
        {
            form = StringTable.GetStringTable(StringTable.TableData.LogoutConfirmMessage)
                   + "\n" + StringTable.GetStringTable(StringTable.TableData.LogoutConfirmNote);
        }
        // dst is called before logout starts, so the caller can react to the answer first.
        return YesNoExec.Create(result =>
                                {
                                    dst(result);
                                    // A no answer only reports back. Nothing else is done.
                                    if(result)
                                        NetManager.inst.LogoutStart();
                                }
                                , StringTable.GetStringTable(StringTable.TableData.LogoutConfirmTitle)// ログアウトの確認
                                , form);// ログアウトしますか？ \n ログアウトの状態でも自分の部屋は維持されます。残留することはできません。
    }
    /// <summary>
    /// Cuts text to at most textMax user-visible characters, counting text elements rather than
    /// UTF-16 units so surrogate pairs and combined marks are not split.
    /// </summary>
    public static string StringLengthCheck(string in_text, int textMax)
    {
        // Null input gives an empty string instead of an exception.
        if (in_text == null) { return string.Empty; }
        string outText = in_text;
        StringInfo countUp = new StringInfo(outText);
        // Example: a string of three emoji is 6 UTF-16 units but 3 text elements. With textMax 2
        // it is cut to the first two emoji, and with textMax 3 it is returned unchanged.
        if (countUp.LengthInTextElements > textMax)
        {
            // textMax must not be negative, because SubstringByTextElements throws on a negative
            // length.
            outText = countUp.SubstringByTextElements(0, textMax);
        }
        return outText;

    }

    /// <summary>
    /// Opens the chat input window with the given callback and waits until the window object is
    /// destroyed.
    /// </summary>
    public static IEnumerator DebugInputTask(Action<string> text)
    {
        // Both the parent name and the prefab path must exist, because GetComponent is called on
        // the result without a null check.
        var ui = CommonApiBase.CreateUi("UI Root (2D)", "ui/ChatWindow/InputMessage").GetComponent<InputMessageExec>();
        ui.inputText = text;
        var pos = ui.transform.localPosition;
        // Only z changes, set to -30, so the window keeps its x and y placement.
        ui.transform.localPosition = new Vector3(pos.x, pos.y, -30);

        // A destroyed Unity object compares as false, so the loop ends once the window closes.
        while (ui)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Returns the existing component of type T when there is one, so calling this again never adds
    /// a duplicate.
    /// </summary>
    public static T GetOrAddComponent<T>(GameObject game_object) where T : Component
    {
        T component = game_object.GetComponent<T>();
        if (component == null)
        {
            component = game_object.AddComponent<T>();
        }

        return component;
    }

    /// <summary>
    /// Hides the main UI for as long as the logout dialog is open.
    /// </summary>
    public static void LogoutTask()
    {
        UIManager.MainUIVisible = false;

        // The UI is made visible again only on a no answer. On yes, logout proceeds with the UI
        // still hidden.
        CreateLogoutDialog(result =>
                            {
                                if (!result)
                                    UIManager.MainUIVisible = true;
                            });
    }

    /// <summary>
    /// 帰還する
    /// </summary>
    public static void ExitRoomStart()
    {
        // Fire-and-forget: the coroutine is started and its handle is discarded.
        CommonUtilBase.StartCoroutine( ExitRoomTask() );
    }
    /// <summary>
    /// Asks whether to return home, choosing the warning from the current field's data, then on yes
    /// requests a map change.
    /// </summary>
    public static IEnumerator ExitRoomTask()
    {
        // デフォルト　は　帰還しますか？
        string message_text = string.Empty;

        // The field number is looked up, and a null result means no special warning and no
        // field-rule checks.
        FieldElement field_element = GlobalResources.instance.fieldData.find(NetManager.inst.channelFieldNo);
        if (field_element != null)
        {
            bool non_rule_map = field_element.is_non_rule_map;
            bool random_dungeon = field_element.is_random_dungeon;
            // The random-dungeon warning takes precedence when both flags are set.
            if (random_dungeon)
            {
                message_text = StringTable.GetStringTable(StringTable.TableData.ReturnDiscardFloor); // 帰還すると今回のフロアは破棄されます
            }
            else if (non_rule_map)
            {
                message_text = StringTable.GetStringTable(StringTable.TableData.ReturnDiscardMap); // 帰還すると今回のマップは破棄されます
            }
        }
        // The main UI stays hidden while the dialog is open and is restored at the end whatever
        // the answer.
        UIManager.MainUIVisible = false;

        var result = false;
        // result stays false unless the dialog reports yes, so closing without an answer counts as
        // no.
        yield return GuildManager.CreateYesNoWindowTask(flag => result = flag
                                                        , StringTable.GetStringTable(StringTable.TableData.ReturnConfirm)/*帰還しますか？*/
                                                        , message_text);

        if (result)
        {
            // 戦闘特別フィールドからの帰還ならランダム配置で戻る
            if (field_element != null && field_element.field_rule == FieldVsRule.PV)
            {
                // Fields with the PV rule return to the reception field at a randomised position
                // around the return centre.
                MapchangeRandomPos(FieldSpecialInfo.SystemFieldPvpReception.fieldId, PvController.PV_RETURN_CENTER_POS);
            }
            else
            {
                // 番号指定がない場合は、周りのポータルを使って地上に戻る処理
                byte entranceNo = (field_element != null && field_element.field_rule == FieldVsRule.PV
                                 ? GameConstants.GetPvPEntranceNo()
                                 : GameConstants.GetDungeonEntranceNo());

                // The entrance is looked up by the last entered field and the chosen entrance
                // number.
                FieldEntranceElement felem = GlobalResources.instance.fieldEntranceData.find(NetManager.inst.LastEnteredFieldNo, entranceNo);
                if (felem != null)
                {
                    // The map change uses the entrance's field, position and angle.
                    GameCommandApi.RequestCommand("mapchange", new object[] { felem.field_no, felem.position_x, felem.position_y, felem.position_z, felem.angle });
                }
                else
                {
                    // With no entrance entry, only the field number is sent and no position is
                    // given.
                    GameCommandApi.RequestCommand("mapchange", new object[] { NetManager.inst.LastEnteredFieldNo });
                }

            }

            // Escボタン消す
            UIManager.DestroyExitButton();
        }

        // 開いていたホーム不具合防止
        UIManager.MainUIVisible = true;
    }

    /// <summary>
    /// Turns camera bloom on from the scene's render settings, or off by disabling HDR and
    /// destroying the effect. Camera.main must exist.
    /// </summary>
    public static void SetBloom( bool flag )
    {
        var camera_gameObject = Camera.main.gameObject;
        var camera_bloom = camera_gameObject.GetComponent<BloomOptimized>();

        if (flag)
        {
            // Bloom is applied only when a SceneRenderSettings object is found and it does not opt
            // out. Otherwise nothing changes, not even HDR.
            var cs = UnityEngine.Object.FindObjectOfType<SceneRenderSettings>();
            if (cs != null && !cs.bloomNotUsed)
            {
                Camera.main.hdr = true;
                // The effect is added only when missing, so repeated calls reuse one component.
                if (camera_bloom == null)
                {
                    camera_bloom = camera_gameObject.AddComponent<BloomOptimized>();
                }

                // The shader is reloaded and the scene values are copied on every enable, so a
                // changed scene setting is picked up.
                camera_bloom.fastBloomShader = Resources.Load<Shader>("Shaders/ImageEffect/MobileBloom");
                camera_bloom.threshold = cs.bloomThreshold;
                camera_bloom.intensity = cs.bloomIntensity;
            }
        }
        else
        {
            // HDR is disabled even if no bloom component was present.
            Camera.main.hdr = false;
            if( camera_bloom != null )
            {
                // Destroy is deferred by Unity until the end of the frame. Clearing the local
                // reference has no effect beyond this method.
                UnityEngine.Object.Destroy(camera_bloom);
                camera_bloom = null;
            }
        }
    }

    // [通信]闘技場/空き部屋作成
    public static Coroutine DefenseMakeRoomStart(Action<ServerApiResult, MapApiResult> dst, int map_no, int maximum_jon
                                                                            , int timeLimit_sec, int waitTime_sec
                                                                            , string comment, string password
                                                                            , int mission_no, int limit_lv_min, int limit_lv_max
                                                                            , int limit_rein_min, int limit_rein_max)
    {
        // Builds a room request with a fixed rule and mode for this room type. dst receives both
        // the generic result and the map-API result.
        return NetManager.inst.ExchangePacket<PvpMakeRoomResponsePacket>(obj => { dst(obj.result, obj.result_as_mapapi); }
        , new PvpMakeRoomRequest(map_no, maximum_jon, timeLimit_sec, waitTime_sec
                                    , comment, password, FieldVsRule.Defense
                                    , 0
                                    , PvpRoomMode.Defense
                                    , mission_no, limit_lv_min, limit_lv_max
                                    , false, PvRuleElement.TeamType.FREE
                                    , false, limit_rein_min, limit_rein_max
                                    , string.Empty, false, 0));
    }

    // [通信]闘技場/空き部屋一覧
    public static Coroutine DefenseListRoomStart(Action<long, PvpRoomInfo[]> dst, int serch_organize_type)
    {
        // Lists rooms of this mode for every team type. dst receives the reserved map uid together
        // with the room array.
        return NetManager.inst.ExchangePacket<PvpListRoomResponsePacket>(obj => dst(obj.reserve_map_uid, obj.infoS)
                                                                        , new PvpListRequest(false, serch_organize_type, PvpRoomMode.Defense
                                                                        , PvRuleElement.TeamType.SEACH_ALL, false));
    }

    /// <summary>
    /// [通信]防衛/初期情報取得
    /// </summary>
    public static Coroutine DefenseDataInitStart(Action<DefenseDataInitResponse> dst)
    {
        // The whole initial-data response is passed through.
        return NetManager.inst.ExchangePacket<DefenseDataInitResponse>( obj => dst(obj)
                                                                      , new DefenseDataInitRequest() );
    }

    /// <summary>
    /// Parameterless status query whose full response goes to dst.
    /// </summary>
    public static Coroutine DefenseStatusGetStart(Action<DefenseStatusGetResponse> dst)
    {
        return NetManager.inst.ExchangePacket<DefenseStatusGetResponse>( obj => dst( obj )
                                                                       , new DefenseStatusGetRequest() );
    }

    /// <summary>
    /// Parameterless result query whose response is forwarded whole.
    /// </summary>
    public static Coroutine DefenseResultGetStart(Action<DefenseResultResponsePacket> dst)
    {
        return NetManager.inst.ExchangePacket<DefenseResultResponsePacket>( obj => dst(obj)
                                                                          , new DefenseResultRequestPacket());
    }

    /// <summary>
    /// The false second argument is the only difference from DefenseLastWeekRankingGetStart.
    /// </summary>
    public static Coroutine DefenseRankingGetStart(Action<DefenseRankingResponsePacket> dst,
                                                   int defense_id)
    {
        return NetManager.inst.ExchangePacket<DefenseRankingResponsePacket>( obj => dst(obj)
                                                                           , new DefenseRankingRequestPacket(defense_id, false));
    }

    /// <summary>
    /// Same request as DefenseRankingGetStart except that the second argument is true.
    /// </summary>
    public static Coroutine DefenseLastWeekRankingGetStart(Action<DefenseRankingResponsePacket> dst,
                                                           int defense_id)
    {
        return NetManager.inst.ExchangePacket<DefenseRankingResponsePacket>( obj => dst(obj)
                                                                           , new DefenseRankingRequestPacket(defense_id, true));
    }

    /// <summary>
    /// The data number picks the entry, and false matches the current-ranking variant.
    /// </summary>
    public static Coroutine DefenseRankingDetailGetStart(Action<DefenseRankingDetailResponsePacket> dst,
                                                         int defense_id, int data_no)
    {
        return NetManager.inst.ExchangePacket<DefenseRankingDetailResponsePacket>( obj => dst(obj)
                                                                                 , new DefenseRankingDetailRequestPacket(defense_id, false, data_no));
    }


    /// <summary>
    /// Same as DefenseRankingDetailGetStart except that the second argument is true.
    /// </summary>
    public static Coroutine DefenseLastWeekRankingDetailGetStart(Action<DefenseRankingDetailResponsePacket> dst,
                                                                 int defense_id, int data_no)
    {
        return NetManager.inst.ExchangePacket<DefenseRankingDetailResponsePacket>( obj => dst(obj)
                                                                                 , new DefenseRankingDetailRequestPacket(defense_id, true, data_no));
    }

    /// <summary>
    /// Sends the item number to use, and the full response reaches dst.
    /// </summary>
    public static Coroutine DefenseStaminaRecoverItemUseStart(Action<DefenseStaminaRecoverItemUseResponse> dst,
                                                              int item_no)
    {
        return NetManager.inst.ExchangePacket<DefenseStaminaRecoverItemUseResponse>( obj => dst(obj)
                                                                                   , new DefenseStaminaRecoverItemUseRequestPacket(item_no));
    }

    /// <summary>
    /// [通信]利用規約：同意報告
    /// </summary>
    public static Coroutine TermsAgreeReportStart(Action<TosAgreeResponsePacket> dest)
    {
        // No parameters are sent, and dest receives the full response.
        return NetManager.inst.ExchangePacket<TosAgreeResponsePacket>(
                                    dest, new TosAgreeRequestPacket());
    }

    /// <summary>
    /// [通信]0SDチュートリアル：クリア情報取得
    /// </summary>
    public static Coroutine TutorialCleardTimeGetStart(Action<GetCompletedTutorialResponsePacket> dest)
    {
        // Parameterless query whose full response is passed to dest.
        return NetManager.inst.ExchangePacket<GetCompletedTutorialResponsePacket>(
                                    dest, new GetCompletedTutorialRequestPacket());
    }

    /// <summary>
    /// [通信]キャンペーン：一覧取得
    /// </summary>
    public static Coroutine CampaignListGetSrart(Action<GetCampaignListResponsePacket> dest,
                                                             int npcNo)
    {
        // The npc number scopes the list, and the response is passed through unchanged.
        return NetManager.inst.ExchangePacket<GetCampaignListResponsePacket>(
                                    dest, new GetCampaignListRequestPacket(npcNo));
    }

    /// <summary>
    /// [通信]キャンペーン：応募
    /// </summary>
    public static Coroutine CampaignApplySrart(Action<ApplyCampaignResponsePacket> dest,
                                                           int campaignNo)
    {
        // Sends the campaign number and forwards the whole response.
        return NetManager.inst.ExchangePacket<ApplyCampaignResponsePacket>(
                                    dest, new ApplyCampaignRequestPacket(campaignNo));
    }

    /// <summary>
    /// [通信]仮貨幣：一覧取得
    /// </summary>
    public static Coroutine VirtualCurrencyListGetSrart(Action<GetVirtualCurrencyListResponsePacket> dest,
                                               int npcNo)
    {
        // The npc number scopes the list, just as in CampaignListGetSrart.
        return NetManager.inst.ExchangePacket<GetVirtualCurrencyListResponsePacket>(
                                    dest, new GetVirtualCurrencyListRequestPacket(npcNo));
    }

    /// <summary>
    /// [通信]仮貨幣：応募
    /// </summary>
    public static Coroutine VirtualCurrencyApplySrart(Action<ApplyVirtualCurrencyResponsePacket> dest,
                                              int eventNo, long itemUid, int lot)
    {
        // The event number, item uid and lot are sent as given.
        return NetManager.inst.ExchangePacket<ApplyVirtualCurrencyResponsePacket>(
                                    dest, new ApplyVirtualCurrencyRequestPacket(eventNo, itemUid, lot));
    }

    /// <summary>
    /// [通信]仮貨幣アドレス
    /// </summary>
    public static Coroutine AddressVirtualCurrencyRequest(Action<AddressVirtualCurrencyResponsePacket> dest,
                                                string address)
    {
        // The address string is sent unchanged. Length or format checks, if any, happen elsewhere.
        return NetManager.inst.ExchangePacket<AddressVirtualCurrencyResponsePacket>(
                                    dest, new AddressVirtualCurrencyRequestPacket(address));
    }

    /// <summary>
    /// [通信]登録済みの仮貨幣アドレス
    /// </summary>
    public static Coroutine RegisteredAddressVirtualCurrencyRequest(Action<RegisteredAddressVirtualCurrencyResponsePacket> dest)
    {
        // Parameterless query that returns the registered address response in full.
        return NetManager.inst.ExchangePacket<RegisteredAddressVirtualCurrencyResponsePacket>(
                                    dest, new RegisteredAddressVirtualCurrencyRequestPacket());
    }

    /// <summary>
    /// [通信]装備セットの保存
    /// </summary>
    public static Coroutine EquipSetSaveStart(Action<EquipSetSaveResponse> dst, int setNo, long[] equipItemList, long[] avatarItemList)
    {
        // Both uid arrays are sent as given, so the caller decides which slots are filled.
        return NetManager.inst.ExchangePacket<EquipSetSaveResponse>(obj => { dst(obj); }
                                                                  , new EquipSetSaveRequest(setNo, equipItemList, avatarItemList));
    }

    /// <summary>
    /// [通信]装備セットの読み込み
    /// </summary>
    public static Coroutine EquipSetLoadStart(Action<EquipSetLoadResponse> dst, int setNo)
    {
        // Only the set number is sent, and the full response is forwarded.
        return NetManager.inst.ExchangePacket<EquipSetLoadResponse>(obj => { dst(obj); }
                                                                  , new EquipSetLoadRequest(setNo));
    }

    /// <summary>
    /// [通信]装備セットを装備する
    /// </summary>
    public static Coroutine EquipSetEquipStart(Action<EquipSetEquipResponse> dst, int setNo)
    {
        // This overload leaves the equip-only and avatar-only choices to the single-argument
        // request constructor.
        return NetManager.inst.ExchangePacket<EquipSetEquipResponse>(obj => { dst(obj); }
                                                                   , new EquipSetEquipRequest(setNo));
    }

    /// <summary>
    /// [通信]装備セットを装備する
    /// </summary>
    public static Coroutine EquipSetEquipStart(Action<EquipSetEquipResponse> dst, int setNo, bool isEquipOnly, bool isAvatarOnly)
    {
        // Passes the two flags that select which part of the set is equipped.
        return NetManager.inst.ExchangePacket<EquipSetEquipResponse>(obj => { dst(obj); }
                                                                   , new EquipSetEquipRequest(setNo, isEquipOnly, isAvatarOnly));
    }

    // [通信]総合ポイントランキング/空き部屋作成
    public static Coroutine TotalPointRankingEventMakeRoomStart(Action<ServerApiResult, MapApiResult> dst, int map_no, int maximum_join
                                                                                            , int timeLimit_sec, int waitTime_sec
                                                                                            , string comment, string password
                                                                                            , int mission_no, int limit_lv_min, int limit_lv_max
                                                                                            , int limit_rein_min, int limit_rein_max)
    {
        // Same request shape as DefenseMakeRoomStart, with only the field rule and room mode
        // switched to the total-point ranking values.
        return NetManager.inst.ExchangePacket<PvpMakeRoomResponsePacket>(  obj => { dst(obj.result, obj.result_as_mapapi); }
                                                                        , new PvpMakeRoomRequest(map_no, maximum_join, timeLimit_sec, waitTime_sec
                                                                                                 , comment, password, FieldVsRule.TotalPointRanking
                                                                                                 , 0
                                                                                                 , PvpRoomMode.TotalPointRanking, mission_no, limit_lv_min, limit_lv_max
                                                                                                 , false, PvRuleElement.TeamType.FREE
                                                                                                 , false, limit_rein_min, limit_rein_max
                                                                                                 , string.Empty, false, 0));
    }


    /// <summary>
    /// [通信]総合ポイントランキング/空き部屋一覧
    /// </summary>
    public static Coroutine TotalPointRankingEventListRoomStart(Action<long, PvpRoomInfo[]> dst, int serch_organize_type)
    {
        // Mirrors DefenseListRoomStart for the total-point ranking mode.
        return NetManager.inst.ExchangePacket<PvpListRoomResponsePacket>( obj => dst(obj.reserve_map_uid, obj.infoS)
                                                                        , new PvpListRequest( false, serch_organize_type, PvpRoomMode.TotalPointRanking
                                                                        , PvRuleElement.TeamType.SEACH_ALL, false) );
    }
}
