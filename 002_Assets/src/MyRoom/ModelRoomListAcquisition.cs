/*
 * Asks the server for its time, then keeps one model-room bar for each entry that the global
 * model-room data returns for that time. Each bar carries its entry's field number. The connect
 * counter wraps the request, and dst runs after the array is rebuilt.
 */
using System;

namespace MyRoom
{
	public class ModelRoomListAcquisition : IModelRoomListAcquisition
	{
		private ModelRoomBar.BarMetaData[]						m_model_rooms			= new ModelRoomBar.BarMetaData[0];
		


		/// <summary>
		/// モデルルーム情報
		/// </summary>
		public ModelRoomBar.BarMetaData[] model_rooms
		{
			get
			{
				return m_model_rooms;
			}
		}



		/// <summary>
		/// 取得開始
		/// </summary>
		public UnityEngine.Coroutine UpdateStart(Action dst)
		{
			ConnectCounter.GetInstance().PlusCount();
			return CommonApi.GetServerTime(
					(server_time)=>
					{
						ConnectCounter.GetInstance().MinusCount();
						// Server time, not the device clock, decides which entries are selected.
						MyRoomModelRoomElement[]		elements				= GlobalResources.instance.myRoomModelRoomData.FindAll(server_time);
						int								num						= elements.Length;
						m_model_rooms = new ModelRoomBar.BarMetaData[num];
						for (int i = 0; i < num; ++i)
						{
							m_model_rooms[i] = new ModelRoomBar.BarMetaData(elements[i].field_no);
						}
						dst();
					}
				);
		}
	}
}
