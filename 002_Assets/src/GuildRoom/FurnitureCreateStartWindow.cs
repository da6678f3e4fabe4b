using System;
using UnityEngine;

namespace GuildRoom {
	// 家具作成開始の通知（OKウィンドウに付けて完成までの時間を表示する）
	public class FurnitureCreateStartWindow : MonoBehaviour {
		Action m_call_back;

		public Action call_back { set { m_call_back = value; } }

		public void SetRestTime(TimeSpan rest_time) {
			var window = GetComponent<OKWindowWithMultiMessage>();
			window.title_label_text = StringTable.GetStringTable(StringTable.TableData.housing_material_btn_tool);
			window.SetMessageLabelText(0, CommonApi.GetRestTimeText(rest_time, true));
			window.call_back = () => {
				if (m_call_back != null) { m_call_back(); }
			};
		}
	}
}
