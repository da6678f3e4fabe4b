/*
 * Window-change button that, when a slot lock manager is set, first releases the lock and only
 * then runs the normal window change.
 */
using UnityEngine;

namespace GuildRoom
{
	public class LockReleaseChangeWindowComponent : ChangeWindowComponent
	{
		private ISlotLockManager			m_slot_lock_manager				= null;

		public ISlotLockManager				slot_lock_manager
		{
			set{ m_slot_lock_manager = value; }
		}
		public override void Execute()
		{
			if(m_slot_lock_manager != null)
			{
				m_slot_lock_manager.LockRelease(base.Execute);
			}
			else
			{
				base.Execute();
			}
		}
	}
}
