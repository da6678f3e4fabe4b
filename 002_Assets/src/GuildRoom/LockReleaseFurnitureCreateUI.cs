/*
 * Furniture creation UI whose create and close buttons release a slot lock before changing window.
 */
using UnityEngine;

namespace GuildRoom
{
	public class LockReleaseFurnitureCreateUI : FurnitureCreateUI
	{
		protected override void Awake()
		{
			base.Awake();
			// Immediate destruction removes the stock components at once, so each button ends up
			// with only the lock-release variant added below.
			DestroyImmediate(furniture_create_button.GetComponent<ChangeWindowComponent>());
			DestroyImmediate(close_button.GetComponent<ChangeWindowComponent>());
			furniture_create_button.AddComponent<LockReleaseChangeWindowComponent>().window_object = gameObject;
			close_button.AddComponent<LockReleaseChangeWindowComponent>().window_object = gameObject;
		}
		
		public void SetSlotLockManager(ISlotLockManager slot_lock_manager)
		{
			// Works only after Awake has added these components; before that, GetComponent returns
			// null.
			furniture_create_button.GetComponent<LockReleaseChangeWindowComponent>().slot_lock_manager = slot_lock_manager;
			close_button.GetComponent<LockReleaseChangeWindowComponent>().slot_lock_manager = slot_lock_manager;
		}
	}
}
