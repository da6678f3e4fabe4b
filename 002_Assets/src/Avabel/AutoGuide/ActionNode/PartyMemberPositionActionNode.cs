/*
 * Node that finishes at once and, on finish, sends one position to its delivery nodes. Outside a
 * party, the position is the owner's own. In a party, it is the nearest party member's position,
 * unless that member is closer than minDistance, in which case the owner's position is sent
 * instead.
 */
namespace Avabel.AutoGuide.ActionNode
{
    using UnityEngine;

    public class PartyMemberPositionActionNode : IActionNode
    {
		/// <summary>
		/// Pass the acquired target position to the specified node.
		/// </summary>
        public IDeliverablesAction<Vector3>[] DeliverTargetNodes;

        /// <summary>
        /// Threshold below which the nearest member is replaced by the owner's own position.
        /// </summary>
        public float minDistance;

        public PartyMemberPositionActionNode() { }
        public PartyMemberPositionActionNode(float min) 
        {
            SetMinDistance(min);
        }

        /// <summary>
        /// Always finished, so the node completes without waiting on any update.
        /// </summary>
        public bool IsFinish
        {
            get { return true; }
        }

        [SerializeField]
        public IActionNode NextNode { get; set; }

        public void SetMinDistance(float min)
        {
            minDistance = min;
        }

        public void OnStart() { }

        public void OnUpdate() { }

        public void OnFinish()
        {
            // Without a delivery array there is no one to notify.
            if (DeliverTargetNodes == null || DeliverTargetNodes.Length < 0)
            {
                return;
            }

            // Starts as the owner's position, which is what gets sent when there is no party or no
            // member is found.
            Vector3? position = AutoGuideStatus.Current.Owner.transform.position;

	        if (PartyManager.inst.IsPartyAffiliation())
	        {
		        float distance = float.MaxValue;
		        // Scans every other player and keeps only party members, tracking the closest one.
		        for (int count = 0; count < SceneManager.opcManager.GetOPCCount(); count++)
		        {
			        FieldPlayerController opc = SceneManager.opcManager.GetOPCCtrl(count);
					if (!PartyManager.inst.IsPartyMember(opc.fieldPlayer.playerNo))
					{
						continue;
					}
			        float magnitude = (opc.transform.position - AutoGuideStatus.Current.Owner.transform.position).magnitude;
			        if (distance > magnitude)
			        {
				        distance = magnitude;
				        position = opc.transform.position;
			        }
		        }

		        // For example, with minDistance 3, a member 2 units away yields the owner's
		        // position, and one 5 units away yields the member's.
		        if (position.HasValue && distance < minDistance)
		        {
			        position = AutoGuideStatus.Current.Owner.transform.position;
		        }
	        }

            foreach (var node in DeliverTargetNodes)
            {
                node.SendParameter(position.Value);
            }
        }

        public void OnFinally() { }
    }
}
