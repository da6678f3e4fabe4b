using System;

namespace MyRoom
{
	/// <summary>
	/// モデルルーム一覧の取得
	/// </summary>
	public interface IModelRoomListAcquisition
	{
		/// <summary>
		/// モデルルーム一覧
		/// </summary>
		ModelRoomBar.BarMetaData[] model_rooms { get; }

		/// <summary>
		/// 取得開始
		/// </summary>
		UnityEngine.Coroutine UpdateStart(Action dst);
	}
}
