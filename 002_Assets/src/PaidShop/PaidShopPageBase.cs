/*
 * Shows a page of shop icon cells that is built lazily: SetInfo stores the image manager and data,
 * and the first ActivePage passes them to the overridable CreatePage, which fills iconCells. Each
 * activation asks every cell to request its images and makes the CanvasGroup interactable, while
 * InactivePage releases the images and blocks input. SetInfo must run before the first ActivePage.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UGUI;

namespace PaidShop
{
	public abstract class PaidShopPageBase : MonoBehaviour
	{
		/// <summary>
		/// Shared click event for the whole page; subclasses forward each cell's click to it.
		/// </summary>
		private ButtonControlBase<PaidShopIconBase>.ClickEvent _onClickIcon = new ButtonControlBase<PaidShopIconBase>.ClickEvent();

		private PaidShopImageManager manager { get; set; }
		private List<GachaDetailInfo> gachaList { get; set; }
		private List<ProductData> productList { get; set; }
		private FreeGachaRemainData freeData { get; set; }
		private bool isCreated { get; set; }

		public virtual List<PaidShopIconBase> iconCells { get; protected set; }

		public virtual ButtonControlBase<PaidShopIconBase>.ClickEvent onClickIcon
		{
			get
			{
				return _onClickIcon;
			}
		}

		public virtual bool scrollEnable { get; set; }

		protected virtual void Awake()
		{
			iconCells = new List<PaidShopIconBase>();

			InactivePage();
		}

		public void ActivePage()
		{
			// The isCreated flag keeps cells from being built twice across repeated activations.
			if (isCreated == false)
			{
				CreatePage(manager, gachaList, productList, freeData);
				isCreated = true;
			}

			for (var i = 0; i < iconCells.Count; i++)
			{
				var iconCell = iconCells[i];
				iconCell.RequestResource(manager);
			}

			this.CanvasGroup().interactable = true;
		}

		public void InactivePage()
		{
			for (var i = 0; i < iconCells.Count; i++)
			{
				var iconCell = iconCells[i];
				iconCell.ReleaseResource(manager);
			}

			this.CanvasGroup().interactable = false;
		}

		protected virtual void CreatePage(PaidShopImageManager manager, List<GachaDetailInfo> gachaList, List<ProductData> productList, FreeGachaRemainData freeData)
		{
		}

		public virtual void SetInfo(PaidShopImageManager manager, List<GachaDetailInfo> gachaList, List<ProductData> productList, FreeGachaRemainData freeData)
		{
			this.manager = manager;
			this.gachaList = gachaList;
			this.productList = productList;
			this.freeData = freeData;
		}

		public void UpdatePrice()
		{
			for (var i = 0; i < iconCells.Count; i++)
			{
				iconCells[i].UpdatePrice();
			}
		}
	}
}
