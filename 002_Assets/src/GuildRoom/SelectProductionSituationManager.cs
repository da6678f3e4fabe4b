/*
 * Holds the currently selected production situation for sharing between callers; null until set.
 */
namespace GuildRoom
{
	public class SelectProductionSituationManager : ISelectProductionSituationManager
	{
		private ProductionSituation		m_situation = null;
		
		public ProductionSituation					situation
		{
			get{ return m_situation; }
			set{ m_situation = value; }
		}
	}
}
