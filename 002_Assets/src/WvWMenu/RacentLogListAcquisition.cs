/*
 * Copies the in-memory WvW log lines into bar metadata, one entry per line, or one "no log"
 * placeholder entry when there are none. It runs at once: the callback fires before returning, and
 * the returned coroutine is always null.
 */
using System.Collections.Generic;
using UnityEngine;

namespace WvWMenu
{
    public class RacentLogListAcquisition : IRacentLogListAcquisition {
		private RacentLogBar.BarMetaData[] m_logs = new RacentLogBar.BarMetaData[0];

		public RacentLogBar.BarMetaData[] logs {
			get { return m_logs; }
		}

		public Coroutine UpdateStart(System.Action dst) {

			List<string> logs = WvWLog.Instance.Log;

			int log_num = logs.Count;

			if (log_num >= 1) {

				m_logs = new RacentLogBar.BarMetaData[log_num];

				for (int index = 0; index < log_num; ++index) {
					m_logs[index] = new RacentLogBar.BarMetaData(logs[index]);
				}

			} else {
				m_logs = new RacentLogBar.BarMetaData[1];

				m_logs[0] = new RacentLogBar.BarMetaData(StringTable.GetStringTable(StringTable.TableData.WVWMENU_RACENT_LOG_LIST_NONE));
			}

			dst();

			return null;
		}
	}
}
