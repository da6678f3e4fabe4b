/*
 * Builds chains of auto-guide action nodes, either from preset node graphs stored as text assets
 * or from individual nodes constructed in code. Each preset's text is loaded and cached once;
 * every request converts it into a fresh node graph. Each builder first writes shared
 * GlobalParameter values such as destination field, NPC, portal, quest id and portal use, and then
 * generates the preset. Builders share a ref lastNode cursor: each new segment is linked after the
 * current tail and the cursor moves to the new tail, so consecutive calls extend one chain.
 * Guideline entries and quest ids are turned into a movement segment followed by a quest-specific
 * segment.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using Avabel.AutoGuide.ActionNode;
using Torrelix.AutoGuide.ActionNode;
using UGUI.DungeonController;

namespace Avabel.AutoGuide
{
	public static class AutoGuideNodePresets
	{
		/// <summary>
		/// Each member names a text asset loaded from "AI/&lt;member name&gt;", and LoadPresets
		/// loads every member, so adding or renaming a member needs a matching asset.
		/// </summary>
		public enum PresetType
		{
            CheckQuestAccept,
            CheckQuestNotAccept,        
            AutoGuideAndQuest,
			AutoHunt,
            AutoHuntInRange,
            AutoHuntParty,
            AutoPotion,
            ReturnAndPortal,
			MoveToField,
			MoveAndTapToNPC,
            MoveToPortal,
            DefeatAndCollectQuest,
            SpecialDefeat,
            ChallengeDungeon,
            SelfTargetSkill,
            PlayerTargetSkill,
        };

        #region Const
        /// <summary>
        /// Lets the const lookup run at most once per process, even when the entry is missing.
        /// </summary>
        private static bool IsLoadedConst = false;
		/// <summary>
		/// Default used when no "AutoGuideDefaultViaTransport" const entry exists.
		/// </summary>
		private static bool SavedDefaultViaTransport = true;

        private static void LoadConsts()
		{
			ConstElement advalue;

			advalue = GlobalResources.instance.constData.Find("AutoGuideDefaultViaTransport");
			if (advalue != null)
			{
				// Any first value other than "0" means true, e.g. "0" gives false and "1" gives
				// true; the remaining values are ignored.
				SavedDefaultViaTransport = advalue.value [0] != "0";
			}

			IsLoadedConst = true;
		}

		public static bool CONST_AUTOGUIDE_DEFAULT_VIA_TRANSPORT
		{
			get
			{
				if (!IsLoadedConst)
					LoadConsts();
				return SavedDefaultViaTransport;
			}
		}
		#endregion

		#region Load Preset

        /// <summary>
        /// Set only after every preset has loaded, so a failure part-way leaves it false and the
        /// next GetPreset starts the loading again.
        /// </summary>
        static bool isLoadedPreset = false;
        /// <summary>
        /// Holds the processed preset text rather than built nodes, so each GetPreset call
        /// generates a separate node graph that callers can relink freely.
        /// </summary>
        static Dictionary<PresetType, string> presetJsonList;
        static void LoadPresets()
        {
            presetJsonList = new Dictionary<PresetType, string>();

            var presetTypes = (PresetType[])Enum.GetValues(typeof(PresetType));
            foreach (var type in presetTypes)
            {
                LoadPreset(type);
            }
            isLoadedPreset = true;
        }
        /// <summary>
        /// If the asset is missing, Resources.Load returns null and reading .text throws, which
        /// aborts LoadPresets.
        /// </summary>
        static void LoadPreset(PresetType preset)
        {
            presetJsonList[preset] = ActionNodeConverter.Decrypt(Resources.Load<TextAsset>(string.Format("AI/{0}", preset.ToString())).text);
        }
		#endregion

		#region Get Preset
		public static IActionNode GetPreset(PresetType preset)
		{
			IActionNode lastNode = null;
			return GetPreset(preset, ref lastNode);
		}
		/// <summary>
		/// Appends a newly generated copy of the preset after lastNode and moves the cursor to the
		/// copy's tail. For example, with lastNode = A, the call builds B1..Bn, sets A.NextNode =
		/// B1, leaves lastNode = Bn and returns B1. With lastNode null it simply starts a new
		/// chain.
		/// </summary>
		public static IActionNode GetPreset(PresetType preset, ref IActionNode lastNode)
		{
            if (!isLoadedPreset)
            {
                LoadPresets();
            }

            string presetJson = presetJsonList[preset];
            ActionNodeConverter.ActionNodeSet nodeSet;
            ActionNodeConverter.ImportFromJson(presetJson, out nodeSet);
            IActionNode firstNode, newLastNode;
            ActionNodeConverter.GenerateNode(nodeSet, out firstNode, out newLastNode);
            if (lastNode != null)
            {
                lastNode.NextNode = firstNode;
            }
            lastNode = newLastNode;

            return firstNode;
		}
		#endregion

		#region Create Preset
		/// <summary>
		/// Returns the head of a chain that moves toward the guideline target and then appends the
		/// quest segment chosen by the guideline's condition. It returns null when the target
		/// cannot be resolved or the target type has no case.
		/// </summary>
		public static IActionNode CreateFromGuideline(GuideLineElement guidelineElement)
		{
			IActionNode firstNode = null;
			IActionNode lastNode = null;
			switch (guidelineElement.targetInfo.type)
			{
            case GuideLineElement.TargetType.Quest:
                // Quest targets build only the condition-driven segment, with no separate movement
                // step.
                return CreateQuestByTargetType(guidelineElement, ref lastNode);
            case GuideLineElement.TargetType.NPC:
            {
				NPCElement npcElement = GlobalResources.instance.npcData.find(guidelineElement.targetInfo.id);
				GlobalParameter.Set(ParameterType.DestinationFieldNo, npcElement.fieldNo);
				GlobalParameter.Set(ParameterType.DestinationNPCNo, npcElement.npcNo);
				GlobalParameter.Set(ParameterType.UsePortal, guidelineElement.via_transport ? 1 : 0);
				firstNode = GetPreset(PresetType.MoveAndTapToNPC, ref lastNode);
                break;
			}
            case GuideLineElement.TargetType.NPC_SHOPNO:
            {
                NPCElement npcElement = GuidelineUtils.GetNearestNPCByShopNo(guidelineElement.targetInfo.id, (NPCType)guidelineElement.targetInfo.npcType, false);
                if (npcElement != null)
                {
                    GlobalParameter.Set(ParameterType.DestinationFieldNo, npcElement.fieldNo);
                    GlobalParameter.Set(ParameterType.DestinationNPCNo, npcElement.npcNo);
                    // Shop-number targets use the configured default for portal use instead of the
                    // guideline's via_transport flag.
                    GlobalParameter.Set(ParameterType.UsePortal, CONST_AUTOGUIDE_DEFAULT_VIA_TRANSPORT ? 1 : 0);
                    firstNode = GetPreset(PresetType.MoveAndTapToNPC, ref lastNode);
                }
                break;
            }
            case GuideLineElement.TargetType.PORTAL:
            {
				// Both the destination field and the destination portal come from the portal
				// record; when the id has no record, no node is built.
				FieldPortalElement fieldPortalElement = GlobalResources.instance.fieldPortalData.FindFromPortalId(guidelineElement.targetInfo.id);
                if (fieldPortalElement != null)
                {
                    GlobalParameter.Set(ParameterType.DestinationFieldNo, fieldPortalElement.to_field_no);
                    GlobalParameter.Set(ParameterType.DestinationPortalId, guidelineElement.targetInfo.id);
                    firstNode = GetPreset(PresetType.MoveToPortal, ref lastNode);
                }
                break;
			}
            case GuideLineElement.TargetType.Field:
            {
				GlobalParameter.Set(ParameterType.DestinationFieldNo, guidelineElement.targetInfo.id);
				GlobalParameter.Set(ParameterType.UsePortal, guidelineElement.via_transport ? 1 : 0);
				firstNode = GetPreset(PresetType.MoveToField, ref lastNode);
                break;
			}
            case GuideLineElement.TargetType.POSITION:
            {
                // 輝晶 깨진 필드맵 예외 처리
                int destinationFieldNo = guidelineElement.targetInfo.id;
                // An id of 0 means no field was given, so the first of the guideline's shown
                // fields is used. For example, showFieldsNo {105, 106} gives field 105.
                if (destinationFieldNo == 0)
                {
                    destinationFieldNo = guidelineElement.showFieldsNo[0];
                }
                firstNode = CreatePositionActionPreset(destinationFieldNo, guidelineElement.targetInfo.pos, ref lastNode);
                break;
			}
            }

            // The quest segment is attached through lastNode, so its return value is not needed.
            // When no target node was built, nothing is appended and null is returned.
            if (firstNode != null)
            {
                CreateQuestByTargetType(guidelineElement, ref lastNode);
            }
            return firstNode;
		}

        /// <summary>
        /// Looks up the quest's accepting NPC and builds a move-and-tap segment to it, using the
        /// given portal choice.
        /// </summary>
        static IActionNode MoveToQuestAcceptNPC(int questId, bool viaTransport, ref IActionNode lastNode)
        {
            QuestElement questElement = GlobalResources.instance.questData.find(questId);
            NPCElement npcElement = GlobalResources.instance.npcData.find(questElement.accept_npc);
            GlobalParameter.Set(ParameterType.DestinationFieldNo, npcElement.fieldNo);
            GlobalParameter.Set(ParameterType.DestinationNPCNo, npcElement.npcNo);
            GlobalParameter.Set(ParameterType.UsePortal, viaTransport ? 1 : 0);
            return GetPreset(PresetType.MoveAndTapToNPC, ref lastNode);
        }

        /// <summary>
        /// Chooses a quest from the first row of conditionIdList according to conditionType and
        /// appends the matching nodes at lastNode. It returns the head of the added nodes, or null
        /// when nothing was added. AllCleared and NoAccepted never add nodes.
        /// </summary>
        static IActionNode CreateQuestByTargetType(GuideLineElement guidelineElement, ref IActionNode lastNode)
        {
            switch (guidelineElement.conditionType)
            {
            case GuideLineElement.ConditionType.AllCleared:
                break;
            
            case GuideLineElement.ConditionType.NearestAccept:
            {
                // Picks the first quest that is neither accepted nor cleared. For example, {10,
                // 11, 12} with 10 cleared and 11 accepted selects 12. Ids of 0 or below count as
                // no selection.
                int[] ary = guidelineElement.conditionIdList[0];
                int selectedQuestId = -1;
                for (int i = 0; i < ary.Length; ++i)
                {
                    int questId = ary[i];
                    if (!GameSystem.inst.questManager.ContainsAcceptedQuest(questId) &&
                        !GameSystem.inst.questManager.ContainsClearedQuest(questId))
                    {
                        selectedQuestId = ary[i];
                        break;
                    }
                }

                if (selectedQuestId > 0)
                {
                    IActionNode moveToNpcFirstNode = null;
                    // When the guideline target is itself an NPC or shop NPC, no extra move to the
                    // accepting NPC is added before the check.
                    if (guidelineElement.targetInfo.type != GuideLineElement.TargetType.NPC &&
                        guidelineElement.targetInfo.type != GuideLineElement.TargetType.NPC_SHOPNO)
                    {
                        moveToNpcFirstNode = MoveToQuestAcceptNPC(selectedQuestId, guidelineElement.via_transport, ref lastNode);
                    }

                    GlobalParameter.Set(ParameterType.QuestId, selectedQuestId);
                    IActionNode preset = GetPreset(PresetType.CheckQuestAccept, ref lastNode);
                    // The move segment comes first in the chain with the check linked after it, so
                    // the head of the move segment is what the caller must start from.
                    if (moveToNpcFirstNode != null)
                    {
                        return moveToNpcFirstNode;
                    }
                    return preset;
                }
                break;
            }
            
            case GuideLineElement.ConditionType.NoAccepted:
                break;
            
            case GuideLineElement.ConditionType.NearestNoAccept:
            { 
                // Unlike NearestAccept, an already accepted quest still qualifies here; only
                // cleared quests are skipped.
                int[] ary = guidelineElement.conditionIdList[0];
                int selectedQuestId = -1;
                for (int i = 0; i < ary.Length; ++i)
                {
                    int questId = ary[i];
                    if (!GameSystem.inst.questManager.ContainsClearedQuest(questId))
                    {
                        selectedQuestId = ary[i];
                        break;
                    }
                }
                
                if (selectedQuestId > 0)
                {
                    IActionNode moveToNpcFirstNode = null;
                    if (guidelineElement.targetInfo.type != GuideLineElement.TargetType.NPC &&
                        guidelineElement.targetInfo.type != GuideLineElement.TargetType.NPC_SHOPNO)
                    {
                        moveToNpcFirstNode = MoveToQuestAcceptNPC(selectedQuestId, guidelineElement.via_transport, ref lastNode);
                    }

                    GlobalParameter.Set(ParameterType.QuestId, selectedQuestId);
                    IActionNode preset = GetPreset(PresetType.CheckQuestNotAccept, ref lastNode);
                    if (moveToNpcFirstNode != null)
                    {
                        return moveToNpcFirstNode;
                    }
                    return preset;
                }
                break;
            }
            
            case GuideLineElement.ConditionType.FirstOne:
            { 
                // Uses the same selection as NearestNoAccept, but builds the quest's own action
                // segment instead of an accept check.
                int[] ary = guidelineElement.conditionIdList[0];
                int selectedQuestId = -1;
                for (int i = 0; i < ary.Length; ++i)
                {
                    int questId = ary[i];
                    if (!GameSystem.inst.questManager.ContainsClearedQuest(questId))
                    {
                        selectedQuestId = ary[i];
                        break;
                    }
                }

                if (selectedQuestId > 0)
                {
                    return CreateQuestActionPreset(selectedQuestId, ref lastNode);
                }
                break;
            }
            }
            return null;
        }

        /// <summary>
        /// Sets the destination and portal parameters, then appends a MoveToField preset.
        /// </summary>
        public static IActionNode CreateMoveFieldActionPreset(int fieldNo, bool usePortal, ref IActionNode lastNode)
        {
            GlobalParameter.Set(ParameterType.DestinationFieldNo, fieldNo);
            GlobalParameter.Set(ParameterType.UsePortal, usePortal ? 1 : 0);

            return GetPreset(PresetType.MoveToField, ref lastNode);
        }

        /// <summary>
        /// Returns null and leaves lastNode unchanged when the NPC number has no record.
        /// </summary>
        public static IActionNode CreateNPCActionPreset(int npcNo, bool usePortal, ref IActionNode lastNode)
        {
            NPCElement npcElement = GlobalResources.instance.npcData.find(npcNo);
            if (npcElement == null) { return null; }
            return CreateNPCActionPreset(npcElement, usePortal, ref lastNode);
        }

        public static IActionNode CreateNPCActionPreset(NPCElement npcElement, bool usePortal, ref IActionNode lastNode)
        {
            GlobalParameter.Set(ParameterType.DestinationFieldNo, npcElement.fieldNo);
            GlobalParameter.Set(ParameterType.DestinationNPCNo, npcElement.npcNo);
            GlobalParameter.Set(ParameterType.UsePortal, usePortal ? 1 : 0);
            return GetPreset(PresetType.MoveAndTapToNPC, ref lastNode);
        }

        /// <summary>
        /// Uses the nearest NPC for the shop number, as resolved by GuidelineUtils, and the
        /// configured default for portal use. It returns null without touching lastNode when no NPC
        /// is found.
        /// </summary>
        public static IActionNode CreateNPCShopActionPreset(int shopNo, NPCType npcType, ref IActionNode lastNode)
        {
            NPCElement npcElement = GuidelineUtils.GetNearestNPCByShopNo(shopNo, npcType, false);
            if(npcElement != null)
            {
                return CreateNPCActionPreset(npcElement, CONST_AUTOGUIDE_DEFAULT_VIA_TRANSPORT, ref lastNode);
            }
            return null;
        }

		/// <summary>
		/// Builds a single MoveActionNode directly, without a preset or any GlobalParameter, and
		/// links it after lastNode.
		/// </summary>
		static IActionNode CreatePositionActionPreset(int fieldNo, Vector3 targetPosition, ref IActionNode lastNode)
		{
			MoveActionNode moveCurrentActionNode = new MoveActionNode()
			{
				TargetFieldNo = fieldNo,
                TargetPosition = targetPosition,
			};

			if (lastNode != null)
				lastNode.NextNode = moveCurrentActionNode;
			lastNode = moveCurrentActionNode;

			return moveCurrentActionNode;
		}

        /// <summary>
        /// Starts a new chain for the quest; the result is null for challenge quests and for kinds
        /// with no segment.
        /// </summary>
        public static IActionNode CreateFromQuest(int questId)
        {
            IActionNode firstNode = null;
            IActionNode lastNode = null;

            firstNode = CreateQuestActionPreset(questId, ref lastNode);

            return firstNode;
        }

        static IActionNode CreateQuestActionPreset(int questId, ref IActionNode lastNode)
        {
            QuestElement questElement = GlobalResources.instance.questData.find(questId);
            // Challenge-category quests never get a generated segment, whatever their kind.
            QuestElement.QUEST_CATEGORY_TYPE category_type = (QuestElement.QUEST_CATEGORY_TYPE)questElement.category;
            if (category_type == QuestElement.QUEST_CATEGORY_TYPE.CHALLENGE)
            {
                return null;
            }

            switch ((QuestElement.QUEST_KIND)questElement.quest_kind)
            {
            case QuestElement.QUEST_KIND.COLLECT_NPC:
                    break;
            
            case QuestElement.QUEST_KIND.DEF_COL:
            case QuestElement.QUEST_KIND.DEFEAT_TALK:
            case QuestElement.QUEST_KIND.COLLETE_TALK:
                    return CreateDefeatAndCollectQuest(questElement, ref lastNode);

            case QuestElement.QUEST_KIND.SPL_DEF:
                    return CreateSpecialDefeatQuest(questElement, ref lastNode);

            case QuestElement.QUEST_KIND.INVALID:
                break;
            }
            return null;
        }

        /// <summary>
        /// Builds a segment only for the quest that is currently in progress; any other quest id
        /// gives null.
        /// </summary>
        static IActionNode CreateDefeatAndCollectQuest(QuestElement questElement, ref IActionNode lastNode)
        {
            if (questElement.quest_id != SceneManager.questProgressManager.progressQuestId) { return null; }

            NPCElement npcElement = GlobalResources.instance.npcData.find(questElement.accept_npc);
            if (npcElement == null) { return null; }

            // The destination is chosen in this order: the quest's defeat field if it is nonzero;
            // otherwise the accepting NPC's field unless it is the home field; otherwise the
            // current field. For example, with defeat_field_no 0 and the NPC in the home field,
            // the player's current field is used.
            if (questElement.defeat_field_no != 0)
            {
                GlobalParameter.Set(ParameterType.DestinationFieldNo, questElement.defeat_field_no);
            }
            else if (npcElement.fieldNo != NetManager.inst.homeFieldNo)
            {
                GlobalParameter.Set(ParameterType.DestinationFieldNo, npcElement.fieldNo);
            }
            else
            {
                GlobalParameter.Set(ParameterType.DestinationFieldNo, SceneManager.currentField.field_no);
            }
            
            GlobalParameter.Set(ParameterType.UsePortal, CONST_AUTOGUIDE_DEFAULT_VIA_TRANSPORT ? 1 : 0);
            return GetPreset(PresetType.DefeatAndCollectQuest, ref lastNode);
        }

        /// <summary>
        /// When the player is already in the special-defeat field, it appends the SpecialDefeat
        /// preset, but only once the quest map state has reached at least Stundby; before that it
        /// returns null. In any other case, including a special_defeat_field_no of 0, it builds a
        /// hand-linked chain that travels to the quest's accepting NPC and waits there.
        /// </summary>
        static IActionNode CreateSpecialDefeatQuest(QuestElement questElement, ref IActionNode lastNode)
        {
            if (questElement.special_defeat_field_no != 0 && SceneManager.currentField.field_no == questElement.special_defeat_field_no)
            {
                // Relies on the declaration order of PvController.PvState for the >= comparison.
                if (QuestMapController.instance != null && QuestMapController.instance.GetState() >= PvController.PvState.Stundby)
                {
                    GlobalParameter.Set(ParameterType.DestinationFieldNo, SceneManager.currentField.field_no);
                    return GetPreset(PresetType.SpecialDefeat, ref lastNode);
                }
            }
            else
            {
                IActionNode npcNode = null;
                // The NPC segment is built on its own local cursor, so the caller's chain is not
                // linked to it until the whole sequence is ready.
                IActionNode nodeFirst = CreateNPCActionPreset(questElement.accept_npc, CONST_AUTOGUIDE_DEFAULT_VIA_TRANSPORT, ref npcNode);

                // Order after the NPC tap: wait for a valid state, wait one second, wait for a
                // valid state again, then test whether the quest map state is greater than Non.
                IActionNode waitValidState = new WaitUntilValidStateActionNode();
                npcNode.NextNode = waitValidState;

                IActionNode waitHome = new WaitForSecondsActionNode() { Duration = 1.0f };
                ((WaitUntilValidStateActionNode)waitValidState).NextNode = waitHome;

                IActionNode waitValidState2 = new WaitUntilValidStateActionNode();
                waitHome.NextNode = waitValidState2;

                IActionNode wait = new QuestMapStateConditionActionNode()
                {
                    comparisonType = QuestMapStateConditionActionNode.ComparisonType.GreaterThan,
                    comparisonValue = PvController.PvState.Non
                };
                ((WaitUntilValidStateActionNode)waitValidState2).NextNode = wait;

                // This node is reached as the condition's FalseNode. When the quest is accepted,
                // its TrueNode stops with error string index 2.
                IActionNode nextQuest = new AcceptQuestConditionActionNode()
                {
                    TargetQuestId = questElement.quest_id,
                    TrueNode = new StopActionNode()
                    {
                        errorStringIndex = 2
                    }
                };
                ((QuestMapStateConditionActionNode)wait).FalseNode = nextQuest;

                if (lastNode != null)
                    lastNode.NextNode = nodeFirst;
                // The cursor ends on the state-condition node, so anything a caller appends
                // becomes that node's NextNode.
                lastNode = wait;

                return nodeFirst;
            }

            return null;
        }
        #endregion
    }
}
