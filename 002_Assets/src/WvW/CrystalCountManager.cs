namespace WvW
{
	public class CrystalCountManager {
		/// <summary>
		/// クリスタル数.
		/// </summary>
		private int m_crystal_count;

		/// <summary>
		/// 最大数.
		/// </summary>
		private int m_max_count;

		/// <summary>
		/// コールバック.
		/// </summary>
		private System.Action m_callback;

		/// <summary>
		/// クリスタル数プロパティ.
		/// </summary>
		/// <value>クリスタル数.</value>
		public int crystal_count{
			get { return this.m_crystal_count; }
		}

		/// <summary>
		/// 最大数プロパティ.
		/// </summary>
		/// <value>最大数.</value>
		public int max_count{
			get { return this.m_max_count; }
			set { this.m_max_count = value; }
		}

		/// <summary>
		/// コールバックプロパティ.
		/// </summary>
		/// <value>コールバック.</value>
		public System.Action callback{
			set { this.m_callback = value; }
		}

		/// <summary>
		/// 初期化処理.
		/// </summary>
		public void Initialize(){
			// 定数データから購入最大数を取得
			ConstElement const_element = GlobalResources.instance.constData.Find ("WvWSendMoneyLimit");

			if (const_element != null) {
				int.TryParse (const_element.value [0], out this.m_max_count);
			}
		}

		/// <summary>
		/// クリスタル数増減.
		/// </summary>
		/// <returns><c>true</c>, 増減成功, <c>false</c> 増減失敗.</returns>
		/// <param name="value">増減処理で使用する値.</param>
		public bool FluctuateCount(int value){
			// 0以上、最大値以下ならクリスタル数を増加させる
			int result_value = this.m_crystal_count + value;

			if (result_value >= 0 && result_value <= this.m_max_count) {
				this.m_crystal_count = result_value;

				// コールバックがあれば実行
				if (this.m_callback != null) {
					this.m_callback ();
				}

				return true;
			}

			return false;
		}
	}
}
