/*
 * Finds the living enemy nearest to the auto-guide owner and, as a condition node, succeeds only
 * when one exists. The condition callback given to the base constructor calls Get with the node's
 * registered monster numbers and stores the result in targetEnemyController. OnFinish then hands
 * that target to every delivery node. The filter list comes in through SetMonsterList or
 * SendParameter. Get reuses one static work list, so every instance shares it.
 */
namespace Avabel.AutoGuide.ActionNode
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.AI;

    public class FindNearestMonsterActionNode : ConditionBaseActionNode, IDeliverablesAction<HashSet<int>>
    {
		/// <summary>
		/// The monster number list registered in advance.
		/// </summary>
        HashSet<int> registeredMonsterNoList;

        /// <summary>
        /// Scratch list cleared at the start of each Get call; the next call overwrites its
        /// contents.
        /// </summary>
        static List<FieldPlayerController> mobWorkList = new List<FieldPlayerController>();

        /// <summary>
        /// Pass the acquired target monster to the specified node.
        /// </summary>
        public IDeliverablesAction<FieldPlayerController>[] DeliverTargetNodes;

        public FindNearestMonsterActionNode()
            : base(findEnemyCondition)
        {
        }

        /// <summary>
        /// Set on every condition check; null when no enemy qualified.
        /// </summary>
        FieldPlayerController targetEnemyController;

        static NavMeshPath currentNavPath = new NavMeshPath();
        public static FieldPlayerController Get(HashSet<int> monsterNoList = null)
        {
            mobWorkList.Clear();
            List<FieldPlayerController> mobList = SceneManager.mobManager.GetMobs();
            foreach (var mob in mobList)
            {
                if (mob.IsDead)
                {
                    continue;
                }
                if (mob.fieldPlayer.teamType == PlayerController.inst.fieldPlayer.teamType)
                {
                    continue;
                }
                // A null list accepts any monster; the number filter applies to mobs only.
                if (monsterNoList != null && !monsterNoList.Contains(mob.monster.monster_no))
                {
                    continue;
                }
                mobWorkList.Add(mob);
            }
            // Other players on a different team are candidates too, with no monster-number filter.
            List<FieldPlayerController> opcList = SceneManager.opcManager.GetOpcs();
            foreach (var opc in opcList)
            {
                if (opc.IsDead)
                {
                    continue;
                }
                if (opc.fieldPlayer.teamType == PlayerController.inst.fieldPlayer.teamType)
                {
                    continue;
                }
                mobWorkList.Add(opc);
                
            }

            // With no candidates there is nothing to sort, so the caller gets null and the
            // condition fails.
            if (mobWorkList.Count <= 0)
            {
                return null;
            }
            
            mobWorkList.Sort((item1, item2) => {
                if (item1 == item2)
                {
                    return 0;
                }

                // Index 0 is the default pick, so each candidate must have at least one damage
                // area. The loop then keeps the area whose surface is nearest, meaning centre
                // distance minus radius.
                Cylinder item1Cylinder = item1.damage_areaS[0];
                float item1magnitude = float.MaxValue;
                foreach (var item1dmg in item1.damage_areaS)
                {
                    float dmgmagnitude = (item1dmg.Center - AutoGuideStatus.Current.Owner.transform.position).magnitude - item1dmg.Radius;
                    if (item1magnitude > dmgmagnitude)
                    {
                        item1Cylinder = item1dmg;
                        item1magnitude = dmgmagnitude;
                    }
                }

                Cylinder item2Cylinder = item2.damage_areaS[0];
                float item2magnitude = float.MaxValue;
                foreach (var item2dmg in item2.damage_areaS)
                {
                    float dmgmagnitude = (item2dmg.Center - AutoGuideStatus.Current.Owner.transform.position).magnitude - item2dmg.Radius;
                    if (item2magnitude > dmgmagnitude)
                    {
                        item2Cylinder = item2dmg;
                        item2magnitude = dmgmagnitude;
                    }
                }

                // Horizontal offset uses the chosen area's centre, while the vertical offset uses
                // the controller's own height times five. A 1-unit height gap therefore weighs
                // like 5 horizontal units, which favours targets on the owner's level.
                Vector3 diffvector1 = item1Cylinder.Center - AutoGuideStatus.Current.Owner.transform.position;
                diffvector1.y = item1.transform.position.y - AutoGuideStatus.Current.Owner.transform.position.y;
                diffvector1.y *= 5;

                Vector3 diffvector2 = item2Cylinder.Center - AutoGuideStatus.Current.Owner.transform.position;
                diffvector2.y = item2.transform.position.y - AutoGuideStatus.Current.Owner.transform.position.y;
                diffvector2.y *= 5;

                float magnitude1 = diffvector1.magnitude - item1Cylinder.Radius;
                float magnitude2 = diffvector2.magnitude - item2Cylinder.Radius;

                // The comparator scales by 10 and truncates, so gaps under 0.1 count as equal. For
                // example, 3.04 vs 3.0 gives (int)0.4 = 0, while 2 vs 5 gives -30 and puts item1
                // first.
                return (int)((magnitude1 - magnitude2)*10);
            });
            // After an ascending sort, index 0 holds the smallest weighted surface distance.
            return mobWorkList[0];
        }

        static bool findEnemyCondition(IActionNode sender)
        {
            FindNearestMonsterActionNode node = (FindNearestMonsterActionNode)sender;
            node.targetEnemyController = Get(node.registeredMonsterNoList);

            return (node.targetEnemyController != null);
        }


		/// <summary>
		/// Set the target monster list.
		/// </summary>
		/// <param name="list">Target monster list.</param>
        public void SetMonsterList(HashSet<int> list)
        {
            registeredMonsterNoList = list;
        }

		/// <summary>
		/// Returns the pre-set monster list.
		/// </summary>
		/// <returns>Pre-set monster list.</returns>
        public HashSet<int> GetMonsterList()
        {
            return registeredMonsterNoList;
        }
        
        /// <summary>
        /// Lets an upstream node supply the monster-number filter.
        /// </summary>
        public void SendParameter(HashSet<int> list)
        {
            SetMonsterList(list);
        }

        public HashSet<int> GetParameter()
        {
            return GetMonsterList();
        }
        
        /// <summary>
        /// Delivers only after a target was found. If none was found, the receivers get nothing and
        /// keep their previous value.
        /// </summary>
        public override void OnFinish()
        {
            if (targetEnemyController != null && DeliverTargetNodes != null && DeliverTargetNodes.Length > 0)
            {
                foreach (var node in DeliverTargetNodes)
                {
                    node.SendParameter(targetEnemyController);
                }
            }
        }

    }
}
