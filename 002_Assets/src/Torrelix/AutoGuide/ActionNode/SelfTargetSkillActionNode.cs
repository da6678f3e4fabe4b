/*
 * Chooses a ready shortcut skill that targets the owner itself and exposes it through
 * SimulateInputSkill, with no target player. The shuffled scan runs at most once per interval read
 * from const data and is skipped while the owner reports an action. A chosen skill stays exposed
 * until the next OnUpdate, which clears it and finishes the node. The node also finishes when no
 * shortcut holds a self- or both-targeting skill.
 */
using UnityEngine;

using Avabel.AutoGuide.ActionNode;
using Avabel.AutoGuide;
using System.Globalization;

namespace Torrelix.AutoGuide.ActionNode {
	public class SelfTargetSkillActionNode : IActionNode, ISkillUsableAction {

		/// <summary>
		/// Shared by all instances. It stays false while const data is missing, so later
		/// constructors retry the load.
		/// </summary>
		private static bool IsLoadedConst = false;
		private static float CONST_CONSUME_SKILL_INTERVAL = 5.0f;

		private float lastConsumeSkillTime;

		public SelfTargetSkillActionNode() {
			if (!IsLoadedConst) {
				LoadConsts();
			}
		}

		/// <summary>
		/// 定数を読み込む
		/// </summary>
		private static void LoadConsts() {
			if (GlobalResources.instance.constData.elements == null) {
				return;
			}

			var constConsumeSkillInterval = GlobalResources.instance.constData.Find("AutoGuideConsumeSkillInterval");
			if (constConsumeSkillInterval != null) {
				CONST_CONSUME_SKILL_INTERVAL = float.Parse(constConsumeSkillInterval.value[0], CultureInfo.InvariantCulture);
			}

			IsLoadedConst = true;
		}

		public bool IsFinish {
			get; protected set;
		}

		[SerializeField]
		public IActionNode NextNode {
			get; set;
		}

		public SkillInstance SimulateInputSkill {
			get; private set;
		}

		public FieldPlayerController SimulateInputSkillTarget {
			// Always null, since a self-targeting skill needs no other player.
			get {
				return null;
			}
		}

		public virtual void OnStart() {
			SimulateInputSkill = null;
			IsFinish = false;
		}

		/// <summary>
		/// インデックスの配列を作成する。
		/// MonoBehaviourインスタンスからUtilityクラスのメソッドを利用するための退避場所
		/// </summary>
		/// <param name="count"></param>
		/// <param name="indexList"></param>
		private void createShuffleIndex(int count, out int[] indexList) {
			indexList = new int[count];
			for (int i = 0; i < count; i++) {
				indexList[i] = i;
			}
			for (int i = 0; i < count; i++) {
				int swapIndex = Random.Range(0, count);
				int tmp = indexList[i];
				indexList[i] = indexList[swapIndex];
				indexList[swapIndex] = tmp;
			}
		}

		public virtual void OnUpdate() {
			if (SimulateInputSkill != null) {
				// このノードだけ操作リクエストを生成したため、終了してよい
				SimulateInputSkill = null;
				IsFinish = true;
				return;
			}

			var myPlayer = AutoGuideStatus.Current.Owner;
			if (!myPlayer) {
				return;
			}

			if (!myPlayer.isAnyAction() && Time.time - lastConsumeSkillTime > CONST_CONSUME_SKILL_INTERVAL) {
				// ショートカットを任意の順で使用できかのチェックする
				int[] indexList;
				// Holds indices from 0 to ShortcutButtonCount - 1 in random order. A count of 0
				// gives no candidates, and the node finishes.
				createShuffleIndex(myPlayer.ShortcutButtonCount, out indexList);
				bool is_skill_exists = false;
				for (int i = 0; i < indexList.Length; i++) {
					var button = myPlayer.GetShortcutButton(indexList[i]);
					if (button == null || button.skillInstance == null || button.IsUnavailable || button.notUseButton) {
						continue;
					}

					// 通常スキルとスキルブースト以外は対象外とする
					if (!(button.kind == ShortcutKind.Skill || button.kind == ShortcutKind.SkillBoost)) {
						continue;
					}

					// 対象と範囲が合致しない場合は対象外
					if (!(button.skillInstance.normalSkill.auto_skill_target == (int)SkillTargetTypeFlags.SELF ||
						button.skillInstance.normalSkill.auto_skill_target == (int)SkillTargetTypeFlags.BOTH )) {
						continue;
					}

					// このスキルの使用判断を行う
					is_skill_exists = true;
					// A skill that is merely not ready still sets is_skill_exists, so the node
					// keeps running and scans again after the interval.
					if (!button.skillInstance.IsReadyInput) {
						continue;
					}

					SimulateInputSkill = button.skillInstance;
					break;
				}

				// This is set after every scan. With the default 5 seconds, a scan at t=8 allows
				// the next scan only after t=13.
				lastConsumeSkillTime = Time.time;

				if (!is_skill_exists) {
					// 対象のスキルが無かったら終了する
					IsFinish = true;
					return;
				}
			}
		}

		public virtual void OnFinish() {
		}

		public virtual void OnFinally() {
		}
	}

}
