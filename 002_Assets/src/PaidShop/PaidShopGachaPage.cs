/*
 * Builds the gacha tab of the paid shop. Gachas and items are grouped by sub-category, the groups
 * are sorted, and each group becomes one grid section in the content scroll with a matching entry
 * in the index scroll. Clicking an index entry scrolls the content to its section, and the content
 * scroll's onIndexChanged moves the highlight back, so gridCells, indexCells and the scroll's
 * children must stay aligned by position. Icon cells go into the base class's iconCells and
 * forward clicks to onClickIcon. After building, the first section is selected and, one frame
 * later, the last section is padded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UGUI;

namespace PaidShop
{
	/// <summary>
	/// PaidShopシーンで利用するガチャページ.
	/// </summary>
	public class PaidShopGachaPage : PaidShopPageBase
	{
        [SerializeField]
		private ScrollRect _indexScroll = null;
		[SerializeField]
		private IndexScrollRect _contentScroll = null;

		/// <summary>
		/// One SortPack exists per distinct sub_category and is shared by gachas and items. The
		/// first entry seen fixes its explanation, icon URL and order.
		/// </summary>
		private class SortPack
		{
			public string subCategoryName;
			public string subCategoryExplain;
			public string iconUrl;
			public int order;
			public List<GachaDetailInfo> gachaList;
			public List<ProductData> itemList;
		}

		private ScrollRect indexScroll				{get{return _indexScroll;}}
		private IndexScrollRect contentScroll		{get{return _contentScroll;}}

		/// <summary>
		/// Parallel lists: entry i of each belongs to the same sub-category section.
		/// </summary>
		private List<PaidShopGachaGridCell> gridCells		{get; set;}
		private List<PaidShopGachaIndexCell> indexCells		{get; set;}

		// 表示スクロールが有効か
		public override bool scrollEnable
		{
			get
			{
				return contentScroll.enabled;
			}
			// Toggles both scrolls together. The getter reports only the content scroll.
			set
			{
				contentScroll.enabled = value;
				indexScroll.enabled = value;
			}
		}

		protected override void Awake()
		{
			base.Awake();

			gridCells = new List<PaidShopGachaGridCell>();
			indexCells = new List<PaidShopGachaIndexCell>();

			// CreatePage depends on these lists being created here, and the listener is registered
			// once per page object.
			contentScroll.onIndexChanged.AddListener(OnIndexChanged);
		}

		/// <summary>
		///  ページを生成する.
		/// </summary>
		protected override void CreatePage(PaidShopImageManager manager, List<GachaDetailInfo> gachaInfos, List<ProductData> itemInfos, FreeGachaRemainData freeData)
		{
			// 一時各々をソート用情報に積んで表示順を整える
			List<SortPack> sortList = new List<SortPack>();
			if (gachaInfos != null)
			{
				for (int i = 0; i < gachaInfos.Count; i++)
				{
					GachaDetailInfo info = gachaInfos[i];
					// Groups are matched by exact string equality, so null and "" form separate
					// groups. Both get order int.MaxValue.
					SortPack sortPack = sortList.Find(cate => (cate.subCategoryName == info.sub_category));
					if (sortPack == null)
					{
						sortPack = new SortPack();
						sortPack.subCategoryName = info.sub_category;
						sortPack.subCategoryExplain = info.sub_category_explain;
						sortPack.iconUrl = info.sub_category_img_url;
						sortPack.order = (string.IsNullOrEmpty(info.sub_category) ? int.MaxValue : info.sub_category_view_num);
						sortList.Add(sortPack);
					}
					// The list is created before the review filter runs. A sub-category whose
					// every entry is filtered out still gets an empty section and an index entry.
					if (sortPack.gachaList == null)
					{
						sortPack.gachaList = new List<GachaDetailInfo>();
					}

					// Outside review, ids listed in ACShopInReviewProductIds are skipped. During
					// review, every gacha is kept.
					if (!GameSystemBase.isUnderReview && Array.Exists(AvabelSetting.Instance.GetDataOnPlatform().ACShopInReviewProductIds, item => item == info.gacha_id))
					{
						continue;
					}
					
					sortPack.gachaList.Add(info);
				}
			}

			if (itemInfos != null)
			{
				for (int i = 0; i < itemInfos.Count; i++)
				{
					ProductData info = itemInfos[i];
					SortPack sortPack = sortList.Find(cate => (cate.subCategoryName == info.sub_category));
					if (sortPack == null)
					{
						sortPack = new SortPack();
						sortPack.subCategoryName = info.sub_category;
						sortPack.subCategoryExplain = info.sub_category_explain;
						sortPack.iconUrl = info.sub_category_img_url;
						sortPack.order = (string.IsNullOrEmpty(info.sub_category) ? int.MaxValue : info.sub_category_view_num);
						sortList.Add(sortPack);
					}
					if (sortPack.itemList == null)
					{
						sortPack.itemList = new List<ProductData>();
					}

					// Applies the same review filter to items, matched by product_id.
					if (!GameSystemBase.isUnderReview && Array.Exists(AvabelSetting.Instance.GetDataOnPlatform().ACShopInReviewProductIds, item => item == info.product_id))
					{
						continue;
					}

					sortPack.itemList.Add(info);
				}
			}

			// Sorts by ascending order. List.Sort is not stable, so groups with equal order may
			// not keep their arrival order.
			sortList.Sort((cateA, cateB) => (cateA.order - cateB.order));

			// Each prefab is loaded once and then instantiated for every section and icon.
			GameObject baseGridObj = Resources.Load<GameObject>("UGUI/PaidShop/GachaGridCell");
			GameObject baseIconObj = Resources.Load<GameObject>("UGUI/PaidShop/GachaIconCell");
			GameObject baseIndexObj = Resources.Load<GameObject>("UGUI/PaidShop/GachaIndexCell");
			for (int i = 0; i < sortList.Count; i++)
			{
				SortPack info = sortList[i];

				// 紐付けながら生成.
				GameObject gridCellObj = GameObject.Instantiate(baseGridObj, contentScroll.content);
				PaidShopGachaGridCell gridCell = gridCellObj.GetComponent<PaidShopGachaGridCell>();
				gridCell.titleText.text = info.subCategoryName;
				gridCell.descriptionText.text = info.subCategoryExplain;
				gridCells.Add(gridCell);
				
				// The index cell stores its grid cell and starts unselected. SelectFirstContent
				// later highlights entry 0.
				GameObject indexCellObj = GameObject.Instantiate(baseIndexObj, indexScroll.content);
				PaidShopGachaIndexCell indexCell = indexCellObj.GetComponent<PaidShopGachaIndexCell>();
				indexCell.SetInfo(manager, info.subCategoryName, info.iconUrl);
				indexCell.gridCell = gridCell;
				indexCell.onClick.AddListener(OnClickIndex);
				indexCell.SetSelect(false);
				indexCells.Add(indexCell);

				if (info.gachaList != null)
				{
					for (int j = 0; j < info.gachaList.Count; j++)
					{
						// Within a section, gachas come before items, and each icon is appended to
						// iconCells in display order.
						GameObject iconObj = GameObject.Instantiate(baseIconObj, gridCell.gridRoot.transform);
						PaidShopGachaIconCell iconCell = iconObj.GetComponent<PaidShopGachaIconCell>();
						iconCell.SetInfo(info.gachaList[j]);
						iconCell.onClick.AddListener(onClickIcon.Invoke);

						iconCells.Add(iconCell);
					}
				}

				if (info.itemList != null)
				{
					for (int j = 0; j < info.itemList.Count; j++)
					{
						GameObject iconObj = GameObject.Instantiate(baseIconObj, gridCell.gridRoot.transform);
						PaidShopGachaIconCell iconCell = iconObj.GetComponent<PaidShopGachaIconCell>();
						iconCell.SetInfo(info.itemList[j]);
						iconCell.onClick.AddListener(onClickIcon.Invoke);

						iconCells.Add(iconCell);
					}
				}
			}
			
			// The children are handed over in the same order as indexCells, so scroll index i maps
			// to index cell i.
			contentScroll.children = gridCells.ConvertAll(UIExtension.RectTransform);
			
			SelectFirstContent();
			
			// Deferred one frame because the sizes and LayoutGroup padding are not settled right
			// after instantiation.
			StartCoroutine(FitLastContentTask());
		}

		private void SelectFirstContent()
		{
			contentScroll.ScrollTo(0);

			if (indexCells.Count > 0)
			{
				indexCells[0].SetSelect(true);
			}
		}

		// 末尾ガチャのサイズを補正するタスク(生成直後の位置など、制御した所のLayoutGroupのpaddingが取れないため.)
		private IEnumerator FitLastContentTask()
		{
			yield return null;
			FitLastContent();
		}

		/// <summary>末尾のガチャを調整する</summary>
		private void FitLastContent()
		{
			if (gridCells.Count <= 0)
			{
				return;
			}

			PaidShopGachaGridCell lastGrid = gridCells[gridCells.Count - 1];
			RectTransform lastGURT = lastGrid.RectTransform();
			// Pads the last section so it can reach the top of the viewport. For example, with a
			// viewport of 800 and a section of 500.6, padding.bottom grows by FloorToInt(299.4) =
			// 299. A section already at least as tall as the viewport is left unchanged.
			if (lastGURT.rect.height >= contentScroll.viewport.rect.height)
			{ //すでに枠の高さ以上であれば何もしない
				return;
			}
			
			LayoutGroup lastLayoutGroup = lastGrid.GetComponent<LayoutGroup>();
			if (lastLayoutGroup)
			{
				lastLayoutGroup.padding.bottom += Mathf.FloorToInt(contentScroll.viewport.rect.height - lastGURT.rect.height);
			}
		}

		private void OnClickIndex(PaidShopGachaIndexCell indexCell)
		{
			// The clicked cell's position in indexCells equals its section's position in the
			// scroll's children.
			contentScroll.ScrollTo(indexCells.FindIndex(cell => (cell == indexCell)));
		}

		/// <summary>
		/// Highlights exactly one entry when selectIndex is in range, and none otherwise.
		/// </summary>
		private void OnIndexChanged(int selectIndex)
		{
			for (int i = 0; i < indexCells.Count; i++)
			{
				PaidShopGachaIndexCell cell = indexCells[i];
				cell.SetSelect(selectIndex == i);
			}
		}
	}
}
