using UnityEngine;

namespace Avabel.AutoGuide.ActionNode
{
	// パーティメンバーが近くにいるか（AutoHuntPartyStyleRange 以内）
	public class CheckPartyInRangeActionNode : ConditionBaseActionNode
	{
		public CheckPartyInRangeActionNode() : base(checkCondition) { }

		static private bool checkCondition(IActionNode sender)
		{
			if (PartyManager.inst == null || !PartyManager.inst.IsPartyAffiliation())
			{
				return false;
			}
			float range = (float)GlobalResources.instance.constData.GetValue("AutoHuntPartyStyleRange", 15f);
			Vector3 myPosition = AutoGuideStatus.Current.Owner.transform.position;
			for (int i = 0; i < SceneManager.opcManager.GetOPCCount(); i++)
			{
				FieldPlayerController opc = SceneManager.opcManager.GetOPCCtrl(i);
				if (opc == null || !PartyManager.inst.IsPartyMember(opc.fieldPlayer.playerNo))
				{
					continue;
				}
				if ((opc.transform.position - myPosition).magnitude <= range)
				{
					return true;
				}
			}
			return false;
		}
	}
}
