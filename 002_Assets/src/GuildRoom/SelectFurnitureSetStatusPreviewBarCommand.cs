/*
 * Runs on a furniture bar and shows that furniture's status in the given status preview UI; the
 * bar's MetaData must be a FurnitureBar.BarMetaData or the cast throws.
 */
using UnityEngine;

namespace GuildRoom
{
	public class SelectFurnitureSetStatusPreviewBarCommand : IBarCommand
	{
		StatusPreviewUI m_status_preview;
		
		public SelectFurnitureSetStatusPreviewBarCommand(StatusPreviewUI status_preview)
		{
			this.m_status_preview = status_preview;
		}

		public virtual void Execute(BarBase bar)
		{
			FurnitureBar.BarMetaData meta_data = (FurnitureBar.BarMetaData)bar.MetaData;

			m_status_preview.SetInfo(new FurnitureStatusPreveiwInfo(meta_data.furniture.id));
		}
	}
}
