/*
 * Runs the player's automatic play in one of two modes, guide-and-quest progression or hunting, on
 * top of the base controller's action-node runner. Begin checks for nearby navmesh, picks a node
 * preset for the mode, caches its first node in savedFirstNode and starts it, then sets UI and
 * sends state 1 or 2; StopNode clears the cache and sends 0. While savedFirstNode is set,
 * CallOnUpdate restarts the chain once the main node stops running, so the preset loops.
 * PauseAndRestart puts a timed pause into that loop, and velocityStopTime, counted down in Update,
 * zeroes simulated input.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.AI;
using Avabel.AutoGuide.ActionNode;

public class AutoMoveTest : MonoBehaviour
{
}


namespace Avabel.AutoGuide
{
	public class AutoGuidePlayerController : AutoGuideController
	{
        public enum AutoType
        {
			GuideAndQuest,
			Hunt
        }

        #region Getter, Setter
        public AutoType CurrentAutoType { get; private set; }
        public bool CheckIsRunning(AutoType type)
        {
            return IsRunning && CurrentAutoType == type;
        }
        #endregion

        #region Function
        /// <summary>
        /// Portals that test false, or have no obstacle component, are skipped.
        /// </summary>
        void setPortalObstacleEnable(bool enable)
        {
            foreach (var portal in SceneManager.portalManager.Portal)
            {
                if (!portal) { continue; }

                var navMeshObstacle = portal.navMeshObstacle;
                if (!navMeshObstacle) { continue; }
                navMeshObstacle.enabled = enable;
            }
        }

        /// <summary>
        /// Portal obstacles are switched on before the base starts the chain, so their carving is
        /// active while nodes run.
        /// </summary>
        public override void StartNode(IActionNode actionNode)
        {
            setPortalObstacleEnable(true);
            base.StartNode(actionNode);
        }
        public override void StopNode()
        {
            // Clearing the cached chain first stops CallOnUpdate from restarting the loop, and
            // turns PauseAndRestart into a no-op.
            savedFirstNode = null;

            setPortalObstacleEnable(false);

            base.StopNode();

            if (SafeButteryButton.inst)
                SafeButteryButton.inst.gameObject.SetActive(false);
            UIManager.inst.mainUI.EndButterySafe();

            Owner.ShowAutoIcon(false);
            // State codes sent from this class: 0 stopped, 1 guide-and-quest, 2 hunt.
            NetManager.inst.SendAutoState(0);
        }
        public void StopNodeForced(AutoType autoType)
        {
            // Each mode stops with its own string-table message; the final else is reached only by
            // values outside the enum's two members.
            if (autoType == AutoType.GuideAndQuest)
            {
                StopNodeOnError(StringTable.GetStringTable(StringTable.TableData.NEED_QUEST_GUIDELINE));
            }
            else if (autoType == AutoType.Hunt)
            {
                StopNodeOnError(StringTable.GetStringTable(StringTable.TableData.NEED_AUTO_HUNT_FIELD));
            }
            else
            {
                StopNode();
            }
        }
        public void StopNodeForced()
        {
            StopNodeForced(CurrentAutoType);
        }

        protected override void CallOnUpdate()
        {
            base.CallOnUpdate();

			// When the chain has stopped but a preset is cached, Begin runs with the same mode;
			// because savedFirstNode is set and the mode matches, Begin reuses the cached first
			// node instead of reloading the preset.
			if (MainNode != null && !MainNode.IsRunning)
			{
				if (savedFirstNode != null)
				{
					Begin(CurrentAutoType);
				}
			}
		}
		#endregion

		#region Pause Node
		public void PauseAndRestart(float duration = -1.0f)
        {
            // 자동전투 루프 중
            if (savedFirstNode != null)
            {
                // 이미 자동전투 루프의 중간에 멈춰있던 상태에서 node가 시작함
                if (MainNode != null && MainNode.CurrentActionNode != null && MainNode.CurrentActionNode is PauseActionNode)
                {
                    // A pause is already running: record the current position as the new origin,
                    // set the new duration and rewind the pause so it counts again.
                    GlobalParameter.Set(ParameterType.AutoOriginPosition, Owner.transform.position);
                    var pauseNode = MainNode.CurrentActionNode as PauseActionNode;
                    pauseNode.Duration = duration;
                    pauseNode.Rewind();
                }
                // 중간에 멈추지않고 macro node 중간에서 빠져나옴
                else
                {
                    // Otherwise the current chain is replaced by a pause followed by a function
                    // node; that node clears savedFirstNode, so the Begin it calls loads a fresh
                    // preset.
                    ResetActionNode();

                    IActionNode pusedEnd = new CustomFunctionActionNode
                    {
                        ReuseNode = false,
                        CustomFunction = delegate (ref IActionNode lastNode2)
                        {
                            savedFirstNode = null;
                            Begin(CurrentAutoType);
                            return null;
                        }
                    };

                    IActionNode pausedNode = new PauseActionNode(duration);
                    pausedNode.NextNode = pusedEnd;

                    StartNode(pausedNode);
                }
            }
        }
		#endregion

		#region Begin Function
		/// <summary>
		/// Head of the preset chain for CurrentAutoType; non-null means the auto loop is active.
		/// </summary>
		IActionNode savedFirstNode;

		public static AutoGuideNodePresets.PresetType GetPresetFromAutoType(AutoType autoType)
		{
			// GuideAndQuest and any unknown value fall to the default; Begin does not use this for
			// hunting and picks a preset by hunt style instead.
			switch (autoType)
			{
                case AutoType.GuideAndQuest:
                default:
                    return AutoGuideNodePresets.PresetType.AutoGuideAndQuest;
                case AutoType.Hunt:
                    return AutoGuideNodePresets.PresetType.AutoHunt;
			}
		}
		
        public void Begin(AutoType autoType)
        {
            // navmesh가 없을 때 시작시 바로 종료
            NavMeshHit hit;
            // No navmesh within 10 units of the player in any area ends the run at once with the
            // mode's message; CurrentAutoType is left unchanged.
            if (!NavMesh.SamplePosition(Owner.transform.position, out hit, 10.0f, NavMesh.AllAreas))
            {
                StopNodeForced(autoType);
                return;
            }

            GlobalParameter.Set(ParameterType.AutoOriginPosition, Owner.transform.position);

            // 오토가이드 + 퀘스트 자동진행
            if (autoType == AutoType.GuideAndQuest)
            {
                // 이전에 실행한 preset이 없거나 AutoType이 다르면 새로 로드
                if (savedFirstNode == null || CurrentAutoType != AutoType.GuideAndQuest)
                {
                    // Reload only with no cached chain or a mode change; after Begin(Hunt),
                    // Begin(GuideAndQuest) still sees CurrentAutoType == Hunt here, so it loads
                    // the guide preset.
                    savedFirstNode = AutoGuideNodePresets.GetPreset(GetPresetFromAutoType(AutoType.GuideAndQuest));
                }
                StartNode(savedFirstNode);

                if (SafeButteryButton.inst)
                    SafeButteryButton.inst.gameObject.SetActive(false);
                UIManager.inst.mainUI.EndButterySafe();

                Owner.ShowAutoIcon(true);
                NetManager.inst.SendAutoState(1);
            }
            // 오토헌팅 (퀘스트, 가이드라인 실행X)
            else if (autoType == AutoType.Hunt)
            {
                // Hunting needs a current field that allows auto hunting.
                if (SceneManager.currentField == null || !SceneManager.currentField.auto_hunt_available)
                {
                    StopNodeForced(AutoType.Hunt);
                    return;
                }

                AutoGuideNodePresets.PresetType huntPreset = AutoGuideNodePresets.PresetType.AutoHunt;

                // The style is read only when the preset is reloaded, so changing it has no effect
                // while a Hunt chain is cached.
                switch (SceneManager.inst.controlConfig.autoHuntStyle)
                {
                    case Config.ControlConfig.AutoHuntStyle.InRange:
                        huntPreset = AutoGuideNodePresets.PresetType.AutoHuntInRange;
                        break;
                    case Config.ControlConfig.AutoHuntStyle.Party:
                        huntPreset = AutoGuideNodePresets.PresetType.AutoHuntParty;
                        break;
                    default:
                    {
                        huntPreset = AutoGuideNodePresets.PresetType.AutoHunt;
                        break;
                    }
                }

                // 이전에 실행한 preset이 없거나 AutoType이 다르면 새로 로드
                if (savedFirstNode == null || CurrentAutoType != AutoType.Hunt)
                {
                    savedFirstNode = AutoGuideNodePresets.GetPreset(huntPreset);
                }
                StartNode(savedFirstNode);

                // Hunting shows this button, while guide mode hides it and also calls
                // EndButterySafe.
                if (SafeButteryButton.inst)
                    SafeButteryButton.inst.gameObject.SetActive(true);

                Owner.ShowAutoIcon(true);
                NetManager.inst.SendAutoState(2);
            }

            // Set last so the reload checks above compare against the previous mode; early returns
            // never reach it.
            CurrentAutoType = autoType;
        }

		protected void Update()
		{
			if (velocityStopTime > 0)
			{
				// Counted down by frame time and clamped at 0.
				velocityStopTime = Mathf.Max(0, velocityStopTime - Time.deltaTime);
			}
			base.Update();
		}
        #endregion

		#region Velocity Stop
		/// <summary>
		/// Seconds left during which simulated input is zeroed; calls add to it.
		/// </summary>
		float velocityStopTime = 0;

		// 자동진행으로 이동 중인지
		public bool IsMoving
		{
			get { return IsRunning && SimulateInputDirection != Vector3.zero; }
		}

		// 지정 시간 동안 자동진행 이동을 멈춤
		public void AddVelocityStopTime(float time)
		{
			// Adds to any time left: two calls with 0.5 give 1 second.
			velocityStopTime += time;
		}

		/// <summary>
		/// `new` hides rather than overrides, so code reading through a base-typed reference gets
		/// the base value; IsMoving reads this version and is false during a stop.
		/// </summary>
		public new Vector3 SimulateInputDirection
		{
			get { return velocityStopTime > 0 ? Vector3.zero : base.SimulateInputDirection; }
		}
		#endregion
    }
}
