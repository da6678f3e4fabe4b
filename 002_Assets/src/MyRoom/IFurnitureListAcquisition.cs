using System;

namespace MyRoom
{
	/// <summary>
	/// 家具一覧の取得
	/// </summary>
	public interface IFurnitureListAcquisition
	{
		/// <summary>
		/// 家具一覧
		/// </summary>
		GuildRoom.FurnitureBar.BarMetaData[] furnitures { get; }

		/// <summary>
		/// 取得開始
		/// </summary>
		UnityEngine.Coroutine UpdaetStart(Action dst);
	}
}
