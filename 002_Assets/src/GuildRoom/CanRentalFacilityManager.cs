/*
 * Fetches the facilities the guild can rent and hands them on as Facility objects.
 */
using UnityEngine;
using System;

namespace GuildRoom {
public class CanRentalFacilityManager : ICanRentalFacilityManager {
	public CanRentalFacilityManager() {
	}

	public Coroutine GetCanRentalFacility(Action<Facility[]> dst) {
		ConnectCounter.GetInstance().PlusCount();
		return CommonApi.GuildRoomFacilityEnableRental((ids, exps) => {
			ConnectCounter.GetInstance().MinusCount();
			Facility[] facilitys = new Facility[ids.Length];
			// Each id is paired with the exp at the same index, so exps must have at least as many
			// entries as ids.
			for (int i = facilitys.Length - 1; i >= 0; --i) {
				facilitys[i] = new Facility() {
					id = ids[i],
					exp = exps[i]
				};
			}
			dst.Invoke(facilitys);
		});
	}
}	// class CanRentalFacilityManager
}	// namespace GuildRoom
