using UnityEngine;

namespace MyRoom
{
	/// <summary>
	/// マイルームのデバッグ出力
	/// </summary>
	public static class MyRoomDebug
	{
		/// <summary>
		/// エラーログ出力
		/// </summary>
		public static void MyRoomErrorLog(string format, params object[] args)
		{
			Debug.LogError(string.Format(format, args));
		}

		/// <summary>
		/// サーバー結果をログ用の文字列にする
		/// </summary>
		public static string ToMessage(this ServerApiResult result)
		{
			return string.Format("{0}({1})", result, (int)result);
		}
	}
}
