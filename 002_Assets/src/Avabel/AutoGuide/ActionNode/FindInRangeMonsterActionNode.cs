/*
 * Condition node that succeeds when a monster or enemy player is within AutoHuntInRangeStyleRange,
 * and delivers it to DeliverTargetNodes on finish. Monsters are measured from the
 * AutoOriginPosition global parameter, and other-team players from the guide owner's position. A
 * monster-number set received through SendParameter limits which monsters count.
 */
using System;
using DeliverType = System.Collections.Generic.HashSet<int>;

namespace Avabel.AutoGuide.ActionNode
{
	public class FindInRangeMonsterActionNode : ConditionBaseActionNode, IDeliverablesAction<DeliverType>
	{
		private DeliverType registeredMonsterNoList;
		/// <summary>
		/// The range is read from constant data on first use and cached in a static field, so all
		/// instances share it. The default is 25.
		/// </summary>
		private static float? _range = null;
		private static float range
		{
			get
			{
				return (_range ?? (_range = GlobalResources.instance.constData.GetValue<float>("AutoHuntInRangeStyleRange", 25f))).Value;
			}
		}
		private static float originPosition { get; set; }
		private FieldPlayerController targetEnemyController;
		public IDeliverablesAction<FieldPlayerController>[] DeliverTargetNodes;

		public FindInRangeMonsterActionNode() : base(findEnemyCondition) { }


		static public FieldPlayerController Get(DeliverType monsterNoList = null)
		{
			float distance = float.MaxValue;
			FieldPlayerController targetEnemyController = null;
			for(int i = 0; i < SceneManager.mobManager.GetMobCount(); ++i)
			{
				FieldPlayerController mob = SceneManager.mobManager.GetMobCtrl(i);
				if(mob.IsDead) continue;
				if(mob.fieldPlayer.teamType == PlayerController.inst.fieldPlayer.teamType) continue;
				if(monsterNoList != null && !monsterNoList.Contains(mob.monster.monster_no)) continue;
				var originPosition = (UnityEngine.Vector3)GlobalParameter.Get(ParameterType.AutoOriginPosition);
				UnityEngine.Vector3 d = mob.transform.position - originPosition;
				// The test is strict: a mob exactly 25 units away is skipped, and on equal
				// distance the earlier mob is kept.
				if(distance > d.magnitude && range > d.magnitude)
				{
					distance = d.magnitude;
					targetEnemyController = mob;
				}
			}

			for (int i = 0; i < SceneManager.opcManager.GetOPCCount(); i++)
			{
				FieldPlayerController opc = SceneManager.opcManager.GetOPCCtrl(i);
				if (opc.IsDead) continue;
				if (opc.fieldPlayer.teamType == PlayerController.inst.fieldPlayer.teamType) continue;
				// Other-team players use the owner's position as the reference, not the origin.
				// They compete with the closest mob found above.
				UnityEngine.Vector3 d = opc.transform.position - AutoGuideStatus.Current.Owner.transform.position;
				if (distance > d.magnitude && range > d.magnitude)
				{
					distance = d.magnitude;
					targetEnemyController = opc;
				}
			}
			return targetEnemyController;
		}
		static bool findEnemyCondition(IActionNode sender)
		{
			FindInRangeMonsterActionNode actionNode = (FindInRangeMonsterActionNode)sender;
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
		/// Delivers the enemy from the last check to each target. Nothing is sent when no enemy was
		/// found.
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
