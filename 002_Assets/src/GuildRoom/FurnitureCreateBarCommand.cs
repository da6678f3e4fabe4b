/*
 * Handles a click on a furniture production bar. It records the bar's situation in the selection
 * manager, then opens a window chosen from the slot's state and the authority flag.
 */
using System;
using UnityEngine;

namespace GuildRoom
{
	public class FurnitureCreateBarCommand : ButtonCommandComponent
	{
		IWindowFactory m_window_factory;
		
		GameObject m_window_object;

		bool m_authority;

		ISelectProductionSituationManager m_select_situation_manager;

		public void Set(GameObject window_object, IWindowFactory window_factory, bool authority, ISelectProductionSituationManager select_situation_manager)
		{
			m_window_object = window_object;
			m_window_factory = window_factory;
			m_authority = authority;
			m_select_situation_manager = select_situation_manager;
		}
		
		public override void Execute()
		{
			var bar_meta_data = (FurnitureCreateBar.BarMetaData)gameObject.GetComponent<FurnitureCreateBar>().MetaData;
			m_select_situation_manager.situation = bar_meta_data.situation; 

			int next_window = 0;
			// An open slot with no recipe opens lock start, and an unfinished job opens shortening
			// regardless of authority. A finished job or closed slot needs authority; without it
			// next_window stays 0 and the current window is kept.
			if (bar_meta_data.situation.is_open)
			{
				if (bar_meta_data.situation.recipe_id == 0)
				{
					next_window = WindowType.LOCK_START;
				}
				else if (bar_meta_data.situation.finish_time > DateTime.Now)
				{
					next_window = WindowType.SHORTENING;
				}
				else if (m_authority)
				{
					next_window = WindowType.TAKE;
				}
			}
			else if (m_authority)
			{
				next_window = WindowType.YES_NO_FRAME_EXTENSION_CREATE;
			}

			if (next_window != 0)
			{
				GameObject.DestroyImmediate(m_window_object);
				m_window_factory.CreateWindow(next_window);
			}
		}
	}
}
