using System;

namespace GuildRoom
{
	// 家具作成のカテゴリ
	public interface IFurnitureCreateCategoryManager
	{
		CategoryBar.BarMetaData[] categories { get; }
		UnityEngine.Coroutine UpdateCategories(Action dst);
	}
}
