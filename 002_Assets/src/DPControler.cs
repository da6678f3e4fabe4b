/*
 * Keeps a client-side copy of the player's adventure points, the time until they are fully
 * restored, and the items that restore them. UpdateDP and UpdateItem are coroutines that refill
 * this state from server exchanges and constant data. The getters, properties and string
 * formatters only read what the last run stored. Until those coroutines have run to completion,
 * they report zero, an empty span or an empty list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DPControler
{
    /// <summary>
    /// DP最大値
    /// </summary>
    public const int DP_MAX = 100;

    /// <summary>
    /// Filled only by UpdateItem, which clears it first. The constructor creates it so
    /// IsHaveRepairItem and the getters never see null.
    /// </summary>
    List<InventoryListResponsePacket.Bag> m_RepairItemList;

    int       m_DP;
    TimeSpan  m_RepairTime;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public DPControler()
    {
        m_DP = 0;
        m_RepairTime = TimeSpan.Zero;
        m_RepairItemList = new List<InventoryListResponsePacket.Bag>();
    }

    /// <summary>
    /// 冒険ポイント残量
    /// プロパティ
    /// </summary>
    public int DP { get { return this.GetDP(); } }
    /// <summary>
    /// 回復所要時間
    /// プロパティ
    /// </summary>
    public TimeSpan RepairTime { get { return this.GetRepairTime(); } }
    /// <summary>
    /// 冒険ポイント回復アイテムリスト（破損状態フィルター済み）
    /// プロパティ
    /// </summary>
    public List<InventoryListResponsePacket.Bag> RepairItemList { get { return this.GetRepairItemList(); } }
    /// <summary>
    /// 冒険ポイント回復アイテムの所持有無チェック
    /// 回復アイテムリストが存在しているかどうか
    /// プロパティ
    /// </summary>
    public bool IsHaveRepairItem { get { return this.m_RepairItemList != null && this.m_RepairItemList.Count > 0; } }

    /// <summary>
    /// Compares against the fixed DP_MAX, not against the maximum read from constant data in
    /// UpdateDP.
    /// </summary>
    public bool IsDPMax { get { return m_DP == DP_MAX; } }

    /// <summary>
    /// 冒険ポイント残量取得
    /// </summary>
    /// <returns>冒険ポイント残量</returns>
    public int GetDP()
    {
        return this.m_DP;
    }

    /// <summary>
    /// 回復所要時間取得
    /// </summary>
    /// <returns>回復所要時間</returns>
    public TimeSpan GetRepairTime()
    {
        return this.m_RepairTime;
    }

    /// <summary>
    /// 冒険ポイント残量取得（表示用）
    /// </summary>
    /// <returns>冒険ポイント残量</returns>
    public string GetDPString()
    {
        return string.Format(StringTable.GetStringTable((StringTable.TableData)3654), m_DP);
    }

    /// <summary>
    /// 回復所要時間取得（表示用）
    /// </summary>
    /// <returns>回復所要時間</returns>
    public string GetRepairTimeString()
    {
        // Hours come from TotalHours cast to int, so days fold into the hour count: 1 day 2 h 5
        // min gives "26" and 5 minutes. The hour figure is prefixed with one literal markup tag,
        // and another tag is appended after the table format.
        return string.Format(StringTable.GetStringTable((StringTable.TableData)3652) + "[FFFFFF]",
            "[FF0000]" + ((int)m_RepairTime.TotalHours).ToString(), m_RepairTime.Minutes);
    }

    /// <summary>
    /// 冒険ポイント回復アイテムリスト取得（破損状態フィルター済み）
    /// </summary>
    /// <returns> 冒険ポイント回復アイテムリスト（破損状態フィルター済み）</returns>
    public List<InventoryListResponsePacket.Bag> GetRepairItemList()
    {
        return this.m_RepairItemList;
    }

    public IEnumerator UpdateDP()
    {
        // Both values are parsed from the first entry of their constant records; int.Parse throws
        // if that text is not a whole number.
        int maxDP = int.Parse(GlobalResources.instance.constData.Find(GameConstants.DP_MAX).value[0]);
        int repairTime = int.Parse(GlobalResources.instance.constData.Find(GameConstants.DP_REPAIR_TIME).value[0]);

        yield return NetManager.inst.ExchangePacket<ChrStatResponsePacket>(
            (packet) =>
            {
                m_DP = packet.inAdventurePoint;
                // The packet's heal time covers the point now recovering, and each further missing
                // point adds repairTime minutes. With maxDP 100, DP 97 and repairTime 10,
                // (100-1-97)*10 = 20 minutes are added to the packet time. At DP of maxDP-1 or
                // more the product is zero or negative and is clamped to 0.
                int workTime = (maxDP - 1 - m_DP) * repairTime;
                workTime = workTime < 0 ? 0 : workTime;
                m_RepairTime = packet.inAdventureHealTime + TimeSpan.FromMinutes(workTime);
            },
            new ChrStatRequestPacket());
        
        yield break;
    }

    public IEnumerator UpdateItem()
    {
        // Cleared before the awaits, so the list stays empty while the inventory and garage
        // requests are in flight.
        this.m_RepairItemList.Clear();

        List<InventoryListResponsePacket.Bag> bagItemList = new List<InventoryListResponsePacket.Bag>();

        yield return CommonApi.GetInventoryItemListStart((InventoryListResponsePacket arg1) =>
        {
            foreach (InventoryListResponsePacket.Bag bag in arg1.inBag)
            {
                bagItemList.Add(bag);
            }
        });
        
        // Garage entries are appended after the bag entries into the same working list, so both
        // are matched the same way below.
        yield return CommonApi.ListupGarageStart((arg1, arg2) =>
        {
            foreach (InventoryListResponsePacket.Bag garage in arg1)
            {
                bagItemList.Add(garage);
            }
        });

        List<int> repairItemList = new List<int>();

        List<ConstElement> eleList = GlobalResources.instance.constData.FindList(GameConstants.DUNGEON_POINT_REPAIR_ITEM);

        if (eleList != null)
        {
            for (int i = 0; i < eleList.Count; i++)
            {
                // Null first values are skipped, but a non-numeric value still makes int.Parse
                // throw.
                if (eleList[i].value[0] != null)
                {
                    repairItemList.Add(int.Parse(eleList[i].value[0]));
                }
            }
        }

        // Each bag is added once per matching number, so a number listed twice in constant data
        // adds the same bag twice.
        foreach (InventoryListResponsePacket.Bag bag in bagItemList)
        {
            foreach (int itemNo in repairItemList)
            {
                if (itemNo == bag.itemNo)
                {
                    m_RepairItemList.Add(bag);
                }
            }
        }

        yield break;
    }
}
