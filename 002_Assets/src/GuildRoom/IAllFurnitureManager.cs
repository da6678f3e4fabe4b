using System;

namespace GuildRoom
{
	// 所持しているすべての家具
	public interface IAllFurnitureManager
	{
		FurnitureBar.BarMetaData[] furnitures { get; }
		UnityEngine.Coroutine UpdateFurniture(Action dst);
	}
}
