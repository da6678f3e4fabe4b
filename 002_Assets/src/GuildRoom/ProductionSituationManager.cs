/*
 * Keeps a list of production slot states for guild room housing, rebuilt from the server's slot
 * info on each update. Slots in use or empty become open situations. After them, only the first
 * slot that is locked but may be opened is added as a closed situation, and only when the
 * authority manager reports authority. The callback runs once the list is rebuilt.
 */
using System;
using System.Collections.Generic;

namespace GuildRoom
{
	public class ProductionSituationManager : IProductionSituationManager
	{
		IAuthorityManager							m_authority_manager	= null;
		List<ProductionSituation>					m_situations 		= new List<ProductionSituation>();
		
		public ProductionSituationManager(IAuthorityManager authority_manager)
		{
			m_authority_manager = authority_manager;
		}
		
		public ProductionSituation[]				situations
		{
			// Returns a copy, so callers cannot change the stored list.
			get{ return m_situations.ToArray(); }
		}
		
		public ProductionSituation					GetSituation(int frame_index)
		{
			ProductionSituation situation = null;
			// The first situation with that frame index is used; null is returned if none matches.
			int index = m_situations.FindIndex(situation_ => situation_.frame_index == frame_index);
			if(index >= 0)
			{
				situation = m_situations[index];
			}
			return situation;
		}
		public UnityEngine.Coroutine UpdateProductionSituation(System.Action dst)
		{
			return CommonApi.GuildRoomHouseSlotInfoGet((GuildRoomHouseSlotInfo[] infos) => 
			{
				// Clearing first means slots missing from a new response drop out of the list.
				m_situations.Clear();
				foreach(GuildRoomHouseSlotInfo info in infos)
				{
					if(!(info.state == GuildRoomHouseSloteState.HOUSNG_SLOT_STATE_USE || info.state == GuildRoomHouseSloteState.HOUSNG_SLOT_STATE_EMPTY))
					{
						continue;
					}
					ProductionSituation situation	= new ProductionSituation();
					situation.frame_index			= info.slot_index;
					situation.recipe_id				= info.recipe_no;
					// Finish time is local now plus the remaining seconds, e.g. 90 seconds left
					// gives now plus 1 minute 30.
					situation.finish_time			= DateTime.Now + new TimeSpan(0,0,info.left_time);
					situation.is_open				= true;
					m_situations.Add(situation);
				}
				foreach(GuildRoomHouseSlotInfo info in infos)
				{
					if(info.state != GuildRoomHouseSloteState.HOUSNG_SLOT_STATE_LOCK_ENABLE_OPEN || !m_authority_manager.authority)
					{
						continue;
					}
					ProductionSituation situation	= new ProductionSituation();
					situation.frame_index			= info.slot_index;
					situation.recipe_id				= info.recipe_no;
					situation.finish_time			= DateTime.Now + new TimeSpan(0,0,info.left_time);
					situation.is_open				= false;
					m_situations.Add(situation);
					// Stops after one, so at most one closed slot is offered.
					break;
				}
				dst();
			});
		}
	}
}
