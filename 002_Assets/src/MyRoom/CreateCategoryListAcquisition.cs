/*
 * Gathers what the furniture-creation category list depends on and turns it into category bar
 * data. Callers set category, then call UpdateStart, which runs UpdateTask as a coroutine. The
 * task fetches server time, the room's housing level, the item stacks and the recipes currently in
 * delivery, one after another, then filters the recipe category table with those values.
 * categories, housing_level, items and delivery_recipes keep their previous values (empty arrays
 * and level 1 at first) until the task reaches dst. ConnectCounter is raised at the start of the
 * task and lowered just before dst.
 */
using System;

namespace MyRoom
{
	public class CreateCategoryListAcquisition : ICreateCategoryListAcquisition, IFurnitureCategoryListAcquisition
	{
		private MyRoomRecipeCategoryElement.CATEGORY				m_category;
		private FurnitureCategoryBar.BarMetaData[]					m_categories			= new FurnitureCategoryBar.BarMetaData[0];
		private int													m_housing_level			= 1;
		private MyRoomRecipeElement.MaterialInfo[]					m_items					= new MyRoomRecipeElement.MaterialInfo[0];
		private int[]												m_delivery_recipes		= new int[0];
		
		
		
		/// <summary>
		/// カテゴリ
		/// </summary>
		public FurnitureCategoryBar.BarMetaData[] categories
		{
			get
			{
				return m_categories;
			}
		}

		/// <summary>
		/// マイルームレベル
		/// </summary>
		public int housing_level
		{
			get
			{
				return m_housing_level;
			}
		}

		/// <summary>
		/// 所持アイテム
		/// </summary>
		public MyRoomRecipeElement.MaterialInfo[] items
		{
			get
			{
				return m_items;
			}
		}

		/// <summary>
		/// 依頼中のレシピ
		/// </summary>
		public int[] delivery_recipes
		{
			get
			{
				return m_delivery_recipes;
			}
		}

		/// <summary>
		/// 個の設定
		/// </summary>
		public MyRoomRecipeCategoryElement.CATEGORY category
		{
			set
			{
				m_category = value;
			}
		}



		/// <summary>
		/// 取得開始
		/// </summary>
		public UnityEngine.Coroutine UpdateStart(Action dst)
		{
			return CommonUtilBase.StartCoroutine(UpdateTask(dst));
		}



		/// <summary>
		/// 取得タスク
		/// </summary>
		public System.Collections.IEnumerator UpdateTask(Action dst)
		{
			ConnectCounter.GetInstance().PlusCount();

			// Starts from the local clock and is replaced only if the server time callback runs.
			DateTime											now_time				= DateTime.Now;
			CompactDictionary<int, int>							item_stacks				= new CompactDictionary<int, int>();

			// 時間取得
			yield return CommonApi.GetServerTime(delegate(DateTime server_time){now_time = server_time;});
		
			// マイルームレベル取得
			yield return CommonApi.GetMyRoomBaseInfo(
				(result, info) => 
				{
					if(result != ServerApiResult.GAMEAPIRESULT_OK){
						// A non-OK result is only logged; the level is still taken from info.
						MyRoomDebug.MyRoomErrorLog("CreateCategoryListAcquisition result: \n{0} {1}", result, result.ToMessage());
					}

					m_housing_level = info.HousingLevel;
				},
				PlayerController.inst.fieldPlayer.playerNo
			);
			 
			// アイテム所持数取得
			yield return CommonApi.GetItemStacksStart((result) => {item_stacks = result;});

			// 依頼中のレシピの取得
			yield return CommonApi.GetMyRoomDeliveryInfo(
					(response)
					=>
					{
						MyRoomDeliveryInfo[]						delivery_infos			= response.DeliveryInfoArray;
						int											num						= delivery_infos.Length;
						// Rebuilt from the response on every run, so its length matches the number
						// of delivery entries, and zero entries give an empty array.
						m_delivery_recipes = new int[num];
						for (int i = 0; i < num; ++i)
						{
							m_delivery_recipes[i] = delivery_infos[i].RecipeId;
						}
					}
				);
			
			// メタ変換
			System.Collections.Generic.List<MyRoomRecipeElement.MaterialInfo>		key_items				= new System.Collections.Generic.List<MyRoomRecipeElement.MaterialInfo>(item_stacks.Count);
			// Only the ids are collected here, as the held-item filter for FindAll below. For
			// example, stacks {101:3, 205:1} give items [(101,3),(205,1)] and item_ids [101,205].
			System.Collections.Generic.List<int>						item_ids				= new System.Collections.Generic.List<int>(item_stacks.Count);
			foreach(System.Collections.Generic.KeyValuePair<int, int> kvp in item_stacks.GetEnumerable())
			{
				key_items.Add(new MyRoomRecipeElement.MaterialInfo(kvp.Key, kvp.Value));
				item_ids.Add(kvp.Key);
			}
			m_items = key_items.ToArray();

			// カテゴリ数を取得
			MyRoomRecipeCategoryElement[]							elements				= GlobalResources.instance.myRoomRecipeCategoryData.FindAll(m_housing_level, now_time, item_ids.ToArray(), m_category);
			int														category_count			= elements.Length;
			m_categories = new FurnitureCategoryBar.BarMetaData[category_count];
			for (int i = 0; i < category_count; ++i)
			{
				m_categories[i] = new FurnitureCategoryBar.BarMetaData(elements[i].id);
			}
			ConnectCounter.GetInstance().MinusCount();

			dst();
		}
	}
}
