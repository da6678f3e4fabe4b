/*
 * A Dropdown that recycles its popup objects instead of destroying them. On close, the Destroy
 * overrides deactivate the blocker, the list and its items, reparent them under this dropdown, and
 * cache them. On the next open, the Create overrides reactivate and reparent the cached objects.
 * They fall back to base creation when nothing is cached.
 */
using System.Collections.Generic;
using UnityEngine.EventSystems;


namespace UnityEngine.UI
{
	[AddComponentMenu("UI/ReuseDropdown", 36)]
	[RequireComponent(typeof(RectTransform))]
	public class ReuseDropdown : Dropdown
	{
		protected GameObject cacheBlocker { get; set; }
		protected GameObject cacheDropdownList { get; set; }
		protected List<DropdownItem> cacheDropdownItemList { get; set; }

		// Blocker
		protected override GameObject CreateBlocker(Canvas rootCanvas)
		{
			// The Unity object bool check also treats a destroyed cached object as missing, so a
			// fresh blocker is created instead.
			if (!this.cacheBlocker)
			{
				return base.CreateBlocker(rootCanvas);
			}

			this.cacheBlocker.SetActive(true);
			// Passing false keeps the cached object's local layout values instead of preserving
			// its world position.
			this.cacheBlocker.transform.SetParent(rootCanvas.transform, false);

			return this.cacheBlocker;
		}

		// DropdwonList
		protected override GameObject CreateDropdownList(GameObject template)
		{
			if (!this.cacheDropdownList)
			{
				return base.CreateDropdownList(template);
			}

			this.cacheDropdownList.transform.SetParent(template.transform.parent, false);
			this.cacheDropdownList.SetActive(true);
			return this.cacheDropdownList;
		}

		// Item
		protected override DropdownItem CreateItem(DropdownItem itemTemplate)
		{
			// With nothing pooled yet, on the first open or when there are more options than
			// cached items, a new item is built.
			if (this.cacheDropdownItemList == null || this.cacheDropdownItemList.Count <= 0)
			{
				return base.CreateItem(itemTemplate);
			}

			// Items are taken from the end: with 3 cached, index 2 is reused and 2 remain for the
			// next option.
			int index = (this.cacheDropdownItemList.Count - 1);
			var item = this.cacheDropdownItemList[index];
			this.cacheDropdownItemList.RemoveAt(index);
			item.transform.SetParent(itemTemplate.transform.parent, false);
			item.gameObject.SetActive(true);
			return item;
		}

		// Blocker
		protected override void DestroyBlocker(GameObject blocker)
		{
			blocker.transform.SetParent(this.transform, false);
			blocker.gameObject.SetActive(false);
			this.cacheBlocker = blocker;
		}

		// DropdownList
		protected override void DestroyDropdownList(GameObject dropdownList)
		{
			// Only active items are pooled; the inactive one left in the list is reactivated below
			// and stays with the cached list.
			var items = dropdownList.GetComponentsInChildren<DropdownItem>(false);
			for (int i = 0; i < items.Length; ++i)
			{
				this.EscapeItem(items[i]);
			}
			var hideItem = dropdownList.GetComponentInChildren<DropdownItem>(true);
			hideItem.gameObject.SetActive(true);
			// テンプレートとサイズを合わせる
			var templateItem = this.template.GetComponentInChildren<DropdownItem>();
			RectTransform templateRect = templateItem.rectTransform.parent as RectTransform;
			RectTransform rt = hideItem.rectTransform.parent as RectTransform;
			// The content rect is reset to the template's size, so a reused list does not keep the
			// size its previous option count gave it.
			rt.sizeDelta = templateRect.sizeDelta;
			dropdownList.transform.SetParent(this.transform, false);
			dropdownList.gameObject.SetActive(false);
			this.cacheDropdownList = dropdownList;
		}

		/// <summary>
		/// Itemをしまう
		/// </summary>
		private void EscapeItem(DropdownItem item)
		{
			// Drops the listeners attached for the previous opening, so a reused toggle does not
			// fire them along with the new ones.
			item.toggle.onValueChanged.RemoveAllListeners();
			item.transform.SetParent(this.transform, false);
			item.gameObject.SetActive(false);
			if (this.cacheDropdownItemList == null)
			{
				// The pool list is created on the first item put away.
				this.cacheDropdownItemList = new List<DropdownItem>();
			}
			this.cacheDropdownItemList.Add(item);
		}
	}
}
