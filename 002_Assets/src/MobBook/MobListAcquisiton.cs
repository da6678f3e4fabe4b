/*
 * Builds the master monster book list in a coroutine. It first fetches cleared quests through the
 * web API. It then selects the configured shop's transport entries whose unlock quests are all
 * cleared. Finally it marks each book entry opened if the monster appears in any of those unlocked
 * fields. ConnectCounter is raised at the start and lowered just before the dst callback. mobs
 * hands out the internal array, which the filter classes read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MobBook
{
	//! モンスター一覧の取得
	public class MobListAcquisiton : IMobListAcquisiton
	{
		private MobBar.BarMetaData[] m_mobs = new MobBar.BarMetaData[0];

		public MobBar.BarMetaData[] mobs {
			get { return m_mobs; }
		}

		//! 更新開始
		public Coroutine UpdateStart(System.Action dst)
		{
			// The returned Coroutine can be yielded by callers that want to wait for dst to have
			// run.
			return CommonUtilBase.StartCoroutine( UpdateTask(dst) );
		}
		//! 更新
		public IEnumerator UpdateTask(System.Action dst)
		{
			ConnectCounter.GetInstance().PlusCount();

			/*** ウェブAPI経由で情報を取得 ***/

			// クエストクリア情報の取得
			QuestClearInfo[] quest_clear_info_array = null;
			// This waits for the API round trip; the callback stores the cleared quest list used
			// by the unlock checks below.
			yield return CommonApi.QuestClearListStart( (arg)=>{ quest_clear_info_array = arg.infoS; } );

			/*** テーブルデータ取得 ***/

			// フィールド
			MainTowerTransportElement[] transport_element_array = null;
			ConstElement const_element = GlobalResources.instance.constData.Find("MobBookFieldListShopNo");
			if (const_element != null) {
				int shop_no = 0;
				if (int.TryParse(const_element.value[0], out shop_no) == true) {
					transport_element_array = GlobalResources.instance.mainTowerTransportData.FindAll(
						ele => {
							// 取得ショップの指定
							if (ele.shop_no != shop_no) { return false; }
							// 解放クエストが終了しているかのチェック
							if (ele.unlock_quest_id1 > 0) {
								// An unlock id of 0 or less means no requirement. A positive id
								// must appear among the cleared quests, or the entry is excluded.
								if (Array.FindIndex( quest_clear_info_array, info => ele.unlock_quest_id1 == info.quest_id ) < 0) { return false; }
							}
							if (ele.unlock_quest_id2 > 0) {
								if (Array.FindIndex( quest_clear_info_array, info => ele.unlock_quest_id2 == info.quest_id ) < 0) { return false; }
							}
							return true;
						}
					);
				}
			}

			// This yields one frame between selecting fields and building the book.
			yield return null;

			/*** モンスター図鑑の作成 ***/

			// モンスター図鑑のソート済みマスターデータを取得
			List<MonsterCollectsElement> mob_book_ele_array = GlobalResources.instance.monsterCollectsData.AllData();

			// 初期化
			m_mobs = new MobBar.BarMetaData[mob_book_ele_array.Count];

			// m_mobs has one slot per book entry, in the sorted order of the monster book data.
			for (int i=0; i<mob_book_ele_array.Count; ++i) {
				List<int> field_no_list = GlobalResources.instance.fieldMonsterData.GetFieldListInMobNo( mob_book_ele_array[i].monster_no );
				// いずれかのフィールドに存在する場合のみ
				int index = field_no_list.FindIndex(
					fieldNo => {
						return Array.FindIndex( transport_element_array, ele => fieldNo == ele.mapId ) >= 0;
					}
				);
				// For example, a monster found in fields 3 and 7, with only map 7 unlocked, gets
				// index 1, so it is marked opened.
				m_mobs[i] = new MobBar.BarMetaData( mob_book_ele_array[i].monster_no, index >= 0 );
			}

			ConnectCounter.GetInstance().MinusCount();

			// 終了
			dst();
		}
	}
}
