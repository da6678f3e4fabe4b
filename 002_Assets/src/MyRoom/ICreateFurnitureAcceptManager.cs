using System;

namespace MyRoom
{
	/// <summary>
	/// 制作物受け取りマネージャー
	/// </summary>
	public interface ICreateFurnitureAcceptManager
	{
		/// <summary>
		/// 制作枠番号
		/// </summary>
		int frame_index { set; }

		/// <summary>
		/// 受け取り開始
		/// </summary>
		UnityEngine.Coroutine AcceptStart(Action<ServerApiResult> dst);
	}
}
