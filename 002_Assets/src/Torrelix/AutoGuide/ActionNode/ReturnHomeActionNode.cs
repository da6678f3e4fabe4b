/*
 * Brings the owner back to the home field. OnStart uses the return-home menu icon when it is
 * present. Otherwise it inserts a move to the home field's first entrance ahead of the original
 * NextNode, or stops the guide if the home field has no entrance. OnUpdate finishes the node once
 * the current field is the home field.
 */
using UnityEngine;
using Avabel.AutoGuide;
using Avabel.AutoGuide.ActionNode;

namespace Torrelix.AutoGuide.ActionNode {
	public class ReturnHomeActionNode : IActionNode {
		public ReturnHomeActionNode() { }
		public bool IsFinish { get; private set; }

		[SerializeField]
		public IActionNode NextNode { get; set; }
		
		public void OnStart() {
			IsFinish = false;
			if (NetManager.inst.homeFieldNo != SceneManager.currentField.field_no) {
				//ホームに帰還するアイテムを利用できる場合はそれを利用する
				if (MenuIconExec.IsExistsIcon(MenuIconDatas.IconKind.HomeReturn))
				{
					MenuIconExec.ReturnHome(() => {
						//ホームへ帰還するアクションが終了した時の挙動
						global::UIManager.MainUIVisible = true;
					});
					// The main UI stays hidden from the start of the return until the callback
					// shows it again.
					global::UIManager.MainUIVisible = false;//帰還開始時NPCと会話できなくなるように
				}
				else
				{
					//ホームに帰還するアイテムを利用できない場合は、テレポートポイントを移動するようにマップを移動する
					var cantMoveStarterPoints = GlobalResources.instance.fieldEntranceData.find(NetManager.inst.homeFieldNo, 0);
					if (cantMoveStarterPoints == null) {
						//ホームすらないため、このままでは動けない
						var ctrl = AutoGuideStatus.Current.Controller as AutoGuidePlayerController;
						if (ctrl != null)
						{
							ctrl.StopNodeForced();
						}
						else
						{
							AutoGuideStatus.Current.StopNode();
						}

						return;
					}

					var orgNextNode = NextNode;
					NextNode = new MoveActionNode { TargetFieldNo = cantMoveStarterPoints.field_no, TargetPosition = new Vector3(cantMoveStarterPoints.position_x, cantMoveStarterPoints.position_y, cantMoveStarterPoints.position_z) };
					// The original next node is kept after the inserted move, so the chain
					// continues with it after the move.
					NextNode.NextNode = orgNextNode;
					IsFinish = true;
				}
			}
		}

		public void OnUpdate() {
			// ホームにいるときは終了
			if (SceneManager.currentField == null || SceneManager.invalidGamePlay) {
				return;
			}
			if (NetManager.inst.homeFieldNo == SceneManager.currentField.field_no) {
				IsFinish = true;
			}
		}

		public void OnFinish() {
		}

		public void OnFinally() {
		}
	}

}
