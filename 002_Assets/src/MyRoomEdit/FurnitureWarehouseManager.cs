namespace MyRoomEdit
{
	using UnityEngine;
	using GuildRoom;

	/// <summary>
	/// 家具倉庫管理クラス.
	/// </summary>
	public class FurnitureWarehouseManager : GuildRoomEdit.FurnitureWarehouseManager
	{
		#region メソッド.
		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public FurnitureWarehouseManager()
		{
			//倉庫のマネージャを差し替える.
			garage_furniture_manager = new GarageFurnitureManager();
		}
		#endregion
	}
}
