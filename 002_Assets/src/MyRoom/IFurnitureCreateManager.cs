using System;

namespace MyRoom
{
	/// <summary>
	/// 家具制作マネージャー
	/// </summary>
	public interface IFurnitureCreateManager
	{
		/// <summary>
		/// レシピID
		/// </summary>
		int recipe_id { get; set; }

		/// <summary>
		/// 制作開始
		/// </summary>
		UnityEngine.Coroutine CreateStart(Action<ServerApiResult, bool> dst);
	}
}
