/*
 * Bar command that puts a status preview in front of a wrapped select command. It hides the owning
 * window and opens the preview for the bar's furniture. The preview's answer reactivates the
 * window, and only a yes runs the wrapped command.
 */
using GuildRoom;

namespace MyRoom
{
	public class FurnitureSaleBarCommandPreview : GuildRoom.FurnitureSaleBarCommandPreview
	{
		private IStatusPreviewInfoFactory m_status_preview_info_factory = null;

		public FurnitureSaleBarCommandPreview
		(
			UnityEngine.GameObject window_object,
			IBarCommand select_command,
			string yes_button_text
		) : base( window_object, select_command, yes_button_text )
		{
		}

		public IStatusPreviewInfoFactory status_preview_info_factory { set { m_status_preview_info_factory = value; } }

		/// <summary>
		/// The bar's metadata must be furniture bar metadata, and status_preview_info_factory must
		/// be assigned before this runs.
		/// </summary>
		public override void Execute( BarBase bar )
		{
			FurnitureBar.BarMetaData meta_data = bar.MetaData as FurnitureBar.BarMetaData;

			StatusPreviewWindow.Create
			(
				( bool result ) =>
				{
					window_object.SetActive( true );

					if ( result )
					{
						select_command.Execute( bar );
					}
				},
				m_status_preview_info_factory.CreateStatusPreviewInfo( meta_data.furniture.id ),
				yes_button_text,
				StringTable.GetStringTable( StringTable.TableData.Common_NoButtonText )
			);

			window_object.SetActive( false );
		}
	}
}
