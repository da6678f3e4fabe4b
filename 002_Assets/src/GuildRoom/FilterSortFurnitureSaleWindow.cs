/*
 * Adds the same sort pull-down to FurnitureSaleWindow. Awake sets the sort caption, and Start
 * registers the list-order and A to Z sorts with the filter-sort bar list. GetFocusObjects appends
 * the sort button's focus objects after all the base sale-window focus groups.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GuildRoom
{
	public class FilterSortFurnitureSaleWindow : FurnitureSaleWindow
	{
		public static readonly string kResourcePath = "ui/GuildRoom/FilterSortFurnitureSaleWindow";
		/// <summary>
		/// ソートの表示
		/// </summary>
		[SerializeField] UILabel m_sort_label;
		/// <summary>
		/// ソートプルダウンリストボタン
		/// </summary>
		[SerializeField] PullDownListButton m_sort_list_button;

		/// <summary>
		/// フィルターソートバーを扱うコンポーネント
		/// </summary>
		[SerializeField] FilterSortBarList m_filter_sort_bar_list;

		protected override void Awake()
		{
			base.Awake();
			
			// Set in Awake after base.Awake, so the caption is in place before any Start method
			// runs.
			m_sort_label.text = StringTable.GetStringTable(StringTable.TableData.FURNITURE_SORT_LABEL);
		}
		
		protected override void Start()
		{
			base.Start();
			
			m_filter_sort_bar_list.SortInit(new []
			{
				new FilterSortBarList.SortInfo(StringTable.GetStringTable(StringTable.TableData.FURNITURE_SORT_LIST), FurnitureBar.GetOrderSort),
				new FilterSortBarList.SortInfo(StringTable.GetStringTable(StringTable.TableData.FURNITURE_SORT_A_Z), FurnitureBar.NameAZSort),
			});
		}
		
		protected override GameObject[] GetFocusObjects()
		{
			// Starts from a copy of the possession list focus objects, then adds page controls,
			// back button, sale list, sale button, check box and filter buttons, with the sort
			// pull-down last.
			List<GameObject> focus_objects = new List<GameObject>(possession_list_focus_objects);
			focus_objects.AddRange(bar_page_control_focus_objects);
			focus_objects.Add(back_button);
			focus_objects.AddRange(sale_list_focus_objects);
			focus_objects.Add(sale_button);
			focus_objects.Add(check_box);
			focus_objects.AddRange(filter_button_focus_objects);
			focus_objects.AddRange(m_sort_list_button.GetFocusObjList().ToArray());

			return focus_objects.ToArray();
		}
	}
}
