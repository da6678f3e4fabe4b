namespace WvW
{
	/// <summary>
	/// クリスタル購入マネージャー.
	/// </summary>
	public class CrystalBuyManager {
		/// <summary>
		/// クリスタルの購入数.
		/// </summary>
		private int m_crystal_count;

		/// <summary>
		/// マネーマネージャー.
		/// </summary>
		private MoneyManager m_money_manager;

		/// <summary>
		/// クリスタルマネージャー.
		/// </summary>
		private CrystalManager m_crystal_manager;

		/// <summary>
		/// クリスタル交換レート.
		/// </summary>
		private float m_exchange_crystal_rate = 1.0f;

		/// <summary>
		/// クリスタル交換レートプロパティ.
		/// </summary>
		/// <value>クリスタル交換レート.</value>
		public float exchange_crystal_rate{
			get { return this.m_exchange_crystal_rate; }
		}

		/// <summary>
		/// クリスタルの購入数プロパティ.
		/// </summary>
		/// <value>クリスタルの購入数.</value>
		public int crystal_count{
			set { this.m_crystal_count = value;}
		}

		/// <summary>
		/// マネーマネージャープロパティ.
		/// </summary>
		/// <value>マネーマネージャー.</value>
		public MoneyManager money_manager{
			set { this.m_money_manager = value; }
		}

		/// <summary>
		/// クリスタルマネージャープロパティ.
		/// </summary>
		/// <value>クリスタルマネージャー.</value>
		public CrystalManager crystal_manager{
			set { this.m_crystal_manager = value; }
		}

		/// <summary>
		/// 初期化処理.
		/// </summary>
		public void Initialize(){
			// 定数データからクリスタル交換レートを取得
			ConstElement const_element = GlobalResources.instance.constData.Find ("WvWExchangeCrystalRate");

			if (const_element != null) {
				float.TryParse (const_element.value [0], System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture, out this.m_exchange_crystal_rate);
			}
		}

		/// <summary>
		/// クリスタルを購入.
		/// </summary>
		/// <param name="dst">終了後処理.</param>
		public void BuyCrystal(System.Action<ServerApiResult> dst)
		{
			ServerApiResult result = ServerApiResult.NG;

			// クリスタルの購入数から購入コストを算出し、失敗したらリターン
			int money = (int)(this.m_crystal_count * this.m_exchange_crystal_rate);

			if (!this.m_money_manager.FluctuateMoeny (-money)) {
				dst(result);
				return;
			}

			// クリスタルの所持数を変動させる
			this.m_crystal_manager.FluctuateCrystal (this.m_crystal_count);

			result = ServerApiResult.GAMEAPIRESULT_OK;

			// 終了後処理実行
			dst (result);
		}
	}
}
