/*
 * Shows a HUD panel with two pages, one for the guideline mission text and one for the current
 * quest's progress, and decides whether each page and the panel itself are visible. SetQuestData
 * and SetMission fill or clear their page and record in the matching *_Element flag whether it has
 * content, then call UpdateDisp. UpdateDisp combines each flag with its *_Setting check, which is
 * re-read from the UI config, server type, room state and player prefs on every call. Awake sets
 * the button's long-press interval and the page icons, then runs UpdateDisp once, so both pages
 * start hidden.
 */
using System;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using MyRoomEdit;
using GuildRoomEdit;

namespace UGUI
{
    public class ProgressPanel : MonoBehaviour
    {
        /// <summary>
        /// Page is a struct, so the missionPage and questPage getters return copies, but its
        /// members are references, so Delete and Set on a copy still change the shared scene
        /// objects.
        /// </summary>
        [Serializable]
        public struct Page
        {
            public GameObject rootObject;
            public AtlasImage icon;
            public Text titleText;
            public Text messageText;

            public void Delete()
            {
                this.rootObject.SetActive(false);
                this.titleText.text = string.Empty;
                this.messageText.text = string.Empty;
            }

            /// <summary>
            /// The title is shortened with an ellipsis to fit titleText, but the message is not.
            /// The root is activated only after both texts are written.
            /// </summary>
            public void Set(string title, string message)
            {
                this.titleText.text = UIUtil.GetTextWithEllipsis(this.titleText, UIUtil.GetModifiedMessage(title));
                this.messageText.text = UIUtil.GetModifiedMessage(message);
                this.rootObject.SetActive(true);
            }
        }

        [SerializeField] private LongPressButton _button;
        [SerializeField] private Page _missionPage;
        [SerializeField] private Page _questPage;

        /// <summary>
        /// These are hex values without '#', which the format strings add inside
        /// "&lt;color=#...&gt;" rich-text tags: green marks a target that is met and white one that
        /// is not.
        /// </summary>
        private readonly string CLEAR_COLOR = "00FF00";
        private readonly string NORMAL_COLOR = "FFFFFF";

        private LongPressButton button
        {
            get { return this._button; }
        }

        private Page missionPage
        {
            get { return this._missionPage; }
        }

        private Page questPage
        {
            get { return this._questPage; }
        }

        /// <summary>
        /// Stays false until SetQuestData gets usable info, which is why the UpdateDisp call in
        /// Awake hides the quest page.
        /// </summary>
        public bool questDisp_Element
        {
            get;
            private set;
        }

        /// <summary>
        /// PlayerPrefs.GetInt returns 0 for a missing key, so the quest page stays hidden until
        /// "INFO_PANEL_DISP" has been stored as non-zero.
        /// </summary>
        public bool questDisp_Setting
        {
            get
            {
                return SceneManager.inst.mainUIConfig.questProgressPanelEnable &&
                    GameConstants.IsWvWServer(ServerInfo.currentServerInfo.serverGroupNo) == false &&
                    MyRoomEditManager.GetInstance().IsMyRoom(SceneManager.netManager.channelFieldNo) == false &&
                    GuildRoomEditManager.GetInstance().edit_manager == null &&
                    PlayerPrefs.GetInt("INFO_PANEL_DISP") != 0;
            }
        }

        public bool missionDisp_Element
        {
            get;
            private set;
        }

        /// <summary>
        /// Uses the same room and server checks as questDisp_Setting, minus the player-prefs key.
        /// </summary>
        public bool missionDisp_Setting
        {
            get
            {
                return SceneManager.inst.mainUIConfig.missionPanelEnable &&
                    GameConstants.IsWvWServer(ServerInfo.currentServerInfo.serverGroupNo) == false &&
                    MyRoomEditManager.GetInstance().IsMyRoom(SceneManager.netManager.channelFieldNo) == false &&
                    GuildRoomEditManager.GetInstance().edit_manager == null;
            }
        }

        public bool questDisp
        {
            get { return this.questDisp_Element && this.questDisp_Setting; }
        }

        public bool missionDisp
        {
            get { return this.missionDisp_Element && this.missionDisp_Setting; }
        }

        /// <summary>
        /// The whole panel stays active while at least one page would show.
        /// </summary>
        public bool dispDrawer
        {
            get { return this.questDisp || this.missionDisp; }
        }

        /// <summary>
        /// Both events forward the button's own events, so callers can subscribe without access to
        /// the button.
        /// </summary>
        public UnityEvent onClickPanel
        {
            get { return this.button.onClick; }
        }

        public UnityEvent onLongPressPanel
        {
            get { return this.button.onLongPressEnable; }
        }

        private void Awake()
        {
            this.button.LongPressIntervalSeconds = 0.5f;

            AtlasResources.inst.SetMainSpriteAtlas(this.missionPage.icon, "mmap_exclamation");
            AtlasResources.inst.SetMainSpriteAtlas(this.questPage.icon, "mmap_quest");

            this.UpdateDisp();
        }

        /// <summary>
        /// A null info, a missing element or a quest_id of 0 all count as "no quest" and clear the
        /// page. A cleared quest shows a fixed message. Any other quest gets one coloured line per
        /// target, built by kind.
        /// </summary>
        public void SetQuestData(QuestProgressManager.ProgressInfo info)
        {
            if (info == null || info.element == null || info.acceptInfo.quest_id == 0)
            {
                this.questPage.Delete();
                this.questDisp_Element = false;
                this.UpdateDisp();
                return;
            }

            var title = StringTable.GetStringTable(StringTable.TableData.questprogresspanel_title);
            if (info.isCleared)
            {
                this.questPage.Set(title, StringTable.GetStringTable(StringTable.TableData.questprogresspanel_clear));
                this.questDisp_Element = true;
                this.UpdateDisp();
                return;
            }

            var messageBuilder = new StringBuilder();
            var questKind = (QuestElement.QUEST_KIND)info.element.quest_kind;

            // DEF_COL passes both kind checks below, so item lines come first and mob lines
            // follow. A kind not listed here leaves the builder empty, and the page then shows the
            // title over a blank message.
            switch (questKind)
            {
                case QuestElement.QUEST_KIND.DEF_COL:
                case QuestElement.QUEST_KIND.DEFEAT:
                case QuestElement.QUEST_KIND.COLLECT:
                    // 討伐クエスト・両方のクエスト・納品クエスト共通
                    if (questKind != QuestElement.QUEST_KIND.DEFEAT)
                    {
                        // 納品クエスト
                        var targetItems = new QuestTargetInfo[] { info.element.targetItem1, info.element.targetItem2, info.element.targetItem3 };
                        // Entry i of itemCollectCounts is paired by position with targetItem1..3.
                        // Its Value is compared with that target's num.
                        for (int itemIndex = 0; itemIndex < info.itemCollectCounts.Length; itemIndex++)
                        {
                            var targetIndex = info.itemCollectCounts[itemIndex];
                            // A line break goes only between entries, so there is no leading blank
                            // line. Because the builder is shared, DEF_COL also gets a break
                            // between its last item line and its first mob line.
                            if (0 < messageBuilder.Length)
                            {
                                messageBuilder.AppendLine();
                            }

                            // For example, Value 3 against num 5 gives a white "name 3/5". Once
                            // Value reaches 5 the same line turns green.
                            bool isClear = targetIndex.Value >= targetItems[itemIndex].num;
                            messageBuilder.AppendFormat("<color=#{0}>{1} {2}/{3}</color>",
                                isClear ? CLEAR_COLOR : NORMAL_COLOR,
                                targetIndex.Key.jpName,
                                targetIndex.Value.ToString(),
                                targetItems[itemIndex].num.ToString()
                            );
                        }
                    }

                    // Mob lines use the monster's monster_jname and targetMob1..3 in the same way
                    // that item lines use targetItem1..3.
                    if (questKind != QuestElement.QUEST_KIND.COLLECT)
                    {
                        // 討伐クエスト
                        var targetMobs = new QuestTargetInfo[] { info.element.targetMob1, info.element.targetMob2, info.element.targetMob3 };
                        for (int mobIndex = 0; mobIndex < info.mobDefeatCounts.Length; mobIndex++)
                        {
                            var targetIndex = info.mobDefeatCounts[mobIndex];
                            if (0 < messageBuilder.Length)
                            {
                                messageBuilder.AppendLine();
                            }

                            bool isClear = targetIndex.Value >= targetMobs[mobIndex].num;
                            messageBuilder.AppendFormat("<color=#{0}>{1} {2}/{3}</color>",
                                isClear ? CLEAR_COLOR : NORMAL_COLOR,
                                targetIndex.Key.monster_jname,
                                targetIndex.Value.ToString(),
                                targetMobs[mobIndex].num.ToString()
                            );
                        }
                    }
                    break;
                case QuestElement.QUEST_KIND.TUTORIAL:
                    // チュートリアルクエスト
                    messageBuilder.Append(StringTable.GetStringTable(StringTable.TableData.questprogresspanel_tutorial));
                    break;
                // Each achievement condition gets one line with its name and no count, coloured by
                // its bool value.
                case QuestElement.QUEST_KIND.ACHIEVE:
                    // 到達クエスト
                    for (int achieveIndex = 0; achieveIndex < info.achieveClears.Length; achieveIndex++)
                    {
                        var achieveInfo = info.achieveClears[achieveIndex];
                        if (0 < messageBuilder.Length)
                        {
                            messageBuilder.AppendLine();
                        }

                        messageBuilder.AppendFormat("<color=#{0}>{1}</color>",
                            achieveInfo.Value ? CLEAR_COLOR : NORMAL_COLOR,
                            achieveInfo.Key.name
                        );
                    }
                    break;
            }

            this.questPage.Set(title, messageBuilder.ToString());
            this.questDisp_Element = true;
            this.UpdateDisp();
        }

        /// <summary>
        /// An element whose missionDescText is empty is treated the same as null and hides the
        /// mission page.
        /// </summary>
        public void SetMission(GuideLineElement element)
        {
            if (element == null || string.IsNullOrEmpty(element.missionDescText))
            {
                this.missionPage.Delete();
                this.missionDisp_Element = false;
                this.UpdateDisp();
                return;
            }

            var title = StringTable.GetStringTable(StringTable.TableData.ConfigString_Title_Guideline);
            this.missionPage.Set(title, element.missionDescText);
            this.missionDisp_Element = true;
            this.UpdateDisp();
        }

        /// <summary>
        /// Every Set/Delete path ends here. Deactivating this GameObject hides the panel when
        /// neither page is to be shown.
        /// </summary>
        public void UpdateDisp()
        {
            this.missionPage.rootObject.SetActive(this.missionDisp);
            this.questPage.rootObject.SetActive(this.questDisp);
            this.gameObject.SetActive(this.dispDrawer);
        }
    }
}
