/*
 * Delivers item_amount of item item_id toward recipe recipe_id. DeliverTask picks individual
 * stacks by unique number, first from the inventory bag and then from the garage, but only if the
 * bag fell short. The delivery request goes out only when the full amount was found. dst receives
 * the server result, or InternalServerError when too few items were found, and failures are logged
 * with the chosen stacks.
 */
using System;

namespace MyRoom
{
	public class DeliverManager : IDeliverManager
	{
		private int													m_recipe_id						= 0;
		private int													m_item_id						= 0;
		private int													m_item_amount					= 0;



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
		/// アイテムID設定
		/// </summary>
		public int item_id
		{
			get
			{
				return m_item_id;
			}
			set
			{
				m_item_id = value;
			}
		}

		/// <summary>
		/// 設置数設定
		/// </summary>
		public int item_amount
		{
			get
			{
				return m_item_amount;
			}
			set
			{
				m_item_amount = value;
			}
		}


		
		/// <summary>
		/// 注文開始
		/// </summary>
		public UnityEngine.Coroutine DeliverStart(Action<ServerApiResult> dst)
		{
			return CommonUtilBase.StartCoroutine(DeliverTask(dst));
		}
		public System.Collections.IEnumerator DeliverTask(Action<ServerApiResult> dst)
		{
			System.Collections.Generic.List<MyRoomDeliveryItemInfo> delivery_items = new System.Collections.Generic.List<MyRoomDeliveryItemInfo>();
			int deliver_count = 0;
			
			// Stays InternalServerError when the delivery request is never sent.
			ServerApiResult					server_api_result		= ServerApiResult.InternalServerError;

			ConnectCounter.GetInstance().PlusCount();
			yield return CommonApi.GetInventoryItemListStart(
				(response)
				=>
				{
					foreach (var item in response.inBag)
					{
						// アイテムが違うか、アイテムの所持数が1未満(装備など0になる)なら
						if(item.itemNo != m_item_id || item.itemCount < 1){
							continue;
						}
						
						int my_count = 0;

						// Takes the whole stack while it does not reach the target, otherwise only
						// the remainder. For example, with amount 5 and stacks of 3 and 4, the
						// first gives 3 (5 > 3+0) and the second gives 5-3=2.
						if(m_item_amount > item.itemCount + deliver_count)
						{
							my_count = item.itemCount;
						}else{
							my_count = m_item_amount - deliver_count;
						}
						deliver_count += my_count;

						delivery_items.Add(new MyRoomDeliveryItemInfo(item.itemUniqueNo, my_count));
					}

				}
			);

			// The garage is consulted only when the bag did not cover the amount.
			if(m_item_amount > deliver_count)
			{
				yield return CommonApi.ListupGarageStart(
					(bags, capacity)
					=>
					{
						foreach (var item in bags)
						{
							// アイテムが違うか、アイテムの所持数が1未満(装備など0になる)なら
							if(item.itemNo != m_item_id || item.itemCount < 1){
								continue;
							}
							
							int my_count = 0;

							// Same rule as for the bag, continuing from the deliver_count the bag
							// already reached.
							if(m_item_amount > item.itemCount + deliver_count)
							{
								my_count = item.itemCount;
							}else{
								my_count = m_item_amount - deliver_count;
							}
							deliver_count += my_count;

							delivery_items.Add(new MyRoomDeliveryItemInfo(item.itemUniqueNo, my_count));
						}

					}
				);
			}

			// Sends only when the collected total reaches item_amount; with too few items, dst
			// gets the initial error value.
			if(m_item_amount <= deliver_count)
			{
				yield return CommonApi.MyRoomDeliveryItem(
					(result)=>{server_api_result = result;},
					m_recipe_id,
					delivery_items.ToArray()
				);
			}

			ConnectCounter.GetInstance().MinusCount();

			if(server_api_result != ServerApiResult.GAMEAPIRESULT_OK)
			{
				string deliverLog = string.Empty;
				foreach(var item in delivery_items)
				{
					deliverLog += string.Format("uid:{0} {1}個, ", item.UniqueItemId, item.Count);
				}

				// recipe_id is converted to the RecipeId enum so the log shows its name.
				MyRoomDebug.MyRoomErrorLog("DeliverManager result: \n{0} {1} {2}:{3}", server_api_result, server_api_result.ToMessage(), System.Enum.ToObject(typeof(RecipeId), recipe_id), deliverLog);
			}

			dst(server_api_result);
		}
	}
}
