/*
 * Puts a chosen furniture piece into a pedestal slot or clears that slot. Its state comes from
 * separate setters: pedestal from UIClient.SetFurnitureObject, transform and accessory from
 * LocationBarCommand.Execute, and furniture from the WindowFactory choice window.
 * PlacementAccessory then returns any old piece to the warehouse, takes the new one out, updates
 * the pedestal's accessory list, and has the edit manager spawn or remove objects before dst is
 * called.
 */
using System.Collections.Generic;
using GuildRoomEdit;
using UnityEngine;

namespace FurnitureControl
{
    public class PlacementAccessoryManager : IPlacementAccessoryManager, ISelectAccessoryManager, ISelectFurnitureManager
    {
        private IEditManager m_edit;
        private IFurnitureWarehouseManager m_warehouse;
        private GuildRoom.Furniture m_pedestal;
        private GuildRoom.Accessory m_placement_info;
        private GuildRoom.Furniture m_placement_furniture;
        private Transform m_location;

        public Transform transform { get { return m_location; } set { m_location = value; } }
        public GuildRoom.Accessory accessory { get { return m_placement_info; } set { m_placement_info = value; } }
        public GuildRoom.Furniture furniture { get { return m_placement_furniture; } set { m_placement_furniture = value; } }

        public GuildRoom.Furniture pedestal { set { m_pedestal = value; } }

        public PlacementAccessoryManager(IEditManager edit_manager, IFurnitureWarehouseManager warehouse_manager)
        {
            m_edit = edit_manager;
            m_warehouse = warehouse_manager;
        }

        public void PlacementAccessory(System.Action dst)
        {
            // If the slot is occupied, the old piece goes back to the warehouse and its scene
            // object is removed before anything new is placed.
            if (m_placement_info.furniture.id > 0)
            {
                m_warehouse.Add(m_placement_info.furniture);
                m_edit.RemovalAccessoryFurniture(m_placement_info.furniture.uid);
            }

            m_warehouse.Remove(m_placement_furniture);

            // Looks up the slot's entry by placement_no; the result is -1 when the pedestal has no
            // entry for it yet.
            int index = m_pedestal.accessorys.FindIndex(delegate(GuildRoom.Accessory accessory) { return (accessory.placement_no == m_placement_info.placement_no); });

            if (m_placement_furniture.id > 0)
            {
                GuildRoom.Accessory accessory = null;

                // An existing entry is updated in place; otherwise a new entry is appended for
                // this slot.
                if (index >= 0)
                {
                    accessory = m_pedestal.accessorys[index];
                    m_pedestal.accessorys[index].furniture = m_placement_furniture;
                    m_pedestal.accessorys[index].parent_uid = m_pedestal.uid;
                }
                else
                {
                    accessory = new GuildRoom.Accessory();
                    accessory.furniture = m_placement_furniture;
                    accessory.placement_no = m_placement_info.placement_no;
                    accessory.parent_uid = m_pedestal.uid;
                    m_pedestal.accessorys.Add(accessory);
                }

                // Placement completes through the edit manager, and dst runs from its callback.
                m_edit.PlacementAccessory(() => dst(), m_location, accessory);
            }
            else
            {
                // The id-0 choice empties the slot, so its entry is dropped. Since nothing is
                // spawned, dst runs at once.
                if (index >= 0) { m_pedestal.accessorys.RemoveAt(index); }
                m_edit.RemovalAccessoryFurniture(m_placement_info.furniture.uid);
                dst(); 
            }
        }
    }
}
