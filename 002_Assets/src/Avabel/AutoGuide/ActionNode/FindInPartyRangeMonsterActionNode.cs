/*
 * Condition node that succeeds when an enemy is near a party member, and hands that enemy to
 * DeliverTargetNodes on finish. Get picks the party member closest to the owner. It then picks the
 * nearest living monster or other-team player within AutoHuntPartyStyleRange of that member. A
 * monster list delivered through SendParameter restricts which monsters count.
 */
using System.Linq;
using System;
using UnityEngine;
using DeliverType = System.Collections.Generic.HashSet<int>;
using System.Collections.Generic;

namespace Avabel.AutoGuide.ActionNode
{
	public class FindInPartyRangeMonsterActionNode : ConditionBaseActionNode, IDeliverablesAction<DeliverType>
	{
		private DeliverType registeredMonsterNoList;
		private FieldPlayerController targetEnemyController;
		public IDeliverablesAction<FieldPlayerController>[] DeliverTargetNodes;

		public FindInPartyRangeMonsterActionNode() : base(findEnemyCondition) { }

		/// <summary>
		/// Returns null outside a party or when there is no leader info.
		/// </summary>
		static public FieldPlayerController Get(DeliverType monsterNoList = null)
		{
			if(!PartyManager.inst.IsPartyAffiliation() || !PartyManager.inst.leaderInfo.HasValue)
			{
				return null;
			}
			FieldPlayerController targetPartyMember = AutoGuideStatus.Current.Owner;
			float distance = float.MaxValue;
			// The range stays at float.MaxValue when no party member is among the other players,
			// so the search then runs around the owner with no limit. If a member is found, the
			// range comes from constant data, with a default of 15.
			float autoRunRange = float.MaxValue;
			for(int i = 0; i < SceneManager.opcManager.GetOPCCount(); i++)
			{
				FieldPlayerController opc = SceneManager.opcManager.GetOPCCtrl(i);
				if(!PartyManager.inst.IsPartyMember(opc.fieldPlayer.playerNo)) continue;
				Vector3 d = opc.transform.position - AutoGuideStatus.Current.Owner.transform.position;
				if(distance > d.magnitude)
				{
					distance = d.magnitude;
					targetPartyMember = opc;
					autoRunRange = (float)GlobalResources.instance.constData.GetValue("AutoHuntPartyStyleRange", 15f);
				}
			}
			float enemyDistance = float.MaxValue;
			FieldPlayerController targetEnemyController = null;
			for(int i = 0; i < SceneManager.mobManager.GetMobCount(); ++i)
			{
				FieldPlayerController mob = SceneManager.mobManager.GetMobCtrl(i);
				if (mob.IsDead) continue;
				if(mob.fieldPlayer.teamType == PlayerController.inst.fieldPlayer.teamType) continue;
				// A null list accepts every monster number. The list filters only monsters, not
				// other players.
				if(monsterNoList != null && !monsterNoList.Contains(mob.monster.monster_no)) continue;
				Vector3 d = mob.transform.position - targetPartyMember.transform.position;
				if(enemyDistance > d.magnitude && autoRunRange > d.magnitude)
				{
					enemyDistance = d.magnitude;
					targetEnemyController = mob;
				}
			}

			// Players on a different team from the local player are candidates too. They are
			// measured from the same party member and compete on distance with the monster found
			// above.
			for (int i = 0; i < SceneManager.opcManager.GetOPCCount(); i++)
			{
				FieldPlayerController opc = SceneManager.opcManager.GetOPCCtrl(i);
				if (opc.IsDead) continue;
				if (opc.fieldPlayer.teamType == PlayerController.inst.fieldPlayer.teamType) continue;
				Vector3 d = opc.transform.position - targetPartyMember.transform.position;
				if (enemyDistance > d.magnitude && autoRunRange > d.magnitude)
				{
					enemyDistance = d.magnitude;
					targetEnemyController = opc;
				}
			}

			return targetEnemyController;
		}

		static bool findEnemyCondition(IActionNode sender)
		{
			FindInPartyRangeMonsterActionNode actionNode = (FindInPartyRangeMonsterActionNode)sender;
			actionNode.targetEnemyController = Get(actionNode.registeredMonsterNoList);
			return actionNode.targetEnemyController != null;
		}

		public void SetMonsterList(DeliverType list)
		{
			this.registeredMonsterNoList = list;
		}
		public DeliverType GetMonsterList()
		{
			return registeredMonsterNoList;
		}

		public void SendParameter(DeliverType list)
		{
			this.SetMonsterList(list);
		}

		public DeliverType GetParameter()
		{
			return this.GetMonsterList();
		}

		/// <summary>
		/// The enemy found by the last condition check goes to each delivery target. Nothing is
		/// sent when no enemy was found.
		/// </summary>
		public override void OnFinish()
		{
			if(targetEnemyController != null && DeliverTargetNodes != null && DeliverTargetNodes.Length > 0)
			{
				foreach(var node in DeliverTargetNodes)
				{
					node.SendParameter(targetEnemyController);
				}
			}
		}
	}
}
