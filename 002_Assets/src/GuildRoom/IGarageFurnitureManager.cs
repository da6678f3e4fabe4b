using System;

namespace GuildRoom
{
	// 倉庫に保管してある家具
	public interface IGarageFurnitureManager
	{
		int garage_max { get; }
		Furniture[] furnitures { get; }
		UnityEngine.Coroutine UpdateFurniture(Action dst);
	}
}
