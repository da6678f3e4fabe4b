/*
 * Builds the list of materials still deliverable for the recipe in recipe_id. UpdateTask first
 * fills deliver_items from the recipe table with each material's required amount. It then
 * subtracts what has already been delivered for that recipe and caps each entry at the amount
 * held. Set recipe_id before UpdateStart; deliver_items is replaced at the start of the task, so
 * it is complete only when dst runs.
 */
using System;

namespace MyRoom
{
	public class DeliverItemListAcquisition : IDeliverItemListAcquisition
	{
		private int							m_recipe_id;
		private DeliverBar.BarMetaData[]	m_deliver_items			= new DeliverBar.BarMetaData[0];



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
		/// 依頼アイテムリスト
		/// </summary>
		public DeliverBar.BarMetaData[] deliver_items
		{
			get
			{
				return m_deliver_items;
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

			// レシピの材料設定
			MyRoomRecipeElement							recipe_element			= GlobalResources.instance.myRoomRecipeData.Find(m_recipe_id);
			int											material_count			= recipe_element.material_item_count;
			MyRoomRecipeElement.MaterialInfo[]			materials				= recipe_element.material_items;
			m_deliver_items = new DeliverBar.BarMetaData[material_count];
			for (int i = 0; i < material_count; ++i)
			{
				MyRoomRecipeElement.MaterialInfo		material				= materials[i];
				m_deliver_items[i] = new DeliverBar.BarMetaData(material.item_id, material.item_amount, 0);
			}

			// 依頼済みの情報を取得
			yield return CommonApi.GetMyRoomDeliveryInfo(
				(response)
				=>
				{
					MyRoomDeliveryInfo[] deliver_infos = response.DeliveryInfoArray;
					// FindIndex gives -1 when no delivery is in progress for this recipe, leaving
					// the full required amounts.
					int recipe_index = Array.FindIndex(deliver_infos, delegate(MyRoomDeliveryInfo info){return info.RecipeId == m_recipe_id;});
					if(recipe_index >= 0){
						MyRoomDeliveryInfo deliver_info = deliver_infos[recipe_index];
						for (int i = 0; i < material_count; ++i)
						{
							// AmountArray is read in the same order as the recipe's materials. For
							// example, 10 needed with 4 already delivered leaves 6.
							m_deliver_items[i].max_deliver_count -= deliver_info.AmountArray[i];
						}
					}
				}
			);
			
			// 持ち物を取ってくる
			yield return CommonApi.GetItemStacksStart((item_stacks)
				=>
				{
					// 最大個数を補正
					foreach(var item in m_deliver_items)
					{
						int						count					= 0;
						// When the item is not held, TryGetValue leaves count at 0, so the entry's
						// maximum drops to 0. For example, a maximum of 6 with 2 held becomes 2,
						// and with 9 held stays 6.
						item_stacks.TryGetValue(item.item_id, out count);
						if(count < item.max_deliver_count){
							// The loop writes to the element objects themselves, so the change
							// shows through deliver_items.
							item.max_deliver_count = count;
						}
					}
				}
			);

			ConnectCounter.GetInstance().MinusCount();
			dst();
		}
	}
}
