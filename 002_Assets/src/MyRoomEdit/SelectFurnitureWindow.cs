/*
 * Subclasses the guild-room furniture picker and swaps in its own bar command. When a furniture
 * bar is executed, the command asks a factory for preview info keyed by that furniture's id, shows
 * it in the status preview and keeps the furniture as the window's selection. Awake must run
 * before SetFurnitureStatusPreviewInfoFactory, because it creates the command. A factory must be
 * set before any bar executes.
 */
using UnityEngine;
using UnityEngine.UI;
using UGUI;

namespace MyRoomEdit
{ 
    public class SelectFurnitureWindow : GuildRoomEdit.SelectFurnitureWindow
    {
        public static readonly string kResourcePath = "ui/MyRoomEdit/SelectFurnitureWindow"; 

        public class BarCommand : IBarCommand
        {
            StatusPreviewUI m_status_preview = null;
            GuildRoom.Furniture m_select_furniture = null;
            MyRoom.IStatusPreviewInfoFactory m_furniture_status_preview_info_factory = null;

            public BarCommand(StatusPreviewUI status_preview)
            {
                m_status_preview = status_preview;
            }

            public GuildRoom.Furniture select_furniture { get { return m_select_furniture; } }
            public MyRoom.IStatusPreviewInfoFactory furniture_status_preview_info_factory { set { m_furniture_status_preview_info_factory = value; } }

            public virtual void Execute(BarBase bar)
            {
                var meta = (GuildRoom.FurnitureBar.BarMetaData)bar.MetaData;
                // Needs the factory passed through SetFurnitureStatusPreviewInfoFactory. The
                // preview is filled before the selection changes, so if either call throws, the
                // previous selection stays.
                m_status_preview.SetInfo(m_furniture_status_preview_info_factory.CreateStatusPreviewInfo(meta.furniture.id));
                m_select_furniture = meta.furniture;
            }
        }

        BarCommand m_pattern_bar_command = null;

        public SelectFurnitureWindow()
        {

        }

        /// <summary>
        /// Stays null until a bar has been executed at least once.
        /// </summary>
        public override GuildRoom.Furniture select_furniture { get { return m_pattern_bar_command.select_furniture; } }

        protected override void Awake()
        {
            base.Awake();

            // Built here because status_preview is only passed on after base.Awake has run.
            m_pattern_bar_command = new BarCommand(status_preview);
            SetBarCommand(m_pattern_bar_command);
        }

        public void SetFurnitureStatusPreviewInfoFactory(MyRoom.IStatusPreviewInfoFactory factory)
        {
            m_pattern_bar_command.furniture_status_preview_info_factory = factory;
        }
    }
}
