/*
 * Reports the garage capacity and the total number of furniture pieces the player owns. UpdateTask
 * reads the capacity and stored count from the garage, then adds the placed layout items.
 * furniture_count is therefore stored plus placed; for example, 12 stored and 5 placed gives 17.
 */
using System;

namespace MyRoom
{
	public class FurnitureWarehouseStackAcquisition : IFurnitureWarehouseStackAcquisition
	{
		private int												m_max							= 0;
		private int												m_furniture_count				= 0;



		/// <summary>
		/// 総数
		/// </summary>
		public int max
		{
			get
			{
				return m_max;
			}
		}
	
		/// <summary>
		/// 個数
		/// </summary>
		public int furniture_count
		{
			get
			{
				return m_furniture_count;
			}
		}



		/// <summary>
		/// 取得開始
		/// </summary>
		public UnityEngine.Coroutine UpdateStart(Action dst)
		{
			return CommonUtilBase.StartCoroutine(UpdateTask(dst));
		}
		public System.Collections.IEnumerator UpdateTask(Action dst)
		{
			ConnectCounter.GetInstance().PlusCount();

			// 倉庫の容量と格納数を設定
			yield return CommonApi.GetMyRoomGarage(
				(response)=>
				{
					m_max = response.Capaciy;
					m_furniture_count = response.BagItems.Length;
				}
			);

			// 設置してある家具を取得
			yield return CommonApi.GetMyRoomLayoutInfos(
				(result, layout_infos)=>
				{
					if(result == ServerApiResult.GAMEAPIRESULT_OK){
						// Placed items are added only on an OK result; otherwise the count is the
						// garage contents alone.
						m_furniture_count += layout_infos.Length;
					}
				},
				PlayerController.inst.fieldPlayer.playerNo
			);

			ConnectCounter.GetInstance().MinusCount();
			dst();
		}



	}
}
