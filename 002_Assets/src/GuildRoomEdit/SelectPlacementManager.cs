/*
 * Holds the selected placement slot number, which starts at 1.
 */
namespace GuildRoomEdit
{
	public class SelectPlacementManager : ISelectPlacementManager
	{
		private int m_placement_no = 1;

		public SelectPlacementManager()
		{
		}

		public int placement_no
		{
			get
			{
				return this.m_placement_no;
			}
			set
			{
				this.m_placement_no = value;
			}
		}
	}
}
