/*
 * Turns the server's rental info into facility frame entries. Each rented section becomes an open
 * entry with its remaining seconds as a TimeSpan. If any section can still be opened, one closed
 * entry is appended after them.
 */
using System;
using UnityEngine;

namespace GuildRoom {
public class FacilityFrameManager : IFacilityFrameManager {

	public FacilityFrameManager() {
	}

	public Coroutine GetFacilityFrameInfo(Action<FacilityRentalInfo[]> dst) {
		ConnectCounter.GetInstance().PlusCount();
		FacilityRentalInfo[] info = null;
		return CommonApi.GuildRoomRentalInfoGet((response) => {
			ConnectCounter.GetInstance().MinusCount();
			// The extra slot appears only when some section is openable. For example, 2 rented and
			// enable_open_count 3 give 3 entries.
			info = new FacilityRentalInfo[response.info.Length + (response.enable_open_count > 0 ? 1 : 0)];
			for (int i = 0; i < response.info.Length; ++i) {
				info[i] = new FacilityRentalInfo() {
					facility = new Facility() {
						id = response.info[i].facility_type,
						exp = response.info[i].exp
					},
					frame_index = response.info[i].index,
					rest_time = new System.TimeSpan(0, 0, response.info[i].left_time),
					is_open = true
				};
			}
			if (response.enable_open_count > 0) {
				int last_index = info.Length - 1;
				// The closed entry uses only the first openable section id, with facility id 0,
				// exp 0 and no time left.
				info[last_index] = new FacilityRentalInfo() {
					facility = new Facility() { id = 0, exp = 0 },
					frame_index = response.enable_open_section_id[0],
					rest_time = new System.TimeSpan(0, 0, 0),
					is_open = false
				};
			}

			dst.Invoke(info);
		});
	}
}	// class FacilityFrameManager
}	// namespace GuildRoom
