/*
 * Moves the owner to a spot in front of an NPC, then passes that NPC to the delivery nodes on
 * finish. OnStart resolves the NPC either by NPC number or by field, shop number and NPC type.
 * SetTarget turns the NPC's facing into a stand point and is public, so another node can supply
 * the NPC directly.
 */
namespace Avabel.AutoGuide.ActionNode
{
    using System;
    using UnityEngine;
    using UnityEngine.AI;

    public class MoveToNPCActionNode : MoveBaseActionNode
    {
        /// <summary>
        /// World-unit distance in front of the NPC's facing where the owner stops.
        /// </summary>
        const float DISTANCE_TOWARD_NPC = 2;
	    public enum FindNPCType
	    {
			NPCNo,
            FieldShopType
        }
        public FindNPCType TargetFindType;
        public int TargetNPCNo;

	    public enum FindFieldType
	    {
			Manual,
            Current,
            Home
        }
        public FindFieldType TargetFieldType;
        public int TargetFieldNo;
        public int TargetShopNo;
        public NPCType TargetNPCType;
        public bool RefindWhenStart;

        /// <summary>
        /// Pass the acquired target npc to the specified node.
        /// </summary>
        public IDeliverablesAction<NPCElement>[] DeliverTargetNodes;

        private NPCElement TargetNpc;
        
        public override void OnStart()
        {
            base.OnStart();
            // A resolved NPC is reused on later starts unless RefindWhenStart forces a new lookup.
            if (TargetNpc == null || RefindWhenStart)
            {
                if (TargetFindType == FindNPCType.NPCNo)
                {
                    TargetNpc = GlobalResources.instance.npcData.find(TargetNPCNo);
                }
                else if (TargetFindType == FindNPCType.FieldShopType)
                {
                    // Manual uses TargetFieldNo as set; Home and Current replace it below.
                    int findFieldNo = TargetFieldNo;

                    if (TargetFieldType == FindFieldType.Home)
                    {
                        findFieldNo = NetManager.inst.homeFieldNo;
                    }
                    else if (TargetFieldType == FindFieldType.Current)
                    {
                        findFieldNo = SceneManager.currentField.field_no;
                    }

                    TargetNpc = GlobalResources.instance.npcData.findByFieldAndNpcType(findFieldNo, TargetShopNo, TargetNPCType);
                }
            }
            
            SetTarget(TargetNpc);
        }

        public void SetTarget(NPCElement target)
        {
            TargetNpc = target;
            if (TargetNpc != null)
            {
                // directionY is in degrees about the vertical axis. Facing 0 gives an offset of
                // (0,0,2), and facing 90 gives (2,0,0).
                float directionRadian = TargetNpc.directionY / 180 * (float)Math.PI;
                Vector3 targetPosition = new Vector3((float)Math.Sin(directionRadian), 0, (float)(Math.Cos(directionRadian))) * DISTANCE_TOWARD_NPC;
                SetTargetPosition(TargetNpc.fieldNo, TargetNpc.position + targetPosition);
            }
            else
            {
                // With no NPC found, the target falls back to the current field with no position.
                SetTargetPosition(SceneManager.currentField.field_no);
            }
        }

        public override void OnFinish()
        {
            base.OnFinish();
            // The array is looped without a null check, so it must be assigned. The NPC sent here
            // may be null.
            foreach(var action in DeliverTargetNodes)
            {
                action.SendParameter(TargetNpc);
            }
        }
    }
}
