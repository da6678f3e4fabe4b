using UnityEngine;

namespace Avabel.AutoGuide.ActionNode
{
    /// <summary>
    /// The action of the auto guide node being run now.
    /// </summary>
    public class AutoGuideAction
    {
        private AutoGuideStatus status;

        private AutoGuideAction(AutoGuideStatus status)
        {
            this.status = status;
        }

        /// <summary>
        /// The action of the node being run (null outside a node's start/update).
        /// </summary>
        public static AutoGuideAction Current
        {
            get { return AutoGuideStatus.Current != null ? new AutoGuideAction(AutoGuideStatus.Current) : null; }
        }

        /// <summary>
        /// The nearest point the guide steers the player to (the player's position when it is not moving him).
        /// </summary>
        public Vector3 ClosestPosition
        {
            get { return status.Owner.transform.position + status.SimulateInputDirection; }
        }
    }
}
