/*
 * Shows a list of skill bars and, for the bar picked, a detail bar, a scrollable description and a
 * change button. Clicking a bar stores its skill item id, fills the detail side from the global
 * skill item data and enables the change button. The back and change buttons each get an
 * ActionCommandComponent in Awake, and callers set their actions afterwards through
 * SetBackButtonCommand and SetChangeButtonCommand. Clicks on children go through OnChildClick,
 * which runs a command only when the object also has an enabled collider. The cursor focus set is
 * rebuilt on Start and on every SetSkills, and subclasses extend the focus order and the bar click
 * handling.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ReincarnationBonusSkillChange
{
    public class SkillSelectWindow : UiPanelControl
    {
        #pragma warning disable 649
        [SerializeField]
        private UILabel m_left_title_label;

        [SerializeField]
        private BarListManager m_skill_list;

        [SerializeField]
        private UITextButton m_back_button;

        [SerializeField]
        private UILabel m_right_title_label;

        [SerializeField]
        private SkillBar m_skill_bar;

        [SerializeField]
        private UILabel m_description_label;

        [SerializeField]
        private UIDraggablePanel m_description_panel;

        [SerializeField]
        private BoxCollider m_description_collider;

        [SerializeField]
        private UITextButton m_change_button;
        #pragma warning restore 649

        private UIFocusableComponent m_focus;

        /// <summary>
        /// Id of the bar last clicked; SetSkills resets it to 0 before clicking the first bar.
        /// </summary>
        private int m_select_skill_item_id;

        public static SkillSelectWindow Create()
        {
            // Instantiates the prefab under the UI root and returns its SkillSelectWindow
            // component.
            return CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/ReincarnationBonusSkillChange/SkillSelectWindow").GetComponent<SkillSelectWindow>();
        }

        protected string change_button_label_text { set { m_change_button.label_text = value; } }

        protected bool change_button_enabled { set { m_change_button.is_enabled = value; } }

        protected BarListManager skill_list { get { return m_skill_list; } }

        public int select_skill_item_id { get { return m_select_skill_item_id; } }

        protected override void Awake()
        {
            base.Awake();

            // The command components must exist before SetBackButtonCommand or
            // SetChangeButtonCommand run, because those setters find them with GetComponent.
            m_back_button.gameObject.AddComponent<ActionCommandComponent>();
            m_change_button.gameObject.AddComponent<ActionCommandComponent>();
            m_back_button.SetPanelControl(this);
            m_change_button.SetPanelControl(this);
            m_skill_list.SetBarClickAction(ClickSkillBar);
            m_back_button.label_text = StringTable.GetStringTable(StringTable.TableData.CommonBack);
            m_right_title_label.text = StringTable.GetStringTable(StringTable.TableData.ReincarnationBonusSkillChange_Description);
            m_change_button.label_text = StringTable.GetStringTable(StringTable.TableData.ReincarnationBonusSkillChange_ChangeButton);
            // Stays disabled until ClickSkillBar has put a skill on the detail side.
            m_change_button.is_enabled = false;
        }

        public void SetTitleText(string text)
        {
            m_left_title_label.text = text;
        }

        /// <summary>
        /// Clears the old selection, clicks the first bar so the detail side matches the new list,
        /// then rebuilds focus because the bar objects have changed.
        /// </summary>
        public void SetSkills(SkillBar.BarMetaData[] meta_datas)
        {
            m_select_skill_item_id = 0;
            m_skill_list.meta_datas = meta_datas;
            m_skill_list.FirstBarClick();
            UpdateFocus();
        }

        public void SetBackButtonCommand(System.Action command)
        {
            m_back_button.GetComponent<ActionCommandComponent>().action = command;
        }

        public void SetChangeButtonCommand(System.Action command)
        {
            m_change_button.GetComponent<ActionCommandComponent>().action = command;
        }

        private void Start() 
        {
            UpdateFocus();
        }

        private void UpdateFocus()
        {
            // Destroys the previous focus object so that only one focus object exists for this
            // window.
            if(m_focus != null)
            {
                Destroy(m_focus.gameObject);
            }
            m_focus = UIFocusableComponent.CreateAndSetFocus(GetFocusObjects(), UIFocusableComponent.OperationMode.Cursor, gameObject);
        }

        protected virtual GameObject[] GetFocusObjects()
        {
            // Cursor order is the list bars, then back, description area and change button; the
            // subclass puts its own bar in front.
            var objects = new List<GameObject>(m_skill_list.GetFocusObjects());
            objects.AddRange(new GameObject[]
            {
                m_back_button.gameObject,
                m_description_collider.gameObject,
                m_change_button.gameObject,
            });
            return objects.ToArray();
        }
            
        public override void OnChildClick(GameObject component)
        {
            var cmp = component.GetComponent<ButtonCommandComponent>();
            var col = component.GetComponent<Collider>();
            // A missing or disabled collider suppresses the command, so a button disabled this way
            // ignores clicks.
            if (col != null && col.enabled && cmp != null)
            {
                cmp.Execute();
            }
        }

        public override void OnBackKey()
        {
            // The back key takes the same path as a click, so it does nothing while the back
            // button cannot be clicked.
            OnChildClick(m_back_button.gameObject);
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void Delete()
        {
            Destroy(gameObject);
        }

        protected virtual void ClickSkillBar(BarBase bar)
        {
            // The bar's metadata must be a SkillBar.BarMetaData, or the cast throws.
            var meta_data = (SkillBar.BarMetaData)bar.MetaData;
            m_select_skill_item_id = meta_data.skill_item_id;
            m_skill_bar.MetaData = meta_data;

            var info = GlobalResources.instance.skillItemData.find(meta_data.skill_item_id);
            var desc = new SkillDescription(info);
            m_description_label.text = desc.GetDescriptionText();
            // For a collider 200 units high the label is placed at y = 90.
            m_description_label.transform.SetLocalPosY(m_description_collider.size.y / 2f - 10f); // ラベルの余白分ずらす

            // Resets the draggable description panel after its text has been replaced.
            m_description_panel.ResetPosition();
            m_change_button.is_enabled = true;
        }
    }
}
