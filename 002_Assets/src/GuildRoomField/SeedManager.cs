/*
 * Builds seed lists for the guild room field by combining three sources: the seed data filtered by
 * the status manager's kind and level at the current server time, the garage listing, and the bag
 * inventory. Each public method starts its task as a coroutine on the supplied MonoBehaviour and
 * hands the result to a callback. The requests run in a fixed order: server time, then garage,
 * then bag. The shared connection counter stays raised across all three.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace GuildRoomField {
public class SeedManager : ISeedManager
{
  public SeedManager(IStatusManager status_manager, MonoBehaviour behaviour) {
    m_status_manager = status_manager;
    m_behaviour = behaviour;
  }

  IStatusManager m_status_manager;
  MonoBehaviour m_behaviour;
  
  public Coroutine GetSeeds(Action<PossessionSeedInfo[]> dst) {
    return m_behaviour.StartCoroutine(GetSeedsTask(dst));
  }

  /// <summary>
  /// Every matching seed appears in the result, including seeds the player does not have, which
  /// keep zero for amount and uid.
  /// </summary>
  public IEnumerator GetSeedsTask(Action<PossessionSeedInfo[]> dst) {
    yield return 0; // waiting for process end. avoid select-localnotification-avilability api process.
    ConnectCounter.GetInstance().PlusCount();
    // If the time callback never runs, the filter gets the default DateTime value.
    DateTime now_time = new DateTime();
    yield return CommonApi.GetServerTime(time => { now_time = time; });

    var seeds = GlobalResources.instance.guildRoomSeedItemData.FindAll(m_status_manager.kind, m_status_manager.level, now_time);
    var result = new PossessionSeedInfo[seeds.Length];
    // 種のID設定
    for ( var i = seeds.Length - 1 ; i >= 0 ; i-- ) {
      result[i] = new PossessionSeedInfo { seed_id = seeds[i], item_uid = 0, amount = 0, };
    }
    
    yield return CommonApi.ListupGarageStart((items, amount) => {
      // 所持数取得
      foreach (var item in items ) {
        // FindIndex returns the first slot with this seed id, so repeated seed ids only ever
        // update that first slot.
        var index = Array.FindIndex( result, seed_info => seed_info.seed_id == item.itemNo);
        if ( index < 0 ) continue;
        result[index].item_uid = item.itemUniqueNo;
        // Counts add up over both sources. For example, 2 in the garage and 3 in the bag give an
        // amount of 5.
        result[index].amount += item.itemCount;
      }
    });

    yield return CommonApi.GetInventoryItemListStart(packet => {
      // 所持数取得
      foreach ( var item in packet.inBag ) {
        var index = Array.FindIndex( result, seed_info => seed_info.seed_id == item.itemNo);
        if ( index < 0 ) continue;
        // The bag runs after the garage, so a seed held in both ends up with the bag's uid.
        result[index].item_uid = item.itemUniqueNo;
        result[index].amount += item.itemCount;
      }
    });
    ConnectCounter.GetInstance().MinusCount();
    dst.Invoke(result); // 結果呼び出し
  }

  public Coroutine GetNotPossessionSeeds(Action<int[]> dst) {
    return m_behaviour.StartCoroutine(GetNotPossessionSeedsTask(dst));
  }
  /// <summary>
  /// Returns the seeds available at this kind, level and time that appear in neither the garage nor
  /// the bag.
  /// </summary>
  public IEnumerator GetNotPossessionSeedsTask(Action<int[]> dst) {
    yield return 0; // for dialog process end.
    ConnectCounter.GetInstance().PlusCount();
    DateTime now_time = new DateTime();
    yield return CommonApi.GetServerTime(server_time => { now_time = server_time; });
    var result = new List<int>(GlobalResources.instance.guildRoomSeedItemData.FindAll(m_status_manager.kind, 
                                                                                      m_status_manager.level,
                                                                                      now_time));
    yield return CommonApi.ListupGarageStart((items, type) => {
      foreach (var item in items ) {
        var index = result.FindIndex(seed => item.itemNo == seed);
        if ( index < 0) continue;
        // Only one list entry is removed for each matching item. If a seed is listed twice, it
        // needs two matching items before it is fully gone.
        result.RemoveAt(index);
      }
    });
    yield return CommonApi.GetInventoryItemListStart(response => {
      foreach (var item in response.inBag ) {
        var index = result.FindIndex(seed => item.itemNo == seed);
        if ( index < 0) continue;
        result.RemoveAt(index);
      }
    });
    ConnectCounter.GetInstance().MinusCount();
    dst.Invoke(result.ToArray()); // 結果呼び出し
  }
} // class SeedManager
  
} // namespace GuildRoomField
