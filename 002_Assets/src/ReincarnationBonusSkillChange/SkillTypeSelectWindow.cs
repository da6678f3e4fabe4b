/*
 * Extends the skill selection window into a picker for a new skill type, with an extra bar at the
 * top that shows the skill being changed. SetSkillTypeChangeManager must run before SetSkills or
 * any bar click, because ClickSkillBar reads and writes the manager. The change button opens a
 * yes/no dialog and hides the window. Cancel shows the window again, while yes starts the change
 * through the manager and shows the result in an OK window. After that window is closed, success
 * calls the finished callback, and failure shows this window again if it still exists.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ReincarnationBonusSkillChange
{
    public class SkillTypeSelectWindow : SkillSelectWindow
    {
        #pragma warning disable 400
        [SerializeField]
        private SkillBar m_now_skill_bar;

        [SerializeField]
        private UILabel m_now_skill_type_label;

        [SerializeField]
        private UILabel m_change_destination_label;
        #pragma warning restore 400

        private ISkillTypeChangeManager m_skill_type_change_manager;

        private string m_use_item_name;

        private System.Action m_finished;

        public static SkillTypeSelectWindow Create()
        {
            return CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/ReincarnationBonusSkillChange/SkillTypeSelectWindow").GetComponent<SkillTypeSelectWindow>();
        }

        protected override void Awake()
        {
            base.Awake();

            // Replaces the change command with the confirmation flow and relabels the button as a
            // select button.
            SetChangeButtonCommand(ClickSelectButton);
            SetTitleText(StringTable.GetStringTable(StringTable.TableData.ReincarnationBonusSkillChange_ChangeButton));
            change_button_label_text = StringTable.GetStringTable(StringTable.TableData.ReincarnationBonusSkillChange_SelectButton);
            m_now_skill_type_label.text = StringTable.GetStringTable(StringTable.TableData.ReincarnationBonusSkillChange_NowSkillType);
            m_change_destination_label.text = StringTable.GetStringTable(StringTable.TableData.ReincarnationBonusSkillChange_ChangeDestinationSkillType);
            // Links the current-skill bar to this panel and gives it a command that runs
            // ClickSkillBar with that bar, so it behaves like a list bar.
            m_now_skill_bar.gameObject.AddComponent<UiComponentControl>().panelControll = this;
            m_now_skill_bar.gameObject.AddComponent<ActionCommandComponent>().action = () => ClickSkillBar(m_now_skill_bar);
        }

        public void SetSkillTypeChangeManager(ISkillTypeChangeManager skill_type_change_manager, int target_skill_item_id)
        {
            m_skill_type_change_manager = skill_type_change_manager;
            // Records the source skill and shows it on the current-skill bar; ClickSkillBar
            // compares every later click against this id.
            m_skill_type_change_manager.src_skill_item_id = target_skill_item_id;
            m_now_skill_bar.MetaData = new SkillBar.BarMetaData(target_skill_item_id);
        }

        public void SetUseItemName(string use_item_name)
        {
            m_use_item_name = use_item_name;
        }

        public void SetSkillTypeChangeFinished(System.Action action)
        {
            m_finished = action;
        }

        protected override GameObject[] GetFocusObjects()
        {
            // Puts the current-skill bar first in cursor order, ahead of the list and buttons.
            var objects = new List<GameObject>( new GameObject[] { m_now_skill_bar.gameObject } );
            objects.AddRange(base.GetFocusObjects());
            return objects.ToArray();
        }

        protected override void ClickSkillBar(BarBase bar)
        {
            base.ClickSkillBar(bar);
            var meta_data = (SkillBar.BarMetaData)bar.MetaData;
            // Choosing the current skill again, e.g. source 1200 and a clicked bar with 1200,
            // disables the change button, marks the top bar selected and clears the list
            // selection.
            bool select_flag = meta_data.skill_item_id == m_skill_type_change_manager.src_skill_item_id;
            change_button_enabled = !select_flag;
            m_now_skill_bar.IsSelected = select_flag;
            if (select_flag) {
                skill_list.ResetSelectedFlags();
            }
            // Written for every click, including when the source skill itself is chosen.
            m_skill_type_change_manager.change_bonus_skill_item_id = meta_data.skill_item_id;
        }

        private void ClickSelectButton()
        {
            // Kept in a local so the callback can test whether the window was destroyed, since a
            // destroyed Unity object compares as false.
            GameObject game_object = gameObject;
            YesNoWindowWithMultiMessage.Create((bool result) =>
            {
                if (result) {
                    this.ClickSkillTypeChangeDialogYesButton();
                }
                else if (game_object) {
                    this.Show();
                }
            },
            "ui/ReincarnationBonusSkillChange/SkillTypeChangeDialog",
            GameSystemBase.UIRoot.gameObject,
            StringTable.GetStringTable(StringTable.TableData.ReincarnationBonusSkillChange_ChangeButton),
            new string[]
            {StringTable.GetStringTable(StringTable.TableData.ReincarnationBonusSkillChange_SkillChangeDialog_DialogMessage1), 
             string.Format(StringTable.GetStringTable(StringTable.TableData.ReincarnationBonusSkillChange_SkillChangeDialog_DialogMessage2_Format), m_use_item_name)},
            StringTable.GetStringTable(StringTable.TableData.ReincarnationBonusSkillChange_ChangeButton),
            StringTable.GetStringTable(StringTable.TableData.CommonCancel)
            );
            // Hidden while the dialog is open; the cancel branch above shows it again.
            this.Hide();
        }

        private void ClickSkillTypeChangeDialogYesButton()
        {
            var game_object = gameObject;
            m_skill_type_change_manager.ChangeSkillTypeStart((ServerApiResult result, string message) => 
            {
                OKWindowWithMultiMessage.Create(() =>
                {
                    // On success with no finished callback set, nothing more happens and the
                    // window stays hidden.
                    if (result == ServerApiResult.GAMEAPIRESULT_OK) {
                        if (m_finished != null) {
                            m_finished();
                        }
                    }
                    else if (game_object) {
                        this.Show();
                    }
                }, StringTable.GetStringTable(StringTable.TableData.ReincarnationBonusSkillChange_ChangeButton), message);
            });
        }
    }
}
