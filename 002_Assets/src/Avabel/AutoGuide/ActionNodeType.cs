/*
 * Maps the string names that identify auto-guide action nodes to the runtime types that implement
 * them, so a name can be resolved to a class, for example for creating the node by reflection.
 * Lookups go through a single static table built once when the class is first used, and the same
 * table backs the list of every valid name. Names are matched exactly, using the dictionary's
 * default case-sensitive comparison, so "move" does not resolve to the "Move" entry.
 */
using Avabel.AutoGuide.ActionNode;
using System;
using System.Collections;
using System.Collections.Generic;
using Torrelix.AutoGuide.ActionNode;

namespace Avabel.AutoGuide
{
    public static class ActionNodeType
    {
        /// <summary>
        /// Built with a collection initializer, which calls Add for each pair, so a repeated key
        /// would throw while the type is initialized and make every member of this class unusable.
        /// Keys are matched character for character, including spaces and parentheses, so
        /// "Condition (Accept Quest)" and "Condition" are separate entries. The names stand as
        /// written and must match the strings callers pass exactly. Several condition variants
        /// share the "Condition (...)" prefix but are unrelated keys, not a hierarchy.
        /// </summary>
        private static readonly Dictionary<string, Type> actionNodeType = new Dictionary<string, Type>()
        {
            { "AttackTarget",                    typeof(AttackTargetActionNode)},
            { "AutoGuideAndQuest",               typeof(CreateAutoGuideActionNode)},
            { "CheckCollectQuest"              , typeof(CheckCollectQuestActionNode)},
            { "CheckDefeatQuest",                typeof(CheckDefeatQuestActionNode)},
            { "CheckPartyInRange",               typeof(CheckPartyInRangeActionNode)},
            { "ClickNPC",                        typeof(ClickNPCActionNode)},
            { "Condition",                       typeof(CustomConditionActionNode)},
            { "Condition (Accept Quest)",        typeof(AcceptQuestConditionActionNode)},
            { "Condition (Any Target)",          typeof(AnyTargetConditionActionNode)},
            { "Condition (Can Use Portal)",      typeof(CanUsePortalConditionActionNode)},
            { "Condition (Load Quest Progress)", typeof(LoadQuestProgressConditionActionNode)},
            { "Condition (Quest Map State)",     typeof(QuestMapStateConditionActionNode)},
            { "ConsumeItem",                     typeof(ConsumeItemActionNode)},
            { "CreateDialog",                    typeof(CreateDialogActionNode)},
            { "DialogFocus",                     typeof(DialogFocusActionNode)},
            { "ExitQuestMap"                     , typeof(ExitQuestMapActionNode)},
            { "FindAllMonsterInField",           typeof(FindAllMonsterInFieldActionNode)},
            { "FindMonsterField",                typeof(FindMonsterFieldActionNode)},
            { "FindNearestMonster",              typeof(FindNearestMonsterActionNode)},
            { "FindInRangeMonster",              typeof(FindInRangeMonsterActionNode)},
            { "FindInPartyRangeMonster",         typeof(FindInPartyRangeMonsterActionNode)},
            { "Move",                            typeof(MoveActionNode)},
            { "Move (Delivered)",                typeof(DeliverableMoveActionNode)},
            { "MoveToNPC",                       typeof(MoveToNPCActionNode)},
            { "MoveToPortal",                    typeof(MoveToPortalActionNode)},
            { "MoveToOrigin",                    typeof(MoveToOriginActionNode)},
            { "PlayerTargetSkill",               typeof(PlayerTargetSkillActionNode)},
            { "Preset",                          typeof(PresetActionNode)},
            { "RandomPosition",                  typeof(RandomPositionActionNode)},
            { "PartyMemberPosition",             typeof(PartyMemberPositionActionNode)},
            { "RandomPositionInFieldMonster",    typeof(RandomPositionInFieldMonsterActionNode)},
            { "ReturnHome",                      typeof(ReturnHomeActionNode)},
            { "SelfTargetSkill",                 typeof(SelfTargetSkillActionNode)},
            { "Stop",                            typeof(StopActionNode)},
            { "WaitForSeconds",                  typeof(WaitForSecondsActionNode)},
            { "WaitUntilValidState",             typeof(WaitUntilValidStateActionNode)},
            { "Condition (ChallengeDungeonState)",typeof(ChallengeDungeonStateConditionActionNode)},
            { "ChallengeDungeonMoveNext",         typeof(ChallengeDungeonMoveNextode)},
            { "FindAllMonsterInCharangeDungeon",  typeof(FindAllMonsterInChallengeDungeonActionNode)},
            { "FindMonsterChallengeDungeon",      typeof(FindMonsterChallengeDungeonActionNode)}
        };

        /// <summary>
        /// Returns null rather than throwing for an unknown name, so callers must check the result
        /// before using it. A null argument is a different case: the dictionary's ContainsKey
        /// throws on a null key.
        /// </summary>
        public static Type Find(string type)
        {
            // Checks the key before indexing because the dictionary indexer throws on a missing
            // key, while this method reports a miss as null.
            if (actionNodeType.ContainsKey(type))
            {
                return actionNodeType[type];
            }

            return null;
        }

        /// <summary>
        /// Exposes the table's live key collection as a non-generic sequence, for example to list
        /// every valid node name. Its order is the dictionary's enumeration order, which is not
        /// guaranteed to follow the declaration order above.
        /// </summary>
        public static IEnumerable GetKeyList()
        {
            return actionNodeType.Keys;
        }
    }
}
