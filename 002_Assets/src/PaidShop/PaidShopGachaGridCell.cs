/*
 * Holds one sub-category section of the gacha page: its title, its description and the gridRoot
 * that PaidShopGachaPage fills with icon cells.
 */
using UnityEngine;
using UnityEngine.UI;

namespace PaidShop
{
	/// <summary>
	/// PaidShopGachaPage用のGridCellクラス.
	/// </summary>
	public class PaidShopGachaGridCell : MonoBehaviour
	{
		[SerializeField]
		private GameObject _gridRoot = null;
		[SerializeField]
		private Text _titleText = null;
		[SerializeField]
		private Text _descriptionText = null;

		public GameObject gridRoot				{get{return _gridRoot;}}
		public Text titleText					{get{return _titleText;}}
		public Text descriptionText				{get{return _descriptionText;}}
	}
}
