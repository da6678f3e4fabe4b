/*
 * Builds the furniture-creation categories on offer now. It fetches the category ids, then the
 * server time, looks up each id in the category table, and drops entries that are missing, not yet
 * started or already ended. The categories property returns a copy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace GuildRoom {
public class FurnitureCreateCategoryManager : IFurnitureCreateCategoryManager {

	private List<CategoryBar.BarMetaData> m_categories = new List<CategoryBar.BarMetaData>();

	public FurnitureCreateCategoryManager() {
	}

	public CategoryBar.BarMetaData[] categories {
		get {
			return m_categories.ToArray();
		}
	}

	public Coroutine UpdateCategories(Action dst) {
		return CommonUtilBase.StartCoroutine(UpdateCategoriesTask(dst));
	}

	private IEnumerator UpdateCategoriesTask(Action dst) {
		ConnectCounter.GetInstance().PlusCount();
		int[] category_ids = null;
		yield return CommonApi.GuildRoomHouseCreateCategoryGet(response => {
			category_ids = response.category_list;
		});
		// Local time stays in place if the time callback never sets a value.
		DateTime server_time = DateTime.Now;
		yield return CommonApi.GetServerTime(response => {
			server_time = response;
		});
		DateTime now_time = DateTime.Now;
		m_categories.Clear();
		// The loop runs backwards, so the list holds the ids in reverse order.
		for (int i = category_ids.Length - 1; i >= 0; --i) {
			CategoryBar.BarMetaData meta_data = new CategoryBar.BarMetaData();
			GuildRoomHouseCategoryElement element = GlobalResources.instance.guildRoomHouseCategoryData.Find(category_ids[i]);
			if (element != null) {
				meta_data.element = element;
				if (element.end_date.HasValue) {
					// The end date is moved onto the local clock by the server-to-end gap. For
					// example, an end of 12:00 with a server time of 10:00 and a local time of
					// 9:55 gives a finish at 11:55 local.
					meta_data.finish_time = now_time + (element.end_date.Value - server_time);
				}
			}
			m_categories.Add(meta_data);
		}
		
		m_categories.RemoveAll(meta_data => {
			if (meta_data.element == null) {
				return true;
			}
			// Start dates are checked against server time, while finish times are checked against
			// local now.
			if (meta_data.element.start_date.HasValue && meta_data.element.start_date.Value > server_time) {
				return true;
			}
			if (meta_data.finish_time.HasValue && meta_data.finish_time.Value <= now_time) {
				return true;
			}
			return false;
		});
		ConnectCounter.GetInstance().MinusCount();
		dst();
	}
}	// class FurnitureCreateCategoryManager
}	// namespace GuildRoom
