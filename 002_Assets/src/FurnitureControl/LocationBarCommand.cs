/*
 * Runs when a location bar is picked. It copies the bar's slot and transform into the select and
 * rotate managers, then enables or greys out the placement and rotation buttons. Both managers
 * must be set before Execute, is_selected or is_empty is used, while the buttons and labels may be
 * left unset.
 */
using UnityEngine;

namespace FurnitureControl
{
    public class LocationBarCommand : IBarCommand
    {
        private ISelectAccessoryManager m_select_accessory_manager = null;
        private IRotateAccessoryManager m_rotate_accessory_manager = null;

        private UIButton m_placement_button = null;
        private UILabel m_placement_button_label = null;

        private UIButton m_rotation_button = null;
        private UILabel m_rotation_button_label = null;

        private int m_rest_amount = 0;

        public ISelectAccessoryManager select_accessory_manager { set { m_select_accessory_manager = value; } }
        public IRotateAccessoryManager rotate_accessory_manager { set { m_rotate_accessory_manager = value; } }

        /// <summary>
        /// Becomes true once Execute has stored a slot transform.
        /// </summary>
        public bool is_selected { get { return (m_select_accessory_manager.transform != null); } }
        /// <summary>
        /// A furniture id of zero or below marks an empty slot.
        /// </summary>
        public bool is_empty { get { return (m_select_accessory_manager.accessory.furniture.id <= 0); } }

        public UIButton placement_buttom { set { m_placement_button = value; } }
        public UILabel placement_buttom_label { set { m_placement_button_label = value; } }

        public UIButton rotation_buttom { set { m_rotation_button = value; } }
        public UILabel rotation_buttom_label { set { m_rotation_button_label = value; } }

        public int rest_amount { set { m_rest_amount = value; } }

        public void Execute(BarBase bar)
        {
            LocationBar.BarMetaData meta_data = (LocationBar.BarMetaData)bar.MetaData;

            m_select_accessory_manager.transform = meta_data.transform;
            m_select_accessory_manager.accessory = meta_data.accessory;
            m_rotate_accessory_manager.accessory = meta_data.accessory;

            // Placement is allowed when the slot is already filled, so it can be swapped or
            // cleared, or when placements remain. For example, an empty slot with rest_amount 0
            // gives false and a greyed-out button.
            bool placement_valid = (meta_data.accessory.furniture.id > 0 || m_rest_amount > 0);
            if (m_placement_button != null) { m_placement_button.isEnabled = placement_valid; }
            if (m_placement_button_label != null) { m_placement_button_label.color = (placement_valid ? Color.white : Color.gray); }

            // Rotation needs a piece in the slot, whatever the remaining count.
            bool rotation_valid = (meta_data.accessory.furniture.id > 0);
            if (m_rotation_button != null) { m_rotation_button.isEnabled = rotation_valid; }
            if (m_rotation_button_label != null) { m_rotation_button_label.color = (rotation_valid ? Color.white : Color.gray); }
        }
    }
}
