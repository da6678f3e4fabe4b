/*
 * Adds a sort pull-down to FurnitureListWindow. Start sets the caption and registers two sort
 * choices with the filter-sort bar list. GetFocusObjects inserts the sort button's focus objects
 * among the base window's focus groups.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GuildRoom
{
	public class FilterSortFurnitureListWindow : FurnitureListWindow
	{
		public static readonly string kResourcePath = "ui/GuildRoom/FilterSortFurnitureListWindow";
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

		protected override void Start()
		{
			base.Start();

			transform.SetLocalPosZ(-20f);
			m_sort_label.text = StringTable.GetStringTable(StringTable.TableData.FURNITURE_SORT_LABEL);
			// Each SortInfo pairs a display string with a FurnitureBar comparison; the first entry
			// sorts by list order and the second sorts A to Z by name.
			m_filter_sort_bar_list.SortInit(new []
			{
				new FilterSortBarList.SortInfo(StringTable.GetStringTable(StringTable.TableData.FURNITURE_SORT_LIST), FurnitureBar.GetOrderSort),
				new FilterSortBarList.SortInfo(StringTable.GetStringTable(StringTable.TableData.FURNITURE_SORT_A_Z), FurnitureBar.NameAZSort),
			});
		}
		
		protected override GameObject[] GetFocusObjects()
		{
			// フォーカスの設定オブジェクトはリストビューのフォーカスと各プルダウンのフォーカスオブジェクト
			var focusObjects = new List<GameObject>();
			// Focus objects are gathered in this sequence: pull-downs, sort list, scroll panel,
			// page controls, back button, status preview.
			focusObjects.AddRange(pull_down_focus_objects);
			focusObjects.AddRange(m_sort_list_button.GetFocusObjList().ToArray());
			focusObjects.AddRange(scroll_panel_focus_objects);
			focusObjects.AddRange(bar_page_control_focus_objects);
			focusObjects.Add(back_button);
			focusObjects.AddRange(status_preview_focus_objects);

			return focusObjects.ToArray();
		}
	}
}
