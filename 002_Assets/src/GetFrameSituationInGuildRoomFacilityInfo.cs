/*
 * Builds one FrameSituation per section of a farm kind from server facility records, so every
 * section index gets an entry even when no record matches it.
 */
using System;
using System.Collections.Generic;

public class GetFrameSituationInGuildRoomFacilityInfo {
  public GetFrameSituationInGuildRoomFacilityInfo() {}
  
  public GuildRoomField.FrameSituation[] GetSituations(GuildRoomFacilityInfo[] infos, 
                                                 int section_count, 
                                                 int facility_id, 
                                                 int kind,
                                                 DateTime info_get_time) {
    // The array length equals section_count; with zero the loop is skipped and an empty array is
    // returned.
    GuildRoomField.FrameSituation[] results = new GuildRoomField.FrameSituation[section_count];
    for ( int section_cnt = 0 ; section_cnt < section_count ; section_cnt++ ) {
      GuildRoomField.FrameSituation fr = results[section_cnt] = new GuildRoomField.FrameSituation() {
        id = section_cnt,
        harvest_items = new List<GuildRoomField.HarvestInfo>(),
      };

      // Only the first record whose farm_kind and farm_index both match is used; unmatched
      // sections keep just their id and an empty harvest list.
      int index = Array.FindIndex( infos, info => info.farm_kind == kind && info.farm_index == section_cnt);
      if ( index >= 0 ) {
        GuildRoomFacilityInfo info = infos[index];
        fr.seed_id = info.seed_item_id;
        // time_left is in seconds and counts from info_get_time, e.g. 90 added to 12:00:00 gives
        // 12:01:30.
        fr.finish_time = info_get_time + new TimeSpan(0, 0, info.time_left);
        fr.is_determine_item = info.harvest_flg;
        fr.bonus_value = info.bonus_value;
        // For mine and tree kinds the seed ID from the record is replaced with the fixed seed ID
        // from the item data.
        switch (kind) {
        case (int)GuildRoomFarmKind.kMine:
          fr.seed_id = GlobalResources.instance.guildRoomSeedItemData.GetMineSeedID();
          break;
        case (int)GuildRoomFarmKind.kTree:
          fr.seed_id = GlobalResources.instance.guildRoomSeedItemData.GetTreeSeedID();
          break;
        }
      } else {
        // no process
      }            
    }
    return results;
  }
} // class GetFrameSituationInGuildRoomFacilityInfo
