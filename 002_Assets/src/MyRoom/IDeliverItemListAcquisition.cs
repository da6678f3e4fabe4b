using System;

namespace MyRoom
{
	/// <summary>
	/// 納品物一覧の取得
	/// </summary>
	public interface IDeliverItemListAcquisition
	{
		/// <summary>
		/// レシピID
		/// </summary>
		int recipe_id { set; }

		/// <summary>
		/// 納品物
		/// </summary>
		DeliverBar.BarMetaData[] deliver_items { get; }

		/// <summary>
		/// 取得開始
		/// </summary>
		UnityEngine.Coroutine UpdateStart(Action dst);
	}
}
