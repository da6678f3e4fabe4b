using System;

namespace MyRoom
{
	/// <summary>
	/// 承認リストの取得
	/// </summary>
	public interface IApprovedListAcquisition
	{
		/// <summary>
		/// 許可されていないキャラクタ
		/// </summary>
		PermissionBar.BarMetaData[] candidates { get; }

		/// <summary>
		/// 許可されたキャラクタ
		/// </summary>
		PermissionBar.BarMetaData[] approved_characters { get; }

		/// <summary>
		/// 取得開始
		/// </summary>
		UnityEngine.Coroutine UpdateStart(Action dst);
	}
}
