/*
 * A list row for the shop preview that hands its button's click and long-press events to callbacks
 * set from outside, passing itself, and carries the set number its owner uses to tell which row
 * was chosen.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using UGUI;

namespace ShopPreview
{
	public class ShopPreviewItemBar : MonoBehaviour
	{
		[SerializeField]
		private LongPressButton button;

		[SerializeField]
		private Image iconImage;

		[SerializeField]
		private Text itemNameText;

		private int avatarSetNumber;

		public Image IconImage
		{
			get { return this.iconImage; }
			set { this.iconImage = value; }
		}

		public Text ItemNameText
		{
			get { return this.itemNameText; }
			set { this.itemNameText = value; }
		}

		public int AvatarSetNumber
		{
			get { return this.avatarSetNumber; }
			set { this.avatarSetNumber = value; }
		}

		/// <summary>
		/// Awake wires the button to call these two actions, so the owner must assign both before
		/// the row can be pressed.
		/// </summary>
		public Action<ShopPreviewItemBar> clickFunc { private get; set; }
		public Action<ShopPreviewItemBar> longPressFunc { private get; set; }

		void Awake()
		{
			this.button.onClick.AddListener(() =>
			{
				this.clickFunc(this);
			});

			this.button.onLongPressEnable.AddListener(() =>
			{
				this.longPressFunc(this);
			});
		}

		/// <summary>
		/// Tints the icon and the label together with the shared select or non-select color.
		/// </summary>
		public void ChangeColor(bool isSelect)
		{
			if (isSelect)
			{
				this.iconImage.color = UGUI.UIUtil.DefaultSelectColor;
				this.itemNameText.color = UGUI.UIUtil.DefaultSelectColor;
			}
			else
			{
				this.iconImage.color = UGUI.UIUtil.DefaultNonSelectColor;
				this.itemNameText.color = UGUI.UIUtil.DefaultNonSelectColor;
			}
		}
	}
}
