/*
 * Builds the purchasable room list: it fetches the player's housing level, current room type and
 * selectable room types from the server, then marks each master-data room type as locked or
 * already available. UpdateStart runs UpdateTask as a coroutine, which yields the two server calls
 * in order so both results exist before the list is built. dst is called only after m_rooms has
 * been replaced.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MyRoom
{
	/// <summary>
	/// マイルーム ルーム購入リスト取得実装.
	/// </summary>
	public class PurchaseRoomListAcquisition : IPurchaseRoomListAcquisition
	{
		#region メンバ変数.

		PurchaseRoomBar.BarMetaData[]	m_rooms = new PurchaseRoomBar.BarMetaData[0];	//!< ルームデータ一覧.

		#endregion

		#region プロパティ.

		/// <summary>
		/// ルームデータ一覧.
		/// </summary>
		public PurchaseRoomBar.BarMetaData[] rooms{
			get{
				return m_rooms;
			}
		}
		#endregion

		#region インターフェイス実装.

		/// <summary>
		/// 更新開始.
		/// </summary>
		/// <param name="dst">更新終了時に呼ばれるデリゲート.</param>
		/// <returns>コルーチン.</returns>
		public Coroutine UpdateStart(Action dst){
			return CommonUtilBase.StartCoroutine(UpdateTask(dst));
		}

		/// <summary>
		/// 更新の実体.
		/// </summary>
		/// <param name="dst">更新終了時に呼ばれるデリゲート.</param>
		/// <returns>オブジェクト.</returns>
		public IEnumerator UpdateTask(Action dst){
			//接続数カウントをインクリメント.
			ConnectCounter.GetInstance().PlusCount();

			//自機のハウジングレベルを取得.
			int	housing_level = 1;
			// Holds the current type plus the selectable types; duplicates are harmless because
			// only membership is checked below.
			List<int>	selectable_room_types = new List<int>();
			yield return CommonApi.GetMyRoomBaseInfo(
				(result, my_room_base_info) => {
					housing_level = my_room_base_info.HousingLevel;

					selectable_room_types.Add(my_room_base_info.MyRoomType);
				},
				PlayerController.inst.fieldPlayer.playerNo
			);

			yield return CommonApi.GetSelectableMyRoomTypes((result , room_types) => {
				selectable_room_types.AddRange(room_types);
			});

			//ルームタイプ数.
			MyRoomTypeElement[]	elements = GlobalResources.instance.myRoomTypeData.elements;
			int	element_count = elements.Length;
			m_rooms = new PurchaseRoomBar.BarMetaData[element_count];
			for(int i = 0; i < element_count; i++){
				MyRoomTypeElement	element = elements[i];

				bool isDevelopment = selectable_room_types.FindIndex(
					(int room) => {
						return (room == element.myroom_type_id);
					}
				) >= 0;

				// With housing level 3, a type with cost_level 5 is locked and one with cost_level
				// 3 is not.
				m_rooms[i] = new PurchaseRoomBar.BarMetaData(
					element.myroom_type_id,
					(element.cost_level > housing_level),		//ハウジングレベルが必要なレベルに達していないならロック状態.
					isDevelopment
				);
			}

			//接続数カウントをデクリメント.
			ConnectCounter.GetInstance().MinusCount();

			dst();
		}
		#endregion
	}
}
