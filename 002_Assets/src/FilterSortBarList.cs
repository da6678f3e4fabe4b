/*
 * A pull-down bar list that keeps the full data in all_datas and shows it in the order of the
 * chosen sort. SortInit must be given the named comparisons before a choice can sort anything.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FilterSortBarList : PullDownBarList
{
	[SerializeField]
	private PullDownListButton m_sort_list_button;

	public override object[] meta_datas
	{
		// With a sort button present, the button's callback is run again instead of assigning
		// directly, so new data is re-sorted with the current choice.
		set
		{
			base.all_datas = value;
			if (m_sort_list_button != null)
			{
				m_sort_list_button.ExecuteCallBack();
			}
			else
			{
				base.meta_datas = value;
			}
		}
	}

	public void SortInit(FilterSortBarList.SortInfo[] sort_infos)
	{
		List<string> list = new List<string>();
		foreach (FilterSortBarList.SortInfo sortInfo in sort_infos)
		{
			list.Add(sortInfo.name);
		}
		m_sort_list_button.Init(list, delegate(string selection)
		{
			Comparison<object> comparison = null;
			// The first SortInfo whose name matches is used. An unknown name or a null comparison
			// leaves the data as it is and raises no event.
			int num = Array.FindIndex<FilterSortBarList.SortInfo>(sort_infos, (FilterSortBarList.SortInfo info) => info.name == selection);
			if (num >= 0)
			{
				comparison = sort_infos[num].comparison_algorithm;
			}
			if (comparison != null)
			{
				object[] array = base.all_datas;
				Array.Sort<object>(array, comparison);
				// Assigns through base.meta_datas, so this class's override is skipped and the
				// button callback is not run again.
				base.meta_datas = array;
				if (base.list_chagne_event != null)
				{
					base.list_chagne_event();
				}
			}
		});
	}

	public class SortInfo
	{
		public string name;

		public Comparison<object> comparison_algorithm;

		public SortInfo(string name, Comparison<object> comparison_algorithm)
		{
			this.name = name;
			this.comparison_algorithm = comparison_algorithm;
		}
	}
}
