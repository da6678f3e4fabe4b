namespace WvW
{
	public class CrystalManager {
		/// <summary>クリスタル数.</summary>
		private int m_crystal;

		/// <summary>
		/// クリスタル数プロパティ.
		/// </summary>
		/// <value>クリスタル数.</value>
		public int crystal{
			get { return this.m_crystal; }
		}

		/// <summary>
		/// クリスタル数を増減させる処理.
		/// </summary>
		/// <param name="value">Value.</param>
		public void FluctuateCrystal(int value){
			this.m_crystal += value;
		}
	}
}
