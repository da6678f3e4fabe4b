/*
 * Describes a whole room layout: one pattern item each for ceiling, wall and floor, plus arrays of
 * ceiling, wall and floor placements. It can list the resource paths of the three patterns.
 */
using UnityEngine;

namespace GuildRoomEdit
{
	/// <summary>
	/// 配置情報
	/// </summary>
	public class PlacementData
	{
		public GuildRoom.Furniture		ceiling_pattern;// 天井パターン
		public GuildRoom.Furniture		wall_pattern;	// 壁紙パターン
		public GuildRoom.Furniture		floor_pattern;	// 床パターン
		public CeilingWallPlaceInfo[]	ceilings;		// 天井情報
		public CeilingWallPlaceInfo[]	walls;			// 壁情報
		public FloorPlaceInfo[]			floors;			// 床情報

		/// <summary>
		/// パターンリソースパスの取得
		/// </summary>
		/// <returns>リソースパス</returns>
		public string[] GetPatternResourcePaths()
		{
			// The result always has three entries, in the order ceiling, wall, floor. An entry
			// stays an empty string when its pattern or its element is null.
			string[] ret = new string[]{string.Empty,string.Empty,string.Empty};

			// 天井
			if( ceiling_pattern != null )
			{
				FurnitureElement kind = ceiling_pattern.furniture_element;
				if (kind != null)
				{
					ret[0] = kind.resource_path;
				}
			}

			// 壁
			if( wall_pattern != null )
			{
				FurnitureElement kind = wall_pattern.furniture_element;
				if (kind != null)
				{
					ret[1] = kind.resource_path;
				}
			}

			// 床
			if( floor_pattern != null )
			{
				FurnitureElement kind = floor_pattern.furniture_element;
				if (kind != null)
				{
					ret[2] = kind.resource_path;
				}
			}

			return ret;
		}
	}
}
