/// <summary>
/// Accepts items whose build_lv reaches a boundary, default 2, set by constructor or write-only
/// property; boundary 2 accepts build_lv 2.
/// </summary>
public class ItemFindRuleBuildLevel : ItemFindRule {
	private int m_build_level_boundary = 2;

	public ItemFindRuleBuildLevel() {
	}

	public ItemFindRuleBuildLevel(int build_level_boundary) {
		m_build_level_boundary = build_level_boundary;
	}

	public bool IsOK(FullItemInfo item) {
		return item.build_lv >= m_build_level_boundary;
	}

	public int build_level_boundary{
		set{
			m_build_level_boundary = value;
		}
	}
}
