/*
 * Sends harvest requests for the section currently chosen through select_frame_manager and keeps
 * that section's FrameSituation in step with server replies: refreshing its harvest list, taking
 * one item or all of them, and clearing it. select_frame_manager has no constructor value and must
 * be assigned before any member that reads situation is used. Each request raises ConnectCounter
 * before the call and lowers it once the reply arrives, so the two calls stay paired. Accept reads
 * accept_request_item and accept_request_amount, which the caller or AcceptAllTask sets
 * beforehand.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace GuildRoomField {
public class HarvestManager : IHarvestManager {
  public HarvestManager(MonoBehaviour behaviour, IStatusManager status_manager) {
    m_behaviour = behaviour;
    m_status_manager = status_manager;
  }
  
  MonoBehaviour m_behaviour;
  IStatusManager m_status_manager;

  public IStatusManager status_manager { 
    get { return m_status_manager; }
  }
  public MonoBehaviour behaviour {
    get { return m_behaviour; }
  }
  ISelectFrameManager m_select_frame_manager;
  public ISelectFrameManager select_frame_manager { 
    get { return m_select_frame_manager; }
    set { m_select_frame_manager = value; }
  }

  // 収穫物
  public CatalogItemInfo[] accept_items { 
    get { 
      var items = m_select_frame_manager.situation.harvest_items;
      // A null list yields an empty array rather than null; build_lv carries harvest_index so
      // Accept can later find the same entry.
      if ( items == null ) return new CatalogItemInfo[0];
      return m_select_frame_manager.situation.harvest_items.ConvertAll(item => new CatalogItemInfo() {
        item_no = item.item_id,
        item_amount = item.amount,
        build_lv = item.harvest_index,
      }).ToArray() ;
    }
  }

  CatalogItemInfo m_accept_request_item;
  public CatalogItemInfo accept_request_item { 
    get { return m_accept_request_item; }
    set { m_accept_request_item = value; }
  }
  int m_accept_request_amount;
  public int accept_request_amount {
    get { return m_accept_request_amount; }
    set { m_accept_request_amount = value; }
  }

  /// <summary>
  /// Replaces the whole harvest list with the server's reply and updates bonus_value, then passes
  /// the result code on; the list is rebuilt before that code reaches dst.
  /// </summary>
  public Coroutine UpdateAcceptItems(Action<ServerApiResult> dst) {
    ConnectCounter.GetInstance().PlusCount();
    return CommonApi.GuildRoomFarmPlantHarvest(response => {
      ConnectCounter.GetInstance().MinusCount();
      m_select_frame_manager.situation.harvest_items.Clear();
      for ( int i = 0 ; i < response.harvest_info.Length ; i++ ) {
        var info = response.harvest_info[i];
        m_select_frame_manager.situation.harvest_items.Add(new HarvestInfo {
          item_id = info.item_id,
          amount = info.item_count,
          harvest_index = info.harvest_index,
        });
      }
      m_select_frame_manager.situation.bonus_value = response.new_bonus_value;
      dst.Invoke(response.result);
      
    }, m_status_manager.facility_id, m_status_manager.kind, m_select_frame_manager.situation.id);
  }

  /// <summary>
  /// Takes accept_request_amount of one item; the request arguments are read now, but the callback
  /// rereads accept_request_item when the reply arrives, so it must not change in between.
  /// </summary>
  public Coroutine Accept(Action<ServerApiResult> dst, bool to_garage) {
    ConnectCounter.GetInstance().PlusCount();
    return CommonApi.GuildRoomFarmPlantHarvestGain(result => {
      ConnectCounter.GetInstance().MinusCount();
      if ( result == ServerApiResult.GAMEAPIRESULT_OK ) {
        // On success the entry is found by harvest_index and its amount reduced; e.g. 5 minus 3
        // leaves 2, while 5 minus 5 reaches 0 and the entry is removed.
        int index = m_select_frame_manager.situation.harvest_items.FindIndex(item => item.harvest_index == m_accept_request_item.build_lv);
        if ( index >= 0 ) {
          SceneManager.questProgressManager.SetTargetItemInfo(m_select_frame_manager.situation.harvest_items[index].item_id, m_accept_request_amount);
          m_select_frame_manager.situation.harvest_items[index].amount -= m_accept_request_amount;
          if ( m_select_frame_manager.situation.harvest_items[index].amount <= 0 ) {
            m_select_frame_manager.situation.harvest_items.RemoveAt(index);
          }
        }
      }
      dst.Invoke(result);
    }, 
                                                    m_status_manager.facility_id,
                                                    m_status_manager.kind,
                                                    m_select_frame_manager.situation.id,
                                                    m_accept_request_item.build_lv,
                                                    true,
                                                    !to_garage, // 収穫場所のフラグが下記の逆なので逆にしている。
                                                    m_accept_request_amount);
  }

  public Coroutine AcceptAll(Action<CatalogItemInfo[], CatalogItemInfo[]> dst) {
    return m_behaviour.StartCoroutine(AcceptAllTask(dst));
  }
  /// <summary>
  /// Accepts every harvest item in turn, each for its full amount, waiting for one reply before
  /// sending the next, and reports which items succeeded and which failed.
  /// </summary>
  public IEnumerator AcceptAllTask(Action<CatalogItemInfo[], CatalogItemInfo[]> dst) {
    var success_items = new List<CatalogItemInfo>();
    var failure_items = new List<CatalogItemInfo>();
    // Iterates over a copy because a successful Accept removes entries from the live list.
    foreach (var item in m_select_frame_manager.situation.harvest_items.ToArray() ) {
      m_accept_request_item = new CatalogItemInfo {
        item_no = item.item_id,
        item_amount = item.amount,
        build_lv = item.harvest_index,
      };
      m_accept_request_amount = item.amount;
      // Stays UnkownError unless the callback assigns a result.
      ServerApiResult accept_result = ServerApiResult.UnkownError;
      // Passes false for to_garage, which Accept sends inverted as true.
      yield return Accept(result => accept_result = result, false);
      if ( accept_result == ServerApiResult.GAMEAPIRESULT_OK ) {
        success_items.Add(m_accept_request_item);
        SceneManager.questProgressManager.SetTargetItemInfo(item.item_id, m_accept_request_amount);
      } else {
        failure_items.Add(m_accept_request_item);
      }
    }
    
    dst.Invoke(success_items.ToArray(), failure_items.ToArray());
  }

  public Coroutine AllDestroy(Action dst) {
    return m_behaviour.StartCoroutine(AllDestroyTask(dst));
  }
  /// <summary>
  /// Clears the section on the server, then reloads it and pushes the fresh state to the farm
  /// controller when one exists; dst runs in every case.
  /// </summary>
  public IEnumerator AllDestroyTask(Action dst) {
    ConnectCounter.GetInstance().PlusCount();
    // The clear result is not checked; the following reload decides whether local state changes.
    yield return CommonApi.GuildRoomFarmHarvestClear(result => {
      ConnectCounter.GetInstance().MinusCount();
    },
                                                     m_status_manager.facility_id, 
                                                     m_status_manager.kind,
                                                     m_select_frame_manager.situation.id);
    GuildRoomFarmSingleGetResponsePacket packet = null;
    // This second count is lowered at the end of the task rather than in the reply callback.
    ConnectCounter.GetInstance().PlusCount();
    yield return CommonApi.GuildRoomFarmSingleGet(response => { packet = response; },
                                                  m_status_manager.facility_id,
                                                  m_status_manager.kind,
                                                  m_select_frame_manager.situation.id);
    if ( packet.result == ServerApiResult.GAMEAPIRESULT_OK ) {
      m_select_frame_manager.situation.seed_id = packet.info.seed_item_id;
      m_select_frame_manager.situation.harvest_items.Clear();
      m_select_frame_manager.situation.is_determine_item = packet.info.harvest_flg;
      // finish_time is measured from the local clock at the time the reply is handled.
      m_select_frame_manager.situation.finish_time = System.DateTime.Now + new TimeSpan(0, 0, packet.info.time_left);
      m_select_frame_manager.situation.bonus_value = packet.info.bonus_value;
      // For mine and tree the server seed ID is replaced with the fixed seed ID from the item
      // data.
      switch ( m_status_manager.kind ) {
      case (int)GuildRoomFarmKind.kMine:
        m_select_frame_manager.situation.seed_id = GlobalResources.instance.guildRoomSeedItemData.GetMineSeedID();
        break;
      case (int)GuildRoomFarmKind.kTree:
        m_select_frame_manager.situation.seed_id = GlobalResources.instance.guildRoomSeedItemData.GetTreeSeedID();
        break;
      }
      
      var controller = GuildRoomFarmController.instance;
      if ( controller != null ) {
        controller.SetSituation(m_select_frame_manager.situation, m_status_manager.kind);
        controller.SetSectionExpAndLevel(m_status_manager.kind, packet.exp, packet.level);
      }
    }

    ConnectCounter.GetInstance().MinusCount();
    dst.Invoke();
  }
} // class HarvestManager

} // namespace GuildRoomField
