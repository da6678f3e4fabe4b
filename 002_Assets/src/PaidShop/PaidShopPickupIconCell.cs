/*
 * Shows an icon and a sale ribbon for either a gacha entry or a product, with the gacha entry
 * taking priority when both are set. RequestResource hides both images and asks the image manager
 * for the two textures by URL, and each load callback shows its image only if a texture arrived.
 * ReleaseResource hides and clears both images and cancels the same requests with the same
 * callbacks and URLs.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace PaidShop
{
	public class PaidShopPickupIconCell : PaidShopIconBase
	{
		[SerializeField]
		private RawImage _iconImage;
		[SerializeField]
		private RawImage _saleImage;
		[SerializeField]
		private Text _detailText;

		public RawImage iconImage
		{
			get
			{
				return _iconImage;
			}
		}

		public RawImage saleImage
		{
			get
			{
				return _saleImage;
			}
		}

		public Text detailText
		{
			get
			{
				return _detailText;
			}
		}

		public override void SetInfo(GachaDetailInfo info)
		{
			base.SetInfo(info);

			// Both SetInfo overloads show the same fixed detail string, whatever the entry.
			detailText.text = StringTable.GetStringTable(StringTable.TableData.PaidShopPickupDetail);
		}

		public override void SetInfo(ProductData info)
		{
			base.SetInfo(info);

			detailText.text = StringTable.GetStringTable(StringTable.TableData.PaidShopPickupDetail);
		}

		public override void RequestResource(PaidShopImageManager manager)
		{
			// Both images start hidden and only their load callbacks show them, so a texture that
			// never loads leaves its image hidden.
			iconImage.gameObject.SetActive(false);
			saleImage.gameObject.SetActive(false);

			if (gachaDetailInfo != null)
			{
				manager.RequestImage(OnIconImageLoaded, PaidShopImageInfo.ImageType.Icon, gachaDetailInfo.icon_img_url);
				manager.RequestImage(OnSaleImageLoaded, PaidShopImageInfo.ImageType.Icon, gachaDetailInfo.ribbon_img_url);
			}
			else if (productData != null)
			{
				manager.RequestImage(OnIconImageLoaded, PaidShopImageInfo.ImageType.Icon, productData.icon_img_url);
				manager.RequestImage(OnSaleImageLoaded, PaidShopImageInfo.ImageType.Icon, productData.ribbon_img_url);
			}
		}

		public override void ReleaseResource(PaidShopImageManager manager)
		{
			iconImage.gameObject.SetActive(false);
			// Clearing the textures drops the references to the loaded images while the page is
			// inactive.
			iconImage.texture = null;

			saleImage.gameObject.SetActive(false);
			saleImage.texture = null;

			if (gachaDetailInfo != null)
			{
				manager.CancelRequestImage(OnIconImageLoaded, PaidShopImageInfo.ImageType.Icon, gachaDetailInfo.icon_img_url);
				manager.CancelRequestImage(OnSaleImageLoaded, PaidShopImageInfo.ImageType.Icon, gachaDetailInfo.ribbon_img_url);
			}
			else if (productData != null)
			{
				manager.CancelRequestImage(OnIconImageLoaded, PaidShopImageInfo.ImageType.Icon, productData.icon_img_url);
				manager.CancelRequestImage(OnSaleImageLoaded, PaidShopImageInfo.ImageType.Icon, productData.ribbon_img_url);
			}
		}

		private void OnIconImageLoaded(Texture2D icon)
		{
			// Unity's bool conversion treats a null or destroyed texture as false, so the image
			// stays hidden.
			if (!icon) return;

			iconImage.gameObject.SetActive(true);
			iconImage.texture = icon;
		}

		private void OnSaleImageLoaded(Texture2D ribbon)
		{
			if (!ribbon) return;

			saleImage.gameObject.SetActive(true);
			saleImage.texture = ribbon;
		}
	}
}
