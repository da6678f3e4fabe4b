/*
 * Fetches war field state from the server in a coroutine and merges it into one list of FieldInfo
 * keyed by field number. UpdateStart runs UpdateTask. UpdateTask raises the connect counter,
 * records the login field, and waits for the field-info request and then the area-info request. It
 * then rebuilds the list and lowers the counter before calling the callback. Field object and area
 * records update a matching entry, or append a new one when the field number is not yet listed.
 * GetFieldInfo reads that list, so it reflects only the last completed update.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace WvWMenu {
	public class FieldInfoAcquisition : IFieldInfoAcquisition {
		private int m_login_field_no;

		private List<FieldInfo> m_field_infos = new List<FieldInfo>();

		public int login_field_no {
			get { return m_login_field_no; }
		}

		/// <summary>
		/// Linear search by field number. It returns null when nothing matches, including before
		/// any update has finished.
		/// </summary>
		public FieldInfo GetFieldInfo(int field_no) {
			int index = m_field_infos.FindIndex((FieldInfo field_info) => {
				return field_info.field_no == field_no;
			});

			if (index >= 0) {
				return m_field_infos[index];
			} else {
				return null;
			}
		}

		public Coroutine UpdateStart(System.Action dst) {
			return CommonUtilBase.StartCoroutine(UpdateTask(dst));
		}

		public IEnumerator UpdateTask(System.Action dst) {
			ConnectCounter.GetInstance().PlusCount();
			m_login_field_no = NetManager.inst.channelFieldNo;

			WvWFieldInfo[] wvw_field_infos = null;
			WvWFieldOBj[] wvw_field_objects = null;
			WvWAreaInfo[] wvw_area_infos = null;

			yield return CommonApi.WvWGetFieldInfo((WvWFieldInfo[] arg1, WvWFieldOBj[] arg2) => {
				wvw_field_infos = arg1;
				wvw_field_objects = arg2;
			});

			yield return CommonApi.WvWGetAreaInfo((WvWAreaInfo[] arg1) => {
				wvw_area_infos = arg1;
			});

			// 通信しているフィールド情報を取得する
			int field_info_count = wvw_field_infos.Length;
			// Clearing here means no entry from an earlier update survives; the loop below adds
			// one entry per field record.
			m_field_infos.Clear();
			FieldInfo field_info = null;
			for (int field_index = 0;field_index < field_info_count;++field_index) {
				WvWFieldInfo wvw_field_info = wvw_field_infos[field_index];
				
				field_info = new FieldInfo();
				field_info.field_no = wvw_field_info.field_no;
				field_info.player_count = wvw_field_info.field_pc_num;
				// Force numbers 1, 2 and 3 are read as red, blue and green, the same mapping
				// ForceInfoAcquisition uses.
				field_info.red_player_count = wvw_field_info.GetForcePcNum(1);
				field_info.blue_player_count = wvw_field_info.GetForcePcNum(2);
				field_info.green_player_count = wvw_field_info.GetForcePcNum(3);

				m_field_infos.Add(field_info);
			}

			// 攻略目標の情報を設定する
			foreach (WvWFieldOBj wvw_field_object in wvw_field_objects)
            {
				int index = m_field_infos.FindIndex((FieldInfo temp) => {
					return temp.field_no == wvw_field_object.field_no;
				});

				if (index >= 0)
                {
					field_info = m_field_infos[index];
                }
                else
                {
					field_info = new FieldInfo();
					field_info.field_no = wvw_field_object.field_no;
					m_field_infos.Add(field_info);
				}

				// Base HP comes from the monster listed for the green force. If the object entry
				// or the monster is missing, the name keeps its default and base HP stays 0.
				WvWObjectElement element = GlobalResources.instance.wvwObjectData.FindByID(wvw_field_object.id);
				int hp = 0;
				if (element != null) {
					Monster monster = GlobalResources.instance.monsterData.find(element.mobNos[WvWForceType.GREEN]);
					if (monster != null) {
						field_info.occupation_object_name = monster.monster_jname;
						hp = monster.status_mhp;
					}
				}

						
				// A positive mhp from the server replaces the base HP. Example: monster max HP
				// 5000, mhp 0 and damage 1200 give 3800; with mhp 6000 the result is 4800.
				if (wvw_field_object.mhp > 0)
				{
					hp = wvw_field_object.mhp;
				}

				field_info.occupation_object_hp = hp - wvw_field_object.damege;
			}

			// 通信しているエリアを取得する
			foreach (WvWAreaInfo wvw_area_info in wvw_area_infos) {
				int index = m_field_infos.FindIndex((FieldInfo temp) => {
					return temp.field_no == wvw_area_info.field_no;
				});

				if (index >= 0) {
					field_info = m_field_infos[index];
				}
				else {
					field_info = new FieldInfo();
					field_info.field_no = wvw_area_info.field_no;
					m_field_infos.Add(field_info);
				}

				field_info.force_no = wvw_area_info.force_no;
			}
			
			ConnectCounter.GetInstance().MinusCount();

			
			// The callback runs only after both requests have been awaited and all three merges
			// are done.
			dst();
		}
	}
}
