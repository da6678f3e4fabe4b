/*
 * Sells a set of furniture items through a coroutine on the given MonoBehaviour, sending one
 * server request per item's uid and reporting a single combined result to a callback.
 */
using System;
using System.Collections;
using UnityEngine;

namespace GuildRoom {
public class FurnitureSaleManager : IFurnitureSaleManager {
	private MonoBehaviour m_behaviour;
	private Furniture[] m_furnitures = new Furniture[0];

	public FurnitureSaleManager(MonoBehaviour behaviour) {
		m_behaviour = behaviour;
	}

	public Furniture[] furnitures {
		get {
			return m_furnitures;
		}
		set {
			m_furnitures = value;
		}
	}

	public Coroutine Sell(Action<ServerApiResult> dst) {
		return m_behaviour.StartCoroutine(SellTask(dst));
	}

	public IEnumerator SellTask(Action<ServerApiResult> dst) {
		ConnectCounter.GetInstance().PlusCount();
		// Stays OK unless a request fails; a later failure overwrites an earlier one, and an empty
		// array reports OK.
		ServerApiResult sell_result = ServerApiResult.GAMEAPIRESULT_OK;
		foreach (Furniture furniture in m_furnitures) {
			// Each request finishes before the next one starts.
			yield return CommonApi.GuildRoomFirnitureSel((result) => {
				if (result != ServerApiResult.GAMEAPIRESULT_OK) {
					sell_result = result;
				}
			}, furniture.uid);
		}
		ConnectCounter.GetInstance().MinusCount();
		dst.Invoke(sell_result);
	}
}	// class FurnitureSaleManager
}	// namespace GuildRoom
