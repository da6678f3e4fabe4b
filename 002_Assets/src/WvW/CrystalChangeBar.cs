/*
 * One row of a crystal exchange list. Setting MetaData fills the name and cost labels. The row's
 * CountUpDown reports changes, which are turned into crystal amounts and offered to the shared
 * CrystalCountManager, which may refuse them.
 */
using UnityEngine;

namespace WvW
{
	public class CrystalChangeBar : BarBase
	{
		[SerializeField]		private UILabel m_name_label = null;
		[SerializeField]		private UILabel m_cost_label = null;
		[SerializeField]		private UILabel m_count_label = null;
		[SerializeField]		private CountUpDown m_counter = null;

		private BarMetaData m_meta_data;
		private int m_now_count;

		void Awake()
		{
			m_counter.call_back = CounterValueChanged;
		}

		public override object MetaData
		{
			set
			{
				m_meta_data = (BarMetaData)value;

				m_name_label.text = string.Format( StringTable.GetStringTable( StringTable.TableData.WVW_CRYSTAL_CHANGE_NAME ), m_meta_data.crystal_count );
				m_cost_label.text = CommonUtil.GetTextOfMoneyAmount( m_meta_data.cost, false );

				m_count_label.text = m_counter.now_value.ToString();
				m_counter.now_value = m_counter.now_value; // バーを初期化する
			}
			get
			{
				return m_meta_data;
			}
		}

		/// <summary>
		/// カウンターの値が変わったときに呼ばれる
		/// </summary>
		public void CounterValueChanged( int now_value )
		{
			if( now_value - m_now_count == 0 )
			{
				// 変化なし
				return;
			}

			// Converts counter steps into crystals: with crystal_count 5, m_now_count 2 and
			// now_value 3 this gives +5, and dropping to 1 gives -5.
			int fluctuation_count = ( now_value - m_now_count ) * m_meta_data.crystal_count;
			// If the manager refuses, the counter is set back to m_now_count. Should that call
			// this method again, the zero difference returns at once.
			if( m_meta_data.crystal_counter.FluctuateCount( fluctuation_count ) == true )
			{
				// カウンター数の変更が受け入れられた

				m_count_label.text = now_value.ToString();

				// m_now_count holds the last accepted value and is the baseline for the next
				// difference.
				m_now_count = now_value;
			}
			else
			{
				// カウンター数の変更が拒否された
				m_counter.now_value = m_now_count;
			}
		}

		public GameObject[] GetFocusObjects()
		{
			return m_counter.GetFocusObjects();
		}

		//=================================================================================
		/// <summary>
		/// クリスタルチェンジバーのmetaDataクラス
		/// </summary>
		//=================================================================================
		public class BarMetaData
		{
			/// <summary>
			/// クリスタルの数
			/// </summary>
			public int crystal_count;

			/// <summary>
			/// クリスタルのカウンター
			/// </summary>
			public CrystalCountManager crystal_counter;

			/// <summary>
			/// 支払うコスト
			/// </summary>
			public int cost;

			/// <summary>
			/// Leaves all fields at their defaults; the other constructor sets all three.
			/// </summary>
			public BarMetaData()
			{
			}

			public BarMetaData( int crystal_count, CrystalCountManager crystal_counter, int cost )
			{
				this.crystal_count = crystal_count;
				this.crystal_counter = crystal_counter;
				this.cost = cost;
			}
		}

	}
}
