/*
 * Shows one gacha result card. Create instantiates the card prefab under a given parent, and Awake
 * builds its ItemIcon under the icon root. Callers then assign itemElement and prizeElement to
 * fill the icon and name label, and step openState to reveal them. Effects assigned to backEffect
 * and frontEffect are moved under their roots and given fixed sorting layers.
 */
using UnityEngine;
using UnityEngine.UI;
using UGUI;
using uTools;

namespace GachaDirection
{
	public class GachaDirectionCard : ButtonControlBase<GachaDirectionCard>
	{
		private GameObject backEffectRoot { get { return _backEffectRoot; } }
		[SerializeField]
		private GameObject _backEffectRoot;

		private GameObject itemIconRoot { get { return _itemIconRoot; } }
		[SerializeField]
		private GameObject _itemIconRoot;

		private GameObject frontEffectRoot { get { return _frontEffectRoot; } }
		[SerializeField]
		private GameObject _frontEffectRoot;

		private Text itemNameLabel { get { return _itemNameLabel; } }
		[SerializeField]
		private Text _itemNameLabel;

		public ItemIcon itemIcon { get; private set; }

		public GameObject backEffect
		{
			get { return _backEffect; }
			set
			{
				// Replacing the back effect destroys the previous instance, so the card owns it;
				// assigning null just removes the current one.
				if (_backEffect) Destroy(_backEffect);

				_backEffect = value;
				if (_backEffect)
				{
					// Passing false keeps the effect's local position, rotation and scale relative
					// to the root rather than its world placement.
					_backEffect.transform.SetParent(backEffectRoot.transform, false);
					GachaDirection.SetSortingOrder(_backEffect, GachaDirection.OrderLayer.BackEffect);
				}
			}
		}
		private GameObject _backEffect;

		public GameObject frontEffect
		{
			get { return _frontEffect; }
			set
			{
				_frontEffect = value;
				if (_frontEffect)
				{
					_frontEffect.transform.SetParent(frontEffectRoot.transform, false);
					GachaDirection.SetSortingOrder(_frontEffect, GachaDirection.OrderLayer.FrontEffect);
				}
			}
		}
		private GameObject _frontEffect;

		public enum State
		{
			Closed,
			Opening,
			Opened,
		}

		public PaidShop.GachaProductObtain prizeElement
		{
			get { return _prizeElement; }
			set
			{
				_prizeElement = value;
				// product_name is read at once, so the assigned value must not be null.
				UGUI.UIUtil.SetTextWithMultiLineBestFit(itemNameLabel, _prizeElement.product_name);
			}
		}
		private PaidShop.GachaProductObtain _prizeElement;

		public ItemElement itemElement
		{
			get { return _itemElement; }
			set
			{
				_itemElement = value;
				// itemIcon exists only after Awake, so this must be set after the card is created.
				itemIcon.SetItemInfo(value);
			}
		}
		private ItemElement _itemElement;

		public State openState
		{
			get { return _openState; }
			set
			{
				_openState = value;
				switch (value)
				{
					case State.Closed:
						itemIcon.gameObject.SetActive(false);
						itemNameLabel.gameObject.SetActive(false);
						break;
					case State.Opening:
						break;
					case State.Opened:
						itemIcon.gameObject.SetActive(true);
						itemNameLabel.gameObject.SetActive(true);
						// The name fades from alpha 0 to 1 over 0.4 seconds after a delay taken
						// from the prize's rarity, so prizeElement must be set before Opened.
						uTools.TweenAlpha.Begin(itemNameLabel.gameObject, 0, 1,
							0.4f,
							GachaDirection.GetNameDispWait(prizeElement.rare, prizeElement.dispRare));
						break;
				}
			}
		}
		private State _openState;

		public static GachaDirectionCard Create(Transform root)
		{
			var source = Resources.Load<GameObject>("UGUI/GachaDirection/DirectionCard");
			var inst = GameObject.Instantiate(source, root);

			return inst.GetComponent<GachaDirectionCard>();
		}

		protected override void Awake()
		{
			base.Awake();

			itemIcon = ItemIcon.Create(itemIconRoot.transform);
		}
	}
}
