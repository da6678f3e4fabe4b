/*
 * Holds one floor placement: the furniture, its grid cell and its angle. It turns these into a
 * world position using a grid converter.
 */
using UnityEngine;

namespace GuildRoomEdit
{
	/// <summary>
	/// 配置情報
	/// </summary>
	public class FloorPlaceInfo
	{
		public GuildRoom.Furniture	furniture;
		public int					placement_x;
		public int					placement_z;
		public int					angle;

		/// <summary>
		/// 配置座標を取得する
		/// </summary>
		/// <param name="converter">コンバーター</param>
		/// <returns>座標</returns>
		public Vector3 GetPosition( Grid3DConverter converter )
		{
			// 配置情報の取得
			float width = 1;
			float height = 1;
			FurnitureElement data = furniture.furniture_element;
			if( data != null )
			{
				width = data.grid_width;
				height = data.grid_height;
			}

			// 回転による配置用の縦横情報を取得
			if(( angle/90)%2 == 1)
			{
				float temp = width;
				width = height;
				height = temp;
			}

			// 座標計算
			Vector3 place_pos = converter.GetPosition( placement_x, placement_z );
			place_pos += converter.GetCenterLocalPosition( width, height );
			return place_pos;
		}
	}
}
