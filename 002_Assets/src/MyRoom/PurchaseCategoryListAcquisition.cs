/*
 * Builds the purchase shop's category bars for the player's room level at the current server time.
 * UpdateTask fetches the server time, then the base info for the housing level, and filters the
 * shop category table with both. categories starts empty and keeps its previous contents until the
 * task finishes and calls dst.
 */
using System;

namespace MyRoom
{
	public class PurchaseCategoryListAcquisition : IFurnitureCategoryListAcquisition
	{
		private FurnitureCategoryBar.BarMetaData[]					m_categories			= new FurnitureCategoryBar.BarMetaData[0];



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
		/// 取得開始
		/// </summary>
		public UnityEngine.Coroutine UpdateStart(Action dst)
		{
			return CommonUtilBase.StartCoroutine(UpdateTask(dst));
		}
		public System.Collections.IEnumerator UpdateTask(Action dst)
		{
			ConnectCounter.GetInstance().PlusCount();

			// The local clock is used unless the server time callback replaces it.
			System.DateTime								now_time				= System.DateTime.Now;
			// Stays 1 unless the base info callback sets it; a non-OK result is logged, but the
			// level from info is still used.
			int											housing_level			= 1;

			// 時間取得
			yield return CommonApi.GetServerTime(delegate(System.DateTime server_time){now_time = server_time;});
		
			// マイルームレベル取得
			yield return CommonApi.GetMyRoomBaseInfo(
				(result, info) => 
				{
					if(result != ServerApiResult.GAMEAPIRESULT_OK){
						MyRoomDebug.MyRoomErrorLog("PurchaseCategoryListAcquisition result: \n{0} {1}", result, result.ToMessage());
					}

					housing_level = info.HousingLevel;
				},
				PlayerController.inst.fieldPlayer.playerNo
			);

			MyRoomShopItemCategoryElement[]				elements				= GlobalResources.instance.myRoomShopItemCategoryData.FindAll(housing_level, now_time);
			int											category_count			= elements.Length;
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
