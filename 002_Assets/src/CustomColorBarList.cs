/*
 * Keeps one color and alpha for every bar the list shows. SetColor and SetAlpha store the value
 * and push it to the current bars. RecreateBar applies the stored values to the bars the base
 * class rebuilds, so bars created later match as well.
 */
using System.Collections.Generic;
using UnityEngine;

public class CustomColorBarList : global::BarListManager
{
	[SerializeField]
	private CustomColorBar m_custom_color_bar_prefab;

	[SerializeField]
	private Color m_bar_color = Color.white;

	[SerializeField]
	private float m_bar_alpha = 1f;

	/// <summary>
	/// Starts empty so SetColor and SetAlpha do nothing before the first RecreateBar.
	/// </summary>
	private CustomColorBar[] m_custom_color_bar_list = new CustomColorBar[0];

	public CustomColorBar dynamic_size_bar_prefab
	{
		set
		{
			bar_prefab = value;
			m_custom_color_bar_prefab = value;
		}
	}

	public void SetColor(Color color)
	{
		m_bar_color = color;
		foreach (CustomColorBar customColorBar in m_custom_color_bar_list)
		{
			customColorBar.SetColor(color);
		}
	}

	public void SetAlpha(float alpha)
	{
		m_bar_alpha = alpha;
		foreach (CustomColorBar customColorBar in m_custom_color_bar_list)
		{
			customColorBar.SetAlpha(alpha);
		}
	}

	protected override void RecreateBar(int start_index)
	{
		base.RecreateBar(start_index);
		List<global::BarBase> barList = base.bar_list;
		int count = barList.Count;
		// Rebuilt after base.RecreateBar because the base list can change length.
		m_custom_color_bar_list = new CustomColorBar[count];
		for (int i = 0; i < count; i++)
		{
			CustomColorBar customColorBar = barList[i].GetComponent<CustomColorBar>();
			m_custom_color_bar_list[i] = customColorBar;
			customColorBar.SetColor(m_bar_color);
			customColorBar.SetAlpha(m_bar_alpha);
		}
	}
}
