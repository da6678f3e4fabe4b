/*
 * Fetches the room's active creation slots from the server and turns each one into a bar entry
 * holding its slot index, recipe id and finish time, while also counting the total slot capacity.
 * UpdateStart raises the shared connect counter before the request and lowers it in the callback.
 * It then stores the results and calls dst, so both properties hold fresh values only once dst
 * runs.
 */
using System;

namespace MyRoom
{
	public class CreatingRecipeListAcquisition : ICreateingRecipeListAcquisition
	{
		private int									m_max						= 0;
		private FurnitureCreatingBar.BarMetaData[]	m_creating_recipes			= new FurnitureCreatingBar.BarMetaData[0];



		/// <summary>
		/// 作業数取得
		/// </summary>
		public int max
		{
			get
			{
				return m_max;
			}
		}

		/// <summary>
		/// 作業情報リスト
		/// </summary>
		public FurnitureCreatingBar.BarMetaData[] creating_recipes
		{
			get
			{
				return m_creating_recipes;
			}
		}



		/// <summary>
		/// 取得開始
		/// </summary>
		public UnityEngine.Coroutine UpdateStart(Action dst)
		{
			ConnectCounter.GetInstance().PlusCount();
			return CommonApi.GetMyRoomCreateInfo(
				(response)
				=>
				{
					ConnectCounter.GetInstance().MinusCount();
					MyRoomCreateSlotInfo[]					slot_infos				= response.ActiveSlotArray;
					int										num						= slot_infos.Length;
					DateTime								now_time				= DateTime.Now;
					m_creating_recipes = new FurnitureCreatingBar.BarMetaData[num];

					for (int i = 0; i < num; ++i)
					{
						MyRoomCreateSlotInfo				slot_info				= slot_infos[i];
						// The finish time is the local clock at the moment of the response plus
						// the remaining seconds, so a LeftTime of 90 gives now plus 90 seconds.
						m_creating_recipes[i] = new FurnitureCreatingBar.BarMetaData(slot_info.SlotIndex, slot_info.RecipeId, now_time + TimeSpan.FromSeconds(slot_info.LeftTime));
					}
					// Capacity counts busy and empty slots together; for example, 2 active plus 3
					// empty gives max 5.
					m_max = num + response.EmptySlotIndexArray.Length;
					dst();
				}
			);
		}
	}
}
