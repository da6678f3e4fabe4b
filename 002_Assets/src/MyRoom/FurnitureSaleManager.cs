/*
 * Sells a list of room furniture one item at a time in a coroutine, stopping at the first failed
 * server response and passing that single result to a callback.
 */
using System;

namespace MyRoom
{
	public class FurnitureSaleManager : GuildRoom.IFurnitureSaleManager
	{
		private GuildRoom.Furniture[]						m_furnitures		= new GuildRoom.Furniture[0];


		
		/// <summary>
		/// 販売する家具情報の取得
		/// </summary>
		public GuildRoom.Furniture[] furnitures
		{
			get
			{
				return m_furnitures;
			}
			set
			{
				m_furnitures = value;
			}
		}



		/// <summary>
		/// 販売
		/// </summary>
		public UnityEngine.Coroutine Sell(Action<ServerApiResult> dst)
		{
			return CommonUtilBase.StartCoroutine(SellTask(dst));
		}
		public System.Collections.IEnumerator SellTask(Action<ServerApiResult> dst)
		{
			// If the list is empty, no request is sent, so the callback gets IllegalRequest.
			ServerApiResult											result				= ServerApiResult.IllegalRequest;

			ConnectCounter.GetInstance().PlusCount();
			foreach (var furniture in m_furnitures)
			{
				yield return CommonApi.SellMyRoomItem(
					(response)
					=>
					{
						result = response.Result;
					},
					furniture.uid
				);
				
				// Once one sale fails, the remaining items are not sent.
				if(result != ServerApiResult.GAMEAPIRESULT_OK){
					break;
				}
			}
			ConnectCounter.GetInstance().MinusCount();
			dst(result);
		}
	}
}
