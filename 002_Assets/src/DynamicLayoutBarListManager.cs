/*
 * Lays out bars of different heights in a vertical stack, reusing a pool of DynamicSizeBar
 * instances. Awake can fill the pool ahead of time, and RecreateBar grows it when needed, binds
 * the visible slice of meta_datas and hides the leftovers. SetWidth changes the width of the
 * pooled bars and stacks them again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DynamicLayoutBarListManager : BarListManager
{
	[SerializeField]
	private DynamicSizeBar m_dynamic_size_bar_prefab;

	/// <summary>
	/// Pool of bars. It only grows, and bars past the visible count are deactivated, not destroyed.
	/// </summary>
	private List<DynamicSizeBar> m_dynamic_size_bar_list = new List<DynamicSizeBar>();

	public DynamicSizeBar dynamic_size_bar_prefab
	{
		set
		{
			bar_prefab = value;
			m_dynamic_size_bar_prefab = value;
		}
	}

	/// <summary>
	/// Width is set before height is read, so each bar is placed by its height at the new width.
	/// For example, heights 30 and 50 give y positions 0 and -30.
	/// </summary>
	public void SetWidth(float width)
	{
		float num = 0f;
		int i = 0;
		int count = m_dynamic_size_bar_list.Count;
		while (i < count)
		{
			DynamicSizeBar dynamicSizeBar = m_dynamic_size_bar_list[i];
			dynamicSizeBar.width = width;
			dynamicSizeBar.transform.localPosition = new Vector3(0f, num, 0f);
			num -= dynamicSizeBar.height;
			i++;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		// A max_bar_count of 0 adds no bars here. RecreateBar then creates one bar per data item.
		if (max_bar_count >= 0)
		{
			m_dynamic_size_bar_list.Clear();
			for (int i = 0; i < max_bar_count; i++)
			{
				DynamicSizeBar dynamicSizeBar = UnityEngine.Object.Instantiate<DynamicSizeBar>(m_dynamic_size_bar_prefab);
				dynamicSizeBar.transform.SetParent(base.transform, false);
				dynamicSizeBar.transform.localScale = Vector3.one;
				dynamicSizeBar.transform.localPosition = Vector3.zero;
				dynamicSizeBar.parentScroll = base.gameObject;
				dynamicSizeBar.gameObject.SetActive(false);
				m_dynamic_size_bar_list.Add(dynamicSizeBar);
			}
		}
	}

	protected override void RecreateBar(int start_index)
	{
		// Number of bars to show. A max_bar_count of 0 or less shows every data item. Otherwise
		// the count is cut so it stops at the end of the data. For example, max 10, 25 items and
		// start 20 give 5 bars.
		int num = max_bar_count;
		int num2 = meta_datas.Length;
		if (num <= 0)
		{
			num = num2;
		}
		else if (num + start_index > num2)
		{
			num = num2 - start_index;
		}
		// If the pool is already big enough this is zero or negative, and no bars are created.
		int num3 = num - m_dynamic_size_bar_list.Count;
		for (int i = 0; i < num3; i++)
		{
			DynamicSizeBar dynamicSizeBar = UnityEngine.Object.Instantiate<DynamicSizeBar>(m_dynamic_size_bar_prefab);
			dynamicSizeBar.transform.SetParent(base.transform, false);
			dynamicSizeBar.transform.localScale = new Vector3(1f, 1f, 1f);
			dynamicSizeBar.parentScroll = base.gameObject;
			m_dynamic_size_bar_list.Add(dynamicSizeBar);
		}
		float num4 = 0f;
		for (int j = 0; j < num; j++)
		{
			int index = start_index + j;
			DynamicSizeBar dynamicSizeBar2 = m_dynamic_size_bar_list[j];
			dynamicSizeBar2.gameObject.SetActive(true);
			dynamicSizeBar2.MetaData = meta_datas[index];
			dynamicSizeBar2.IsSelected = base.is_selected_flags[index];
			dynamicSizeBar2.transform.localPosition = new Vector3(0f, num4, 0f);
			num4 -= dynamicSizeBar2.height;
		}
		// Hides the pooled bars past num so a shorter list leaves no stale rows.
		for (int k = m_dynamic_size_bar_list.Count - 1; k >= num; k--)
		{
			m_dynamic_size_bar_list[k].gameObject.SetActive(false);
		}
		// bar_list is given the whole pool, including the hidden bars.
		base.bar_list = m_dynamic_size_bar_list.ConvertAll<BarBase>((DynamicSizeBar item) => item);
	}
}
