/*
 * A selectable shop category button whose title comes from its serialized category type. Awake
 * starts it with the badge hidden and unselected. SetSelect swaps the title colour and the
 * highlight image, and SetBadgeEnable toggles the notify badge and then refits the title's parent
 * rect.
 */
using UnityEngine;
using UnityEngine.UI;
using PaidShop;

namespace PaidShop
{
	public class PaidShopCategoryCell : UGUI.ButtonControlBase<PaidShopCategoryCell>
	{
		[SerializeField]
		Text _titleText;

		[SerializeField]
		Image _selectImage;

		[SerializeField]
		GameObject _notifyBadge;
		
		[SerializeField]
		PaidShopCategory _type;
		
		
		Text titleText
		{
			get{ return _titleText; }
		}

		Image selectImage
		{
			get{ return _selectImage; }
		}

		GameObject notifyBadge
		{
			get{ return _notifyBadge; }
		}
		
		public PaidShopCategory type
		{
			get{ return _type; }
		}
		
		/// <summary>
		/// Reads and writes the badge object's active flag directly, so no separate bool can drift
		/// from it.
		/// </summary>
		public bool badgeEnable
		{
			get{ return notifyBadge.activeSelf; }
			private set{ notifyBadge.SetActive( value ); }
		}
		
		protected override void Awake()
		{
			base.Awake();
			
			badgeEnable = false;
			titleText.text = PaidShopUtil.GetCategoryName(type);
			
			SetSelect( false );
		}
		
		public void SetSelect( bool isOn )
		{
			if(isOn)
			{
				titleText.color = UGUI.UIUtil.DefaultSelectColor;
				selectImage.gameObject.SetActive(true);
			}
			else
			{
				titleText.color = UGUI.UIUtil.DefaultNonSelectColor;
				selectImage.gameObject.SetActive(false);
			}
		}
		
		public void SetBadgeEnable( bool isOn )
		{
			badgeEnable = isOn;
			UGUI.UIUtil.FitTextParentRect(titleText, false, true);
		}
	}
}
