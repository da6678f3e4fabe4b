/*
 * Holds the tips FindAll returns for a player level and a cursor over them that wraps at both
 * ends. Next and Prev move the cursor, GetNext and GetPrev only peek, and each returns null when
 * there are no tips.
 */
using UnityEngine;

public class TipsSelecter
{
	private int m_element_count;

	private int m_index;

	private TipsElement[] m_elements = new TipsElement[0];

	public void SetElements(int player_level)
	{
		m_elements = GlobalResources.instance.tipsData.FindAll(player_level);
		m_element_count = m_elements.Length;
		if (m_element_count >= 1)
		{
			m_index = Random.Range(0, int.MaxValue) % m_element_count;
		}
		else
		{
			m_index = 0;
		}
	}

	public TipsElement Next()
	{
		if (m_element_count < 1)
		{
			return null;
		}
		m_index = (m_index + 1) % m_element_count;
		return m_elements[m_index];
	}

	public TipsElement GetNext()
	{
		if (m_element_count < 1)
		{
			return null;
		}
		int num = (m_index + 1) % m_element_count;
		return m_elements[num];
	}

	public TipsElement Prev()
	{
		if (m_element_count < 1)
		{
			return null;
		}
		// Adding the count first keeps the modulo non-negative: index 0 of 5 gives (0 + 5 - 1) % 5
		// = 4.
		m_index = (m_index + m_element_count - 1) % m_element_count;
		return m_elements[m_index];
	}

	public TipsElement GetPrev()
	{
		if (m_element_count < 1)
		{
			return null;
		}
		int num = (m_index + m_element_count - 1) % m_element_count;
		return m_elements[num];
	}
}
