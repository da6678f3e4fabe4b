using System;

namespace GuildRoom
{
	// 家具の売却
	public interface IFurnitureSaleManager
	{
		Furniture[] furnitures { get; set; }
		UnityEngine.Coroutine Sell(Action<ServerApiResult> dst);
	}
}
