/*
 * Shows one selectable gacha category as a title and a remotely loaded icon, and holds a reference
 * to a grid cell. SetInfo sets the title, hides the icon and asks the image manager for the
 * category image. OnIconImageLoaded later shows the icon, but only if a texture arrives. SetSelect
 * tints the title and icon and toggles the highlight image.
 */
using UnityEngine;
using UnityEngine.UI;
using UGUI;

namespace PaidShop
{
    public class PaidShopGachaIndexCell : ButtonControlBase<PaidShopGachaIndexCell>
    {
        [SerializeField]
        private RawImage _iconImage = null;
        [SerializeField]
        private Image _selectImage = null;
        [SerializeField]
        private Text _titleText = null;

        public RawImage iconImage { get { return _iconImage; } }
        public Image selectImage { get { return _selectImage; } }
        public Text titleText { get { return _titleText; } }
        public PaidShopGachaGridCell gridCell { get; set; }

        /// <summary>
        /// 選択状態を設定する.
        /// </summary>
        public void SetSelect(bool isSelect)
        {
            titleText.color = (isSelect ? UGUI.UIUtil.DefaultSelectColor : UGUI.UIUtil.DefaultNonSelectColor);
            iconImage.color = (isSelect ? UGUI.UIUtil.DefaultSelectColor : UGUI.UIUtil.DefaultNonSelectColor);
            selectImage.gameObject.SetActive(isSelect);
        }

        /// <summary>
        /// 情報を受け取る.
        /// </summary>
        /// <param name="text">表示するテキスト(表示する情報によって、空文字列もありえる)</param>
        public void SetInfo(PaidShopImageManager imageManager, string text, string iconURL)
        {
            titleText.text = text;

            // Hiding the icon before the request means no icon shows until the callback delivers a
            // texture. If the texture is null, the icon stays hidden.
            iconImage.gameObject.SetActive(false);
            imageManager.RequestImage(OnIconImageLoaded, PaidShopImageInfo.ImageType.Category, iconURL);
        }

        // インデックスカテゴリアイコン読込時コールバック
        private void OnIconImageLoaded(Texture2D icon)
        {
            // A null texture returns early and leaves the icon hidden.
            if (icon == null)
            {
                return;
            }
            iconImage.gameObject.SetActive(true);
            iconImage.texture = icon;
        }
    }
}
