/*
 * Creates each WvW menu window through a director and a builder that receives this factory. The
 * builders reach the shared operations, the rank operations and the finish callback through it.
 * Operations and rank operations must be set before any Create method runs, as UIClient does.
 */
namespace WvWMenu {
	public class UIFactory {
		private Operations m_operations;

		private WvWRank.Operations m_wvw_rank_operations;

		private System.Action m_finished;

		/// <summary>
		/// The finish callback is fixed at construction and exposed read-only.
		/// </summary>
		public UIFactory(System.Action finished) {
			m_finished = finished;
		}

		public Operations operations {
			get { return m_operations; }
			set { m_operations = value; }
		}

		public WvWRank.Operations wvw_rank_operations {
			get { return m_wvw_rank_operations; }
			set { m_wvw_rank_operations = value; }
		}

		public System.Action finished {
			get { return m_finished; }
		}

		public ForceStatusWindow CreateForceStatusWindow() {
			ForceStatusWindowDirector director = new ForceStatusWindowDirector();
			return director.Create(new ForceStatusWindowBuilder(this));
		}

		public RacentLogWindow CreateRacentLogWindow() {
			RacentLogWindowDirector director = new RacentLogWindowDirector();
			return director.Create(new RacentLogWindowBuilder(this));
		}

		public OccupationWindow CreateOccupationWindow() {
			OccupationWindowDirector director = new OccupationWindowDirector();
			return director.Create(new OccupationWindowBuilder(this));
		}

		public SimpleCommandWindow CreateSimpleCommandWindow() {
			SimpleCommandWindowDirector director = new SimpleCommandWindowDirector();
			return director.Create(new SimpleCommandWindowBuilder(this));
		}

		/// <summary>
		/// The rank info window uses the rank module's director with a menu-specific builder.
		/// </summary>
		public WvWRank.RankGetWindow CreateRankInfoWindow() {
			WvWRank.RankGetWindowDirector director = new WvWRank.RankGetWindowDirector();
			return director.Create(new RankInfoWindowBuilder(this));
		}
	}
}
