/*
 * Loads only the garage stock from the server and replaces the stored array with one not-arranged
 * entry per bag item. The connect counter goes up before the request and down in its callback, and
 * dst runs after the array is rebuilt. Until the first response arrives, the array is empty.
 */
using System;

namespace MyRoom
{
	public class GarageFurnitureAcquisition : IFurnitureListAcquisition
	{
		private GuildRoom.FurnitureBar.BarMetaData[] m_furnitures = new GuildRoom.FurnitureBar.BarMetaData[0];

		/// <summary>
		/// 家具一覧
		/// </summary>
		public GuildRoom.FurnitureBar.BarMetaData[] furnitures
		{
			get
			{
				return m_furnitures;
			}
		}



		/// <summary>
		/// 取得開始
		/// </summary>
		public UnityEngine.Coroutine UpdaetStart(Action dst)
		{
			ConnectCounter.GetInstance().PlusCount();
			return CommonApi.GetMyRoomGarage(
				(response)
				=>
				{
					ConnectCounter.GetInstance().MinusCount();

					int											bag_num					= response.BagItems.Length;
					// A new array replaces the old one, so a caller still holding the previous
					// array keeps its old contents.
					m_furnitures = new GuildRoom.FurnitureBar.BarMetaData[bag_num];
					for (int i = 0; i < bag_num; ++i)
					{
						InventoryListResponsePacket.Bag			info					= response.BagItems[i];
						GuildRoom.FurnitureBar.BarMetaData		data					= m_furnitures[i] = new GuildRoom.FurnitureBar.BarMetaData();
						data.furniture = new GuildRoom.Furniture();
						data.furniture.id = info.itemNo;
						data.furniture.uid = info.itemUniqueNo;
						data.is_arranged = false;
					}

					dst();
				}
			);
		}
	}
}
