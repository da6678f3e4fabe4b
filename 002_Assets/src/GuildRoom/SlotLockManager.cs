/*
 * Sends slot lock and unlock requests to the server for the frame of the currently selected
 * production situation, which must be set through select_frame_manager first. Each request raises
 * the connection counter and lowers it again in the callback.
 */
using System;

namespace GuildRoom
{
	public class SlotLockManager : ISlotLockManager
	{
		private ISelectProductionSituationManager		m_select_frame_manager = null;
		
		public ISelectProductionSituationManager select_frame_manager
		{
			set{ m_select_frame_manager = value; }
		}
		
		public UnityEngine.Coroutine LockRelease(Action dst)
		{
			ConnectCounter.GetInstance().PlusCount();
			return CommonApi.GuildRoomHouseSlotLock((ServerApiResult result) => 
			{
				ConnectCounter.GetInstance().MinusCount();
				dst();
			},m_select_frame_manager.situation.frame_index,false);
		}
		public UnityEngine.Coroutine LockStart(Action<bool> dst)
		{
			ConnectCounter.GetInstance().PlusCount();
			return CommonApi.GuildRoomHouseSlotLock((ServerApiResult result) => 
			{
				ConnectCounter.GetInstance().MinusCount();
				// Only LockStart reports success; LockRelease calls back whatever the result.
				dst(result == ServerApiResult.GAMEAPIRESULT_OK);
			},m_select_frame_manager.situation.frame_index,true);
		}
	}
}
