/*
 * Keeps one shared record of the room being edited: its owner, whether it is the layout version,
 * its size id and its field number, plus the edit-related managers other code assigns. SetRoomInfo
 * stores the owner and layout flag at once. It then asks the server for the room's base info and
 * derives the size and field from the room type table. IsMyRoom compares a field number against
 * the stored one. Clear resets the scalar state.
 */
using System;
using GuildRoomEdit;
using GuildRoom;

namespace MyRoomEdit
{
    public class MyRoomEditManager
    {

        /// <summary>
        /// Created on the first GetInstance call and then reused, so every caller shares the same
        /// room state.
        /// </summary>
        static MyRoomEditManager static_instance = null;

        int m_field_no = 0;
        int m_owner = 0;
        int m_room_size = 0;
        bool m_is_layout_room = false;
        IEditManager m_edit_manager = null;
        IFurnitureWarehouseManager m_warehouse_manager = null;
        IFurnitureMoveManager m_move_manager = null;
        FurnitureControl.FurnitureSensor m_furniture_sensor = null;
        Grid3DConverter m_converter = null;

        private MyRoomEditManager() { }

        public static MyRoomEditManager GetInstance()
        {
            if(static_instance == null)
            {
                static_instance = new MyRoomEditManager();
            }

            return static_instance;
        }

        public int room_size { get { return m_room_size; } }
        public int owner { get { return m_owner; } }
        public bool is_layout_room { get { return m_is_layout_room; } }
        public IEditManager edit_manager { get { return m_edit_manager; } set { m_edit_manager = value; } }
        public IFurnitureWarehouseManager warehouse_manager { get { return m_warehouse_manager; } set { m_warehouse_manager = value; } }
        public IFurnitureMoveManager move_manager { get { return m_move_manager; } set { m_move_manager = value; } }
        public FurnitureControl.FurnitureSensor furniture_sensor { get { return m_furniture_sensor; } set { m_furniture_sensor = value; } }
        public Grid3DConverter converter { get { return m_converter; } set { m_converter = value; } }

        /// <summary>
        /// The owner and layout flag are stored before the request returns, so readers can see them
        /// while the room size and field number still hold older values.
        /// </summary>
        public UnityEngine.Coroutine SetRoomInfo(Action dst, int character_id, bool is_layout_room)
        {
            m_owner = character_id;
            m_is_layout_room = is_layout_room;
            return CommonApi.GetMyRoomBaseInfo
                (
                    (result, my_room_base_info) =>
                    {
                        var element = GlobalResources.instance.myRoomTypeData.Find(my_room_base_info.MyRoomType);
                        // If the room type is not in the table, the size and field keep their
                        // previous values (zero after Clear), but dst is still called.
                        if (element != null)
                        {
                            m_room_size = element.room_size_id;
                            // The layout room uses the edit field id, so IsMyRoom then matches the
                            // editing field rather than the normal room field.
                            if (is_layout_room)
                            {
                                m_field_no = element.edit_field_id;
                            }
                            else
                            {
                                m_field_no = element.field_id;
                            }
                        }
                        
                        dst();
                    },
                    character_id
                );
        }

        public bool IsMyRoom(int field_no)
        {
            // Before SetRoomInfo's callback runs, or after Clear, the stored field is 0, so only
            // field 0 matches.
            return m_field_no == field_no;
        }

        public void Clear()
        {
            // Only these four values are reset; the manager, sensor and converter references set
            // through the properties are left unchanged.
            m_field_no = 0;
            m_owner = 0;
            m_room_size = 0;
            m_is_layout_room = false;
        }
    }
}
