/*
 * Builds one combined guild-room furniture list by fetching the placed layout and then the garage
 * from the server, one after the other. Placed items come first and are marked arranged; garage
 * items follow and are marked unarranged. UpdateFurniture runs the task on the given
 * MonoBehaviour. The connect counter stays raised for the whole task, and the callback fires after
 * the array is replaced.
 */
using System;
using System.Collections;
using UnityEngine;

namespace GuildRoom {
public class AllFurnitureManager : IAllFurnitureManager {
	private MonoBehaviour m_behaviour;
	private FurnitureBar.BarMetaData[] m_furnitures = new FurnitureBar.BarMetaData[0];

	public AllFurnitureManager(MonoBehaviour behavioiur) {
		m_behaviour = behavioiur;
	}

	public FurnitureBar.BarMetaData[] furnitures {
		get {
			return m_furnitures;
		}
	}

	public Coroutine UpdateFurniture(Action dst) {
		return m_behaviour.StartCoroutine(UpdateFurnitureTask(dst));
	}

	public IEnumerator UpdateFurnitureTask(Action dst) {
		ConnectCounter.GetInstance().PlusCount();
		GuildRoomLayoutInfo[] layout_infos = null;
		yield return CommonApi.GuildRoomHouseLayoutGet((response) => {
			layout_infos = response.info;
		});
		InventoryListResponsePacket.Bag[] garage_items = null;
		yield return CommonApi.GuildRoomHouseGarageGet((response) => {
			garage_items = response.dataS;
		});
		// The array is sized as layout count plus garage count. For example, 3 placed and 2 stored
		// give 5 entries, with the garage items at indices 3 and 4.
		m_furnitures = new FurnitureBar.BarMetaData[layout_infos.Length + garage_items.Length];
		for (int i = 0; i < layout_infos.Length; ++i) {
			m_furnitures[i] = new FurnitureBar.BarMetaData() {
				furniture = new Furniture() { id = layout_infos[i].item_no, uid = layout_infos[i].item_unique_id },
				is_arranged = true
			};
		}
		for (int i = 0; i < garage_items.Length; ++i) {
			m_furnitures[layout_infos.Length + i] = new FurnitureBar.BarMetaData() {
				furniture = new Furniture() { id = garage_items[i].itemNo, uid = garage_items[i].itemUniqueNo },
				is_arranged = false
			};
		}
		// The counter is lowered before the callback runs.
		ConnectCounter.GetInstance().MinusCount();
		dst.Invoke();
	}
}	// class AllFurnitureManager
}	// namespace GuildRoom
