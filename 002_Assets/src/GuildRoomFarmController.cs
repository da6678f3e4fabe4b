/*
 * Keeps the guild room farm's four frame kinds (field, fish, mine, tree) in one persistent
 * singleton: per-kind lists of frame situations built from facility data, and per-kind lists of
 * the NPCs standing on those frames. SetInfo must run first, because it stores the section info
 * whose per-kind counts MapInTask uses to respawn every NPC through AddFarmNPC and then draw each
 * one's effect, rest-time label and harvest timer through UpdateNPC. Later results come in through
 * SetSituation for a single frame, and through SetSectionExpAndLevel for a level change, which may
 * add frames and spawn their NPCs. An NPC is tied to a frame by the placement table's npc_id for a
 * given facility, kind and frame index.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UGUI;

public class GuildRoomFarmController : MonoBehaviour {
	/// <summary>
	/// Single shared instance, set only by Create and read through instance.
	/// </summary>
	static GuildRoomFarmController static_instance;

	public static GuildRoomFarmController instance {
		get{ return static_instance; }
	}

	private int m_facility_id;

	public int facility_id {
		get{ return m_facility_id; }
	}

	private long m_room_uid;

	public long room_uid {
		get{ return m_room_uid; }
	}

	private GuildRoomSectionInfo m_section_info;

	public GuildRoomSectionInfo section_info {
		get{ return m_section_info; }
	}

	/// <summary>
	/// Returns the existing instance if there is one, otherwise builds a new GameObject with this
	/// component, so repeated calls never create a second controller.
	/// </summary>
	public static GuildRoomFarmController Create() {
		if (static_instance != null) {
			return static_instance;
		}
		GameObject obj = new GameObject("GuildRoomFarmController");
		static_instance = obj.AddComponent<GuildRoomFarmController>();
		return static_instance;
	}


    public void Awake()
    {
        // Keeps the controller, with the situation and NPC lists it holds, alive across scene
        // loads.
        DontDestroyOnLoad(gameObject);
    }

	/// <summary>
	/// Stores the ids and section info and rebuilds all four situation lists; each list is cleared
	/// first, so a repeat call replaces its contents rather than appending. section_info must not
	/// be null, because its per-kind counts are read here and later by MapInTask.
	/// </summary>
	public void SetInfo(
		int facility_id,
		long room_uid,
		GuildRoomFacilityInfo[] facility_infos,
		GuildRoomSectionInfo section_info) {

		m_facility_id = facility_id;
		m_room_uid = room_uid;
		m_section_info = section_info;

		GetFrameSituationInGuildRoomFacilityInfo getFrameSituation = new GetFrameSituationInGuildRoomFacilityInfo();
		// One timestamp is shared by all four kinds, so their situations are computed against the
		// same moment.
		System.DateTime now = System.DateTime.Now;

		m_field_infos.Clear();
		m_field_infos.AddRange( getFrameSituation.GetSituations( facility_infos, m_section_info.section_count_field, m_facility_id, (int)GuildRoomFarmKind.kField, now ) );

		m_fish_infos.Clear();
		m_fish_infos.AddRange( getFrameSituation.GetSituations( facility_infos, m_section_info.section_count_fish, m_facility_id, (int)GuildRoomFarmKind.kFish, now ) );

		m_mine_infos.Clear();
		m_mine_infos.AddRange( getFrameSituation.GetSituations( facility_infos, m_section_info.section_count_mine, m_facility_id, (int)GuildRoomFarmKind.kMine, now ) );

		m_tree_infos.Clear();
		m_tree_infos.AddRange( getFrameSituation.GetSituations( facility_infos, m_section_info.section_count_tree, m_facility_id, (int)GuildRoomFarmKind.kTree, now ) );
	}

	/// <summary>
	/// NPCs per kind in spawn order; AddFarmNPC's callback fills these lists and MapInTask empties
	/// them at its start.
	/// </summary>
	List<NPCController> m_field_npcs = new List<NPCController>();
	List<NPCController> m_fish_npcs = new List<NPCController>();
	List<NPCController> m_mine_npcs = new List<NPCController>();
	List<NPCController> m_tree_npcs = new List<NPCController>();

	/// <summary>
	/// FrameSituation is a class, so the array getters below return new arrays that hold the same
	/// objects; changing an element, as SetSituation does with Copy, changes the stored situation.
	/// </summary>
	List<GuildRoomField.FrameSituation> m_field_infos = new List<GuildRoomField.FrameSituation>();
	List<GuildRoomField.FrameSituation> m_fish_infos = new List<GuildRoomField.FrameSituation>();
	List<GuildRoomField.FrameSituation> m_mine_infos = new List<GuildRoomField.FrameSituation>();
	List<GuildRoomField.FrameSituation> m_tree_infos = new List<GuildRoomField.FrameSituation>();

	public GuildRoomField.FrameSituation[] field_infos {
		get { return m_field_infos.ToArray(); }
	}

	public GuildRoomField.FrameSituation[] fish_infos {
		get { return m_fish_infos.ToArray(); }
	}

	public GuildRoomField.FrameSituation[] mine_infos {
		get { return m_mine_infos.ToArray(); }
	}

	public GuildRoomField.FrameSituation[] tree_infos {
		get { return m_tree_infos.ToArray(); }
	}

	/// <summary>
	/// Coroutine that removes any farm NPCs from an earlier visit, spawns one NPC per section of
	/// each kind in turn, then applies each frame's state. Each spawn is waited on before the next
	/// one starts; when AddFarmNPC returns null (no placement or NPC data), the yield only waits
	/// one frame and no NPC is added.
	/// </summary>
	public IEnumerator MapInTask() {
		foreach ( NPCController npc in m_field_npcs ) {
			SceneManager.npcManager.DestroyNPC( npc );
		}
		foreach ( NPCController npc in m_fish_npcs ) {
			SceneManager.npcManager.DestroyNPC( npc );
		}
		foreach ( NPCController npc in m_mine_npcs ) {
			SceneManager.npcManager.DestroyNPC( npc );
		}
		foreach ( NPCController npc in m_tree_npcs ) {
			SceneManager.npcManager.DestroyNPC( npc );
		}

		// Cleared after the destroy loops, since clearing a list while a foreach runs over it
		// would throw.
		m_field_npcs.Clear();
		m_fish_npcs.Clear();
		m_mine_npcs.Clear();
		m_tree_npcs.Clear();

		for( int i = 0; i < section_info.section_count_field; i++ ) {
			yield return AddFarmNPC( ( npc ) => { }, (int)GuildRoomFarmKind.kField, i );
		}
		for( int i = 0; i < section_info.section_count_fish; i++ ) {
			yield return AddFarmNPC( ( npc ) => { }, (int)GuildRoomFarmKind.kFish, i );
		}
		for( int i = 0; i < section_info.section_count_mine; i++ ) {
			yield return AddFarmNPC( ( npc ) => { }, (int)GuildRoomFarmKind.kMine, i );
		}
		for( int i = 0; i < section_info.section_count_tree; i++ ) {
			yield return AddFarmNPC( ( npc ) => { }, (int)GuildRoomFarmKind.kTree, i );
		}

		// The NPC's position i in the list is used as the frame id for GetSituation; an NPC whose
		// frame has no stored situation keeps its spawned look, with no effect or timer.
		for ( int i = m_field_npcs.Count - 1; i >= 0; --i ) {
			NPCController npc = m_field_npcs[i];
			GuildRoomField.FrameSituation situation = GetSituation( (int)GuildRoomFarmKind.kField, i );
			if ( situation == null ) {
				continue;
			}
			// rest_time is cut to whole seconds, so 90.7 s becomes 90; a finished frame gives a
			// negative value, which sets no timer.
			UpdateNPC( npc, (int)GuildRoomFarmKind.kField, situation.state, situation.bonus_value, (int)situation.rest_time.TotalSeconds );
		}
		for ( int i = m_fish_npcs.Count - 1; i >= 0; --i ) {
			NPCController npc = m_fish_npcs[i];
			GuildRoomField.FrameSituation situation = GetSituation( (int)GuildRoomFarmKind.kFish, i );
			if ( situation == null ) {
				continue;
			}
			UpdateNPC( npc, (int)GuildRoomFarmKind.kFish, situation.state, situation.bonus_value, (int)situation.rest_time.TotalSeconds );
		}
		for ( int i = m_mine_npcs.Count - 1; i >= 0; --i ) {
			NPCController npc = m_mine_npcs[i];
			GuildRoomField.FrameSituation situation = GetSituation( (int)GuildRoomFarmKind.kMine, i );
			if ( situation == null ) {
				continue;
			}
			UpdateNPC( npc, (int)GuildRoomFarmKind.kMine, situation.state, situation.bonus_value, (int)situation.rest_time.TotalSeconds );
		}
		for ( int i = m_tree_npcs.Count - 1; i >= 0; --i ) {
			NPCController npc = m_tree_npcs[i];
			GuildRoomField.FrameSituation situation = GetSituation( (int)GuildRoomFarmKind.kTree, i );
			if ( situation == null ) {
				continue;
			}
			UpdateNPC( npc, (int)GuildRoomFarmKind.kTree, situation.state, situation.bonus_value, (int)situation.rest_time.TotalSeconds );
		}

		// the farm's exit: asks, then goes back to the field the farm was entered from (GoFarmManager's LastEnteredFieldNo)
		UIManager.CreateExitButton();
	}

	/// <summary>
	/// Returns a copy of that kind's list, or null for a kind outside the four handled here.
	/// </summary>
	public GuildRoomField.FrameSituation[] GetSituations( int kind ) {
		switch ( kind ) {
		case (int)GuildRoomFarmKind.kField:	return m_field_infos.ToArray();
		case (int)GuildRoomFarmKind.kFish:	return m_fish_infos.ToArray();
		case (int)GuildRoomFarmKind.kMine:	return m_mine_infos.ToArray();
		case (int)GuildRoomFarmKind.kTree:	return m_tree_infos.ToArray();
		}
		return null;
	}

	/// <summary>
	/// Matches on the situation's id rather than its list position, so frames appended by
	/// SetSectionExpAndLevel are still found. Returns the stored object itself, or null when the
	/// kind or id is unknown.
	/// </summary>
	public GuildRoomField.FrameSituation GetSituation( int kind, int frame_index ) {
		GuildRoomField.FrameSituation[] situations = GetSituations( kind );
		if ( situations != null ) {
			int index = System.Array.FindIndex(
				situations, ( info ) => {
					return ( info.id == frame_index );
				} );
			if( index >= 0 ) {
				return situations[index];
			}
		}
		return null;
	}

	/// <summary>
	/// Applies an update for one frame: the NPC is redrawn from the incoming values first, then
	/// those values are copied into the stored situation so later reads see them. If no NPC
	/// matches, UpdateNPC does nothing; if no stored situation has that id, only the NPC changes.
	/// </summary>
	public void SetSituation( GuildRoomField.FrameSituation situation, int farm_kind ) {
		NPCController npc = GetNPC( farm_kind, situation.id );
		UpdateNPC( npc, farm_kind, situation.state, situation.bonus_value, (int)situation.rest_time.TotalSeconds );
		GuildRoomField.FrameSituation cur_situation = GetSituation( farm_kind, situation.id );
		if( cur_situation != null ) {
			cur_situation.Copy( situation );
		}
	}

	/// <summary>
	/// Records a kind's new exp and level, then recomputes its section count as the farm level-up
	/// table's count for that kind plus the facility level-up section_count, both looked up by exp.
	/// Kinds outside 0..kTypeCount-1 are ignored; a missing facility leaves table_id at 0, and a
	/// missing row adds nothing.
	/// </summary>
	public void SetSectionExpAndLevel( int farm_kind, int exp, int level ) {
		if( 0 <= farm_kind && farm_kind < (int)GuildRoomFarmKind.kTypeCount ) {
			m_section_info.exp[farm_kind] = exp;
			m_section_info.level[farm_kind] = level;

			// Example: if the farm table gives 2 and the facility table gives 1, section is 3;
			// with a current count of 1, frames 1 and 2 are added below.
			int section = 0;

			int table_id = 0;
			GuildRoomFacilityElement facility = GlobalResources.instance.guildRoomFacilityData.Find( m_facility_id );
			if( facility != null ) {
				table_id = facility.level_up_table;
			}
			GuildRoomFarmLevelUpElement farmLevelUp = GlobalResources.instance.guildRoomFarmLevelUpData.FindInExp( table_id, exp );
			if( farmLevelUp != null  ) {
				section = farmLevelUp.GetSectionCount( farm_kind );
			}
			
			int section_id = GlobalResources.instance.guildRoomFacilityData.GetSectionID( m_facility_id, farm_kind );
			GuildRoomFacilityLevelUpElement facilityLevelUp = GlobalResources.instance.guildRoomFacilityLevelUpData.FindInExp( section_id, exp );
			if( facilityLevelUp != null ) {
				section += facilityLevelUp.section_count;
			}

			int cur_section_count = m_section_info.GetSectionCount( farm_kind );
			m_section_info.SetSectionCount( section, farm_kind );

			// セクションが存在しない場所にセクションが作られる場合
			int add_section = section - cur_section_count;
			// When the count stays the same or falls, the difference is zero or less, so nothing
			// is added and the existing frames and NPCs stay.
			for( int i = 0; i < add_section; ++i ) {
				int index = cur_section_count + i;

				// A situation that already has this id is reused, so a known frame is not added to
				// the list twice.
				GuildRoomField.FrameSituation situation = GetSituation( farm_kind, index );
				if ( situation == null ) {
					situation = new GuildRoomField.FrameSituation();
					situation.id = index;
					switch ( farm_kind ) {
					case (int)GuildRoomFarmKind.kField:
						m_field_infos.Add( situation );
						break;
					case (int)GuildRoomFarmKind.kFish:
						m_fish_infos.Add( situation );
						break;
					case (int)GuildRoomFarmKind.kMine:
						m_mine_infos.Add( situation );
						break;
					case (int)GuildRoomFarmKind.kTree:
						m_tree_infos.Add( situation );
						break;
					default:
						break;
					}
				}

				// The returned coroutine is not waited on. When the NPC appears, it gets the
				// frame's state with bonus 0 and rest time 0, so its effect and label are set but
				// no harvest timer is.
				AddFarmNPC(
					npc => {
						UpdateNPC( npc, farm_kind, situation.state, 0, 0 );
					}, farm_kind, situation.id );
			}
		}
	}

	/// <summary>
	/// Redraws one NPC: replaces its grow effect for the given state and bonus, sets the rest-time
	/// text on its overhead panel, and sets or resets its harvest timer. A null npc is ignored.
	/// </summary>
	void UpdateNPC( NPCController npc, int kind, int state, int bonus_value, int rest_time_second ) {
		if( npc == null ) {
			return;
		}

		System.TimeSpan rest_time = new System.TimeSpan( 0, 0, rest_time_second );

		// 表示更新
		ChangeNPCEffect( npc.gameObject, kind, state, bonus_value );
		AddRestTimeTextToName( npc.overheadPanel, rest_time );
		AddActionTimer( npc.gameObject, kind, rest_time );
	}

	/// <summary>
	/// Finds a frame's NPC by taking the placement table's npc_id for this facility, kind and
	/// frame, then matching it against npcNo in that kind's list; the first match wins. Returns
	/// null when there is no placement or no match; an unknown kind searches the field list.
	/// </summary>
	NPCController GetNPC( int kind, int frame_index ) {
		GuildRoomFarmPlacementElement farm_placement = GlobalResources.instance.guildRoomFarmPlacementData.Find( m_facility_id, kind, frame_index );
		if ( farm_placement == null ) {
			return null;
		}

		List<NPCController> npcs = m_field_npcs;
		switch ( kind ) {
		case (int)GuildRoomFarmKind.kField:		npcs = m_field_npcs; break;
		case (int)GuildRoomFarmKind.kFish: 		npcs = m_fish_npcs;  break;
		case (int)GuildRoomFarmKind.kMine: 		npcs = m_mine_npcs;  break;
		case (int)GuildRoomFarmKind.kTree: 		npcs = m_tree_npcs;  break;
		}
		
		int npc_index = npcs.FindIndex(
			( npc ) => {
				return npc.NpcElement.npcNo == farm_placement.npc_id;
			} );
		if( npc_index < 0 ) {
			return null;
		}
		
		return npcs[ npc_index ];
	}
	
	/// <summary>
	/// Starts spawning the placement's NPC for a frame and returns the spawn coroutine, or null
	/// when the placement or NPC data is missing. The spawned NPC is added to its kind's list
	/// before dst runs, so GetNPC can already find it inside dst.
	/// </summary>
	Coroutine AddFarmNPC( System.Action<NPCController> dst, int kind, int index ) {
		GuildRoomFarmPlacementElement farm_placement = GlobalResources.instance.guildRoomFarmPlacementData.Find( m_facility_id, kind, index );

		if ( farm_placement == null ) {
			return null;
		}

		NPCElement npc_element = GlobalResources.instance.npcData.find( farm_placement.npc_id );
		if( npc_element == null ) {
			return null;
		}
		
		return SceneManager.npcManager.AddNewNPCStart(
			(field_player_controller) => {
				NPCController npc = field_player_controller.GetComponent<NPCController>();
				
				switch ( kind ) {
				case (int)GuildRoomFarmKind.kField:	m_field_npcs.Add( npc );	break;
				case (int)GuildRoomFarmKind.kFish:	m_fish_npcs.Add( npc );		break;
				case (int)GuildRoomFarmKind.kMine:	m_mine_npcs.Add( npc );		break;
				case (int)GuildRoomFarmKind.kTree:	m_tree_npcs.Add( npc );		break;
				}
				
				dst( npc );
			}, npc_element );
	}

	/// <summary>
	/// Shows the remaining time on the NPC's overhead name panel through an AddRestTimeTextDisplay
	/// component on that panel.
	/// </summary>
	static void AddRestTimeTextToName( OverheadPanel.OverheadPanelNPC label, System.TimeSpan rest_time ) {
		AddRestTimeTextDisplay display = label.GetOrAddComponent<AddRestTimeTextDisplay>();

		display.SetRestTime( rest_time );
	}

	/// <summary>
	/// Swaps an NPC's growth effect: the child named "GrowEffect" is destroyed and a new effect is
	/// started for the kind, state and bonus. A null parent is ignored; if the effect table has no
	/// matching row, the NPC is left with no effect.
	/// </summary>
	public static void ChangeNPCEffect( GameObject parent, int kind, int state, int bonus_value ) {
		if( parent == null ) {
			return;
		}

		Transform effect_obj = parent.transform.Find( "GrowEffect" );
		if ( effect_obj != null ) {
			GameObject.Destroy( effect_obj.gameObject );
		}

		AddEffect( parent, kind, state, bonus_value );
	}

	/// <summary>
	/// Once the effect starts, it is renamed "GrowEffect" so the next ChangeNPCEffect finds and
	/// removes it. Auto-destroy is turned off so it stays, and it is parented at the NPC's origin
	/// with identity rotation and unit scale.
	/// </summary>
	static void AddEffect( GameObject parent, int kind, int state, int bonus_value ) {

		GuildRoomFarmEffectElement effect = GlobalResources.instance.guildRoomFarmEffectData.Find( kind, state, bonus_value );
		if( effect != null ) {
			EffectManager.StartEffect(
				( effect_controller ) => {
					if( effect_controller != null ) {
						effect_controller.gameObject.name = "GrowEffect";
						effect_controller.autoDestroy = false;
						effect_controller.transform.parent = parent.transform;
						effect_controller.transform.localPosition = Vector3.zero;
						effect_controller.transform.localRotation = Quaternion.identity;
						effect_controller.transform.localScale = Vector3.one;
					}
				}, effect.effect_id );
		}
	}

	/// <summary>
	/// A rest time of zero or less sets nothing. An existing timer is given the new rest time;
	/// otherwise a one-shot timer is added that switches the NPC to the harvest effect with bonus 0
	/// when it fires.
	/// </summary>
	static void AddActionTimer( GameObject game_object, int kind, System.TimeSpan rest_time ) {
		if ( rest_time.TotalSeconds <= 0.0 ) {
			return;
		}

		ActionTimer action_timer = game_object.GetComponent< ActionTimer >();
		if ( action_timer != null ) {
			action_timer.SetRestTime( rest_time );
			return;
		}
		action_timer = game_object.AddComponent< ActionTimer >();
		action_timer.interval = rest_time;
		action_timer.is_once = true;
		action_timer.action = () => {
			ChangeNPCEffect( game_object, kind, (int)GuildRoomFarmEffectData.State.kHarvest, 0 );
		};
	}
}
