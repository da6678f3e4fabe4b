/*
 * Draws an IMGUI debug panel for equipment sets and runs server round trips that save, load and
 * apply a numbered set, reporting results as system announcements in chat. The caller supplies the
 * layout metrics and must call OnGUI_Draw during Unity's OnGUI pass, as GUILayout requires. The
 * arrow buttons page through menu states, and state 0 re-reads the set number from a text field on
 * every draw. Each action button starts a coroutine through CommonUtilBase, and each coroutine
 * chains requests with yield return so a later request can use data an earlier callback stored in
 * a local. GetItemName turns unique item ids into display names using a fetched bag list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EquipSetDebug : MonoBehaviour
{
    /// <summary>
    /// メニュー状態NO.
    /// </summary>
    private int state = 0;

    /// <summary>
    /// メニュー状態NOのMAX
    /// </summary>
    private int stateMax = 1;
    /// <summary>
    /// Set number passed to every request; it is re-derived from inputSetNo on each draw of state
    /// 0, so after such a draw it lies in 1..5.
    /// </summary>
    private int setNo = 1;
    /// <summary>
    /// Raw text of the set number field, kept between frames so typing survives; unparsable text
    /// only changes setNo, not this text.
    /// </summary>
    private string inputSetNo = "1";

    /// <summary>
    /// 装備セット保存可能数MAX
    /// </summary>
    /// <returns></returns>
    private int GetEquipSetDefaultSetNoMax()
    {
        // Uses the first value of the constant entry as an int, falling back to 3 when the entry
        // is missing; int.Parse throws if that value is not numeric.
        ConstElement eleEquipFlowParam = GlobalResources.instance.constData.Find(GameConstants.EQUIP_SET_DEFAULT_SET_NO_MAX);
        return eleEquipFlowParam != null ? int.Parse(eleEquipFlowParam.value[0]) : 3;
    }

    public void OnGUI_Draw(float cx, float bw, float bm, float bh, float wy)
    {
        int stateSlot = 4;

        // Centred as if four buttons and three margins wide, e.g. bw=100, bm=10 puts the left edge
        // at cx-215, while the area itself is six buttons wide and twelve tall.
        var c = new Rect(cx - (bw * stateSlot + bm * (stateSlot - 1)) / 2f, wy, (bw * 6), (bh * 12));
        GUILayout.BeginArea(c);

        GUILayout.BeginHorizontal();
        if (GUILayout.Button("<", GUILayout.Width(bw), GUILayout.Height(bh)))
        {
            // Going below 0 wraps to the last state and the > button wraps past the end back to 0;
            // with stateMax 1 both arrows leave state at 0.
            state--;
            if (state < 0)
                state = stateMax - 1;
        }

        // Label showing the 1-based page, e.g. state 0 of 1 reads 1/1; clicking it has no effect.
        if (GUILayout.Button("装備セット\n" + (state + 1) + "/" + stateMax, GUILayout.Width(bw), GUILayout.Height(bh)))
        {
        }

        if (GUILayout.Button(">", GUILayout.Width(bw), GUILayout.Height(bh)))
        {
            state++;
            if (state >= stateMax)
                state = 0;
        }
        GUILayout.EndHorizontal();

        // Window1
        if (state == 0)
        {
            GUILayout.BeginHorizontal();
            if (GUILayout.Button("装備セット\n保存通信\n(" + setNo + ")", GUILayout.Width(bw), GUILayout.Height(bh)))
            {
                // The coroutine captures setNo as it is at click time, so later edits to the field
                // do not affect a running request.
                CommonUtilBase.StartCoroutine(Test_EquipSetSaveStart(setNo));
            }

            if (GUILayout.Button("装備セット\n読み込み通信\n(" + setNo + ")", GUILayout.Width(bw), GUILayout.Height(bh)))
            {
                CommonUtilBase.StartCoroutine(Test_EquipSetLoadStart(setNo));
            }

            if (GUILayout.Button("装備セット\n装備変更通信\n(" + setNo + ")", GUILayout.Width(bw), GUILayout.Height(bh)))
            {
                CommonUtilBase.StartCoroutine(Test_EquipSetEquipStart(setNo));
            }

            if (GUILayout.Button("SetNo:", GUILayout.Width(bw), GUILayout.Height(bh)))
            {
            }
            inputSetNo = GUILayout.TextField(inputSetNo, GUILayout.Width(bw), GUILayout.Height(bh));
            // TryParse sets setNo to 0 on failure, hence the reset to 1; parsed values are then
            // forced into 1..5, e.g. "9" becomes 5 and "-2" becomes 1.
            if (!int.TryParse(inputSetNo, out setNo))
            {
                setNo = 1;
            }
            setNo = Mathf.Max(1, setNo);
            setNo = Mathf.Clamp(setNo, 1, 5);
            GUILayout.EndHorizontal();
        }
        GUILayout.EndArea();
    }

    /// <summary>
    /// 装備セットの登録.
    /// 現在の装備を保存.
    /// </summary>
    /// <returns></returns>
    private IEnumerator Test_EquipSetSaveStart(int setNo)
    {
        EquipListResponsePacket eqRes = null;
        System.Action<EquipListResponsePacket> action = (res) =>
        {
            eqRes = res;
        };
        // The callback stores the equip list in eqRes; the save call below is only built after
        // this yield returns, so it sends the current normal and avatar equipment.
        yield return CommonApi.GetEquipInfoListStart(action);
        yield return CommonApi.EquipSetSaveStart((response) =>
        {
            string msg = string.Empty;
            msg += string.Format("CommonApi.SaveEquipSetStart={0}\n", response.result);
            Chat.AddMessage("<SYSTEM>", msg, ChatType.ANNOUNCE, 0, false, 0);
        }, setNo, eqRes.inEquipItemList, eqRes.avatarItemList);
        yield break;
    }

    /// <summary>
    /// 装備セットの読み込み.
    /// </summary>
    /// <returns></returns>
    private IEnumerator Test_EquipSetLoadStart(int setNo)
    {
        // Filled by the inventory callback before the load request is sent, so the load callback
        // can name each returned id.
        List<InventoryListResponsePacket.Bag> bagList = new List<InventoryListResponsePacket.Bag>();
        yield return CommonApi.GetInventoryItemListStart((arg1) =>
        {
            foreach (var a in arg1.inBag)
            {
                bagList.Add(a);                     // バック内アイテムリストを更新
            }
        });

        yield return CommonApi.EquipSetLoadStart((response) =>
        {
            string msg = string.Empty;
            // Placeholders 0-17 are the nine equip then nine avatar ids in slot order, and 18-35
            // are their names in the same order, so index n+18 names index n.
            msg += string.Format("CommonApi.EquipSetLoadStart\nEquip[top={0}({18}) bottom={1}({19}) cap={2}({20}) wep1={3}({21}) wep2={4}({22}) acc1={5}({23}) acc2={6}({24}) acc3={7}({25}) acc4={8}({26})]\nAvatar[top={9}({27}) bottom={10}({28}) cap={11}({29}) wep1={12}({30}) wep2={13}({31}) acc1={14}({32}) acc2={15}({33}) acc3={16}({34}) acc4={17}({35})]",
                response.TopsUID, response.BottomsUID, response.CapsUID, response.Weapon1UID, response.Weapon2UID,
                response.Accessory1UID, response.Accessory2UID, response.Accessory3UID, response.Accessory4UID,
                response.avatarTopsUID, response.avatarBottomsUID, response.avatarCapsUID, response.avatarWeapon1UID, response.avatarWeapon2UID,
                response.avatarAccessory1UID, response.avatarAccessory2UID, response.avatarAccessory3UID, response.avatarAccessory4UID,
                GetItemName(bagList, response.TopsUID), GetItemName(bagList, response.BottomsUID), GetItemName(bagList, response.CapsUID), GetItemName(bagList, response.Weapon1UID), GetItemName(bagList, response.Weapon2UID),
                GetItemName(bagList, response.Accessory1UID), GetItemName(bagList, response.Accessory2UID), GetItemName(bagList, response.Accessory3UID), GetItemName(bagList, response.Accessory4UID),
                GetItemName(bagList, response.avatarTopsUID), GetItemName(bagList, response.avatarBottomsUID), GetItemName(bagList, response.avatarCapsUID), GetItemName(bagList, response.avatarWeapon1UID), GetItemName(bagList, response.avatarWeapon2UID),
                GetItemName(bagList, response.avatarAccessory1UID), GetItemName(bagList, response.avatarAccessory2UID), GetItemName(bagList, response.avatarAccessory3UID), GetItemName(bagList, response.avatarAccessory4UID)
                );
            Chat.AddMessage("<SYSTEM>", msg, ChatType.ANNOUNCE, 0, false, 0);
        }, setNo);
        yield break;
    }

    /// <summary>
    /// アイテムidからアイテム名を取得する.
    /// </summary>
    /// <returns></returns>
    private string GetItemName(List<InventoryListResponsePacket.Bag> bagList, long itemUID)
    {
        // The lookup matches the unique id against the bag; the bag entry's itemNo then selects
        // the master item whose jpName is returned.
        int findIdx = bagList.FindIndex(obj => obj.itemUniqueNo == itemUID);

        // Yields "--" when the id is 0 or negative, absent from the bag, or its itemNo has no
        // master entry.
        if (findIdx >= 0 && itemUID > 0)
        {
            var e = bagList[findIdx];
            ItemElement it = GlobalResources.instance.itemData.find(e.itemNo);
            if (it != null)
            {
                return it.jpName;
            }
        }

        return "--";
    }

    /// <summary>
    /// 装備変更.
    /// </summary>
    /// <returns></returns>
    private IEnumerator Test_EquipSetEquipStart(int setNo)
    {
        // Applies the set first, then refetches inventory and equipment so the post-change state
        // is what gets formatted and applied to the avatar.
        yield return CommonApi.EquipSetEquipStart((response) =>
        {
            string msg = string.Empty;
            msg += string.Format("CommonApi.EquipSetEquipStart={0}\n", response.result);
            if (response.failList.Length > 0)
            {
                msg += "failList\n";
                // Each failList entry is appended on its own line after the result.
                for (int i = 0; i < response.failList.Length; i++)
                {
                    msg += response.failList[i] + "\n";
                }
            }
            Chat.AddMessage("<SYSTEM>", msg, ChatType.ANNOUNCE, 0, false, 0);
        }, setNo);

        // バック内アイテムリストを更新
        List<InventoryListResponsePacket.Bag> bagList = new List<InventoryListResponsePacket.Bag>();
        yield return CommonApi.GetInventoryItemListStart((arg1) =>
        {
            // Whole bag replaces nothing here; the list starts empty, so it holds exactly the
            // inventory returned after the set was applied.
            bagList.AddRange(arg1.inBag);// バック内アイテムリストを更新
        });

        // パケット装備情報更新
        EquipListResponsePacket eqPacket = null;
        // Fetches the equipment list directly through NetManager; the stored packet feeds both the
        // formatting and the avatar update below.
        yield return NetManager.inst.ExchangePacket<EquipListResponsePacket>((obj) =>
        {
            eqPacket = obj;
        }, new EquipListRequestPacket());

        if (true)
        {
            // inEquipItemList positions map to slots as 3 top, 4 bottom, 2 cap, 0 and 1 weapons,
            // 5, 6, 8 and 9 accessories, leaving position 7 out; avatarItemList positions 0-8
            // follow the label order directly.
            string msg = string.Format("CommonApi.EquipSetLoadStart\nEquip[top={0}({18}) bottom={1}({19}) cap={2}({20}) wep1={3}({21}) wep2={4}({22}) acc1={5}({23}) acc2={6}({24}) acc3={7}({25}) acc4={8}({26})]\nAvatar[top={9}({27}) bottom={10}({28}) cap={11}({29}) wep1={12}({30}) wep2={13}({31}) acc1={14}({32}) acc2={15}({33}) acc3={16}({34}) acc4={17}({35})]",
                eqPacket.inEquipItemList[3], eqPacket.inEquipItemList[4], eqPacket.inEquipItemList[2], eqPacket.inEquipItemList[0], eqPacket.inEquipItemList[1],
                eqPacket.inEquipItemList[5], eqPacket.inEquipItemList[6], eqPacket.inEquipItemList[8], eqPacket.inEquipItemList[9],
                eqPacket.avatarItemList[0], eqPacket.avatarItemList[1], eqPacket.avatarItemList[2], eqPacket.avatarItemList[3], eqPacket.avatarItemList[4],
                eqPacket.avatarItemList[5], eqPacket.avatarItemList[6], eqPacket.avatarItemList[7], eqPacket.avatarItemList[8],
                GetItemName(bagList, eqPacket.inEquipItemList[3]), GetItemName(bagList, eqPacket.inEquipItemList[4]), GetItemName(bagList, eqPacket.inEquipItemList[2]), GetItemName(bagList, eqPacket.inEquipItemList[0]), GetItemName(bagList, eqPacket.inEquipItemList[1]),
                GetItemName(bagList, eqPacket.inEquipItemList[5]), GetItemName(bagList, eqPacket.inEquipItemList[6]), GetItemName(bagList, eqPacket.inEquipItemList[8]), GetItemName(bagList, eqPacket.inEquipItemList[9]),
                GetItemName(bagList, eqPacket.avatarItemList[0]), GetItemName(bagList, eqPacket.avatarItemList[1]), GetItemName(bagList, eqPacket.avatarItemList[2]), GetItemName(bagList, eqPacket.avatarItemList[3]), GetItemName(bagList, eqPacket.avatarItemList[4]),
                GetItemName(bagList, eqPacket.avatarItemList[5]), GetItemName(bagList, eqPacket.avatarItemList[6]), GetItemName(bagList, eqPacket.avatarItemList[7]), GetItemName(bagList, eqPacket.avatarItemList[8])
                );
        }

        // アバター装備を更新
        yield return GameSystem.inst.StartCoroutine(AvatarUtil.SetAvatarTask(PlayerController.inst, eqPacket, bagList.ToArray()));
    }

}
