/*
 * Holds the guild's garage furniture and its capacity. Capacity comes from the FurnitureGarageMax
 * constant at construction and defaults to 100.
 */
using System;
using UnityEngine;

namespace GuildRoom {
public class GarageFurnitureManager : IGarageFurnitureManager {
	private Furniture[] m_furnitures = new Furniture[0];
	private int m_garage_max = 100;

	public GarageFurnitureManager() {
		ConstElement const_element = GlobalResources.instance.constData.Find("FurnitureGarageMax");
		if (const_element != null) {
			// If the value fails to parse, TryParse sets the capacity to 0.
			int.TryParse(const_element.value[0], out m_garage_max);
		}
	}

	public int garage_max {
		get {
			return m_garage_max;
		}
	}

	public Furniture[] furnitures {
		get {
			return m_furnitures;
		}
	}

	public Coroutine UpdateFurniture(Action dst) {
		ConnectCounter.GetInstance().PlusCount();
		return CommonApi.GuildRoomHouseGarageGet((response) => {
			ConnectCounter.GetInstance().MinusCount();
			// The array is replaced wholesale, with each item's number and unique number taken at
			// the same index.
			m_furnitures = new Furniture[response.dataS.Length];
			for (int i = m_furnitures.Length - 1; i >= 0; --i) {
				m_furnitures[i] = new Furniture() {
					id = response.dataS[i].itemNo,
					uid = response.dataS[i].itemUniqueNo
				};
			}
			dst();
		});
	}
}	// class GarageFurnitureManager
}	// namespace GuildRoom
