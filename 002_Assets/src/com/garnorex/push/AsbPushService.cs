using UnityEngine;

namespace com.garnorex.push
{
	/// <summary>
	/// プッシュ通知サービス（Services が持つ）。プッシュ通知は Android / iOS 端末のみで、PC では登録するものがない
	/// </summary>
	public class AsbPushService : MonoBehaviour
	{
		public static AsbPushService Create()
		{
			return new GameObject("AsbPushService").AddComponent<AsbPushService>();
		}
	}
}
