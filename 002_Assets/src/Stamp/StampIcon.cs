/*
 * Shows a stamp image for a limited time. Init looks up the stamp by id and requests its sprite;
 * OnLoaded shows the icon on top of its siblings for five seconds of unscaled time. UpdateDisplay
 * must be called regularly to hide the icon once that time has passed.
 */
using UnityEngine;
using UnityEngine.UI;
using UGUI;


namespace Stamp
{
	public class StampIcon : MonoBehaviour
	{
		[SerializeField]
		private Image _stampImage;

		public Image stampImage
		{
			get { return _stampImage; }
		}

		public float dispEndTime { get; set; }

		public StampElement element { get; private set; }


		public void Init(int id)
		{
			// Cancels any request still pending for the previous stamp, so a late callback cannot
			// show the wrong image.
			Dispose();
			element = GlobalResources.instance.stampData.Find(id);
			if (element == null)
			{
				// An unknown id leaves the icon hidden.
				return;
			}

			SpriteAtlasManager.instance.RequestSprite(OnLoaded, SpriteAtlasManager.AtlasType.Stamp, element.imageName);
		}


		public void Dispose()
		{
			gameObject.SetActive(false);
			stampImage.sprite = null;
			dispEndTime = 0f;

			if (element != null)
			{
				SpriteAtlasManager.instance.CancelRequestSprite(OnLoaded, SpriteAtlasManager.AtlasType.Stamp, element.imageName);
				element = null;
			}
		}


		public void UpdateDisplay()
		{
			if (gameObject.activeInHierarchy == false)
			{
				return;
			}

			if (dispEndTime < Time.unscaledTime)
			{
				Dispose();
			}
		}


		private void OnLoaded(Sprite sprite)
		{
			// The `this` test covers a callback that arrives after the component has been
			// destroyed.
			if (this && sprite)
			{
				stampImage.sprite = sprite;
				dispEndTime = Time.unscaledTime + 5f;
				// Moving it to the last sibling draws it over the other children.
				transform.SetSiblingIndex(transform.parent.childCount - 1);
				gameObject.SetActive(true);
			}
		}

		private void OnDestroy()
		{
			if (element != null)
			{
				SpriteAtlasManager.instance.CancelRequestSprite(OnLoaded, SpriteAtlasManager.AtlasType.Stamp, element.imageName);
				element = null;
			}
		}
	}
}
