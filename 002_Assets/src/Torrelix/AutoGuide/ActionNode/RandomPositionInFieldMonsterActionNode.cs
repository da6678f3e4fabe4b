/// <summary>
/// フィールドモンスターの情報場所の中からランダムに挙動するポイントを決定する処理。
/// 				後続ノード呼び出しは内部的に行うため、
/// 				OnStart -> OnUpdate -> OnFinish -> OnFinally の順で呼び出すこと。
/// </summary>
using UnityEngine;
using Avabel.AutoGuide.ActionNode;

namespace Torrelix.AutoGuide.ActionNode
{
	/// <summary>
	/// フィールドにいるモンスターのレスポーンポイントからランダムに次の移動先を決定するアクションノード
	/// 				後続ノード呼び出しは内部的に行うため、
	/// 				OnStart -> OnUpdate -> OnFinish -> OnFinally の順で呼び出すこと。
	/// </summary>
    public class RandomPositionInFieldMonsterActionNode : IActionNode, IDeliverablesAction<FieldMonster> {
		/// <summary>
		/// Receivers of the ground point found by OnUpdate; OnFinish sends it to each of them.
		/// </summary>
		public IDeliverablesAction<Vector3>[] DeliverTargetNodes;

		private Vector3? targetRandomPosition = null;

		public bool IsFinish {
			get; private set;
		}

		[SerializeField]
		public IActionNode NextNode {
			get; set;
		}

		public FieldMonster TargetFieldMonster {
			get; private set;
		}

		/// <summary>
		/// A null parameter is ignored, leaving any earlier monster in place. OnUpdate needs a
		/// monster set before it runs.
		/// </summary>
		public void SendParameter( FieldMonster parameter ) {
			if (parameter == null)
			{
				return;
			}

			TargetFieldMonster = parameter;
		}

		public FieldMonster GetParameter() {
			return TargetFieldMonster;
		}

		public void OnStart() {
			IsFinish = false;
		}

		/// <summary>
		/// Tries up to 100 points per call. If none reaches ground, IsFinish stays false and the
		/// next OnUpdate tries again.
		/// </summary>
		public void OnUpdate() {
			//テリトリー内からランダムな場所を検索する
			for (int loopCount = 0; loopCount < 100; ++loopCount)
			{
				var monsterData = TargetFieldMonster.respawn_end - TargetFieldMonster.respawn_begin;
				// X and Z are random inside the respawn box, and Y is fixed at the box's top. For
				// example, begin (0,0,0), end (10,2,4) and random values 0.5 and 0.25 give (5,2,1)
				// before ground snapping.
				var randamPosition = TargetFieldMonster.respawn_begin + new Vector3( UnityEngine.Random.value * monsterData.x, monsterData.y, UnityEngine.Random.value * monsterData.z );
				// The ref call may move the point onto the ground; only a true result is accepted.
				if (CommonUtilBase.GetNearGroundPosition(ref randamPosition))
				{
					targetRandomPosition = randamPosition;
					IsFinish = true;
					break;
				}
			}
		}

		public void OnFinish() {
			// 完了時に次のノードへ座標を送って終了
			if (targetRandomPosition != null && DeliverTargetNodes != null && DeliverTargetNodes.Length > 0) {
				foreach (var node in DeliverTargetNodes) {
					node.SendParameter(targetRandomPosition.Value);
				}
			}
		}

		public void OnFinally() {
		}
	}
}
