/*
 * Drives a category-tabbed shop panel in which each category has one page inside a horizontal snap
 * scroll. SetInfo builds the pages the first time it is called, fills each page with filtered
 * gacha and product data, and hides categories that have nothing to show, which makes visible page
 * indices differ from category indices. Scrolling, whether by swipe or by SwitchPage, reports
 * through OnPageChanged, which sets the current category and page. Icon taps record the product id
 * for previous/next navigation and raise onSelect.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UGUI;
using UnityEngine.UI;
using UnityEngine.Events;

namespace PaidShop
{
	public class PaidShopWindow : UGUI.UIPanel
	{
		#region EventClass

		public class IconSelectEvent: UnityEvent<IconType, GachaDetailInfo, ProductData>
		{
		}

		#endregion

		/// <summary>
		/// Raised by OnClickIcon with the tapped icon's type, gacha info and product data.
		/// </summary>
		private IconSelectEvent _onSelect = new IconSelectEvent();

		[SerializeField]
		private PaidShopFrameArea _frameArea;

		[SerializeField]
		private SnapScrollRect _pageScroll;

		[SerializeField]
		private GameObject _detailArea;

		[SerializeField]
		private PaidShopCategoryArea _categoryArea;
	

		#region Property
	
		public PaidShopFrameArea frameArea { get { return _frameArea; } }
	
		public SnapScrollRect pageScroll { get { return _pageScroll; } }

		public GameObject detailArea { get { return _detailArea; } }

		public PaidShopCategoryArea categoryArea { get { return _categoryArea; } }

		private CanvasGroup canvasGroup { get; set; }

		public virtual IconSelectEvent onSelect { get { return _onSelect; } }

		private List<PaidShopCategoryCell> activeCategories { get; set; }

		private List<PaidShopPageBase> pageList { get; set; }

		public PaidShopCategory currentCategory { get; private set; }

		public PaidShopPageBase currentPage{ get; private set; }

		/// <summary>
		/// Product id of the last tapped icon; it is cleared on every page change and serves as the
		/// anchor for GetPrevProduct and GetNextProduct.
		/// </summary>
		public int? lastSelectProductId { get; private set; }

		/// <summary>
		/// True while the snap scroll is animating; icon taps and SwitchPage are ignored during
		/// that time.
		/// </summary>
		private bool isPageChanging
		{
			get { return this.pageScroll.animationing; }
		}

		private bool _interactable = true;
		public bool interactable
		{
			get { return _interactable; }
			// Sets input on both the category tabs and the pages; while false, OnPageChanged and
			// SwitchPage also return early.
			set
			{
				_interactable = value;
				this.categoryArea.CanvasGroup().interactable = value;
				this.pageScroll.CanvasGroup().interactable = value;
			} 
		}

		#endregion

		public static PaidShopWindow Create()
		{
			var window = UGUI.UIUtil.CreatePanelUI<PaidShopWindow>("UGUI/PaidShop/PaidShop", CanvasManager.Layer.SceneUI);
			return window;
		}

		private void Awake()
		{
			// MAX stands for "no category selected", so the first page change is not mistaken for
			// the current one.
			currentCategory = PaidShopCategory.MAX;
			activeCategories = new List<PaidShopCategoryCell>();

			canvasGroup = this.CanvasGroup();
			// The panel starts invisible and does not block raycasts; Start fades it in.
			canvasGroup.alpha = 0f;
			canvasGroup.blocksRaycasts = false;
		}

		private void Start()
		{
			var blurView = BlurView.Create(this.transform);
			// Sibling index 0 places the blur behind every other child.
			blurView.transform.SetSiblingIndex(0);
			StartCoroutine(UGUI.UIUtil.Display(gameObject, 0.25f));
		}

		public override bool OnBackKey()
		{
			frameArea.onClickClose.Invoke();
			return true;
		}

		public override void SelectFirstObject()
		{
			frameArea.closeButton.Select();
		}

		public override void SelectCancelObject()
		{
			frameArea.closeButton.Select();
		}

		private void CreatePage()
		{
			// Builds one page per category in enum order, so pageList[(int)category] is that
			// category's page. Pickup uses its own prefab and every other category uses the gacha
			// prefab. Each page is sized to the scroll viewport so that one snap step shows one
			// page, and categoryList[i] is wired by the same index, which relies on the tab list
			// following enum order.
			var pageSize = pageScroll.RectTransform().rect.size;

			pageList = new List<PaidShopPageBase>();

			var pickupPage = Resources.Load<GameObject>("UGUI/PaidShop/PickupPage");
			var gachaPage = Resources.Load<GameObject>("UGUI/PaidShop/GachaPage");

			for(int i = 0; i < (int)PaidShopCategory.MAX; ++i)
			{
				PaidShopPageBase page = null;

				if(i == (int)PaidShopCategory.Pickup)
				{
					page = GameObject.Instantiate(pickupPage, pageScroll.content).GetComponent<PaidShopPickupPage>();
				}
				else 
				{
					page = GameObject.Instantiate(gachaPage, pageScroll.content).GetComponent<PaidShopGachaPage>();
				}
				page.RectTransform().sizeDelta = pageSize;

				page.onClickIcon.AddListener(OnClickIcon);

				pageList.Add(page);

				categoryArea.categoryList[i].onClick.AddListener(OnClickCategory);
			}

			// Starts with one page per category; SetInfo subtracts one for each empty category.
			pageScroll.hPageNum = (int)PaidShopCategory.MAX;
			pageScroll.onPageChangedH.AddListener(OnPageChanged);
		}

		private void OnPageChanged(int prevIndex, int selectIndex)
		{
			// selectIndex counts only visible tabs, so it is mapped through the active cells; for
			// example, with the second tab hidden, index 1 lands on the third tab. pageList is
			// then indexed by category type, not by visible index.
			PaidShopCategoryCell[] listCategory = System.Array.FindAll(categoryArea.categoryList, cell => cell.gameObject.activeSelf);
			PaidShopCategoryCell cate = listCategory[selectIndex];
			// Landing again on the current category, or arriving while input is disabled, leaves
			// the selection unchanged.
			if(cate.type == currentCategory || !interactable)
			{
				return;
			}

			for(int i=0;i<categoryArea.categoryList.Length;i++){
				categoryArea.categoryList[i].SetSelect(categoryArea.categoryList[i]==cate);
			}

			if(currentPage)
			{
				currentPage.InactivePage();
			}

			currentCategory = cate.type;
			currentPage = pageList[(int)cate.type];

			// Clearing the remembered product keeps previous/next navigation from pointing into
			// the page that was left.
			lastSelectProductId = null;

			currentPage.ActivePage();
		}

		public void SwitchPage(PaidShopCategory category, bool immediate)
		{

			// Only starts the scroll; the selection itself changes in OnPageChanged when the
			// scroll reports the new page.
			if(category == currentCategory || this.isPageChanging || !interactable)
			{
				return;
			}

			// The target is looked up among visible categories, and the first visible page is used
			// when the category is hidden.
			int index = this.activeCategories.FindIndex(cate => cate.type == category);
			if(index < 0)
			{
				index = 0;
			}
			// Guards against an empty active list, where index 0 would be out of range.
			if(index < this.activeCategories.Count)
			{
				if(immediate)
				{
					this.pageScroll.ScrollToImmediate(index, 0);
				}
				else
				{
					this.pageScroll.ScrollTo(index, 0, false);
				}
			}
		}

		public int? GetPrevProduct()
		{
			if(!currentPage || !lastSelectProductId.HasValue)
			{
				return null;
			}

			// Example: with icons 10, 11 and 12 and a last id of 11, this returns 10 and
			// GetNextProduct returns 12; a last id of 10, or an id not on the page (index −1),
			// returns null here.
			int index = this.currentPage.iconCells.FindIndex(iconCell => iconCell.productId == lastSelectProductId.Value);
			if(index <= 0)
			{
				return null;
			}
			return this.currentPage.iconCells[index - 1].productId;
		}

		public int? GetNextProduct()
		{
			if(!currentPage || !lastSelectProductId.HasValue)
			{
				return null;
			}
			int index = this.currentPage.iconCells.FindIndex(iconCell => iconCell.productId == lastSelectProductId.Value);
			// Returns null past the last icon or when the remembered id is not on the page.
			if(index < 0 || this.currentPage.iconCells.Count <= index + 1)
			{
				return null;
			}
			return this.currentPage.iconCells[index + 1].productId;
		}

		public bool SelectProduct(int productId)
		{
			// Simulates a tap by invoking the icon's click event with the icon itself; returns
			// false when no page is active or the page has no icon with that id.
			var iconCell = GetProductIcon(productId);
			if(iconCell)
			{
				iconCell.onClick.Invoke(iconCell);
				return true;
			}
			return false;
		}

		public PaidShopIconBase GetProductIcon(int productId)
		{
			// Searches only the current page, and returns null while no page is active.
			if(!currentPage)
			{
				return null;
			}
			return currentPage.iconCells.Find(iconCell => iconCell.productId == productId);
		}

		public void SetInfo(PaidShopImageManager imageManager, List<GachaDetailInfo> gachaDatas, List<ProductData> productDatas, FreeGachaRemainData freeData)
		{
			// Pages are created on the first call only. Gachas are split by GetGachaCategory,
			// while products split on purchase_end_date into Beginner (set) and Shop (null), and
			// products with pickup_flg also appear on Pickup; the four other gacha pages receive
			// null products.
			if(this.pageList == null)
			{
				CreatePage();
			}

			for(int i=0; i<this.pageList.Count; i++)
			{
				var category = (PaidShopCategory)i;
				var page = this.pageList[i];
				List<GachaDetailInfo> filterGachas = null;
				List<ProductData> filterProducts = null;

				switch(category)
				{
				case PaidShopCategory.Pickup:
					filterGachas = gachaDatas.FindAll(gacha => GetGachaCategory(gacha) == category);
					filterProducts = productDatas.FindAll(product => product.pickup_flg);
					page.SetInfo(imageManager, filterGachas, filterProducts, freeData);

					break;
				case PaidShopCategory.Beginner:
					filterGachas = gachaDatas.FindAll(gacha => GetGachaCategory(gacha) == category);
					filterProducts = productDatas.FindAll(product => product.purchase_end_date != null);
					page.SetInfo(imageManager, filterGachas, filterProducts, freeData); 

					break;
				case PaidShopCategory.EquipGacha:
					filterGachas = gachaDatas.FindAll(gacha => GetGachaCategory(gacha) == category);
					page.SetInfo(imageManager, filterGachas, null, freeData);

					break;
				case PaidShopCategory.ItemGacha:
					filterGachas = gachaDatas.FindAll(gacha => GetGachaCategory(gacha) == category);
					page.SetInfo(imageManager, filterGachas, null, freeData);

					break;
				case PaidShopCategory.AvatarGacha:
					filterGachas = gachaDatas.FindAll(gacha => GetGachaCategory(gacha) == category);
					page.SetInfo(imageManager, filterGachas, null, freeData);
					break;
				case PaidShopCategory.Other:
					filterGachas = gachaDatas.FindAll(gacha => GetGachaCategory(gacha) == category);
					page.SetInfo(imageManager, filterGachas, null, freeData);

					break;
				case PaidShopCategory.Shop:
					filterProducts = productDatas.FindAll(item => item.purchase_end_date == null);
					page.SetInfo(imageManager, null, filterProducts, freeData);

					break;
				default: break;
				}

				var categoryCell = System.Array.Find(categoryArea.categoryList, cate => cate.type == category);
				int gachaCount = filterGachas == null ? 0 : filterGachas.Count;
				int productCount = filterProducts == null ? 0 : filterProducts.Count;

				// A category with nothing to show has its tab and page hidden, and one page is
				// removed from the scroll count.
				if(gachaCount + productCount <= 0)
				{
					categoryCell.gameObject.SetActive(false);
					page.gameObject.SetActive(false);
					pageScroll.hPageNum--; //ページ数を減らす
				}
			}

			// Visible tabs are stored in list order, matching the scroll page order that
			// SwitchPage indexes.
			this.activeCategories.AddRange(System.Array.FindAll(categoryArea.categoryList, cate => cate.gameObject.activeSelf));

			//フリーバッジ
			var pickupCell = System.Array.Find(categoryArea.categoryList,cate => cate.type == PaidShopCategory.Pickup);
			// The badge follows the free-spin state now and again on every later onSpinChanged
			// event.
			if(pickupCell) {
				pickupCell.SetBadgeEnable (freeData.isRemaining);
				freeData.onSpinChanged.AddListener (pickupCell.SetBadgeEnable);
			}
		}

		public static PaidShopCategory GetGachaCategory(GachaDetailInfo info)
		{
			// pickup_flg takes priority over category_id. Free gachas also go to Pickup; the
			// beginner ids and Guide go to Beginner; Equip, Item and Avatar go to their own pages;
			// the guild ids, NormalMain and any id not listed go to Other.
			if(info.pickup_flg)
			{
				return PaidShopCategory.Pickup;
			}

			switch(info.category_id) //category_id を判定。
			{
				case GachaCategory.Free:
					return PaidShopCategory.Pickup;

				case GachaCategory.BeginnerCoin:
				case GachaCategory.BeginnerCourse:
				case GachaCategory.BeginnerGuild:
				case GachaCategory.BeginnerSutera:
				case GachaCategory.Guide://ガチャではないけどGet場所が販売ページなので。
					return PaidShopCategory.Beginner;

				case GachaCategory.Equip:
					return PaidShopCategory.EquipGacha;

				case GachaCategory.Item:
					return PaidShopCategory.ItemGacha;

				case GachaCategory.Avatar:
					return PaidShopCategory.AvatarGacha;

				case GachaCategory.GuildActivityCoin:
				case GachaCategory.GuildActivityCourse:
				case GachaCategory.GuildContribute:
				case GachaCategory.GuildNormal:				
				case GachaCategory.NormalMain:			
					return PaidShopCategory.Other;

				default:
					return PaidShopCategory.Other;
			}
		}

		private void OnClickIcon(PaidShopIconBase icon)
		{
			// Taps while the page scroll is animating are dropped.
			if(isPageChanging)
			{
				return;
			}

			lastSelectProductId = icon.productId;
			onSelect.Invoke(icon.type, icon.gachaDetailInfo, icon.productData);
		}

		private void OnClickCategory(PaidShopCategoryCell cell)
		{
			SwitchPage(cell.type, false);
		}

		/// <summary>
		/// ガチャボックス、価格
		/// </summary>
		public void UpdatePrice()
		{
			// pageList is built in SetInfo, so this must run after it; hidden pages are refreshed
			// too.
			for(int i=0; i<this.pageList.Count; i++)
			{
				this.pageList[i].UpdatePrice();
			}
		}
	}
}
