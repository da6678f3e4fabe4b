/*
 * Looks for a ready shortcut skill that targets players and picks the nearest player within that
 * skill's range as its target. The distance defaults and the scan interval are static, so every
 * instance shares them, and the first constructor that finds const data present loads them.
 * OnUpdate scans the shortcuts in random order at most once per interval. When it chooses a skill
 * and a target, the SimulateInput properties expose them until the next OnUpdate, which clears
 * them and finishes the node. The node also finishes when party-only mode finds no party, or when
 * no shortcut holds a skill that targets players.
 */
using UnityEngine;
using System.Globalization;
using Avabel.AutoGuide.ActionNode;
using Avabel.AutoGuide;

namespace Torrelix.AutoGuide.ActionNode {
	/// <summary>
	/// プレイヤーが周囲のプレイヤーに対してスキル入力を要求する
	/// 複数のスキルが要求できる場合は、ランダムな順で最初に使用可能なスキルを要求する。
	/// プレイヤーのスキル使用リクエストを管理している箇所が多数のため、
	/// 改善が必要であればスキルボタンに対してリクエストすることを提案する。
	/// </summary>
	public class PlayerTargetSkillActionNode : IActionNode, IMoveableAction, ISkillUsableAction {

		/// <summary>
		/// This is set only after const data was read. While that data is missing, each new
		/// instance retries LoadConsts.
		/// </summary>
		private static bool IsLoadedConst = false;
		/// <summary>
		/// Stays 0 unless const data sets it. OnUpdate widens a 0 minimum to float.MinValue, so the
		/// melee defaults accept any distance up to the maximum.
		/// </summary>
		private static float CONST_MELEE_TYPE_MIN_DISTANCE;
		private static float CONST_MELEE_TYPE_MAX_DISTANCE = 1.0f;
		private static float CONST_RANGED_TYPE_MIN_DISTANCE = 2.0f;
		private static float CONST_RANGED_TYPE_MAX_DISTANCE = 6.0f;
		/// <summary>
		/// Seconds that must pass between shortcut scans, measured from lastConsumeSkillTime.
		/// </summary>
		private static float CONST_CONSUME_SKILL_INTERVAL = 5.0f;

		/// <summary>
		/// Time of the last scan. It starts at 0, so the first scan happens only once Time.time
		/// exceeds the interval, for example after 5 seconds with the default.
		/// </summary>
		private float lastConsumeSkillTime;

		/// <summary>
		/// パーティメンバーのみをスキルの対象とするフラグ
		/// </summary>
		[SerializeField]
		public bool IsPartyOnly = true;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public PlayerTargetSkillActionNode() {
			if (!IsLoadedConst) {
				LoadConsts();
			}
		}

		/// <summary>
		/// 定数を読み込む
		/// </summary>
		private static void LoadConsts() {
			// Returning here leaves IsLoadedConst false, so the fields keep their initial values
			// and the next constructor tries again.
			if (GlobalResources.instance.constData.elements == null) {
				return;
			}

			{
				var constMeleeTypeMinDist = GlobalResources.instance.constData.Find( "MeleeTypeMinDistance" );
				if (constMeleeTypeMinDist != null) {
					// Only the first value of each entry is read. It is parsed with the invariant
					// culture, so a decimal point is read the same on every device locale; text
					// that is not a number makes float.Parse throw from the constructor.
					CONST_MELEE_TYPE_MIN_DISTANCE = float.Parse(constMeleeTypeMinDist.value[0], CultureInfo.InvariantCulture);
				}
			}
			{
				var constMeleeTypeMaxDist = GlobalResources.instance.constData.Find( "MeleeTypeMaxDistance" );
				if( constMeleeTypeMaxDist != null ) {
					CONST_MELEE_TYPE_MAX_DISTANCE = float.Parse( constMeleeTypeMaxDist.value[ 0 ], CultureInfo.InvariantCulture );
				}
			}
			{
				var constRangedTypeMinDist = GlobalResources.instance.constData.Find( "RangedTypeMinDistance" );
				if (constRangedTypeMinDist != null) {
					CONST_RANGED_TYPE_MIN_DISTANCE = float.Parse(constRangedTypeMinDist.value[0], CultureInfo.InvariantCulture);
				}
			}
			{
				var constRangedTypeMaxDist = GlobalResources.instance.constData.Find( "RangedTypeMaxDistance" );
				if( constRangedTypeMaxDist != null ) {
					CONST_RANGED_TYPE_MAX_DISTANCE = float.Parse( constRangedTypeMaxDist.value[ 0 ], CultureInfo.InvariantCulture );
				}
			}
			{
				var constConsumeSkillInterval = GlobalResources.instance.constData.Find("AutoGuideConsumeSkillInterval");
				if (constConsumeSkillInterval != null) {
					CONST_CONSUME_SKILL_INTERVAL = float.Parse(constConsumeSkillInterval.value[0], CultureInfo.InvariantCulture);
				}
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

		public Vector3 SimulateInputDirection {
			get; private set;
		}

		public SkillInstance SimulateInputSkill {
			get; private set;
		}

		public FieldPlayerController SimulateInputSkillTarget {
			get; private set;
		}

		/// <summary>
		/// Clears any request left from an earlier run, so OnUpdate starts with a fresh scan.
		/// </summary>
		public virtual void OnStart() {
			SimulateInputSkill = null;
			SimulateInputSkillTarget = null;
			SimulateInputDirection = Vector3.zero;
			IsFinish = false;
		}

		/// <summary>
		/// インデックスの配列を作成する。
		/// MonoBehaviourインスタンスからUtilityクラスのメソッドを利用するための退避場所
		/// </summary>
		/// <param name="count"></param>
		/// <param name="indexList"></param>
		private void createShuffleIndex(int count, out int[] indexList) {
			// Starts in identity order, then swaps each position with a random index in [0,
			// count). A count of 0 gives an empty array and no candidates.
			indexList = new int[count];
			for (int i = 0; i < count; i++) {
				indexList[i] = i;
			}
			for (int i = 0; i < count; i++) {
				int swapIndex = UnityEngine.Random.Range(0, count);
				int tmp = indexList[i];
				indexList[i] = indexList[swapIndex];
				indexList[swapIndex] = tmp;
			}
		}

		public virtual void OnUpdate() {
			// The previous update made a request, and the properties kept it visible until now.
			// Clearing it and finishing means each run issues at most one request.
			if (SimulateInputSkill != null) {
				// このノードだけ操作リクエストを生成したため、終了してよい
				SimulateInputSkill = null;
				SimulateInputSkillTarget = null;
				SimulateInputDirection = Vector3.zero;
				IsFinish = true;
				return;
			}

			if(IsPartyOnly) {
				// In party-only mode, having no party ends the node at once instead of waiting.
				if( PartyManager.inst == null || !PartyManager.inst.IsPartyAffiliation() ) {
					IsFinish = true;
					return;
				}
			}

			var myPlayer = AutoGuideStatus.Current.Owner;
			if (!myPlayer) {
				return;
			}

			// The scan runs only while the owner reports no action and the interval has passed.
			// Otherwise the node keeps running unchanged.
			if (!myPlayer.isAnyAction() && Time.time - lastConsumeSkillTime > CONST_CONSUME_SKILL_INTERVAL) {
				// ショートカットを任意の順で使用できかのチェックする
				int[] indexList;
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
					if (!(button.skillInstance.normalSkill.auto_skill_target == (int)SkillTargetTypeFlags.PLAYER ||
						button.skillInstance.normalSkill.auto_skill_target == (int)SkillTargetTypeFlags.BOTH )) {
						continue;
					}

					// このスキルの使用判断を行う
					is_skill_exists = true;
					// A matching skill counts as existing even when it is not ready or has no
					// target in range, so such skills keep the node alive for later scans.
					if (!button.skillInstance.IsReadyInput) {
						continue;
					}

					// 利用可能なので距離を測る
					var targetSkillInstance = button.skillInstance;
					var skillRange = targetSkillInstance.normalSkill.auto_skill_range;
					var minRange = targetSkillInstance.normalSkill.min_range;
					var maxRange = targetSkillInstance.normalSkill.max_range;

					// 距離指定が無い場合はデフォルトの距離を利用する。DBでそこまで細かくはしないため。
					if (minRange == 0 && maxRange == 0) {
						// When the data gives no range, auto_skill_range 2 selects the ranged
						// defaults (2 to 6) and any other value selects the melee ones (0 to 1).
						minRange = (skillRange == 2) ? CONST_RANGED_TYPE_MIN_DISTANCE : CONST_MELEE_TYPE_MIN_DISTANCE;
						maxRange = (skillRange == 2) ? CONST_RANGED_TYPE_MAX_DISTANCE : CONST_MELEE_TYPE_MAX_DISTANCE;
					}

					// スキルの最小範囲の指定が無い場合、至近距離適用扱いとする
					if (minRange <= 0) {
						// With float.MinValue as the minimum, only maxRange limits distance, so a
						// target standing on the owner still qualifies.
						minRange = float.MinValue;
					}

					// 対象を検索する
					FieldPlayerController searchTarget = null;
					float closest = float.MaxValue;
					// Checks every OPC and keeps the closest one inside [minRange, maxRange]. For
					// example, members at 3 and 5 with a range of 2 to 6 give the one at 3.
					for (int partyMemberIndex = 0; partyMemberIndex < SceneManager.opcManager.GetOPCCount(); partyMemberIndex++) {
						FieldPlayerController member = SceneManager.opcManager.GetOPCCtrl(partyMemberIndex);
						if (member == null) {
							continue;
						}

						// パーティ以外は対象から除外する
						if(IsPartyOnly) {
							// If PartyManager.inst is null here, the party filter is skipped and
							// every living OPC is considered.
							if( PartyManager.inst != null && !PartyManager.inst.IsPartyMemberBySeatId( member.seatId ) ) {
								continue;
							}
						}

						// 死んでるプレイヤーは除外する
						if (member.IsDead) {
							continue;
						}

						var positionDifference = member.transform.position - AutoGuideStatus.Current.Owner.transform.position;
						var distance = positionDifference.magnitude;
						if (minRange <= distance && distance <= maxRange && closest > distance ) {
							// 範囲内で一番近い対象を使う
							closest = distance;
							searchTarget = member;
						}
					}

					if (searchTarget != null) {
						SimulateInputSkill = targetSkillInstance;
						SimulateInputSkillTarget = searchTarget;
						// The offset is not normalized, so its length equals the chosen distance.
						SimulateInputDirection = searchTarget.transform.position - myPlayer.transform.position;
						// Stops at the first skill in shuffled order that has a target; later
						// skills are not examined.
						break;
					}
				}

				// This is updated whether or not a request was made. With a 5 second interval, a
				// failed scan at t=12 blocks the next scan until after t=17.
				lastConsumeSkillTime = Time.time;

				// The node finishes here only when no shortcut had a player- or both-targeting
				// skill at all.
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
