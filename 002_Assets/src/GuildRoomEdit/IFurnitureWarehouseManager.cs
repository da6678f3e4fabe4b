using System;
using GuildRoom;

namespace GuildRoomEdit
{
	/// <summary>家具倉庫管理インターフェース</summary>
	public interface IFurnitureWarehouseManager
	{
		Furniture[] furnitures { get; }

		void Add(Furniture furniture);
		void Remove(Furniture furniture);
		UnityEngine.Coroutine UpdateFurnitures(Action<Furniture[]> dst);
		Furniture Find(Predicate<Furniture> dst);
		Furniture[] FindAll(Predicate<FurnitureElement> dst);
	}
}
