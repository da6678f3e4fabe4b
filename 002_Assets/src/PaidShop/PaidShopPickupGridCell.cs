/*
 * Holds inspector-assigned references for the pickup section: the object icon cells are parented
 * under, plus the title and description text the page fills in.
 */
using UnityEngine;
using UnityEngine.UI;

namespace PaidShop
{
	public class PaidShopPickupGridCell : MonoBehaviour
	{
		[SerializeField]
		private GameObject _gridRoot;
		[SerializeField]
		private Text _titleText;
		[SerializeField]
		private Text _descriptionText;

		public GameObject gridRoot
		{
			get
			{
				return _gridRoot;
			}
		}

		public Text titleText
		{
			get
			{
				return _titleText;
			}
		}

		public Text descriptionText
		{
			get
			{
				return _descriptionText;
			}
		}
	}
}
