/*
 * Shop category panel that holds the category cells and a help button, and fills the help label
 * from the string table when it wakes.
 */
using UnityEngine;
using UnityEngine.UI;

namespace PaidShop
{
	public class PaidShopCategoryArea : MonoBehaviour
	{
		[SerializeField]
		GameObject _categoryRoot;

		[SerializeField]
		Button _helpButton;

		[SerializeField]
		Text _helpText;

		[SerializeField]
		PaidShopCategoryCell[] _categoryList;
		
		
		GameObject categoryRoot
		{
			get { return _categoryRoot;}
		}

		Button helpButton
		{
			get{ return _helpButton; }
		}

		Text helpText
		{
			get{ return _helpText; }
		}

		public PaidShopCategoryCell[] categoryList
		{
			get{ return _categoryList; }
		}
		
		
		/// <summary>
		/// Exposes the help button's own click event so callers can add listeners without reaching
		/// the private button.
		/// </summary>
		public Button.ButtonClickedEvent onClickHelp
		{
			get{ return helpButton.onClick; }
		}
		
		
		void Awake()
		{
			SetText();
		}
		
		void SetText()
		{
			helpText.text = StringTable.GetStringTable(StringTable.TableData.SM_AVATAR_CATEGORY_TITLE);
		}
	}
}
