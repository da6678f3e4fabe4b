/*
 * Shows a team's name and member list, with paging, a back button and cursor focus. SetTeamInfo
 * starts the team info update and, when it completes, fills the title and member bars and rebuilds
 * focus. Tapping a member other than the player opens that player's profile and hides this window
 * until the profile returns. The back button's action comes from SetBackButtonCommand, which
 * relies on the ActionCommandComponent that Awake adds.
 */
namespace PvPRanking
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    public class TeamMemberWindow : UiPanelControl
    {
        [SerializeField]
        private UILabel m_title_label;
        [SerializeField]
        private BarListManager m_member_list;
        [SerializeField]
        private BarPageControl m_page_control;
        [SerializeField]
        private UITextButton m_back_button;
        private UIFocusableComponent m_focus;

        /// <summary>
        /// Loads the team member prefab under the UI root and returns its TeamMemberWindow
        /// component.
        /// </summary>
        public static TeamMemberWindow Create()
        {
            Transform uIRoot = GameSystemBase.UIRoot.transform;
            return CommonApiBase.CreateUi(uIRoot.gameObject, GameConstants.UI_ROOT_PATH, "ui/PvPRanking/TeamMemberWindow", true).GetComponent<TeamMemberWindow>();
        }
        /// <summary>
        /// Your own bar is ignored. Other members hide this window, and the profile callback makes
        /// it visible again.
        /// </summary>
        private void ClickMemberBar(BarBase bar)
        {
            TeamMemberBar.BarMetaData data = (TeamMemberBar.BarMetaData)bar.MetaData;
            int characterNo = data.character_no;
            if (characterNo != PlayerController.inst.fieldPlayer.playerNo)
            {
                FriendProfileExec.Create(delegate (FriendManager.Result result) {
                    base.gameObject.SetActive(true);
                }, characterNo);
                base.gameObject.SetActive(false);
            }
        }

        public void Delete()
        {
            UnityEngine.Object.Destroy(base.gameObject);
        }

        /// <summary>
        /// Cursor order is member bars, page controls, then the back button. It is rebuilt after
        /// each member list update because the bars change.
        /// </summary>
        protected virtual GameObject[] GetFocusObjects()
        {
            List<GameObject> range = new List<GameObject>(this.m_member_list.GetFocusObjects());
            range.AddRange(this.m_page_control.GetFocusObjList().ToArray());
            range.Add(this.m_back_button.gameObject);
            return range.ToArray();
        }

        public TeamMemberWindow()
        {
        }
        protected override void Awake()
        {
            base.Awake();
            this.m_back_button.gameObject.AddComponent<ActionCommandComponent>();
            this.m_back_button.label_text = StringTable.GetStringTable((StringTable.TableData)1);
            this.m_member_list.SetBarClickAction(new Action<BarBase>(this.ClickMemberBar));
        }

        public override void OnBackKey()
        {
            this.OnChildClick(this.m_back_button.gameObject);
        }

        public override void OnChildClick(GameObject component)
        {
            ButtonCommandComponent component2 = component.GetComponent<ButtonCommandComponent>();
            Collider component3 = component.GetComponent<Collider>();
            // A command runs only with a ButtonCommandComponent and an enabled Collider on the
            // object. OnBackKey uses the same check.
            if (((component2 != null) && (component3 != null)) && component3.enabled)
            {
                component2.Execute();
            }
        }
        public void SetBackButtonCommand(Action command)
        {
            ActionCommandComponent component = this.m_back_button.GetComponent<ActionCommandComponent>();
            component.action = command;
        }

        public void SetTeamInfo(ITeamInfoAcquisition team_info)
        {
            GameObject root = base.gameObject;
            // Unity treats a destroyed object as null, so the root check skips UI updates if the
            // window was deleted before the update finished.
            team_info.UpdateStart(delegate {
                if (root != null)
                {
                    this.m_title_label.text = team_info.name;
                    this.m_member_list.meta_datas = team_info.member_list;
                    this.UpdateFocus();
                }
            });
        }

        private void Start()
        {
            this.UpdateFocus();
        }

        private void UpdateFocus()
        {
            if (this.m_focus != null)
            {
                UnityEngine.Object.Destroy(this.m_focus.gameObject);
            }
            // The previous focus object is destroyed first so a refresh never leaves two cursors.
            this.m_focus = UIFocusableComponent.CreateAndSetFocus(this.GetFocusObjects(), UIFocusableComponent.OperationMode.Cursor, base.gameObject);
        }
    }
}
