namespace Avabel.AutoGuide.ActionNode
{
	// チャレンジダンジョンの次の階へのポータルまで移動する
	public class ChallengeDungeonMoveNextode : MoveBaseActionNode
	{
		public override void OnStart()
		{
			base.OnStart();

			if (CDgnController.m_inst == null || CDgnController.m_inst.NowFloorElement == null)
			{
				SetTargetPosition(SceneManager.currentField.field_no);
				return;
			}

			int nextFloorId = CDgnController.m_inst.NowFloorElement.floor_id + 1;
			foreach (PortalController portalController in SceneManager.portalManager.Portal)
			{
				if (portalController.ToFloorId == nextFloorId)
				{
					SetTargetFloortPortal(nextFloorId);
					return;
				}
			}
			// 次の階へのポータルが無い
			SetTargetPosition(SceneManager.currentField.field_no);
		}
	}
}
