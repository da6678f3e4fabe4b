/*
 * Builds the pickup page's single grid cell with a title and description, then one icon cell per
 * entry in a fixed order: web-view gacha entries, other gacha entries, products, then free gacha
 * entries. Free entries also get a badge tied to the free-spin state. Each cell's click is
 * forwarded to onClickIcon, and each cell goes into iconCells so the base class can load, release
 * and reprice it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

namespace PaidShop
{
	public class PaidShopPickupPage : PaidShopPageBase
	{
		[SerializeField]
		private ScrollRect _contentScroll;

		private ScrollRect contentScroll
		{
			get
			{
				return _contentScroll;
			}
		}

		public override bool scrollEnable
		{
			get
			{
				return contentScroll.enabled;
			}
			set
			{
				contentScroll.enabled = value;
			}
		}

		protected override void CreatePage(PaidShopImageManager imageManager, List<GachaDetailInfo> gachaInfos, List<ProductData> productInfos, FreeGachaRemainData freeData)
		{
			GameObject gridCellPrefab = Resources.Load<GameObject>("UGUI/PaidShop/PickupGridCell");
			GameObject iconCellPrefab = Resources.Load<GameObject>("UGUI/PaidShop/PickupIconCell");

			var gridCell = Instantiate<GameObject>(gridCellPrefab, contentScroll.content);
			var gridCellField = gridCell.GetComponent<PaidShopPickupGridCell>();

			gridCellField.titleText.text = StringTable.GetStringTable(StringTable.TableData.PaidShopPickupTitle);
			gridCellField.descriptionText.text = StringTable.GetStringTable(StringTable.TableData.PaidShopPickupDescription);

			List<GachaDetailInfo> webViewList = new List<GachaDetailInfo>();
			List<GachaDetailInfo> freeGachaInfoList = new List<GachaDetailInfo>();

			if (gachaInfos != null)
			{
				// RemoveAll changes the caller's list by moving free and web-view entries into
				// their own lists in their original order. For example, [A normal, B free, C
				// web-view, D normal] leaves [A, D], free [B] and web-view [C], and the
				// InsertRange below makes it [C, A, D].
				gachaInfos.RemoveAll(info =>
				{
					if (info.category_id == GachaCategory.Free)
					{
						freeGachaInfoList.Add(info);
						return true;
					}
					else if (info.category_id == GachaCategory.WebView)
					{
						webViewList.Add(info);
						return true;
					}

					return false;
				});

				gachaInfos.InsertRange(0, webViewList);

				for (var i = 0; i < gachaInfos.Count; i++)
				{
					GameObject iconCellObject = Instantiate<GameObject>(iconCellPrefab, gridCellField.gridRoot.transform);
					PaidShopPickupIconCell iconCellField = iconCellObject.GetComponent<PaidShopPickupIconCell>();

					iconCellField.SetInfo(gachaInfos[i]);
					iconCellField.onClick.AddListener(onClickIcon.Invoke);

					iconCells.Add(iconCellField);
				}
			}

			if (productInfos != null)
			{
				for (var i = 0; i < productInfos.Count; i++)
				{
					GameObject iconCellObject = Instantiate<GameObject>(iconCellPrefab, gridCellField.gridRoot.transform);
					PaidShopPickupIconCell iconCellField = iconCellObject.GetComponent<PaidShopPickupIconCell>();

					iconCellField.SetInfo(productInfos[i]);
					iconCellField.onClick.AddListener(onClickIcon.Invoke);

					iconCells.Add(iconCellField);
				}
			}

			// Free entries come last; the list stays empty when gachaInfos is null.
			for (var i = 0; i < freeGachaInfoList.Count; i++)
			{
				var freeGachaInfo = freeGachaInfoList[i];

				GameObject iconCellObject = Instantiate<GameObject>(iconCellPrefab, gridCellField.gridRoot.transform);
				PaidShopPickupIconCell iconCellField = iconCellObject.GetComponent<PaidShopPickupIconCell>();

				iconCellField.SetInfo(freeGachaInfo);
				iconCellField.onClick.AddListener(onClickIcon.Invoke);

				iconCells.Add(iconCellField);

				// The badge is set from the current state, and the listener updates it on later
				// spin changes.
				iconCellField.SetBadgeEnable(freeData.isRemaining);
				freeData.onSpinChanged.AddListener(iconCellField.SetBadgeEnable);
			}
		}
	}
}
