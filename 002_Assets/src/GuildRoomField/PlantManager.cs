/*
 * Plants a chosen item into the selected section on the server, then reloads that section to
 * update its seed and finish time. item_id, item_uid, status_manager and select_frame_manager are
 * all set through properties and must be assigned before Plant runs.
 */
using System;
using System.Collections;
using UnityEngine;

namespace GuildRoomField {
  
public class PlantManager : IPlantManager {
  public PlantManager(MonoBehaviour behaviour) { m_behaviour = behaviour; }

  MonoBehaviour m_behaviour;

  int m_item_id;
  public int item_id {
    get { return m_item_id; }
    set { m_item_id = value; }
  }
  long m_item_uid;
  public long item_uid {
    get { return m_item_uid; }
    set { m_item_uid = value; }
  }
  ISelectFrameManager m_select_frame_manager;
  public ISelectFrameManager select_frame_manager {
    get { return m_select_frame_manager; }
    set { m_select_frame_manager = value; }
  }
  IStatusManager m_status_manager;
  public IStatusManager status_manager {
    get { return m_status_manager; }
    set { m_status_manager = value; }
  }
  
  public Coroutine Plant(Action<ServerApiResult> dst) {
    return m_behaviour.StartCoroutine(PlantTask(dst));
  }

  /// <summary>
  /// One ConnectCounter increment covers both requests and is undone at the end; dst receives the
  /// planting result, not the reload result.
  /// </summary>
  IEnumerator PlantTask(Action<ServerApiResult> dst) {
    ConnectCounter.GetInstance().PlusCount();
    ServerApiResult result = ServerApiResult.UnkownError;
    // result stays UnkownError if the callback never assigns it.
    yield return CommonApi.GuildRoomFarmPlantSeed(plant_result => result = plant_result,
                                                  m_status_manager.facility_id,
                                                  m_status_manager.kind,
                                                  m_select_frame_manager.situation.id,
                                                  m_item_id,
                                                  m_item_uid);

    if ( result == ServerApiResult.GAMEAPIRESULT_OK ) {
      GuildRoomFarmSingleGetResponsePacket packet = null;
      yield return CommonApi.GuildRoomFarmSingleGet(response => { packet = response ; },
                                                    m_status_manager.facility_id,
                                                    m_status_manager.kind,
                                                    m_select_frame_manager.situation.id);
      // A failed reload leaves seed_id and finish_time unchanged, yet the controller below is
      // still updated with the situation.
      if ( packet.result == ServerApiResult.GAMEAPIRESULT_OK ) {
        m_select_frame_manager.situation.seed_id = packet.info.seed_item_id;
        // Seconds left are added to the current local time, e.g. 600 gives ten minutes from now.
        m_select_frame_manager.situation.finish_time = System.DateTime.Now + new TimeSpan(0, 0, packet.info.time_left);
      }

      var controller = GuildRoomFarmController.instance;
      if ( controller != null ) {
        controller.SetSituation(m_select_frame_manager.situation, m_status_manager.kind);
      }
      
    }

    ConnectCounter.GetInstance().MinusCount();
    dst.Invoke(result);
  }
} // class PlantManager

}  // namespace GuildRoomField
