/*
 * Steers the auto-guided player toward a target field and position by turning a route into
 * per-frame simulated input: a horizontal direction in SimulateInputDirection plus an optional
 * jump or step skill in SimulateInputSkill. A SetTarget call records the goal and flags a refresh.
 * OnUpdate then rebuilds the list of field legs, recomputes a NavMesh path at most every half
 * second, and steers toward the first path corner more than one unit away. Reaching an
 * intermediate leg's waypoint pushes the player straight through it until the field changes, and
 * then that leg is dropped. A portal's NavMeshObstacle stays disabled while the portal is the goal
 * and is re-enabled when the route leaves for another field or in OnFinally.
 */
namespace Avabel.AutoGuide.ActionNode
{
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.AI;

    public class MoveBaseActionNode : IActionNode, IMoveableAction, IThreadedAction, ISkillUsableAction
    {
		/// <summary>
		/// Once true, it does not return to the false.
		/// </summary>
		/// <value>True if destination has been reached.</value>
        public virtual bool IsFinish { get; protected set; }
        
		/// <summary>
		/// Next Node.
		/// </summary>
		/// <value>Next Node.</value>
        [SerializeField]
        public IActionNode NextNode { get; set; }     

        [SerializeField]
        public bool IsThreaded { get; set; }

		/// <summary>
		/// Thread node to execute.
		/// </summary>
		/// <value>Node when IsThreaded is true.</value>
        [SerializeField]
        public IActionNode ThreadedNode { get; set; }
        
        /// <summary>
        /// Obstacle of the portal currently being walked into. It is held disabled so the NavMesh
        /// path can end on the portal, and FindFieldPath or OnFinally turns it back on.
        /// </summary>
        NavMeshObstacle targetPortalObstacle;
        
        protected int currentTargetFieldNo;
        /// <summary>
        /// Null means the goal is only to arrive in currentTargetFieldNo, and OnUpdate finishes as
        /// soon as the player stands in that field.
        /// </summary>
        protected Vector3? currentTargetPosition;

		/// <summary>
		/// Destination Stop Distance.
		/// </summary>
        public float StopDistance = 1f;

        /// <summary>
        /// Set by SetTargetPosition so the next OnUpdate rebuilds the route at once instead of
        /// waiting for refreshFieldPathTime to run out.
        /// </summary>
        bool requiredRefreshFieldPath;
        /// <summary>
        /// Counts down every update. Below zero the route is rebuilt and the timer is reset to 5
        /// seconds, or capped at 0.5 while no route exists.
        /// </summary>
        float refreshFieldPathTime = 0;


        int currentPathCount = 0;
        /// <summary>
        /// Holds NavMesh corners. GetCornersNonAlloc fills at most these four slots, and
        /// currentPathCount says how many of them are valid.
        /// </summary>
        Vector3[] currentPaths = new Vector3[4];
        NavMeshPath currentNavPath = new NavMeshPath();
        /// <summary>
        /// Seconds to keep input at zero. It is set to 1 while the field is missing or play is
        /// invalid, so steering resumes one second after recovery.
        /// </summary>
        float inputDelay;
        /// <summary>
        /// Limits NavMesh.CalculatePath to one call per 0.5 seconds; zero forces a recalculation on
        /// the next steering update.
        /// </summary>
        float refindPathDelay;
        
        public MoveBaseActionNode()
        {
        }

        /// <summary>
        /// Ordered route legs: index 0 is the leg for the field the player should be in now, and
        /// the last leg holds the final field and position.
        /// </summary>
        List<GuidelineUtils.TargetFieldPosition> moveFieldPath = new List<GuidelineUtils.TargetFieldPosition>();


        public Vector3 SimulateInputDirection { get; private set; }
        /// <summary>
        /// While true, the player is pushed along passThroughVector past an intermediate waypoint.
        /// passThroughCount tallies pushes that drifted more than 3 units away without the field
        /// changing.
        /// </summary>
        bool isPassThrough = false;
        Vector3 passThroughVector;
        int passThroughCount = 0;
        bool isRequiredJump = false;
        /// <summary>
        /// Jump takes priority when the last steering step asked for one and it is ready. Otherwise
        /// the step skill is offered once the owner's moveCancelTime reaches 1, and null means no
        /// skill input.
        /// </summary>
        public SkillInstance SimulateInputSkill
        {
            get
            {
                PlayerController owner = AutoGuideStatus.Current.Owner;

                if (isRequiredJump)
                {
                    SkillInstance jump = owner.DefaultJumpSkill;
                    if (jump != null && jump.IsReadyInput)
                    {
                        return jump;
                    }
                }

                if (owner.moveCancelTime >= 1)
                {
                    SkillInstance step = owner.DefaultStepSkill;
                    if (step != null && step.IsReadyInput)
                    {
                        return step;
                    }
                }

                return null;
            }
        }

        public FieldPlayerController SimulateInputSkillTarget
        {
            get { return null; }
        }


        /// <summary>
        /// Targets the first listed portal whose ToFloorId matches, in the current field, and
        /// disables its obstacle so the path can reach the portal's position.
        /// </summary>
        public void SetTargetFloortPortal(int floorId)
        {
            PortalController targetPortal = null;
	        foreach (PortalController portalController in SceneManager.portalManager.Portal)
	        {
		        if (portalController.ToFloorId == floorId)
		        {
			        targetPortal = portalController;
			        break;
		        }
	        }

	        targetPortalObstacle = targetPortal.navMeshObstacle;
            targetPortalObstacle.enabled = false;
	        SetTargetPosition(SceneManager.currentField.field_no, targetPortal.transform.position);
        }

	    /// <summary>
	    /// Works like SetTargetFloortPortal but matches the portal by portal_id.
	    /// </summary>
	    public void SetTargetPortal(int portalId)
	    {
		    PortalController targetPortal = null;
		    foreach (PortalController portalController in SceneManager.portalManager.Portal)
		    {
			    if (portalController.portal_id == portalId)
			    {
				    targetPortal = portalController;
				    break;
			    }
		    }
            
            targetPortalObstacle = targetPortal.navMeshObstacle;
            targetPortalObstacle.enabled = false;
		    SetTargetPosition(SceneManager.currentField.field_no, targetPortal.transform.position);
	    }
        
		/// <summary>
		/// Set the destination (uses the current field number).
		/// </summary>
		/// <param name="position">Target position.</param>
        public void SetTargetPosition(Vector3 position)
        {
            SetTargetPosition(SceneManager.currentField.field_no, position);
        }

		/// <summary>
		/// Set the destination.
		/// </summary>
		/// <param name="fieldNo">Target field number.</param>
		/// <param name="position">Target position.</param>
        public void SetTargetPosition(int fieldNo, Vector3? position = null)
        {
	        // Repeating the same target does nothing, so calling this every frame does not keep
	        // forcing route rebuilds. Two null positions compare equal here.
	        if (currentTargetFieldNo == fieldNo && currentTargetPosition == position)
	        {
		        return;
	        }

            currentTargetFieldNo = fieldNo;
	        currentTargetPosition = position;

            requiredRefreshFieldPath = true;
            // Zero so that a fresh NavMesh path is computed on the next steering update instead of
            // following the old corners.
            refindPathDelay = 0;
        }

        private void RefreshPath()
        {
            // When the route already ends in the target field, only the final position changes, so
            // the multi-field route is kept instead of being searched again.
            if (moveFieldPath.Count > 0 && moveFieldPath[moveFieldPath.Count - 1].TargetFieldNo == currentTargetFieldNo)
            {
                moveFieldPath[moveFieldPath.Count - 1].TargetPosition = currentTargetPosition;
            }
            else
            {
                FindFieldPath(currentTargetFieldNo, currentTargetPosition);
            }

            requiredRefreshFieldPath = false;
        }

        private void FindFieldPath(int fieldNo, Vector3? position)
        {
            moveFieldPath.Clear();
            // Leaving for another field means the disabled portal obstacle is no longer the goal,
            // so it is restored and forgotten.
            if (targetPortalObstacle != null && SceneManager.currentField.field_no != fieldNo)
            {
                targetPortalObstacle.enabled = true;
                targetPortalObstacle = null;
            }
            GuidelineUtils.TargetFieldPosition target = new GuidelineUtils.TargetFieldPosition
            {
                TargetFieldNo = fieldNo,
                TargetPosition = position,
            };

	        // The same field gives a one-leg route. Otherwise GuidelineUtils.FindPath fills the
	        // legs, and a negative result means no route, which stops the node through the
	        // controller's forced stop when that controller is available.
	        if (SceneManager.currentField.field_no != fieldNo)
            {
                moveFieldPath.Clear();
                float elapsedTime = GuidelineUtils.FindPath(
	                SceneManager.currentField.field_no,
                    AutoGuideStatus.Current.Owner.transform.position,
		            fieldNo,
		            position,
		            ref moveFieldPath);
                
                if (elapsedTime < 0)
                {

                    AutoGuidePlayerController controller = AutoGuideStatus.Current.Controller as AutoGuidePlayerController;
                    if(controller != null )
                    {
                        controller.StopNodeForced();
                    }
                    else
                    {
                        AutoGuideStatus.Current.StopNode();
                    }
                    return;
                }
            }
            else 
            {
                moveFieldPath.Add(target);
            }
        }

        /// <summary>
        /// Resets per-run steering state but keeps the target and route, so a target set before
        /// start survives.
        /// </summary>
        public virtual void OnStart()
        {
            inputDelay = 0;
            isRequiredJump = false;
            SimulateInputDirection = Vector3.zero;
            isPassThrough = false;
            passThroughCount = 0;
            IsFinish = false;
        }

        /// <summary>
        /// Clears the route and the input so the player stops, and marks the node finished.
        /// </summary>
        void SetFinish()
        {
            moveFieldPath.Clear();
            isRequiredJump = false;
            SimulateInputDirection = Vector3.zero;
            IsFinish = true;
        }
        
        public virtual void OnUpdate()
        {
            if (SceneManager.currentField == null || SceneManager.invalidGamePlay)
            {
                inputDelay = 1;
                isRequiredJump = false;
                SimulateInputDirection = Vector3.zero;
                return;
            }



            if (inputDelay > 0)
            {
                inputDelay -= Time.deltaTime;
                isRequiredJump = false;
                SimulateInputDirection = Vector3.zero;
                return;
            }
            // A rebuild happens when a new target was set or every 5 seconds, so route changes
            // made elsewhere are picked up.
            refreshFieldPathTime -= Time.deltaTime;
            if (requiredRefreshFieldPath || refreshFieldPathTime < 0)
            {
                RefreshPath();
                refreshFieldPathTime = 5f;
            }

            // An empty route, for example after a failed search, is retried within 0.5 seconds
            // rather than after 5.
            if (moveFieldPath.Count == 0)
            {
                if (refreshFieldPathTime > 0.5f)
                {
                    refreshFieldPathTime = 0.5f;
                }
                return;
            }

            PlayerController myController = AutoGuideStatus.Current.Owner;
            if (!myController)
            {
                return;
            }
            UnityEngine.Vector3 myPos = myController.transform.position;

            // Branches on the player's field: the current leg's field, the next leg's field (a
            // crossing just happened), or any other field, which finishes the node.
            if (SceneManager.currentField.field_no == moveFieldPath[0].TargetFieldNo)
            {
                if (!moveFieldPath[0].TargetPosition.HasValue)
                {
                    SetFinish();
                    return;
                }
                // On the first frame of a multi-leg route, this finds the portal named by the leg,
                // disables its obstacle, and steers nothing until the next frame.
                if(targetPortalObstacle == null && moveFieldPath.Count > 1)
                {
                    foreach (PortalController portalController in SceneManager.portalManager.Portal)
	                {
		                if (portalController.portal_id == moveFieldPath[0].TargetPortalId)
		                {
			                targetPortalObstacle = portalController.navMeshObstacle;
			                break;
		                }
	                }
                    targetPortalObstacle.enabled = false;
                    return;
                }
                Vector3 movePosition = moveFieldPath[0].TargetPosition.Value;
                float moveDistance = Vector3.Distance(myPos, movePosition);
                // Keeps the stored push direction until the player is over 3 units from the
                // waypoint. Getting that far without the field changing counts as a failed pass.
                if(isPassThrough)
                {
                    if(moveDistance > 3)
                    {
                        isPassThrough = false;
                        passThroughCount++;
                    }
                    else
                    {
                        isRequiredJump = false;
                        SimulateInputDirection = passThroughVector;
                        return;
                    }
                }
                // The final leg finishes within StopDistance (default 1). Intermediate waypoints
                // need 0.5 and start a pass-through push instead of finishing.
                if (moveFieldPath.Count == 1 && moveDistance <= StopDistance)
                {
                    SetFinish();
                }
                else if (moveFieldPath.Count > 1 && moveDistance <= 0.5f)
                {

                    isPassThrough = true;
                    passThroughVector = (movePosition - myPos);
                    passThroughVector.y = 0;
                    passThroughVector = passThroughVector.normalized;

                    isRequiredJump = false;
                    SimulateInputDirection = passThroughVector;

                    // Example: arrive (count 0) and drift past 3 units (count 1), arrive again and
                    // drift (count 2), then on the third arrival the node is stopped.
                    if(passThroughCount >= 2)
                    {
                        AutoGuidePlayerController controller = AutoGuideStatus.Current.Controller as AutoGuidePlayerController;
                        if (controller != null)
                        {
                            controller.StopNodeForced();
                        }
                        else
                        {
                            AutoGuideStatus.Current.StopNode();
                        }
                    }
                }
                else
                {
                    if (refindPathDelay <= 0)
                    {
                        refindPathDelay = 0.5f;
                        bool isPath = false;
                        isPath = NavMesh.CalculatePath(myPos, movePosition, NavMesh.AllAreas, currentNavPath);

                        // When the direct path fails and there is no jump area, both ends are
                        // snapped onto the NavMesh within 3 units and the path is tried again.
                        if (!isPath)
                        {

                            if (NavMeshJumpArea.Current == null)
                            {
                                NavMeshHit myPosHit;
                                NavMeshHit movePositionHit;

                                bool isMyHit = NavMesh.SamplePosition(myPos, out myPosHit, 3, NavMesh.AllAreas);
                                bool isMoveHit = NavMesh.SamplePosition(movePosition, out movePositionHit, 3, NavMesh.AllAreas);
                                if (isMyHit && isMoveHit)
                                {
                                    isPath = NavMesh.CalculatePath(myPosHit.position, movePositionHit.position, NavMesh.AllAreas, currentNavPath);
                                }
                            }
                        }
                        if (isPath)
                        {
                            currentPathCount = currentNavPath.GetCornersNonAlloc(currentPaths);
                        }
                        else
                        {
                            // If there is still no path, a jump area plus an earlier path aims
                            // straight at that path's last corner; otherwise it aims straight at
                            // the target. This frame returns without changing
                            // SimulateInputDirection.
                            if (NavMeshJumpArea.Current != null && currentPathCount >= 2)
                            {
                                currentPaths[0] = myPos;
                                currentPaths[1] = currentPaths[currentPathCount - 1];
                                currentPathCount = 2;
                            }
                            else
                            {
                                currentPathCount = 2;
                                currentPaths[0] = myPos;
                                currentPaths[1] = movePosition;
                            }
                            return;
                            
                        }
                    }
                    else
                    {
                        refindPathDelay -= Time.deltaTime;
                    }
                    isRequiredJump = false;
                    if (currentPathCount >= 2)
                    {
                        Vector3 workPosition = Vector3.zero;
                        Vector3 workVector = Vector3.zero;
                        // Chooses the first corner more than 1 unit away horizontally, and
                        // skipping a near corner forces a recalculation on the next update. If no
                        // corner qualifies, workPosition stays the last corner.
                        for (int i = 1; i < currentPathCount; i++)
                        {
                            workPosition = currentPaths[i];
                            workVector = (workPosition - myPos);
                            workVector.y = 0;
                            if (workVector.magnitude > 1f)
                            {
                                if (i > 1)
                                {
                                    refindPathDelay = 0;
                                }
                                break;
                            }
                        }


                        // A jump is requested when the jump area reports the segment to the chosen
                        // corner as jumpable, and SimulateInputSkill then offers the jump skill.
                        if (NavMeshJumpArea.Current != null && NavMeshJumpArea.Current.CanJump(myPos, workPosition))
                        {
                            isRequiredJump = true;
                        }

                        // Near the end of a straight path the vector is left unnormalized so that
                        // input fades. A 0.5-unit offset gives half-strength input, while farther
                        // corners give unit length.
                        if (currentPathCount <= 2 && workVector.magnitude < 1f)
                        {
                            SimulateInputDirection = workVector;
                        }
                        else
                        {
                            SimulateInputDirection = (workVector).normalized;
                        }
                    }
                    else
                    {
                        SimulateInputDirection = Vector3.zero;
                    }
                }
            }
            else if (moveFieldPath.Count > 1 && SceneManager.currentField.field_no == moveFieldPath[1].TargetFieldNo)
            {
                // The player crossed into the next leg's field. The finished leg is dropped, the
                // portal obstacle is forgotten without being re-enabled, and steering and
                // pass-through state are reset.
                targetPortalObstacle = null;
                moveFieldPath.RemoveAt(0);
                refindPathDelay = 0;
	            isRequiredJump = false;
	            SimulateInputDirection = Vector3.zero;
                isPassThrough = false;
                passThroughCount = 0;
            }
            else
            {
                SetFinish();
                return;
            }
        }

        public virtual void OnFinish()
        {
        }

        /// <summary>
        /// Restores any portal obstacle that is still disabled when the node ends.
        /// </summary>
        public virtual void OnFinally()
        {
            if(targetPortalObstacle != null)
            {
                targetPortalObstacle.enabled = true;
                targetPortalObstacle = null;
            }
        }
    }
}
