/*
 * Builds the recipe list for the category held in category. UpdateTask, started by UpdateStart as
 * a coroutine, yields three server calls in order: housing level, the player's item stacks, and
 * recipe delivery info. It turns the stacks into material entries and asks the recipe master data
 * for recipes matching the category, level, owned materials and delivered recipe ids. It then
 * pairs each recipe's required materials with the amounts already recorded in its delivery info.
 * The result replaces m_recipes before dst is called, and the connection counter stays raised
 * until then.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MyRoom
{
	/// <summary>
	/// レシピリスト取得実装.
	/// </summary>
	public class RecipeListAcquisition : IRecipeListAcquisition
	{
		#region メンバ変数.

		/// <summary>
		/// Read by UpdateTask when filtering, so set it before starting an update.
		/// </summary>
		int					m_category = 0;			//!< レシピカテゴリ.
		RecipeBar.BarMetaData[]	m_recipes = new RecipeBar.BarMetaData[0];	//!< レシピデータ一覧.

		#endregion

		#region プロパティ.
		public int category{
			get{
				return m_category;
			}
			set{
				m_category = value;
			}
		}

		public RecipeBar.BarMetaData[] recipes{
			get{
				return m_recipes;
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
			CompactDictionary<int,int>	item_stacks = new CompactDictionary<int, int>();
			MyRoomDeliveryInfo[]		delivery_infos = null;
			int[]						delivery_recipes = null;

			yield return CommonApi.GetMyRoomBaseInfo(
				(result, info) => {
					housing_level = info.HousingLevel;
				},
				PlayerController.inst.fieldPlayer.playerNo
			);

			yield return CommonApi.GetItemStacksStart((result) => {
				item_stacks = result;
			});

			yield return CommonApi.GetMyRoomDeliveryInfo(
				(response) => {
					delivery_infos = response.DeliveryInfoArray;
				}
			);

			//お届け済みのレシピ一覧を取り出す.
			int	info_count = delivery_infos.Length;
			// Only the recipe ids are passed on to the master-data search.
			delivery_recipes = new int[info_count];
			
			for(int i = 0; i < info_count; i++){
				//レシピidを格納.
				delivery_recipes[i] = delivery_infos[i].RecipeId;
			}

			//素材アイテムリストへ変換.
			List<MyRoomRecipeElement.MaterialInfo>	key_items = new List<MyRoomRecipeElement.MaterialInfo>(item_stacks.Count);
			// Each Key becomes a MaterialInfo item_id and each Value its item_amount.
			foreach (KeyValuePair<int, int> pair in item_stacks.GetEnumerable())
			{
				key_items.Add(new MyRoomRecipeElement.MaterialInfo(pair.Key, pair.Value));
			}

			//素材アイテムと現在のハウジングレベルから開発できるレシピ一覧を取り出す.
			MyRoomRecipeElement[]	elements = GlobalResources.instance.myRoomRecipeData.FindAll(
				m_category, housing_level, key_items.ToArray(), delivery_recipes
			);
			//アイテム数.
			int	recipe_count = elements.Length;
			m_recipes = new RecipeBar.BarMetaData[recipe_count];
			for(int i = 0; i < recipe_count; i++){
				MyRoomRecipeElement	element = elements[i];
				MyRoomRecipeElement.MaterialInfo[]	material_infos = element.material_items;
				int material_item_count = element.material_item_count;
				RecipeMaterialBar.BarMetaData[]	material_meta_datas = new RecipeMaterialBar.BarMetaData[material_item_count];
				// Default with every amount zero, used when the recipe has no delivery info yet;
				// its array has one slot per required material.
				MyRoomDeliveryInfo target_delivery_info = new MyRoomDeliveryInfo(element.id, new int[material_item_count]);

				int index = Array.FindIndex<MyRoomDeliveryInfo>(
					delivery_infos,
					(info) => {
						return (info.RecipeId == element.id);
					}
				);
				if(index >= 0){
					target_delivery_info = delivery_infos[index];
				}

				for(int j = 0; j < material_item_count; j++){
					MyRoomRecipeElement.MaterialInfo	info = material_infos[j];
					// Pairs each required item and amount with the delivery amount at the same
					// index; for example, needing 5 of an item with 2 recorded gives a bar built
					// from 5 and 2.
					material_meta_datas[j] = new RecipeMaterialBar.BarMetaData(info.item_id, info.item_amount, target_delivery_info.AmountArray[j]);
				}

				m_recipes[i] = new RecipeBar.BarMetaData(elements[i].id, material_meta_datas);
			}

			//接続数カウントをデクリメント.
			ConnectCounter.GetInstance().MinusCount();

			dst();
		}
		#endregion
	}
}
