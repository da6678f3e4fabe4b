/*
 * Bar command that shows the clicked furniture bar's status in the given status preview UI. It
 * builds the info through a factory, which must be assigned to
 * furniture_status_preview_info_factory before Execute runs.
 */
using GuildRoom;

namespace MyRoom
{
	public class SelectFurnitureSetStatusPreviewBarCommand : IBarCommand
	{
		private StatusPreviewUI m_status_preview = null;
		private IStatusPreviewInfoFactory m_furniture_status_preview_info_factory = null;

		public SelectFurnitureSetStatusPreviewBarCommand( StatusPreviewUI status_preview )
		{
			m_status_preview = status_preview;
		}

		public IStatusPreviewInfoFactory furniture_status_preview_info_factory { set { m_furniture_status_preview_info_factory = value; } }

		public virtual void Execute( BarBase bar )
		{
			FurnitureBar.BarMetaData meta_data = bar.MetaData as FurnitureBar.BarMetaData;
			m_status_preview.SetInfo( m_furniture_status_preview_info_factory.CreateStatusPreviewInfo(
				meta_data.furniture.id
			) );
		}
	}
}
