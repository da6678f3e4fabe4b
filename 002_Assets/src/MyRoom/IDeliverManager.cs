using System;

namespace MyRoom
{
	/// <summary>
	/// 納品マネージャー
	/// </summary>
	public interface IDeliverManager
	{
		/// <summary>
		/// レシピID
		/// </summary>
		int recipe_id { set; }

		/// <summary>
		/// 納品するアイテムID
		/// </summary>
		int item_id { set; }

		/// <summary>
		/// 納品する個数
		/// </summary>
		int item_amount { set; }

		/// <summary>
		/// 納品開始
		/// </summary>
		UnityEngine.Coroutine DeliverStart(Action<ServerApiResult> dst);
	}
}
