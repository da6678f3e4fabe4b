/*
 * Moves to the first portal of the current field when StopDistance is positive and a portal
 * exists, and otherwise to the last entered field.
 */
using UnityEngine;

namespace Avabel.AutoGuide.ActionNode
{
	public class ExitQuestMapActionNode : MoveBaseActionNode
	{
		public ExitQuestMapActionNode() { }
		public override void OnStart()
		{
			if(StopDistance > 0.0f && SceneManager.portalManager.Portal.Count > 0)
			{
				var portal = SceneManager.portalManager.Portal[0];
				SetTargetPosition(SceneManager.currentField.field_no, portal.transform.position);
			}
			else
			{
				SetTargetPosition(NetManager.inst.LastEnteredFieldNo);
			}
		}
	}
}
