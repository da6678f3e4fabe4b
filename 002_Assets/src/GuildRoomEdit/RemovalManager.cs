/*
 * Takes the furniture stored in the furniture property out of the room and returns it to the
 * warehouse. Removal first detaches it from parent accessory lists found by walking up its display
 * object's transforms. It then removes it from the edit manager and grid world, and adds it to the
 * warehouse along with each accessory whose id is above 0. Its own accessory list is cleared
 * before dst is called.
 */
using System;

namespace GuildRoomEdit
{
	public class RemovalManager : IRemovalManager
	{
		private GuildRoom.Furniture m_furniture;
		private IEditManager m_edit_manager;
		private IFurnitureMoveManager m_move_manager;
		private IFurnitureWarehouseManager m_warehouse_manager;

		public RemovalManager(IEditManager edit_manager, IFurnitureMoveManager move_manager, IFurnitureWarehouseManager warehouse_manager)
		{
			m_edit_manager = edit_manager;
			m_move_manager = move_manager;
			m_warehouse_manager = warehouse_manager;
		}

		public GuildRoom.Furniture furniture
		{
			get
			{
				return this.m_furniture;
			}
			set
			{
				this.m_furniture = value;
			}
		}

		public void Removal(Action dst)
		{
			// With no furniture set, it returns without calling dst.
			if (m_furniture == null)
			{
				return;
			}
			FurnitureObject furnitureObject = this.m_edit_manager.GetFurnitureObject(this.m_furniture.uid);
			if (furnitureObject != null)
			{
				CommonApiBase.DoActionRecursivelyParent(delegate (UnityEngine.Transform parent)
				{
					FurnitureObject component = parent.GetComponent<FurnitureObject>();
					if (component != null)
					{
						// Removes only the first accessory entry whose uid matches.
						int num = component.furniture.accessorys.FindIndex((GuildRoom.Accessory accessory) => accessory.furniture.uid == m_furniture.uid);
						if (0 <= num)
						{
							component.furniture.accessorys.RemoveAt(num);
						}
					}
				}, furnitureObject.transform);
			}
			this.m_edit_manager.RemovalFurniture(this.m_furniture.uid);
			this.m_move_manager.Remove(this.m_furniture.uid);
			this.m_warehouse_manager.Add(this.m_furniture);
			foreach (GuildRoom.Accessory accessory in this.m_furniture.accessorys)
			{
				if (accessory.furniture.id > 0)
				{
					this.m_warehouse_manager.Add(accessory.furniture);
				}
			}
			this.m_furniture.accessorys.Clear();
			dst(); 
		}
	}
}
