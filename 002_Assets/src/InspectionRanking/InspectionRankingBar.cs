/*
 * Shows one row of a ranking list. Assigning MetaData casts the value to InspectionBarMetaData and
 * fills the rank, name, level and value labels from it. Awake makes sure a UiComponentControl
 * exists, so that Start, which Unity runs after Awake, can link it to the nearest parent
 * UiPanelControl.
 */
using UnityEngine;

namespace InspectionRanking
{
	/// <summary>
	/// 勇者指示ランキングバークラス
	/// </summary>
	public class InspectionRankingBar : BarBase
	{
		public class InspectionBarMetaData
		{
			public int ranking;
			public int id;
			public string name;
			public int level;
			public int inspection;

			public InspectionBarMetaData() { }
			/// <summary>
			/// The id and level fields stay at 0 with this constructor and the next one, so the bar
			/// then shows level 0.
			/// </summary>
			public InspectionBarMetaData(int ranking, string name, int inspection)
			{
				this.ranking = ranking;
				this.name = name;
				this.inspection = inspection;
			}

			public InspectionBarMetaData(int ranking, int id, string name, int inspection)
			{
				this.ranking = ranking;
				this.id = id;
				this.name = name;
				this.inspection = inspection;
			}

			public InspectionBarMetaData(int ranking, int id, string name, int level, int inspection)
			{
				this.ranking = ranking;
				this.id = id;
				this.name = name;
				this.level = level;
				this.inspection = inspection;
			}
		}

		#region UIパーツ
		[SerializeField] private UILabel m_ranking_label;
		[SerializeField] private UILabel m_name_label;
		[SerializeField] private UILabel m_level_label;
		[SerializeField] private UILabel m_inspection_label;
		#endregion

		private InspectionBarMetaData m_meta_data;
		
		public override object MetaData
		{
			get
			{
				return m_meta_data;
			}
			set
			{
				// The value must be an InspectionBarMetaData; another type fails the cast, and
				// null fails when ranking is read.
				m_meta_data = (InspectionBarMetaData)value;
				// Only ranks 1 through 10000 are shown as numbers; for example, 0 or 10001 shows
				// the table string instead.
				if (m_meta_data.ranking > 0 && m_meta_data.ranking <= 10000)
				{
					m_ranking_label.text = m_meta_data.ranking.ToString();
				}
				else
				{
					
					m_ranking_label.text = StringTable.GetStringTable(StringTable.TableData.ItemSet155);    //未ランクイン
				}
				m_name_label.text = m_meta_data.name;
				// The Lv table string is used as a format string, with level passed as argument
				// {0}.
				m_level_label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.Lv), m_meta_data.level);
				m_inspection_label.text = m_meta_data.inspection.ToString();
			}
		}
	
		private void Awake()
		{
			if(this.gameObject.GetComponent<UiComponentControl>() == null)
			{
				this.gameObject.AddComponent<UiComponentControl>();
			}
		}
		
		private void Start()
		{
			this.gameObject.GetComponent<UiComponentControl>().panelControll = NGUITools.FindInParents<UiPanelControl>(this.gameObject);
		}

	}
}
