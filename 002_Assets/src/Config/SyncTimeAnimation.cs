using UnityEngine;

namespace Config
{
	/// <summary>
	/// マップに置くアニメーションを現在時刻に同期させるための設定（SceneManager が経過時間を合わせる）
	/// </summary>
	public class SyncTimeAnimation : MonoBehaviour
	{
		/// <summary>
		/// アニメーション 1 周の秒数
		/// </summary>
		public float timeSec = 60f;

		/// <summary>
		/// 同期するアニメーション
		/// </summary>
		public Animation[] animations;
	}
}
