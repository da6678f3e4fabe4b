/*
 * Switches a preview panel between three viewers, all assigned as serialized fields in the
 * Inspector. Each Boot method turns on enablePreview for exactly one viewer, turns it off for the
 * other two, and then shows the panel. StopAllViewer turns every viewer off and hides the panel.
 */
using UnityEngine;

namespace UGUI.Preview
{
	public class GachaPreviewMode : MonoBehaviour 
	{
		[SerializeField]
		PreviewPanel _previewPanel;

		[SerializeField]
		AvatarViewer _avatarViewer;

		[SerializeField]
		PetViewer _petViewer;

		[SerializeField]
		ModelViewer _furnitureViewer;

		PreviewPanel previewPanel { get { return _previewPanel; } }
		public AvatarViewer avatarViewer{ get { return _avatarViewer; } }
		public PetViewer petViewer { get { return _petViewer; } }
		public ModelViewer furnitureViewer { get { return _furnitureViewer; } }

		/// <summary>
		/// The other two viewers are switched off first so that only one preview is ever active.
		/// </summary>
		public void BootAvatarViewer()
		{
			avatarViewer.enablePreview = true;
			petViewer.enablePreview = false;
			furnitureViewer.enablePreview = false;
			previewPanel.gameObject.SetActive(true);
		}
		public void BootPetViewer()
		{
			avatarViewer.enablePreview = false;
			petViewer.enablePreview = true;
			furnitureViewer.enablePreview = false;
			previewPanel.gameObject.SetActive(true);
		}
		public void BootFurnitureViewer()
		{
			avatarViewer.enablePreview = false;
			petViewer.enablePreview = false;
			furnitureViewer.enablePreview = true;
			previewPanel.gameObject.SetActive(true);
		}
		/// <summary>
		/// Called after any Boot method, this returns to the state with no active preview and a
		/// hidden panel.
		/// </summary>
		public void StopAllViewer()
		{
			avatarViewer.enablePreview = false;
			petViewer.enablePreview = false;
			furnitureViewer.enablePreview = false;
			previewPanel.gameObject.SetActive(false);
		}

		private void OnDestroy()
		{
		}
	}
}
