/*
 * Builds one furniture list from two server calls run one after another inside a coroutine. The
 * first call gets the furniture placed in the local player's room, marked as arranged, and the
 * second gets the garage stock, marked as not arranged and appended after it. The connect counter
 * goes up once before both calls and down once after both finish, and dst runs only after the
 * second call completes.
 */
using System;

namespace MyRoom
{
	public class FurnitureListAcquisition : IFurnitureListAcquisition
	{
		private System.Collections.Generic.List<GuildRoom.FurnitureBar.BarMetaData>	m_furnitures		= new System.Collections.Generic.List<GuildRoom.FurnitureBar.BarMetaData>();



		/// <summary>
		/// 家具一覧
		/// </summary>
		public GuildRoom.FurnitureBar.BarMetaData[] furnitures
		{
			get
			{
				// Builds a new array on every read, so resizing or reordering the returned array
				// leaves the stored list untouched.
				return m_furnitures.ToArray();
			}
		}



		/// <summary>
		/// 取得開始
		/// </summary>
		public UnityEngine.Coroutine UpdaetStart(Action dst)
		{
			return CommonUtilBase.StartCoroutine(UpdateTask(dst));
		}
		/// <summary>
		/// Each request is yielded, so the next step waits for it; this keeps the clearing layout
		/// callback ahead of the appending garage callback.
		/// </summary>
		public System.Collections.IEnumerator UpdateTask(Action dst)
		{
			ConnectCounter.GetInstance().PlusCount();

			// 設置してある家具を取得
			yield return CommonApi.GetMyRoomLayoutInfos(
				(result, layout_infos)=>
				{
					int num = layout_infos.Length;
					// Clearing happens only here and drops entries from a previous run, because
					// the garage callback just appends.
					m_furnitures.Clear();
					for (int i = 0; i < num; ++i)
					{
						MyRoomLayoutInfo		layout_info				= layout_infos[i];

						GuildRoom.FurnitureBar.BarMetaData		data	= new GuildRoom.FurnitureBar.BarMetaData();
						data.furniture = new GuildRoom.Furniture();
						data.furniture.id = layout_info.ItemNo;
						data.furniture.uid = layout_info.ItemUniqueId;
						data.is_arranged = true;
						m_furnitures.Add(data);
					}
				},
				PlayerController.inst.fieldPlayer.playerNo
			);

			// 倉庫ストックを取ってくる
			yield return CommonApi.GetMyRoomGarage(
				(response)=>
				{
					int											bag_num					= response.BagItems.Length;
					GuildRoom.FurnitureBar.BarMetaData[]		views					= new GuildRoom.FurnitureBar.BarMetaData[bag_num];
					for (int i = 0; i < bag_num; ++i)
					{
						InventoryListResponsePacket.Bag			info					= response.BagItems[i];
						GuildRoom.FurnitureBar.BarMetaData		data					= views[i] = new GuildRoom.FurnitureBar.BarMetaData();
						data.furniture = new GuildRoom.Furniture();
						data.furniture.id = info.itemNo;
						data.furniture.uid = info.itemUniqueNo;
						data.is_arranged = false;
					}
					// Garage items follow the placed ones; for example, 3 placed and 2 stored give
					// 5 entries, and only the first 3 are arranged.
					m_furnitures.AddRange(views);
				}
			);

			ConnectCounter.GetInstance().MinusCount();
			dst();
		}



	}
}
