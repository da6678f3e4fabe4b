/*
 * Drives the my-room server API from a Unity component. Each static wrapper builds one request
 * packet, sends it through NetManager.inst.ExchangePacket, and hands the response's result and
 * payload to a caller-supplied delegate. It returns the exchange Coroutine so that callers can
 * yield on it. The instance coroutines chain these calls: they first fetch current state (base
 * info, selectable types, friends, layouts or garage items), then pick a target from it and send a
 * change request. Responses come back through closures that write to local variables, and those
 * variables are read only after the yield on the exchange coroutine. Several instance methods
 * share a name with a static wrapper, and C# picks the overload by argument count or lambda
 * parameter type.
 */
using UnityEngine;

/// <summary>
/// Declares no fields. Every instance coroutine takes the character number from
/// PlayerController.inst.playerStatus.charaNo or from server responses, and keeps everything else
/// in locals captured by callbacks.
/// </summary>
public class MyRoomApiDebug : MonoBehaviour
{
    //-----static def-----
    //----静的定義----
    public static Coroutine GetMyRoomBaseInfo(System.Action<ServerApiResult, MyRoomBaseInfo> dst, int character_no)
    {
        return NetManager.inst.ExchangePacket<MyRoomGetBaseInfoResponsePacket>(
            (MyRoomGetBaseInfoResponsePacket obj) =>
            {
                dst(obj.Result, obj.Info);
            },
            new MyRoomGetBaseInfoRequestPacket(character_no));
    }
    /// <summary>
    /// Sends an open request for a room type and reports only the result. OpenDefaultRoom passes 0,
    /// and OpenNextRoom passes a type id taken from GlobalResources.
    /// </summary>
    public static Coroutine OpenMyRoom(System.Action<ServerApiResult> dst, int myroom_type)
    {
        return NetManager.inst.ExchangePacket<MyRoomOpenRoomResponsePacket>(
            (MyRoomOpenRoomResponsePacket obj) =>
            {
                dst(obj.Result);
            },
            new MyRoomOpenRoomRequestPacket(myroom_type));
    }
    /// <summary>
    /// Changes the map to the room of chara_no through CommonApi. No server exchange is made in
    /// this class.
    /// </summary>
    public static void GotoMyRoom(int chara_no)
    {
        CommonApi.MapChangeCharactorRoom(chara_no);
    }
    /// <summary>
    /// Switches to the edit-room map through CommonApi with no server request from this class.
    /// </summary>
    public static void GotoEditRoom(int chara_no)
    {
        CommonApi.MapChangeCharactorEditRoom();
    }
    /// <summary>
    /// Fetches the room type ids the player may select. The private overload further down passes
    /// the ids on only when the result is OK and the array is non-empty.
    /// </summary>
    public static Coroutine GetSelectableMyRoomTypes(System.Action<ServerApiResult, int[]> dst)
    {
        return NetManager.inst.ExchangePacket<MyRoomGetSelectableTypeResponsePacket>(
            (MyRoomGetSelectableTypeResponsePacket obj) =>
            {
                dst(obj.Result, obj.TypeIds);
            },
            new MyRoomGetSelectableTypeRequestPacket());
    }
    /// <summary>
    /// Requests a switch to myroomType. ChangeMyRoomType picks this value by stepping through the
    /// selectable list.
    /// </summary>
    public static Coroutine ChangeMyRoomType(System.Action<ServerApiResult> dst, int myroomType)
    {
        return NetManager.inst.ExchangePacket<MyRoomChangeTypeResponsePacket>(
            (MyRoomChangeTypeResponsePacket obj) =>
            {
                dst(obj.Result);
            },
            new MyRoomChangeTypeRequestPacket(myroomType));
    }
    /// <summary>
    /// Sets whether friends may enter the room. ChangeOpenStatus sends the inverse of the current
    /// FriendEnterRoomFlg, so each of its runs flips the setting.
    /// </summary>
    public static Coroutine ChangeMyRoomFriendOpen(System.Action<ServerApiResult> dst, bool open_flg)
    {
        return NetManager.inst.ExchangePacket<MyRoomChangeOpenStatusResponsePacket>(
            (MyRoomChangeOpenStatusResponsePacket obj) =>
            {
                dst(obj.Result);
            },
            new MyRoomChangeOpenStatusRequestPacket(open_flg));
    }

    /// <summary>
    /// Returns the result code and the friend array exactly as received. GetFriendInfo decides from
    /// the result whether the array reaches its caller.
    /// </summary>
    public static Coroutine GetMyRoomFriendInfo(System.Action<ServerApiResult,MyRoomFriendInfo[]> dst)
    {
        return NetManager.inst.ExchangePacket<MyRoomGetFriendResponsePacket>(
            (MyRoomGetFriendResponsePacket obj) =>
            {
                dst(obj.Result,obj.Infos);
            },
            new MyRoomGetFriendRequestPacket());
    }

    /// <summary>
    /// Asks the server about entering the room of character_no and reports only the result code.
    /// </summary>
    public static Coroutine CheckMyRoomEnter(System.Action<ServerApiResult> dst, int character_no)
    {
        return NetManager.inst.ExchangePacket<MyRoomCheckEnterResponsePacket>(
            (MyRoomCheckEnterResponsePacket obj) =>
            {
                dst(obj.Result);
            },
            new MyRoomCheckEnterRequestPacket(character_no));
    }
    /// <summary>
    /// Fetches rooms the player can enter, delivered in the same MyRoomFriendInfo type as the
    /// friend list.
    /// </summary>
    public static Coroutine GetMyRoomEnableRooms(System.Action<ServerApiResult, MyRoomFriendInfo[]> dst)
    {
        return NetManager.inst.ExchangePacket<MyRoomGetEnableRoomsResponsePacket>(
            (MyRoomGetEnableRoomsResponsePacket obj) =>
            {
                dst(obj.Result, obj.Infos);
            },
            new MyRoomGetEnableRoomsRequestPacket());
    }
    /// <summary>
    /// Sends friend_character_no in an add request. AddFriend supplies the first entry of the
    /// friend list.
    /// </summary>
    public static Coroutine AddMyRoomFriend(System.Action<ServerApiResult> dst,int friend_character_no)
    {
        return NetManager.inst.ExchangePacket<MyRoomAddFriendResponsePacket>(
            (MyRoomAddFriendResponsePacket obj) =>
            {
                dst(obj.Result);
            },
            new MyRoomAddFriendRequestPacket(friend_character_no));
    }
    /// <summary>
    /// Sends friend_character_no in a remove request. RemoveFriend supplies the first entry of the
    /// friend list.
    /// </summary>
    public static Coroutine RemoveMyRoomFriend(System.Action<ServerApiResult> dst, int friend_character_no)
    {
        return NetManager.inst.ExchangePacket<MyRoomRemoveFriendResponsePacket>(
            (MyRoomRemoveFriendResponsePacket obj) =>
            {
                dst(obj.Result);
            },
            new MyRoomRemoveFriendRequestPacket(friend_character_no));
    }
    /// <summary>
    /// Fetches the layout entries of character_no's room. The instance overload fills in the
    /// current player's number.
    /// </summary>
    public static Coroutine GetMyRoomLayoutInfos(System.Action<ServerApiResult, MyRoomLayoutInfo[]> dst,int character_no)
    {
        return NetManager.inst.ExchangePacket<MyRoomGetLayoutInfoResponsePacket>(
            (MyRoomGetLayoutInfoResponsePacket obj) =>
            {
                dst(obj.Result, obj.Infos);
            },
            new MyRoomGetLayoutInfoRequestPacket(character_no));
    }
    /// <summary>
    /// Sends one layout edit. changeType takes a ChangeType constant and layoutInfo the entry to
    /// act on, and both go into the request packet as given.
    /// </summary>
    public static Coroutine ChangeLayout(System.Action<ServerApiResult> dst, int changeType, MyRoomLayoutInfo layoutInfo)
    {
        return NetManager.inst.ExchangePacket<MyRoomChangeLayoutResponsePacket>(
            (MyRoomChangeLayoutResponsePacket obj) =>
            {
                dst(obj.Result);
            },
            new MyRoomChangeLayoutRequestPacket(changeType,layoutInfo));
    }
    /// <summary>
    /// Sends a layout-finish request with no arguments and reports only the result.
    /// </summary>
    public static Coroutine FinishLayoutChange(System.Action<ServerApiResult> dst)
    {
        return NetManager.inst.ExchangePacket<MyRoomFinishLayoutChangeResponsePacket>(
            (MyRoomFinishLayoutChangeResponsePacket obj) =>
            {
                dst(obj.Result);
            },
            new MyRoomFinishLayoutChangeRequestPacket());
    }
    /// <summary>
    /// Unlike the wrappers above, this one hands dst the whole response packet, so the caller reads
    /// Result and BagItems itself.
    /// </summary>
    public static Coroutine GetMyRoomGarage(System.Action<MyRoomGetHouseGarageResponsePacket> dst)
    {
        return NetManager.inst.ExchangePacket<MyRoomGetHouseGarageResponsePacket>(
            (MyRoomGetHouseGarageResponsePacket packet ) =>{
                dst(packet);
            }
            ,
            new MyRoomGetHouseGarageRequestPacket()
            );
    }
    /// <summary>
    /// Buys item_count of product_id and passes the full response packet to dst, so the caller
    /// checks its Result.
    /// </summary>
    public static Coroutine PurchaseMyRoomItem(System.Action<MyRoomPurchaseFurniureResponsePacket> dst, int product_id,int item_count)
    {
        return NetManager.inst.ExchangePacket<MyRoomPurchaseFurniureResponsePacket>(
            (MyRoomPurchaseFurniureResponsePacket packet) =>
            {
                dst(packet);
            }
            ,
            new MyRoomPurchaseFurniureRequestPacket(product_id,item_count)
            );
    }
    /// <summary>
    /// Sells the item identified by item_unique_no. It is a long, matching the Bag.itemUniqueNo
    /// value that SellMyRoomItemTest reads from the garage.
    /// </summary>
    public static Coroutine SellMyRoomItem(System.Action<MyRoomSellFurniureResponsePacket> dst, long item_unique_no)
    {
        return NetManager.inst.ExchangePacket<MyRoomSellFurniureResponsePacket>(
            (MyRoomSellFurniureResponsePacket packet) =>
            {
                dst(packet);
            }
            ,
            new MyRoomSellFurniureRequestPacket(item_unique_no)
            );
    }
    /// <summary>
    /// Fetches delivery info. No instance wrapper filters this call, so ShowDeliveryInfo receives
    /// the result code and array unchecked.
    /// </summary>
    public static Coroutine GetDeliveryInfo(System.Action<ServerApiResult, MyRoomDeliveryInfo[]> dst)
    {
        return NetManager.inst.ExchangePacket<MyRoomGetDeliveryInfoResponsePacket>(
            (MyRoomGetDeliveryInfoResponsePacket obj) =>
            {
                dst(obj.Result, obj.DeliveryInfoArray);
            },
            new MyRoomGetDeliveryInfoRequestPacket());
    }
    /// <summary>
    /// params lets callers list delivery items inline after recipe_id. The resulting array, which
    /// may be empty, goes straight into the request packet.
    /// </summary>
    public static Coroutine DeliveryItem(System.Action<ServerApiResult> dst, int recipe_id,params MyRoomDeliveryItemInfo[] infos)
    {
        return NetManager.inst.ExchangePacket<MyRoomDeliveryItemResponsePacket>(
            (MyRoomDeliveryItemResponsePacket obj) =>
            {
                dst(obj.Result);
            },
            new MyRoomDeliveryItemRequestPacket(recipe_id,infos));
    }
    /// <summary>
    /// Calls dst with three values: the result, the active creation slots and the indices of empty
    /// slots.
    /// </summary>
    public static Coroutine GetCreateInfo(System.Action<ServerApiResult, MyRoomCreateSlotInfo[],int[]> dst)
    {
        return NetManager.inst.ExchangePacket<MyRoomGetCreateInfoResponsePacket>(
            (MyRoomGetCreateInfoResponsePacket obj) =>
            {
                dst(obj.Result,obj.ActiveSlotArray,obj.EmptySlotIndexArray);
            },
            new MyRoomGetCreateInfoRequestPacket());
    }
    /// <summary>
    /// Starts creating recipe_id in the slot create_slot_index and reports only the result.
    /// </summary>
    public static Coroutine StartCreate(System.Action<ServerApiResult> dst, int recipe_id,int create_slot_index)
    {
        return NetManager.inst.ExchangePacket<MyRoomStartCreateResponsePacket>(
            (MyRoomStartCreateResponsePacket obj) =>
            {
                dst(obj.Result);
            },
            new MyRoomStartCreateRequestPacket(recipe_id, create_slot_index));
    }
    /// <summary>
    /// Collects the created item from slot create_slot_index and reports only the result.
    /// </summary>
    public static Coroutine ReceiveCreateItem(System.Action<ServerApiResult> dst, int create_slot_index)
    {
        return NetManager.inst.ExchangePacket<MyRoomReceiveCreateItemResponsePacket>(
            (MyRoomReceiveCreateItemResponsePacket obj) =>
            {
                dst(obj.Result);
            },
            new MyRoomReceiveCreateItemRequestpacket(create_slot_index));
    }
    //-----UI action-----
    private System.Collections.IEnumerator GetMyRoomBaseInfo(System.Action<ServerApiResult, MyRoomBaseInfo> callback)
    {
        // This overload takes only a callback, so the call below, which adds a character number,
        // resolves to the static wrapper. result starts as UNKNOWN so that an exchange whose
        // callback never ran is reported as UNKNOWN rather than as a server result.
        ServerApiResult result = ServerApiResult.UNKNOWN;
        MyRoomBaseInfo baseInfo = null;
        // Uses the current player's character number. result and baseInfo are set inside the
        // closure and read only after the yield returns.
        yield return MyRoomApiDebug.GetMyRoomBaseInfo(
            (ServerApiResult res, MyRoomBaseInfo info) =>
            {
                result = res;
                baseInfo = info;
            }, PlayerController.inst.playerStatus.charaNo
        );

        // Every branch falls through to the callback, failures included. Callers must therefore
        // check result before using baseInfo, which stays null if the response callback never ran.
        switch (result)
        {
            case ServerApiResult.GAMEAPIRESULT_OK:
                {
                    break;
                }
            case ServerApiResult.CHARACTER_ROOM_IS_NOT_REGISTERED:
                {
                    break;
                }
            default:
                {
                    break;
                }
        }
        callback(result, baseInfo);
    }

    /// <summary>
    /// Fetches base info through the overload above and inspects only the result code.
    /// </summary>
    public System.Collections.IEnumerator ShowMyRoomBaseInfo()
    {
        yield return GetMyRoomBaseInfo(
            (ServerApiResult result, MyRoomBaseInfo baseInfo) =>
            {
                switch (result)
                {
                    case ServerApiResult.GAMEAPIRESULT_OK:
                        {
                            break;
                        }
                }
            });
    }

    /// <summary>
    /// Opens room type 0. OpenMyRoom uses this when the server reports
    /// CHARACTER_ROOM_IS_NOT_REGISTERED.
    /// </summary>
    private System.Collections.IEnumerator OpenDefaultRoom()
    {
        yield return MyRoomApiDebug.OpenMyRoom(
            (ServerApiResult result) =>
            {
                switch (result)
                {
                    case ServerApiResult.GAMEAPIRESULT_OK:
                        {
                            break;
                        }
                }
            },0);
    }

    /// <summary>
    /// Opens the room type that follows the current one in the order of
    /// GlobalResources.instance.myRoomTypeData.elements.
    /// </summary>
    private System.Collections.IEnumerator OpenNextRoom()
    {
        MyRoomBaseInfo info = null;
        yield return GetMyRoomBaseInfo(
            (ServerApiResult result, MyRoomBaseInfo baseInfo) =>
            {
                switch (result)
                {
                    case ServerApiResult.GAMEAPIRESULT_OK:
                        {
                            // info is captured only on success, so every other result ends the
                            // coroutine at the null check below.
                            info = baseInfo;
                            break;
                        }
                }
            }
        );

        if (info == null)
        {
            yield break;
        }

        // Searches the master table rather than the server's selectable list. For example, with
        // ids [10, 20, 30] and current type 20, the index is 1 and type 30 is opened.
        int currentIndex = System.Array.FindIndex(GlobalResources.instance.myRoomTypeData.elements, (ele) =>
        {
            return ele.myroom_type_id == info.MyRoomType;
        });
        // If the current type is not in the table, there is no next type to open.
        if (currentIndex < 0)
        {
            yield break;
        }

        // There is no wraparound: at the last element, such as index 2 of 3, the coroutine stops
        // without a request.
        if (currentIndex + 1 >= GlobalResources.instance.myRoomTypeData.elements.Length)
        {
            yield break;
        }

        MyRoomTypeElement nextRoomEle = GlobalResources.instance.myRoomTypeData.elements[currentIndex + 1];
        yield return MyRoomApiDebug.OpenMyRoom(
            (ServerApiResult result) =>
            {
                switch (result)
                {
                    case ServerApiResult.GAMEAPIRESULT_OK:
                        {
                            break;
                        }
                }
            }, nextRoomEle.myroom_type_id);
    }

    /// <summary>
    /// Branches on base info. A registered room advances to the next type, an unregistered one
    /// opens type 0, and any other result does nothing.
    /// </summary>
    public System.Collections.IEnumerator OpenMyRoom()
    {
        yield return GetMyRoomBaseInfo(
            (ServerApiResult result, MyRoomBaseInfo baseInfo) =>
            {
                switch (result)
                {
                    case ServerApiResult.GAMEAPIRESULT_OK:
                        {
                            // Started as a separate coroutine from inside the callback, so
                            // OpenMyRoom does not wait for it. OpenNextRoom fetches base info
                            // again on its own.
                            StartCoroutine(OpenNextRoom());
                            break;
                        }
                    case ServerApiResult.CHARACTER_ROOM_IS_NOT_REGISTERED:
                        {
                            StartCoroutine(OpenDefaultRoom());
                            break;
                        }
                    default:
                        {
                            break;
                        }
                }
            });
    }

    /// <summary>
    /// Calls callback only when the result is GAMEAPIRESULT_OK and the array is non-empty.
    /// Otherwise the callback is skipped and the caller's captured variable keeps its initial
    /// value.
    /// </summary>
    private System.Collections.IEnumerator GetSelectableMyRoomTypes(System.Action<int[]>callback)
    {
        ServerApiResult result = ServerApiResult.UNKNOWN;
        int[] typeIds = null;
        yield return MyRoomApiDebug.GetSelectableMyRoomTypes((ServerApiResult res, int[] obj) => {
            result = res;
            typeIds = obj;
        });

        // Any result other than OK ends the coroutine here, before the array is checked.
        switch (result)
        {
            case ServerApiResult.GAMEAPIRESULT_OK:
                {
                    break;
                }
            default:
                {
                    yield break;
                }
        }

        if (typeIds == null || typeIds.Length <= 0)
        {
            yield break;
        }

        callback(typeIds);
    }

    /// <summary>
    /// Iterates the selectable type ids, which arrive only as a non-empty array.
    /// </summary>
    public System.Collections.IEnumerator ShowSelectableMyRoomTypes()
    {
        yield return GetSelectableMyRoomTypes(
            (int[] typeIds) => {
                if (typeIds != null)
                {
                    foreach (var id in typeIds)
                    {
                    }
                }
            }
            );
    }

    /// <summary>
    /// Switches the room to the selectable type after the current one, wrapping from the last type
    /// to the first.
    /// </summary>
    public System.Collections.IEnumerator ChangeMyRoomType()
    {
        // currentType is read from base info only on success. The switch on result below stops
        // before the default 0 could be used as if it were real.
        int currentType = 0;
        ServerApiResult result = ServerApiResult.UNKNOWN;
        yield return GetMyRoomBaseInfo(
            (ServerApiResult res, MyRoomBaseInfo baseInfo) =>
            {
                result = res;
                switch (res)
                {
                    case ServerApiResult.GAMEAPIRESULT_OK:
                        {
                            currentType = baseInfo.MyRoomType;
                            break;
                        }
                    default:
                        {
                            break;
                        }
                }
            }
            );
        switch (result)
        {
            case ServerApiResult.GAMEAPIRESULT_OK:
                {
                    break;
                }
            default:
                {
                    yield break;
                }
        }
        int[] typeIds = null;
        yield return GetSelectableMyRoomTypes(
            (int[] obj) => {
                typeIds = obj;
            }
            );
        // null here means the selectable-type fetch failed or returned an empty array, since the
        // helper then skips the callback.
        if (typeIds == null)
        {
            yield break;
        }
        // targetIndex defaults to 0, which makes the last entry wrap to the first. With [3, 5, 8]
        // and current 8, index 2 + 1 is not below 3, so 3 is sent. With current 5, 8 is sent.
        int targetIndex = 0;
        int currentIndex = System.Array.FindIndex(typeIds, (id) => {
            return id == currentType;
        });
        // If the current type is not in the selectable list, no change is requested.
        if (currentIndex < 0)
        {
            yield break;
        }
        if (currentIndex + 1 < typeIds.Length)
        {
            targetIndex = currentIndex + 1;
        }
        yield return MyRoomApiDebug.ChangeMyRoomType(
                (ServerApiResult res) =>
                {
                    switch (res)
                    {
                        case ServerApiResult.GAMEAPIRESULT_OK:
                            {
                                break;
                            }
                    }
                },
                typeIds[targetIndex]
            );
    }

    /// <summary>
    /// Toggles friend access to the room by reading the current flag first and sending its
    /// opposite.
    /// </summary>
    public System.Collections.IEnumerator ChangeOpenStatus()
    {
        ServerApiResult result = ServerApiResult.UNKNOWN;
        MyRoomBaseInfo baseinfo = null;
        yield return GetMyRoomBaseInfo(
            (ServerApiResult res, MyRoomBaseInfo info) =>
            {
                result = res;
                baseinfo = info;
            }
            );
        // Only a successful read goes on, so the flag inverted below comes from this response's
        // base info.
        switch (result)
        {
            case ServerApiResult.GAMEAPIRESULT_OK:
                {
                    break;
                }
            default:
                {
                    yield break;
                }
        }
        // Calls the static wrapper directly with the negation of FriendEnterRoomFlg, so true
        // becomes false and false becomes true.
        yield return ChangeMyRoomFriendOpen(
            (ServerApiResult res) =>
            {
                switch (res)
                {
                    case ServerApiResult.GAMEAPIRESULT_OK:
                        {
                            break;
                        }
                }
            }, !baseinfo.FriendEnterRoomFlg);
    }

    /// <summary>
    /// Passes the friend array to callback only on OK. PLAYER_HAS_NO_FRIEND and all other results
    /// skip it, leaving callers' captured variables at null.
    /// </summary>
    private System.Collections.IEnumerator GetFriendInfo(System.Action<MyRoomFriendInfo[]>callback)
    {
        yield return MyRoomApiDebug.GetMyRoomFriendInfo(
            (ServerApiResult result, MyRoomFriendInfo[] friendInfos) =>
            {
                switch (result)
                {
                    case ServerApiResult.GAMEAPIRESULT_OK:
                        {
                            callback(friendInfos);
                            break;
                        }
                    case ServerApiResult.PLAYER_HAS_NO_FRIEND:
                        {
                            break;
                        }
                    default:
                        {
                            break;
                        }
                }
            }
        );
    }

    /// <summary>
    /// Iterates the friend array delivered on success, after checking it for null.
    /// </summary>
    public System.Collections.IEnumerator ShowFriendInfo()
    {
        yield return GetFriendInfo(
                (MyRoomFriendInfo[] infos) =>
                {
                    if (infos != null)
                    {
                        foreach (var info in infos)
                        {
                        }
                    }
                }
            );
    }

    /// <summary>
    /// Filters the same way as GetFriendInfo: dst runs only when the result is OK.
    /// </summary>
    private System.Collections.IEnumerator GetEnableRooms(System.Action<MyRoomFriendInfo[]> dst)
    {
        yield return MyRoomApiDebug.GetMyRoomEnableRooms(
            (ServerApiResult result, MyRoomFriendInfo[] infos) =>
            {
                switch (result)
                {
                    case ServerApiResult.GAMEAPIRESULT_OK:
                        {
                            dst(infos);
                            break;
                        }
                    case ServerApiResult.PLAYER_HAS_NO_FRIEND:
                        {
                            break;
                        }
                }
            }
        );
    }
    /// <summary>
    /// Iterates the enterable rooms once GetEnableRooms has delivered them.
    /// </summary>
    public System.Collections.IEnumerator ShowEnableRooms()
    {
       yield return GetEnableRooms(
                (MyRoomFriendInfo[] infos) =>
                {
                    foreach (var info in infos)
                    {
                    }
                }
            );
    }
    /// <summary>
    /// Picks the first friend whose Enable flag equals isEnter and asks the server to check entry
    /// into that friend's room. Passing true or false selects which kind of friend is tried.
    /// </summary>
    public System.Collections.IEnumerator ShowCheckEnter(bool isEnter)
    {
        MyRoomFriendInfo[] friendInfos = null;
        yield return GetFriendInfo(
            (MyRoomFriendInfo[] infos) => {
                friendInfos = infos;
            }
            );
        // If no friend list was delivered, which happens on any non-OK result, the coroutine
        // stops.
        if (friendInfos == null)
        {
            yield break;
        }
        // FindIndex returns -1 when no friend matches. For example, if every Enable is true and
        // isEnter is false, the coroutine stops at the check below.
        int index = System.Array.FindIndex(friendInfos, (MyRoomFriendInfo info) => {
            return info.Enable == isEnter;
        });
        if (index < 0)
        {
            yield break;
        }
        yield return MyRoomApiDebug.CheckMyRoomEnter(
             (ServerApiResult result) => {
             }
            , friendInfos[index].CharacterNo);
    }

    /// <summary>
    /// Uses the first entry of the friend list as the target of an add request.
    /// </summary>
    public System.Collections.IEnumerator AddFriend()
    {
        MyRoomFriendInfo info = null;
        yield return GetFriendInfo(
            (MyRoomFriendInfo[] infos) =>
            {
                // Guards against an empty array so infos[0] is never read out of range and info
                // stays null instead.
                if (infos != null && infos.Length > 0)
                {
                    info = infos[0];
                }
            }
        );
        if (info == null)
        {
            yield break;
        }
        yield return MyRoomApiDebug.AddMyRoomFriend(
            (ServerApiResult result) =>
            {
                switch(result)
                {
                    case ServerApiResult.GAMEAPIRESULT_OK:
                        {
                            break;
                        }
                }
            }, info.CharacterNo);
    }

    /// <summary>
    /// Uses the first entry of the friend list as the target of a remove request.
    /// </summary>
    public System.Collections.IEnumerator RemoveFriend()
    {
        MyRoomFriendInfo info = null;
        yield return GetFriendInfo(
            (MyRoomFriendInfo[] infos) =>
            {
                if (infos != null && infos.Length > 0)
                {
                    info = infos[0];
                }
            }
        );
        if (info == null)
        {
            yield break;
        }
        yield return MyRoomApiDebug.RemoveMyRoomFriend(
            (ServerApiResult result) =>
            {
                switch (result)
                {
                    case ServerApiResult.GAMEAPIRESULT_OK:
                        {
                            break;
                        }
                }
            }, info.CharacterNo);
    }

    /// <summary>
    /// Fetches the current player's own layout and calls callback only with a non-empty array.
    /// </summary>
    private System.Collections.IEnumerator GetMyRoomLayoutInfos(System.Action<MyRoomLayoutInfo[]> callback)
    {
        ServerApiResult result = ServerApiResult.UNKNOWN;
        MyRoomLayoutInfo[] layoutInfos = null;
        yield return MyRoomApiDebug.GetMyRoomLayoutInfos(
            (ServerApiResult res, MyRoomLayoutInfo[] infos) =>
            {
                // result is kept even on failure so the else branch can single out
                // MY_ROOM_LAYOUT_INFO_IS_NONE.
                result = res;
                switch (res)
                {
                    case ServerApiResult.GAMEAPIRESULT_OK:
                        {
                            layoutInfos = infos;
                            break;
                        }
                }
            }, PlayerController.inst.playerStatus.charaNo);
        if (layoutInfos != null && layoutInfos.Length > 0)
        {
            callback(layoutInfos);
        }
        else
        {
            switch (result)
            {
                case ServerApiResult.MY_ROOM_LAYOUT_INFO_IS_NONE:
                    {
                        break;
                    }
            }
        }
    }
    /// <summary>
    /// Collects the layout array and iterates it when one was delivered.
    /// </summary>
    public System.Collections.IEnumerator ShowMyRoomLayoutInfo()
    {
        MyRoomLayoutInfo[] layoutInfos = null;
        yield return GetMyRoomLayoutInfos(
            (MyRoomLayoutInfo[] infos) =>
            {
                layoutInfos = infos;
            });
        if (layoutInfos != null)
        {
            foreach (var info in layoutInfos)
            {
            }
        }
    }
    /// <summary>
    /// Runs one layout edit chosen by a ChangeType constant. Each branch gathers a target, sends
    /// ChangeLayout and checks the result, and any unknown value ends without a request.
    /// </summary>
    public System.Collections.IEnumerator ChangeMyRoomLayout(int changeType)
    {
        switch (changeType)
        {
            // ROOM acts on the first existing layout entry as fetched.
            case ChangeType.ROOM:
                {
                    MyRoomLayoutInfo[] layoutInfos = null;
                    yield return GetMyRoomLayoutInfos(
                        (MyRoomLayoutInfo[] infos) => {
                            layoutInfos = infos;
                        }
                        );
                    if (layoutInfos == null || layoutInfos.Length <= 0)
                    {
                        yield break;
                    }
                    ServerApiResult roRoomResult = ServerApiResult.UNKNOWN;
                    // changeType is passed on unchanged, so the server receives the same constant
                    // that selected this branch.
                    yield return ChangeLayout(
                        (ServerApiResult res) => {
                            roRoomResult = res;
                        }
                        , changeType, layoutInfos[0]);
                    switch (roRoomResult)
                    {
                        case ServerApiResult.GAMEAPIRESULT_OK:
                            {
                                break;
                            }
                    }
                    break;
                }
            // GARAGE builds a new layout entry from the first garage item instead of reading
            // existing layout.
            case ChangeType.GARAGE:
                {
                    InventoryListResponsePacket.Bag[] items = null;
                    // The lambda takes Bag[], so this binds to the private overload, which skips
                    // empty garages, not to the static one that passes the packet.
                    yield return GetMyRoomGarage(
                        (InventoryListResponsePacket.Bag[] bagItems) =>
                        {
                            items = bagItems;
                        }
                        );
                    if (items == null || items.Length <= 0)
                    {
                        yield break;
                    }
                    // Only the item's unique number and item number come from the bag entry. The
                    // other five constructor arguments are passed as 0.
                    MyRoomLayoutInfo layoutInfo = new MyRoomLayoutInfo(items[0].itemUniqueNo, 0, 0, 0, items[0].itemNo, 0, 0);
                    ServerApiResult toGarageResult = ServerApiResult.UNKNOWN;
                    yield return ChangeLayout(
                        (ServerApiResult res) => {
                            toGarageResult = res;
                        }
                        , changeType, layoutInfo);
                    switch (toGarageResult)
                    {
                        case ServerApiResult.GAMEAPIRESULT_OK:
                            {
                                break;
                            }
                    }
                    break;
                }
            // REARRANGE, like ROOM, sends the first layout entry as fetched.
            case ChangeType.REARRANGE:
                {
                    MyRoomLayoutInfo[] arrangeLayoutInfos = null;
                    yield return GetMyRoomLayoutInfos(
                        (MyRoomLayoutInfo[] infos) => {
                            arrangeLayoutInfos = infos;
                        }
                        );
                    if (arrangeLayoutInfos == null || arrangeLayoutInfos.Length <= 0)
                    {
                        yield break;
                    }
                    ServerApiResult arrangeResult = ServerApiResult.UNKNOWN;
                    yield return ChangeLayout(
                        (ServerApiResult res) => {
                            arrangeResult = res;
                        }
                        , changeType, arrangeLayoutInfos[0]);
                    switch (arrangeResult)
                    {
                        case ServerApiResult.GAMEAPIRESULT_OK:
                            {
                                break;
                            }
                    }
                    break;
                }
            default:
                {
                    yield break;
                }
        }
    }
    /// <summary>
    /// Shares its name with the static wrapper but takes no parameters, so the call inside resolves
    /// to the static one.
    /// </summary>
    public System.Collections.IEnumerator FinishLayoutChange()
    {
        yield return MyRoomApiDebug.FinishLayoutChange(
            (ServerApiResult res) =>
            {
                switch (res)
                {
                    case ServerApiResult.GAMEAPIRESULT_OK:
                        {
                            break;
                        }
                }
            }
            );
    }

    /// <summary>
    /// Calls callback only when a response packet arrived and its BagItems array is non-empty.
    /// </summary>
    private System.Collections.IEnumerator GetMyRoomGarage(System.Action<InventoryListResponsePacket.Bag[]> callback)
    {
        MyRoomGetHouseGarageResponsePacket resPacket = null;
        yield return MyRoomApiDebug.GetMyRoomGarage(
            (MyRoomGetHouseGarageResponsePacket res)=> {
                resPacket = res;
            }
            );
        if (resPacket == null)
        {
            yield break;
        }
        if (resPacket.BagItems == null || resPacket.BagItems.Length <= 0)
        {
            yield break;
        }
        callback(resPacket.BagItems);
    }
    /// <summary>
    /// Collects garage items through the filtering overload and iterates them when present.
    /// </summary>
    public System.Collections.IEnumerator ShowMyRoomGarage()
    {
        InventoryListResponsePacket.Bag[] items = null;
        yield return GetMyRoomGarage(
            (InventoryListResponsePacket.Bag[] res) => {
                items = res;
            }
            );
        if (items != null)
        {
            foreach (var item in items)
            {
            }
        }
    }
    /// <summary>
    /// Buys with product id 1 and count 1. resPacket stays null if the callback never ran, and the
    /// null check below then skips the result switch.
    /// </summary>
    public System.Collections.IEnumerator PurchaseMyRoomItemTest()
    {
        MyRoomPurchaseFurniureResponsePacket resPacket = null;
        yield return MyRoomApiDebug.PurchaseMyRoomItem(
           (MyRoomPurchaseFurniureResponsePacket res) =>
           {
               resPacket = res;
           }
           , 1,1
           );
        if (resPacket != null)
        {
            switch (resPacket.Result)
            {
                case ServerApiResult.GAMEAPIRESULT_OK:
                    {
                        break;
                    }
            }
        }
    }
    /// <summary>
    /// Reads the garage through the static wrapper, then sells its first item by unique number.
    /// </summary>
    public System.Collections.IEnumerator SellMyRoomItemTest()
    {
        MyRoomGetHouseGarageResponsePacket garageResPacket = null;
        yield return MyRoomApiDebug.GetMyRoomGarage(
            (MyRoomGetHouseGarageResponsePacket res) =>
            {
                garageResPacket = res;
            }
            );
        // Stops when no packet arrived or the bag has no items, so BagItems[0] below has an
        // element.
        if (garageResPacket == null || garageResPacket.BagItems.Length <= 0)
        {
            yield break;
        }

        MyRoomSellFurniureResponsePacket resPacket = null;
        yield return MyRoomApiDebug.SellMyRoomItem(
           (MyRoomSellFurniureResponsePacket res) =>
           {
               resPacket = res;
           }
           , garageResPacket.BagItems[0].itemUniqueNo
           );
        if (resPacket != null)
        {
            switch (resPacket.Result)
            {
                case ServerApiResult.GAMEAPIRESULT_OK:
                    {
                        break;
                    }
            }
        }
    }

    /// <summary>
    /// Calls the static GetDeliveryInfo directly, so the callback sees every result and has to
    /// guard the array itself.
    /// </summary>
    public System.Collections.IEnumerator ShowDeliveryInfo()
    {
        yield return GetDeliveryInfo(
            (ServerApiResult res, MyRoomDeliveryInfo[] infos) =>
            {
                if (infos != null && infos.Length > 0)
                {
                    foreach (var info in infos)
                    {
                    }
                }
            }
            );
    }
    /// <summary>
    /// Delivers for recipe 1 with a single MyRoomDeliveryItemInfo built from 1, passed through the
    /// params array.
    /// </summary>
    public System.Collections.IEnumerator DeliveryItemTest()
    {
        yield return MyRoomApiDebug.DeliveryItem(
           (ServerApiResult res) =>
           {

           },1,new MyRoomDeliveryItemInfo(1)
           );
    }

    /// <summary>
    /// Walks the active slots and the empty slot indices separately. Either array may be null or
    /// empty and is checked on its own.
    /// </summary>
    public System.Collections.IEnumerator ShowCreateInfo()
    {
        yield return GetCreateInfo(
            (ServerApiResult res, MyRoomCreateSlotInfo[] active_infos, int[] empty_infos) =>
            {
                if (active_infos != null && active_infos.Length > 0)
                {
                    foreach (var info in active_infos)
                    {
                    }
                }
                if (empty_infos != null && empty_infos.Length > 0)
                {
                    foreach (var index in empty_infos)
                    {
                    }
                }
            }
            );
    }
    /// <summary>
    /// This parameterless instance method and the three-argument static one share a name, so the
    /// call resolves by argument count. It starts recipe 1 in slot 0.
    /// </summary>
    public System.Collections.IEnumerator StartCreate()
    {
        yield return MyRoomApiDebug.StartCreate(
            (ServerApiResult res) =>
            {

            }, 1,0
            );
    }
    /// <summary>
    /// Collects from slot 0, the same slot that StartCreate fills.
    /// </summary>
    public System.Collections.IEnumerator ReceiveCreate()
    {
        yield return MyRoomApiDebug.ReceiveCreateItem(
             (ServerApiResult res) =>
             {

             }, 0
            );
    }

    /// <summary>
    /// As const ints, these values serve both as case labels in ChangeMyRoomLayout and as the int
    /// changeType sent to the server.
    /// </summary>
    class ChangeType
    {
        public const int ROOM = 0;
        public const int GARAGE = 1;
        public const int REARRANGE = 2;
    }
}
