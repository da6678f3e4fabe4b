/*
 * Keeps a group of switches where turning one on turns all the others off. ChangeOFF turns the
 * whole group off.
 */
using System.Collections.Generic;

public class ExclusionSelectGroup
{
	private List<ISwitch> m_switch_objects = new List<ISwitch>();

	public void AddSwitch(ISwitch switch_object)
	{
		m_switch_objects.Add(switch_object);
	}

	public void AddRange(ISwitch[] switch_objects)
	{
		m_switch_objects.AddRange(switch_objects);
	}

	public void Remove(ISwitch switch_object)
	{
		m_switch_objects.Remove(switch_object);
	}

	/// <summary>
	/// Matches by reference. A switch that is not in the group turns every switch off. It loops
	/// over a copy, so an is_on setter that changes the group cannot break the loop.
	/// </summary>
	public void ChangeON(ISwitch switch_object)
	{
		ISwitch[] array = m_switch_objects.ToArray();
		int i = 0;
		int num = array.Length;
		while (i < num)
		{
			ISwitch switch2 = array[i];
			switch2.is_on = (switch2 == switch_object);
			i++;
		}
	}

	public void ChangeOFF()
	{
		ISwitch[] array = m_switch_objects.ToArray();
		int i = 0;
		int num = array.Length;
		while (i < num)
		{
			ISwitch switch2 = array[i];
			switch2.is_on = false;
			i++;
		}
	}
}
