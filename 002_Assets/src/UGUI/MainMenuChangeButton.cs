/*
 * Page-switch button for the main menu, exposing a serialized atlas image and its image name.
 */
using UnityEngine;

namespace UGUI
{
	public class MainMenuChangeButton : ButtonControlBase<MainMenuChangeButton>, ILoadImage
	{
		[SerializeField]
		private AtlasImage _atlasImage;

		[SerializeField]
		private string _imageName;

		public AtlasImage atlasImage { get { return _atlasImage; } }

		public string imageName { get { return _imageName; } }
	}
}
