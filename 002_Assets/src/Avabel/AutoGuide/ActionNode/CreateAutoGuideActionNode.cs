/*
 * Every half second, picks the auto-guide action chain that should run after this node and hands
 * it over through NextNode and IsFinish. OnUpdate checks in priority order: a quest map scene
 * gives the special-defeat preset, and a dungeon gives the challenge-dungeon preset. After that
 * comes the quest in progress, with one chosen from the accepted list if none is set, and then the
 * guideline being processed. Quest states and guideline ids already turned into nodes are
 * remembered so the same target is not rebuilt on each poll. If several polls in a row produce
 * nothing, the player's auto-guide is stopped.
 */
using Newtonsoft.Json;
using UGUI;
using UnityEngine;
using UnityEngine.AI;

namespace Avabel.AutoGuide.ActionNode
{
	// 自動ガイド開始
	public class CreateAutoGuideActionNode : IActionNode
	{
		/// <summary>
		/// Read on every access, so it follows whichever guideline manager GameSystem holds at the
		/// time.
		/// </summary>
		private GuidelineManager targetGuideLineManager { get { return GameSystem.inst.guideLineManager; } }
		/// <summary>
		/// Seconds until the next poll; OnStart sets it to zero so the first update after a start
		/// polls at once.
		/// </summary>
		private float refreshDelay = 0;
		/// <summary>
		/// Polls left before auto-guide is stopped. Starting from 3, unfinished polls take it to 2,
		/// 1, 0, then -1, so the fourth unfinished poll in a row stops the controller, and every
		/// poll after that does the same.
		/// </summary>
		private float refreshTimeouCount = 0;
		/// <summary>
		/// These three fields are not reset in OnStart, so they carry across restarts of the same
		/// instance and stop it from rebuilding a node for a quest state or guideline it already
		/// produced.
		/// </summary>
		private int lastQuestId = -1;
		private bool lastQuestClear = false;
		private int lastGuidelineId = -1;
		public bool IsFinish { get; private set; }
		public IActionNode NextNode { get; set; }
		/// <summary>
		/// Quest that yielded no usable node; it is skipped until OnStart clears this, which lets
		/// the guideline branch run instead.
		/// </summary>
		private int ignoreQuestId;
		/// <summary>
		/// Set when a quest that could not be advanced was dropped, so OnFinish can show a second
		/// message once a new chain is found.
		/// </summary>
		private bool isSwitchQuest = false;

		/// <summary>
		/// Called when the instance is subscribed to update
		/// </summary>
		public void OnStart()
		{
			this.refreshDelay = 0.0f;
			this.refreshTimeouCount = 3;
			this.NextNode = null;
			this.IsFinish = false;
			this.ignoreQuestId = -1;
			this.isSwitchQuest = false;
		}

		public void OnUpdate()
		{
			if (SceneManager.currentField == null || SceneManager.invalidGamePlay)
			{
				return;
			}

			// ガイドライン有効化更新中
			if (targetGuideLineManager.IsUpdating || SceneManager.questProgressManager.isCheckNow)
			{
				return;
			}

			this.refreshDelay -= Time.deltaTime;
			if (refreshDelay <= 0.0f)
			{
				refreshDelay = 0.5f;

				if (QuestMapController.instance != null)
				{
					// In the quest map, a special quest tied to the current field is made the
					// progress quest before handing off to the special-defeat preset.
					CheckSpecialDefeatQuest();
					IActionNode startActionNode = null;
					GlobalParameter.Set(ParameterType.DestinationFieldNo, SceneManager.currentField.field_no);
					this.NextNode = AutoGuideNodePresets.GetPreset(AutoGuideNodePresets.PresetType.SpecialDefeat, ref startActionNode);
					this.IsFinish = true;
					return;
				}
				else if (CDgnController.m_inst)
				{
					IActionNode startActionNode = null;
					// Dungeon and floor ids are stored as global parameters before the
					// challenge-dungeon preset is fetched.
					GlobalParameter.Set(ParameterType.DungeonNo, CDgnController.m_inst.NowFloorElement.dungeon_id);
					GlobalParameter.Set(ParameterType.FloorNo, CDgnController.m_inst.NowFloorElement.floor_id);
					this.NextNode = AutoGuideNodePresets.GetPreset(AutoGuideNodePresets.PresetType.ChallengeDungeon, ref startActionNode);
					this.IsFinish = true;
					return;
				}

				// 進行中のクエストがあり
				if (SceneManager.questProgressManager.progressQuestId == -1)
				{
					// Runs only when no quest is in progress; CheckCurrentQuest may set one from
					// the accept list, which is read just below.
					this.CheckCurrentQuest();
				}
				var currentQuestId = SceneManager.questProgressManager.progressQuestId;
				var currentQuest = SceneManager.questProgressManager.currentQuestProgressInfo;
				if (currentQuestId != -1 && this.ignoreQuestId != currentQuestId)
				{
					if (currentQuest == null)
					{
						// Progress info is not ready yet, so this returns before the timeout count
						// is touched and tries again on a later poll.
						return;
					}

					IActionNode newNode = null;
					bool isCleared = currentQuest.isCleared;
					// A node is built only when the quest or its cleared flag changed since the
					// last handed-off node; otherwise newNode stays null and the fallback below
					// runs.
					if (this.lastQuestId != currentQuestId || isCleared != this.lastQuestClear)
					{
						newNode = this.CreateNodeByQuest();
					}
					if (newNode == null)
					{
						var questElement = GlobalResources.instance.questData.find(currentQuestId);
						var questType = (QuestElement.QUEST_CATEGORY_TYPE)questElement.category;
						var questKind = (QuestElement.QUEST_KIND)questElement.quest_kind;

						// The quest is treated as unable to advance when it is a story quest with
						// no guideline target, a challenge-dungeon quest, or its accepting NPC is
						// not found; it is then cleared as the progress quest and the guideline is
						// shown again.
						if ((questKind == QuestElement.QUEST_KIND.Story && !GlobalResources.instance.guideLineData.ContainsTargetQuest(currentQuestId))
						 || questType == QuestElement.QUEST_CATEGORY_TYPE.CHALLENGE_DUNGEON
						 || (GlobalResources.instance.npcData.find(questElement.accept_npc) ?? GlobalResources.instance.npcData.find(questElement.accept_npc)) == null
						 )
						{
							// 進めないクエストの場合
							this.isSwitchQuest = true;
							InformTextWindow.ShowText(StringTable.GetStringTable(StringTable.GetDefined("OperationUI13")), false);
							SceneManager.questProgressManager.SetQuestData(null, null);
							GameSystem.inst.guideLineManager.Visible = true;
						}
						else
						{
							// Otherwise, if the player is within one unit of the target (squared
							// distance below 1) and still moving, AddVelocityStopTime is called
							// with 15.
							var targetpos = AutoGuideAction.Current.ClosestPosition;
							var player = AutoGuideStatus.Current.Controller;
							var castedPlayer = player as AutoGuidePlayerController;
							if (Vector3.SqrMagnitude(targetpos - player.transform.position) < 1 && castedPlayer != null && castedPlayer.IsMoving)
							{
								castedPlayer.AddVelocityStopTime(15f);
							}
						}
						// From now on the quest is ignored, so later polls fall through to the
						// guideline branch.
						this.ignoreQuestId = currentQuestId;
						// Raising 0 to 1 cancels out the decrement further down in this same poll,
						// so the poll that drops a quest cannot stop the guide by itself.
						if (this.refreshTimeouCount == 0)
						{
							this.refreshTimeouCount++;
						}
					}
					else
					{
						// Recorded so the same quest state does not rebuild this chain when the
						// node is started again.
						this.lastQuestId = currentQuestId;
						this.lastQuestClear = isCleared;
						this.NextNode = newNode;
						this.IsFinish = true;
						return;
					}

				}
				else if (this.targetGuideLineManager.ProcessingGuideLine != null && this.lastGuidelineId != this.targetGuideLineManager.ProcessingGuideLine.guideID)
				{
					var guideline = this.targetGuideLineManager.ProcessingGuideLine;
					IActionNode newNode = this.CreateNodeByGuideLine();
					if (newNode == null)
					{
						// When no node is produced, these condition types are marked as handled
						// and not retried; other types stay eligible on later polls.
						if (guideline.conditionType == GuideLineElement.ConditionType.HavingTheItem
						 || guideline.conditionType == GuideLineElement.ConditionType.MonsterDefeated
						 || guideline.conditionType == GuideLineElement.ConditionType.ItemUsed)
						{
							this.lastGuidelineId = guideline.guideID;
						}
					}
					else
					{
						if (guideline.conditionType == GuideLineElement.ConditionType.HavingTheItem
						 || guideline.conditionType == GuideLineElement.ConditionType.MonsterDefeated
						 || guideline.conditionType == GuideLineElement.ConditionType.ItemUsed)
						{
							// For these types the guideline is only marked done when its first
							// condition entry has length 1; otherwise it can produce another node
							// later.
							if (guideline.conditionIdList.Length > 0 && guideline.conditionIdList[0].Length == 1)
								this.lastGuidelineId = guideline.guideID;
						}
						else
						{
							this.lastGuidelineId = guideline.guideID;
						}
						this.NextNode = newNode;
						this.IsFinish = true;
						return;
					}
				}

				// Reached only when no branch handed off a node, because every hand-off returns
				// early.
				if (!this.IsFinish)
				{
					this.refreshTimeouCount--;
					if (this.refreshTimeouCount < 0)
					{
						var localPlayer = AutoGuideStatus.Current.Controller as AutoGuidePlayerController;
						if (localPlayer != null)
						{
							localPlayer.StopNodeForced();
						}
						else
						{
							AutoGuideStatus.Current.StopNode();
						}
					}
				}
			}
		}
		public void OnFinish()
		{
			// The second message appears only if a quest was dropped earlier and a next node was
			// actually found.
			if (this.NextNode != null && this.isSwitchQuest)
			{
				InformTextWindow.ShowText(StringTable.GetStringTable(StringTable.GetDefined("OperationUI14")), false);
			}
		}
		public void OnFinally() { }
		/// <summary>
		/// Keeps the progress quest if it is a special quest for the current field. Otherwise the
		/// first accepted special quest for this field replaces it: the current quest is suspended
		/// and the new one is set. Nothing changes if no quest matches.
		/// </summary>
		private void CheckSpecialDefeatQuest()
		{
			var progressQuestId = SceneManager.questProgressManager.progressQuestId;
			if (progressQuestId != -1)
			{
				var progressQuest = GlobalResources.instance.questData.find(progressQuestId);
				if (progressQuest.quest_kind == (int)QuestElement.QUEST_KIND.Special
				 && progressQuest.special_defeat_field_no == SceneManager.currentField.field_no)
					return;
			}
			foreach (var acceptedQuest in SceneManager.questProgressManager.QuestAcceptList)
			{
				var quest = GlobalResources.instance.questData.find(acceptedQuest.quest_id);
				if (quest != null && quest.quest_kind == (int)QuestElement.QUEST_KIND.Special
				 && quest.special_defeat_field_no == SceneManager.currentField.field_no)
				{
					if (SceneManager.questProgressManager.progressQuestId != acceptedQuest.quest_id)
					{
						SceneManager.questProgressManager.SuspendQuest();
						SceneManager.questProgressManager.SetQuestData(quest, acceptedQuest);
					}
					break;
				}
			}
		}

		/// <summary>
		/// Shows the guideline, then makes the first eligible accepted quest the progress quest and
		/// hides the guideline. A quest is eligible if it is not already in progress, not in a
		/// challenge or clear dungeon category, not of GuidMsg kind, and, for story quests, listed
		/// as a guideline target. If none qualifies, the guideline stays visible.
		/// </summary>
		private void CheckCurrentQuest()
		{
			GameSystem.inst.guideLineManager.Visible = true;
			foreach (var info in SceneManager.questProgressManager.QuestAcceptList)
			{
				var quest = GlobalResources.instance.questData.find(info.quest_id);
				if (quest == null) continue;
				var questKind = (QuestElement.QUEST_KIND)quest.quest_kind;
				var questType = (QuestElement.QUEST_CATEGORY_TYPE)quest.category;
				if (SceneManager.questProgressManager.progressQuestId != info.quest_id
				 && questType != QuestElement.QUEST_CATEGORY_TYPE.CHALLENGE_DUNGEON
				 && questType != QuestElement.QUEST_CATEGORY_TYPE.CLEAR_DUNGEON
				 && questKind != QuestElement.QUEST_KIND.GuidMsg
				 
				 )
				{
					if (questKind == QuestElement.QUEST_KIND.Story && !GlobalResources.instance.guideLineData.ContainsTargetQuest(info.quest_id))
					{
						continue;
					}

					SceneManager.questProgressManager.SuspendQuest();
					SceneManager.questProgressManager.SetQuestData(quest, info);
					GameSystem.inst.guideLineManager.Visible = false;
					break;
				}
			}
		}

		/// <summary>
		/// Builds a walk to the quest's accepting NPC, or to its shop when there is no NPC. It then
		/// stores the quest id in GlobalParameter and fetches the CheckQuestNotAccept preset with
		/// lastNode passed by ref. Returns the head of the chain, or null when the quest has
		/// neither an NPC nor a shop.
		/// </summary>
		private IActionNode CreateMoveToNPCAndCheckCleared(int questId)
		{
			IActionNode newNode = null;
			IActionNode lastNode = null;
			var questElement = GlobalResources.instance.questData.find(questId);
			if (questElement.accept_npc > 0)
			{
				newNode = AutoGuideNodePresets.CreateNPCActionPreset(questElement.accept_npc,
					AutoGuideNodePresets.CONST_AUTOGUIDE_DEFAULT_VIA_TRANSPORT, ref lastNode);
			}
			else if (questElement.shop_no > 0)
			{
				newNode = AutoGuideNodePresets.CreateNPCShopActionPreset(questElement.shop_no, NPCType.QuestMapExit, ref lastNode);
			}

			GlobalParameter.Set(ParameterType.QuestId, questId);
			AutoGuideNodePresets.GetPreset(AutoGuideNodePresets.PresetType.CheckQuestNotAccept, ref lastNode);
			return newNode;
		}

		/// <summary>
		/// A cleared quest leads to its NPC or shop, while an uncleared one gets its chain from
		/// CreateFromQuest. Returns null when no quest is in progress or no preset exists.
		/// </summary>
		private IActionNode CreateNodeByQuest()
		{
			var progressQuestId = SceneManager.questProgressManager.progressQuestId;
			if (progressQuestId != -1)
			{
				var isCleared = SceneManager.questProgressManager.currentQuestProgressInfo.isCleared;
				if (isCleared)
				{
					IActionNode newNode = this.CreateMoveToNPCAndCheckCleared(progressQuestId);
					if (newNode == null)
						return null;
					return newNode;
				}

				IActionNode newNode2 = AutoGuideNodePresets.CreateFromQuest(progressQuestId);
				if (newNode2 == null)
				{
					var questElement = GlobalResources.instance.questData.find(progressQuestId);
					return null;

				}

				return newNode2;
			}

			return null;
		}

		/// <summary>
		/// Returns null when no guideline is being processed or it yields no preset.
		/// </summary>
		private IActionNode CreateNodeByGuideLine()
		{
			var guideLine = this.targetGuideLineManager.ProcessingGuideLine;
			if (guideLine != null)
			{
				var newNode = AutoGuideNodePresets.CreateFromGuideline(guideLine);
				if (newNode == null)
					return null;
				return newNode;
			}
			return null;
		}
	}
}
