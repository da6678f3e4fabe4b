/*
 * Lists shop products for category_id from the shop item table held in GlobalResources, with no
 * server call. UpdateStart fills prducts synchronously and calls dst before returning. It returns
 * null rather than a Coroutine, so dst has already run when the call returns.
 */
using System;

namespace MyRoom
{
	public class FurnitureProductListAcquisition : IFurnitureProductListAcquisition
	{
		private int										m_category_id		= 0;
		private FurnitureBuyBar.BarMetaData[]			m_prducts			= new FurnitureBuyBar.BarMetaData[0];



		/// <summary>
		/// カテゴリID
		/// </summary>
		public int category_id
		{
			get
			{
				return m_category_id;
			}
			set
			{
				m_category_id = value;
			}
		}

		/// <summary>
		/// 購入アイテムリスト
		/// </summary>
		public FurnitureBuyBar.BarMetaData[] prducts
		{
			get
			{
				return m_prducts;
			}
		}



		/// <summary>
		/// 取得開始
		/// </summary>
		public UnityEngine.Coroutine UpdateStart(Action dst)
		{
			MyRoomShopItemElement[]		elements		= GlobalResources.instance.myRoomShopItemData.FindAll(m_category_id);
			int							product_count	= elements.Length;

			m_prducts = new FurnitureBuyBar.BarMetaData[product_count];
			for (int i = 0; i < product_count; ++i)
			{
				MyRoomShopItemElement		element			= elements[i];
				// One bar per element, in the table's order, keyed by the element id.
				m_prducts[i] = new FurnitureBuyBar.BarMetaData(element.id);
			}
			
			dst();
			return null;
		}
	}
}
