/*
 * Starts creating the recipe in recipe_id in the first free creation slot. CreateTask asks the
 * server for empty slots. With none, it calls dst with IllegalRequest and false and does nothing
 * more. Otherwise it starts the recipe in that slot and calls dst with the server result and true,
 * so the bool tells whether the start request was sent.
 */
using System;

namespace MyRoom
{
	public class FurnitureCreateManager : IFurnitureCreateManager
	{
		private int													m_recipe_id;



		/// <summary>
		/// レシピ設定
		/// </summary>
		public int recipe_id
		{
			get
			{
				return m_recipe_id;
			}
			set
			{
				m_recipe_id = value;
			}
		}



		/// <summary>
		/// 作成開始
		/// </summary>
		public UnityEngine.Coroutine CreateStart(Action<ServerApiResult, bool> dst)
		{
			return CommonUtilBase.StartCoroutine(CreateTask(dst));
		}
		public System.Collections.IEnumerator CreateTask(Action<ServerApiResult, bool> dst)
		{
			int						slot_id					= 0;
			int						empty_slot_count		= 0;

			// 空きスロットを指定
			ConnectCounter.GetInstance().PlusCount();
			yield return CommonApi.GetMyRoomCreateInfo(
				(response)=>{
					ConnectCounter.GetInstance().MinusCount();
				
					int[]					empty_slot_ids			= response.EmptySlotIndexArray;
					empty_slot_count = empty_slot_ids.Length;
					if(empty_slot_count >= 1){
						 // Only the first empty slot index is used.
						 slot_id = empty_slot_ids[0];
					}else{
						dst(ServerApiResult.IllegalRequest, false);
					}
				}
			);

			// Read after the yield; it stays 0 unless the callback set it, in which case no start
			// request goes out.
			if(empty_slot_count >= 1){
				ConnectCounter.GetInstance().PlusCount();
				yield return CommonApi.CreateStartMyRoomRecipe(
					(result)=>{
						ConnectCounter.GetInstance().MinusCount();
						if(result != ServerApiResult.GAMEAPIRESULT_OK){
							MyRoomDebug.MyRoomErrorLog("FurnitureCreateManager result: \n{0} {1}", result, result.ToMessage());
						}

						dst(result, true);
					},
					m_recipe_id,
					slot_id
				);
			}
		}
	}
}
