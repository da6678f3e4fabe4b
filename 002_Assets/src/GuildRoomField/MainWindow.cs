/*
 * Top-level farm window, with a scrolling list of frame bars and three side panels (harvest,
 * detail, empty), one of which the bar command shows. Awake creates the MainBarCommand and gives
 * it to the list, so SetFrameSelectManager and SetHarvestManager, which forward to it, only work
 * after Awake. The other setters pass factories, managers, text and seeds on to the panels.
 * Whenever the bars or seeds change, UpdateFocus rebuilds the cursor focus set from the list, the
 * close button and all three panels.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GuildRoomField
{
    public class MainWindow : UiPanelControl
    {
        [SerializeField]
        private UILabel m_title_label;
        [SerializeField]
        private UILabel m_close_button_label;
        [SerializeField]
        private BarListManager m_scroll_panel;
        [SerializeField]
        private DetailWindow m_detail_window;
        [SerializeField]
        private EmptyWindow m_empty_window;
        [SerializeField]
        private HarvestWindow m_harvest_window;
        [SerializeField]
        private GameObject m_helpBookButton;

        public static readonly string kResourcePath = "ui/GuildRoomField/MainWindow";

        public MainWindow() { }

        public string title_text { set { m_title_label.text = value; } }

        private UIFocusableComponent m_focus;
        private MainBarCommand m_main_bar_command;
        private HelpBookElement m_helpBookElement;

        protected override void Awake()
        {
            base.Awake();
            
            // The same instance goes to the list and to the field, so later setters reach the
            // command that handles bar clicks.
            m_scroll_panel.bar_command = m_main_bar_command = new MainBarCommand(m_harvest_window, m_detail_window, m_empty_window);
        }

        public void SetWindowFactory(IWindowFactory factory)
        {
            m_detail_window.SetWindowFactory(factory);
            m_empty_window.SetWindowFactory(factory);
            m_harvest_window.SetWindowFactory(factory);
        }

        public void SetFrameSelectManager(ISelectFrameManager select_frame_manager)
        {
            m_main_bar_command.select_frame_manager = select_frame_manager;
        }

        public void SetHarvestManager(IHarvestManager harvest_manager)
        {
            m_main_bar_command.harvest_manager = harvest_manager;
        }

        public void SetPlantManager(IPlantManager plant_manager)
        {
            m_empty_window.SetPlantManager(plant_manager);
        }

        public void SetText(ITextManager text_manager)
        {
            m_empty_window.message_text = text_manager.item_select_text;
        }

        /// <summary>
        /// The help book is loaded only when the invite entry exists and is enabled; otherwise the
        /// help button is hidden.
        /// </summary>
        public void SetHelpBookElement(UiWindowNameEnum name)
        {
            var content_invite = GlobalResources.instance.contentInviteData.Find(name);
            if(content_invite.HasValue ){
                if(content_invite.Value.isEnable){
                    m_helpBookElement = GlobalResources.instance.helpBookData.find(content_invite.Value.help_book_id);
                }
            }
            // A help book loaded by an earlier call stays set, and in that case the button is left
            // visible.
            if(m_helpBookElement == null){
                m_helpBookButton.SetActive(false);
            }
        }

        public void CloseRightWindow()
        {
            m_detail_window.gameObject.SetActive(false);
            m_empty_window.gameObject.SetActive(false);            
            m_harvest_window.gameObject.SetActive(false);
        }

        private void Start()
        {
            m_close_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
            // Closing destroys this window's parent object, not just this panel.
            m_close_button_label.transform.parent.gameObject.AddComponent<CloseWindowComponent>().destroy_object = this.transform.parent.gameObject;
            m_close_button_label.text = StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_0_Back);

            m_helpBookButton.AddComponent<UiComponentControl>().panelControll = this;
            m_helpBookButton.AddComponent<ActionCommandComponent>().action = new System.Action(OnClickHelpBook);

            UpdateFocus();
        }

        public void SetFrameSituations(FrameSituation[] situations)
        {
            MainBar.BarMetaData[] datas = new MainBar.BarMetaData[situations.Length];
            // The loop runs backwards, but each entry keeps the index of its situation, so the
            // bars stay in input order.
            for (int i = datas.Length - 1; i >= 0; --i)
            {
                datas[i] = new MainBar.BarMetaData{
                    situation = situations[i]
                };
            }
            m_scroll_panel.meta_datas = datas;
            // Selecting the first bar runs MainBarCommand for it, so the side panel shows the
            // first frame at once.
            m_scroll_panel.FirstBarClick();
            UpdateFocus();
        }

        public void SetPossessionSeeds(PossessionSeedInfo[] seeds)
        {
            m_empty_window.SetSeeds(seeds);
            UpdateFocus();
        }

        public override void OnChildClick(GameObject component)
        {
            ButtonCommandComponent command = component.GetComponent<ButtonCommandComponent>();
            if (command != null)
            {
                command.Execute();
            }
        }

        public override void OnBackKey()
        {
            // Runs the close button's command through the same ButtonCommandComponent lookup that
            // OnChildClick uses for taps.
            m_close_button_label.transform.parent.gameObject.GetComponent<ButtonCommandComponent>().Execute();
        }

        private void OnClickHelpBook()
        {
            if (m_helpBookElement == null){
                return;
            }
            // The window is hidden while help is open and shown again when help closes, whatever
            // the callback's result.
            this.gameObject.SetActive(false);
            HelpContentExec window = HelpContentExec.Create( delegate(bool res){
                this.gameObject.SetActive(true);
            }, m_helpBookElement );
        }

        private void UpdateFocus()
        {
            List<GameObject> list = new List<GameObject>(m_scroll_panel.GetFocusObjects());
            list.Add(m_close_button_label.transform.parent.gameObject);
            list.AddRange(m_harvest_window.GetFocusObjects());
            list.AddRange(m_detail_window.GetFocusObjects());
            list.AddRange(m_empty_window.GetFocusObjects());
            // The old focus object is destroyed immediately, so only one focus component is live
            // when the new one is created.
            if (m_focus != null) DestroyImmediate(m_focus.gameObject);

            m_focus = UIFocusableComponent.CreateAndSetFocus(list.ToArray(), UIFocusableComponent.OperationMode.Cursor, this.gameObject);
        }
    }
}
