/*
 * Purchases one unit of the shop item id through the server and passes the result to dst. The
 * counter is raised before the request and lowered in the callback. Non-OK results are logged
 * before being forwarded.
 */
using System;

namespace MyRoom
{
	public class FurnitureBuyManager : IFurnitureBuyManager
	{
		private int												m_id			= 0;

		
		
		/// <summary>
		/// ID設定
		/// </summary>
		public int id
		{
			get
			{
				return m_id;
			}
			set
			{
				m_id = value;
			}
		}



		/// <summary>
		/// 購入開始
		/// </summary>
		public UnityEngine.Coroutine BuyStart(Action<ServerApiResult> dst)
		{
			ConnectCounter.GetInstance().PlusCount();
			return CommonApi.PurchaseMyRoomItem(
				(response)
				=>
				{
					ConnectCounter.GetInstance().MinusCount();
					if(response.Result != ServerApiResult.GAMEAPIRESULT_OK){
						MyRoomDebug.MyRoomErrorLog("FurnitureBuyManager result: \n{0} {1}", response.Result, response.Result.ToMessage());
					}

					dst(response.Result);
				},
				m_id,
				1
			);
		}
	}
}
