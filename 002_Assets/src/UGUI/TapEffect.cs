using UnityEngine;

namespace UGUI {
	/// <summary>
	/// タップした位置に出すエフェクト（プレハブのパーティクルを再生する）
	/// </summary>
	public class TapEffect : MonoBehaviour {
		private const string RESOURCE_PATH = "UGUI/Common/TapEffect";

		/// <summary>
		/// 1回の再生の長さ（秒）
		/// </summary>
		[SerializeField]
		private float _duration = 0.5f;

		private float endTime = 0f;

		/// <summary>
		/// 再生中か
		/// </summary>
		public bool effectActive {
			get { return Time.time < endTime; }
		}

		public static TapEffect Create() {
			return UIUtil.CreateUI<TapEffect>(RESOURCE_PATH, CanvasManager.Layer.TapEffect);
		}

		/// <summary>
		/// スクリーン座標で再生する（オーバーレイのキャンバスではスクリーン座標がそのまま位置になる）
		/// </summary>
		public void Emit(Vector2 screenPos) {
			transform.position = new Vector3(screenPos.x, screenPos.y, transform.position.z);
			Emit();
		}

		/// <summary>
		/// 今の位置で再生する
		/// </summary>
		public void Emit() {
			foreach (var particle in GetComponentsInChildren<ParticleSystem>(true)) {
				particle.Play();
			}
			endTime = Time.time + _duration;
		}
	}
}
