using UnityEngine;

namespace GuildRoomEdit
{
	/// <summary>
	/// 床に配置するオブジェクト
	/// </summary>
	public class FloorObject
	{
		public FloorPlaceInfo	place_info;		// 配置情報
		public GameObject		game_object;	// オブジェクト
	}
}
