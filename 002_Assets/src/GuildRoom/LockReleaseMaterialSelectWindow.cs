/*
 * Material select window that passes a slot lock manager down to its serialized lock-release
 * furniture creation UI, which must be assigned in the prefab; kResourcePath names its UI
 * resource.
 */
using UnityEngine;

namespace GuildRoom
{
	public class LockReleaseMaterialSelectWindow : MaterialSelectWindow
	{
		[SerializeField] private LockReleaseFurnitureCreateUI	m_lock_release_furniture_create = null;

		public static readonly string kResourcePath = "ui/GuildRoom/LockReleaseMaterialSelectWindow";
		protected override void Awake()
		{
			base.Awake();
		}

		public void SetSlotLockManager(ISlotLockManager slot_lock_manager)
		{
			m_lock_release_furniture_create.SetSlotLockManager(slot_lock_manager);
		}
	}
}
