/*
 * Rotates the selected accessory by a fixed step. UIClient.Start sets the step to 90 and supplies
 * the edit manager, and LocationBarCommand sets the accessory.
 */
using GuildRoomEdit;
using UnityEngine;

namespace FurnitureControl
{
    public class RotateAccessoryManager : IRotateAccessoryManager
    {
        private IEditManager m_edit_manager;
        private GuildRoom.Accessory m_accessory;
        private int m_angle;

        public IEditManager edit_manager { set { m_edit_manager = value; } }
        public GuildRoom.Accessory accessory { set { m_accessory = value; } }
        public int angle { set { m_angle = value; } }

        public void RotateAccessory()
        {
            if (m_accessory != null)
            {
                int angle = m_accessory.angle;

                // The stored angle wraps at 360; for example, 270 + 90 gives 0.
                angle = (angle + m_angle) % 360;

                m_accessory.angle = angle;

                GuildRoomEdit.FurnitureObject furniture_object = m_edit_manager.GetFurnitureObject(m_accessory.furniture.uid);
                // The rotation is applied as a yaw about the up axis, relative to the parent. A
                // null result skips only the visual change, while the stored angle is already
                // updated.
                if(furniture_object != null) { furniture_object.transform.localRotation = Quaternion.identity * Quaternion.AngleAxis(angle, Vector3.up); }
            }
        }
    }
}
