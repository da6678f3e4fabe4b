using UnityEngine;

namespace Avabel.AutoGuide.ActionNode
{
	// 受け取った相手に近づいて通常攻撃する（相手が倒れたら終了）
	public class AttackTargetActionNode : IActionNode, IMoveableAction, ISkillUsableAction, IDeliverablesAction<FieldPlayerController>
	{
		// 攻撃する距離（相手の当たり判定の外側から）
		public float AttackDistance = 1.0f;

		private FieldPlayerController target;

		public bool IsFinish { get; private set; }
		public IActionNode NextNode { get; set; }

		public Vector3 SimulateInputDirection { get; private set; }
		public SkillInstance SimulateInputSkill { get; private set; }
		public FieldPlayerController SimulateInputSkillTarget { get; private set; }

		public void SendParameter(FieldPlayerController parameter)
		{
			target = parameter;
		}

		public FieldPlayerController GetParameter()
		{
			return target;
		}

		public virtual void OnStart()
		{
			IsFinish = false;
			SimulateInputDirection = Vector3.zero;
			SimulateInputSkill = null;
			SimulateInputSkillTarget = null;
		}

		public virtual void OnUpdate()
		{
			PlayerController owner = AutoGuideStatus.Current.Owner;
			if (!owner || !target || target.IsDead)
			{
				SimulateInputDirection = Vector3.zero;
				SimulateInputSkill = null;
				SimulateInputSkillTarget = null;
				IsFinish = true;
				return;
			}

			Vector3 difference = target.transform.position - owner.transform.position;
			difference.y = 0;
			if (difference.magnitude - target.hitRadius > AttackDistance)
			{
				// 近づく
				SimulateInputDirection = difference.normalized;
				SimulateInputSkill = null;
				SimulateInputSkillTarget = null;
			}
			else
			{
				// 攻撃する
				SimulateInputDirection = difference;
				SkillInstance attack = owner.DefaultAttackSkill;
				SimulateInputSkill = (attack != null && attack.IsReadyInput) ? attack : null;
				SimulateInputSkillTarget = target;
			}
		}

		public virtual void OnFinish() { }
		public virtual void OnFinally() { }
	}
}
