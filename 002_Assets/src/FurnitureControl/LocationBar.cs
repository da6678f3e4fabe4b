/*
 * A highlight bar for one pedestal placement slot. Setting MetaData stores the slot and labels the
 * bar with its placement number and the furniture name, or with the "no object" string when the
 * furniture has no element.
 */
using System;
using UnityEngine;

namespace FurnitureControl
{
    public class LocationBar : HighlightBarBase
    {
        [SerializeField] private UILabel m_name_label;
        private BarMetaData m_meta_data;

        public override System.Object MetaData
        {
            get { return m_meta_data; }

            set
            {
                // The cast throws if the value is not a BarMetaData.
                m_meta_data = (BarMetaData)value;

                FurnitureElement element = m_meta_data.accessory.furniture.furniture_element;
                if (element != null) { m_name_label.text = String.Format(StringTable.GetStringTable(StringTable.TableData.NoNumber_Furniture_Placement), m_meta_data.accessory.placement_no, element.name); }
                else { m_name_label.text = String.Format(StringTable.GetStringTable(StringTable.TableData.NoNumber_Furniture_Placement), m_meta_data.accessory.placement_no, StringTable.GetStringTable(StringTable.TableData.No_Object)); }
            }
        }

        /// <summary>
        /// Pairs a slot's accessory data with the transform it sits at; LocationBarCommand.Execute
        /// copies both into the select manager.
        /// </summary>
        public class BarMetaData
        {
            public GuildRoom.Accessory accessory;
            public Transform transform;
        }
    }
}
