/*
 * Starts creating furniture in the selected production frame. Callers set select_frame_manager,
 * the category and the costs before CreateStart. The task sends the create request, refreshes all
 * production situations, writes the refreshed situation for the frame back into the selection, and
 * reports the result with the time left.
 */
using System;
using System.Collections;
using UnityEngine;

namespace GuildRoom {
public class FurnitureCreateManager : IFurnitureCreateManager, ISelectCategoryManager {

	private ISelectProductionSituationManager m_select_frame_manager;
	private int m_furniture_category = 0;
	private int m_cost_gp = 0;
	private int m_cost_wood = 0;
	private int m_cost_stone = 0;
	private int m_cost_key_id = 0;
	private IMaterialIteamManager m_material_item_manager;
	private MonoBehaviour m_behabiour;
	private IProductionSituationManager m_situation_manager;

	public FurnitureCreateManager(IMaterialIteamManager material_item_manager, MonoBehaviour behaviour, IProductionSituationManager situation_manager) {
		m_material_item_manager = material_item_manager;
		m_behabiour = behaviour;
		m_situation_manager = situation_manager;
	}

	public ISelectProductionSituationManager select_frame_manager {
		get {
			return m_select_frame_manager;
		}
		set {
			m_select_frame_manager = value;
		}
	}

	public int furniture_category {
		get {
			return m_furniture_category;
		}
		set {
			m_furniture_category = value;
		}
	}

	public int cost_gp {
		get {
			return m_cost_gp;
		}
		set {
			m_cost_gp = value;
		}
	}

	public int cost_wood {
		get {
			return m_cost_wood;
		}
		set {
			m_cost_wood = value;
		}
	}

	public int cost_stone {
		get {
			return m_cost_stone;
		}
		set {
			m_cost_stone = value;
		}
	}

	public int cost_key_id {
		get {
			return m_cost_key_id;
		}
		set {
			m_cost_key_id = value;
		}
	}
	
	public Coroutine CreateStart(Action<ServerApiResult, TimeSpan> dst) {
		return m_behabiour.StartCoroutine(CreateStartTask(dst));
	}

	public IEnumerator CreateStartTask(Action<ServerApiResult, TimeSpan> dst) {
		// Whether the key item is in the bag is read before the request and sent along with it.
		bool in_bag = m_material_item_manager.material_info.GetItemAmountInBag(m_cost_key_id) > 0;
		// The result stays ConnectionFailed if the create callback never runs.
		ServerApiResult result = ServerApiResult.ConnectionFailed;
		ConnectCounter.GetInstance().PlusCount();
		yield return CommonApi.GuildRoomHouseCreate((create_result) => {
			result = create_result;
		}, m_select_frame_manager.situation.frame_index, m_furniture_category, m_cost_gp, m_cost_key_id, in_bag);
		// The refresh runs whatever the result of the create request.
		yield return m_situation_manager.UpdateProductionSituation(() => {
		});
		ProductionSituation situation = m_situation_manager.GetSituation(m_select_frame_manager.situation.frame_index);
		// This can store null when the frame has no situation.
		m_select_frame_manager.situation = situation;
		TimeSpan rest_time = new TimeSpan();
		if (situation != null) {
			// The time left is the finish time minus local now; it stays a zero TimeSpan when
			// there is no situation.
			rest_time = situation.finish_time - DateTime.Now;
		}
		ConnectCounter.GetInstance().MinusCount();
		dst.Invoke(result, rest_time);
	}
}	// class FurnitureCreateManager
}	// namespace GuildRoom
