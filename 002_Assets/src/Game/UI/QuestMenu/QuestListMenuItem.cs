/*
 * Holds one row of the quest list, which is one of three kinds: a single quest (with optional
 * campaign, accept info, progress or PvP room info), a genre row wrapping child rows, or an empty
 * placeholder for an order category. The constructor works out the display title, the campaign
 * flag and a private sort key from whichever inputs are present. The four factory methods fix
 * which inputs each kind passes. Rows compare by that sort key, which List.Sort uses when
 * QuestListMenu groups rows by genre; outside the type every value is read-only.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Game.UI.QuestMenu
{
    /// <summary>
    /// The debugger summarizes a row by its title, and each backing field below is hidden so only
    /// the public properties show when a row is expanded.
    /// </summary>
    [DebuggerDisplay("{Title}")]
    public struct QuestListMenuItem : IComparable<QuestListMenuItem>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private QuestUtilInfo.OrderCategory orderCategory;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private QuestElement questElement;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private RoutineCampaignElement campaignElement;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private QuestAcceptInfo? questAcceptInfo;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int? progress;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PvpRoomInfo? roomInfo;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private List<QuestListMenuItem> children;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string title;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool hasCampaign;

        /// <summary>
        /// The title is chosen by the first case that matches: a quest gives the formatted quest
        /// string, children give the first child's genre, and otherwise each category gets its own
        /// fixed message, or null for other categories; for example CreateForEmpty(CLEAR_ORDER)
        /// gets the not-completed text. The call to this() zero-fills every field, so the property
        /// setters can run before all fields are assigned, and sortHint starts as null.
        /// </summary>
        public QuestListMenuItem(
            QuestUtilInfo.OrderCategory orderCategory,
            QuestElement questElement,
            RoutineCampaignElement campaignElement,
            QuestAcceptInfo? questAcceptInfo,
            int? progress,
            PvpRoomInfo? roomInfo,
            List<QuestListMenuItem> children) : this()
        {
            this.OrderCategory = orderCategory;
            this.QuestElement = questElement;
            this.CampaignElement = campaignElement;
            this.QuestAcceptInfo = questAcceptInfo;
            this.Progress = progress;
            this.RoomInfo = roomInfo;
            this.Children = children;

            if (questElement != null)
            {
                this.Title = QuestUtil.ConvertQuestSimpleString(questElement, orderCategory, questAcceptInfo, progress, roomInfo);
            }
            else if (children != null)
            {
                // A genre row needs a non-empty child list whose first row holds a quest, and
                // every child is taken to share that genre, as CreateGenreList groups them.
                this.Title = children[0].QuestElement.genre;
            }
            else if (orderCategory == QuestUtilInfo.OrderCategory.KEEP_ORDER)
            {
                this.Title = StringTable.GetStringTable(StringTable.TableData.QUEST_MENU_BAR_NULL);
            }
            else if (orderCategory == QuestUtilInfo.OrderCategory.NPC_ACCEPT_ORDER || orderCategory == QuestUtilInfo.OrderCategory.PC_ACCEPT_ORDER)
            {
                this.Title = StringTable.GetStringTable(StringTable.TableData.APPLICANT_NOT_FOUND);
            }
            else if (orderCategory == QuestUtilInfo.OrderCategory.CLEAR_ORDER)
            {
                this.Title = StringTable.GetStringTable(StringTable.TableData.NOT_COMPLETED_QUEST);
            }
            else
            {
                this.Title = null;
            }

            // The flag carries upward: a genre row is flagged when any child was flagged at its
            // own construction.
            this.HasCampaign = campaignElement != null || (children != null && children.Exists((QuestListMenuItem child) => child.HasCampaign));

            var menu = QuestOrderCategoryMenu.instance;
            // The menu is tested with Unity's object truthiness, so a missing or destroyed
            // QuestOrderCategoryMenu leaves the sort key null, just as rows without a quest do.
            if (questElement != null && menu)
            {
                this.sortHint = QuestUtilBase.GetQuestSortName(questElement, menu.ShopNo);
            }
            else
            {
                this.sortHint = null;
            }
        }

        public static QuestListMenuItem CreateForEmpty(QuestUtilInfo.OrderCategory orderCategory)
        {
            return new QuestListMenuItem(orderCategory, null, null, null, null, null, null);
        }

        public static QuestListMenuItem CreateForGenre(QuestUtilInfo.OrderCategory orderCategory, List<QuestListMenuItem> children)
        {
            return new QuestListMenuItem(orderCategory, null, null, null, null, null, children);
        }

        public static QuestListMenuItem CreateForNormalQuest(QuestUtilInfo.OrderCategory orderCategory,
            QuestElement questElement, RoutineCampaignElement campaignElement, QuestAcceptInfo? questAcceptInfo, int? progress)
        {
            return new QuestListMenuItem(orderCategory, questElement, campaignElement, questAcceptInfo, progress, null, null);
        }

        public static QuestListMenuItem CreateForMapQuest(QuestUtilInfo.OrderCategory orderCategory,
            QuestElement questElement, RoutineCampaignElement campaignElement, PvpRoomInfo? roomInfo)
        {
            return new QuestListMenuItem(orderCategory, questElement, campaignElement, null, null, roomInfo, null);
        }

        public QuestUtilInfo.OrderCategory OrderCategory { get => orderCategory; private set => orderCategory = value; }
        public QuestElement QuestElement { get => questElement; private set => questElement = value; }
        public RoutineCampaignElement CampaignElement { get => campaignElement; private set => campaignElement = value; }
        public QuestAcceptInfo? QuestAcceptInfo { get => questAcceptInfo; private set => questAcceptInfo = value; }
        public int? Progress { get => progress; private set => progress = value; }
        public PvpRoomInfo? RoomInfo { get => roomInfo; private set => roomInfo = value; }
        public List<QuestListMenuItem> Children { get => children; private set => children = value; }
        public string Title { get => title; private set => title = value; }
        public bool HasCampaign { get => hasCampaign; private set => hasCampaign = value; }

        #region IComparable<QuestListMenuItem>

        /// <summary>
        /// string.CompareOrdinal orders null before any string and treats two nulls as equal, so
        /// rows with no sort key sort first.
        /// </summary>
        int IComparable<QuestListMenuItem>.CompareTo(QuestListMenuItem other)
        {
            return string.CompareOrdinal(this.sortHint, other.sortHint);
        }

        #endregion

        /// <summary>
        /// Sort key from QuestUtilBase.GetQuestSortName for the menu's ShopNo; it is never exposed
        /// and only feeds CompareTo.
        /// </summary>
        private string sortHint;
    }
}
