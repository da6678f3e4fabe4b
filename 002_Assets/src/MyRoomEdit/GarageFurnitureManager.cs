/*
 * Holds the room warehouse's furniture list and capacity. UpdateFurniture requests the warehouse
 * from the server. In the reply callback it lowers the connection counter, stores the capacity and
 * rebuilds the list from the bag items before calling dst.
 */
using System;
using GuildRoom;

namespace MyRoomEdit
{
	/// <summary>
	/// 家具倉庫管理マイルーム用実装.
	/// </summary>
	public class GarageFurnitureManager : IGarageFurnitureManager
	{
		#region メンバ変数.
		/// <summary>
		/// Empty until the first reply, so furnitures never returns null before then.
		/// </summary>
		private Furniture[]	m_furnitures = new Furniture[]{};		//!< 家具情報リスト.

		private int			m_garage_max = 100;						//!< 所持上限.
		#endregion	//メンバ変数ここまで.
		#region プロパティ.

		/// <summary>
		/// 最大所持数.
		/// </summary>
		public int garage_max {
			get {
				return this.m_garage_max;
			}
		}
		
		/// <summary>
		/// 家具情報リスト.
		/// </summary>
		public Furniture[] furnitures {
			get {
				return this.m_furnitures;
			}
		}
		#endregion

		#region インターフェイス実装.

		/// <summary>
		/// 家具情報を更新する.
		/// </summary>
		/// <param name="dst">終了コールバック.</param>
		public UnityEngine.Coroutine UpdateFurniture(Action dst)
		{
			//接続数カウントをインクリメント.
			ConnectCounter.GetInstance().PlusCount();

			return CommonApi.GetMyRoomGarage((response) => {
				//接続数カウントをデクリメント.
				ConnectCounter.GetInstance().MinusCount();

				this.m_garage_max = response.Capaciy;
				int num = response.BagItems.Length;
				this.m_furnitures = new Furniture[num];

				for (int i = 0; i < num; i++)
				{
					InventoryListResponsePacket.Bag	item = response.BagItems[i];
					// Only the item number and unique number are kept for each bag item.
					this.m_furnitures[i] = new Furniture{ id = item.itemNo, uid = item.itemUniqueNo, };
				}

				//コールバック.
				dst();
			});
		}
		#endregion
	}
}
