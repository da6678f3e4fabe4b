/*
 * Holds one guide-line entry as plain public fields: the field numbers it shows on, a target (an
 * NPC, portal, position, menu, button or window), a line colour, a condition kind with grouped
 * condition ids, a level range and a priority, plus effect and text names. Two helper methods
 * answer membership questions by scanning the field-number array and the grouped condition ids in
 * order.
 */
using UnityEngine;

public class GuideLineElement
{
    public GuideLineElement()
    {

    }

    /// <summary>
    /// Scans showFieldsNo in order and stops at the first match, so showFieldsNo {3, 7} with
    /// fieldNo 7 returns true on the second element; an empty array gives false, and an unassigned
    /// array throws.
    /// </summary>
    public bool IsShowField(int fieldNo)
    {
        for (int i = 0; i < this.showFieldsNo.Length; i++)
        {
            if (this.showFieldsNo[i] == fieldNo)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Checks every inner array of the jagged conditionIdList and ignores which group holds the id,
    /// so {{4}, {9, 12}} with targetId 12 returns true; a null list or a null inner array throws.
    /// </summary>
    public bool ContainsConditionId(int targetId)
    {
        foreach (int[] ary in conditionIdList)
        {
            foreach (int id in ary)
            {
                if (id == targetId)
                {
                    return true;
                }
            }
        }
        return false;
    }

    public int guideID;

    public int[] showFieldsNo;

    public TargetInfo targetInfo;

    public Color lineColor;

    /// <summary>
    /// An entry starts with no condition kind until one is assigned.
    /// </summary>
    public ConditionType conditionType = ConditionType.NON;

    public int[][] conditionIdList;

    public string makerEffectName;

    public string missionDescText;

    public int skipTriggerId;

    public bool via_transport;

    public int priority;

    public int conditionMinLv;

    public int conditionMaxLv;

    public enum ConditionType : byte
    {
        NON = 0,

        QUEST_ACCEPT = 1,

        QUEST_PROGRESS_HUNDRED = 2,

        QUEST_CLEAR = 3,

        ACHIEVE_ACCEPT = 4,
        QUEST_PROGRESS = 5,
        HavingTheItem = 6,
        MonsterDefeated = 7,
        ItemUsed = 8,
        ACHIEVEMENT_CLEAR = 9,
        AllCleared = 10,
        NearestAccept = 11,
        NoAccepted = 12,
        NearestNoAccept = 13,
        FirstOne = 14,
    }

    /// <summary>
    /// TargetInfo is a struct, so assigning it copies type, id, npcType and pos together.
    /// </summary>
    public struct TargetInfo
    {
        public TargetType type;

        public int id;

        public byte npcType;

        public Vector3 pos;
    }

    public enum TargetType : byte
    {
        NON = 0,

        NPC = 1,

        NPC_SHOPNO = 2,

        PORTAL = 3,
        
        PORTAL_TRANS = 4,

        POSITION = 5,

        VISIBLE_MAIN_BUTTON = 6,

        VISIBLE_SUB_BUTTON = 7,

        VISIBLE_SHOP_BUTTON = 8,

        INFORM_MAIN_BUTTON = 9,

        INFORM_SUB_BUTTON = 10,

        INFORM_SHOP_BUTTON = 11,

        INFORM_AUTO_GUIDE = 12,

        INFORM_TEXT = 13,
        MENU1 = 14,
        MENU2 = 15,
        PORTRAIT = 16,
        AUTOGUIDE = 17,
        Quest = 18,
        Field = 19,
        MAINMENU = 20,
        SUBMENU = 21,
        SHOP_MENU = 22,
        WINDOW = 23,
        FIELD_ID = 24,
    }
}
