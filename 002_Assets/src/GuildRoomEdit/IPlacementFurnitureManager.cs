using System;
using UnityEngine;

namespace GuildRoomEdit
{
	/// <summary>配置家具取得インターフェース</summary>
	public interface IPlacementFurnitureManager
	{
		Coroutine GetPlacementFurniture(Action<PlacementData> dst);
	}
}
