using UnityEngine;
using UnityEngine.UI;

namespace UGUI
{
	public class DamageLabel : MonoBehaviour
	{
		/// <summary>
		/// ダメージ用CanvasGroup
		/// </summary>
		[SerializeField]
		private CanvasGroup _canvasGroup = null;

		/// <summary>
		/// クリティカルマーク
		/// </summary>
		[SerializeField]
		private Image _critical = null;

		/// <summary>
		/// ダメージ数表示ラベル
		/// </summary>
		[SerializeField]
		private Text _label = null;

		//------------------------------------------------------------
		// Properties

		/// <summary>
		/// ダメージ用CanvasGroup
		/// </summary>
		public CanvasGroup canvasGroup { get { return _canvasGroup; } }

		/// <summary>
		/// クリティカルマーク
		/// </summary>
		public Image critical { get { return _critical; } }

		/// <summary>
		/// ダメージ数表示ラベル
		/// </summary>
		public Text label { get { return _label; } }

		/// <summary>
		/// 現在の生存フレーム
		/// </summary>
		public float lifeTime
		{
			get;
			set;
		}

		public HitSkillResponsePacket packet
		{
			get;
			set;
		}

		/// <summary>
		/// ワールド空間上の表示座標
		/// </summary>
		public Vector3 position
		{
			get;
			set;
		}

		/// <summary>
		/// 縮尺
		/// </summary>
		public float scale
		{
			get;
			set;
		}

		//------------------------------------------------------------
		// Public Methods
		public void Dispose()
		{
			gameObject.SetActive(false);
			canvasGroup.alpha = 1f;
			packet = null;
			lifeTime = 0;
		}
	}
}
