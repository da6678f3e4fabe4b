/*
 * Shared helpers for auto-guide action nodes: a static key-value store, navmesh obstacle setup for
 * players and portals, and the stepping of node chains. UpdateNode moves through a chain: it may
 * jump into a threaded node, finishes completed nodes and starts their successors, then updates
 * the first unfinished node. DestroyNode calls OnFinally along a chain. The list of monster mesh
 * names whose players get no obstacle is read once, lazily, from const data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using Avabel.AutoGuide.ActionNode;

namespace Avabel.AutoGuide
{
    public static class GlobalParameter
    {
        /// <summary>
        /// One dictionary for every caller; values persist until overwritten or Clear is called.
        /// </summary>
        private static Dictionary<ParameterType, object> globalParameters = new Dictionary<ParameterType, object>();

        public static void Clear()
        {
            globalParameters.Clear();
        }

        public static void Set(ParameterType key, object value)
        {
            globalParameters[key] = value;
        }

        public static object Get(ParameterType key)
        {
            // The indexer throws KeyNotFoundException for a key never Set; values come back as
            // object and need a cast.
            return globalParameters[key];
        }
    }

    public static class AutoGuideUtils
    {
        private static bool IsLoadedConst = false;
        private static string[] CONST_IGNORE_NAVMESH_MONSTER_MESH_NAME = null;

        /// <summary>
        /// The first value is split on commas without trimming: "a,b" gives ["a","b"], but "a, b"
        /// gives " b", which will not match "b". With the entry missing the list stays null, and
        /// the flag is still set, so loading is never retried.
        /// </summary>
        private static void LoadConsts()
        {
            ConstElement advalue = GlobalResources.instance.constData.Find("IgnoreNavMeshMonsterMeshName");
            if (advalue != null)
            {
                CONST_IGNORE_NAVMESH_MONSTER_MESH_NAME = advalue.value[0].Split(new char[] { ',' });
            }

            IsLoadedConst = true;
        }

        static bool IsIgnoreNavMesh(string meshName)
        {
            if (!IsLoadedConst)
            {
                LoadConsts();
            }

            if (CONST_IGNORE_NAVMESH_MONSTER_MESH_NAME != null)
            {
                for (int i = 0; i < CONST_IGNORE_NAVMESH_MONSTER_MESH_NAME.Length; ++i)
                {
                    // Exact, case-sensitive match.
                    if (CONST_IGNORE_NAVMESH_MONSTER_MESH_NAME[i] == meshName)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public static NavMeshObstacle SetPlayerObstacle(FieldPlayerController fieldPlayerController)
        {
            // Ignored meshes get no obstacle, and the method returns null.
            if (IsIgnoreNavMesh(fieldPlayerController.monster.msh_name))
            {
                return null;
            }

            var go = fieldPlayerController.gameObject;
            var navMeshObstacle = go.GetComponent<UnityEngine.AI.NavMeshObstacle>();
            if (navMeshObstacle == null)
            {
                navMeshObstacle = go.AddComponent<UnityEngine.AI.NavMeshObstacle>();
            }

            var bound = fieldPlayerController.CalculateHitBounds();
            navMeshObstacle.shape = NavMeshObstacleShape.Box;
            navMeshObstacle.center = bound.center;
            // Box is 1.2 times the hit bounds: bounds 1×2×1 give 1.2×2.4×1.2.
            navMeshObstacle.size = bound.size * 1.2f;
            navMeshObstacle.carving = true;
            // Carving updates only after the obstacle moves more than 0.5 units.
            navMeshObstacle.carvingMoveThreshold = 0.5f;
            return navMeshObstacle;
        }

        public static NavMeshObstacle SetPortalObstacle(PortalController portalController)
        {
            var go = portalController.gameObject;
            var navMeshObstacle = go.GetComponent<UnityEngine.AI.NavMeshObstacle>();
            if (navMeshObstacle == null)
            {
                navMeshObstacle = go.AddComponent<UnityEngine.AI.NavMeshObstacle>();
            }
            navMeshObstacle.shape = NavMeshObstacleShape.Capsule;
            navMeshObstacle.center = Vector3.zero;
            // Capsule radius equals the portal's collidedDist; the controller toggles the
            // obstacle's enabled flag.
            navMeshObstacle.radius = portalController.collidedDist;
            navMeshObstacle.carving = true;

            return navMeshObstacle;
        }

        public static void DestroyNode(IActionNode node, bool recursively = true)
        {
            List<IActionNode> destroyedNode = null;

            IActionNode currentNode = node;
            // The do-while always finalizes the given node, so it must be non-null; with
            // recursively false only that node is finalized.
            do
            {
                currentNode.OnFinally();
                if (!recursively) { break; }
                if (destroyedNode == null)
                    destroyedNode = new List<IActionNode>();
                destroyedNode.Add(currentNode);

                // Condition nodes are followed only through TrueNode.
                if (currentNode is ConditionBaseActionNode)
                {
                    currentNode = ((ConditionBaseActionNode)currentNode).TrueNode;
                }
                else
                {
                    currentNode = currentNode.NextNode;
                }
            } while (currentNode != null && !destroyedNode.Contains(currentNode));
        }

        public static void StartNode(ref IActionNode currentActionNode)
        {
            currentActionNode.OnStart();
        }

        public static void UpdateNode(ref IActionNode currentActionNode)
        {
            var ThreadedNode = currentActionNode as IThreadedAction;
            // An unfinished threaded node hands control to its thread node, which is started and
            // written back through ref to the caller.
            if (ThreadedNode != null && ThreadedNode.IsThreaded && !currentActionNode.IsFinish)
            {
                currentActionNode = ThreadedNode.ThreadedNode;
                if (currentActionNode != null)
                {
                    StartNode(ref currentActionNode);
                }
            }

            // Each pass finishes one node (OnFinish, OnFinally, start NextNode) or updates the
            // first unfinished node and stops. The cap of 100 passes keeps a chain of instantly
            // finishing nodes within one call; on hitting it, no OnUpdate runs that call. Null
            // written back means the chain ended.
            for (int i = 0; i < 100 && currentActionNode != null; ++i)
            {
                if (currentActionNode.IsFinish)
                {
                    currentActionNode.OnFinish();
                    DestroyNode(currentActionNode, false);
                    currentActionNode = currentActionNode.NextNode;
                    if (currentActionNode != null)
                    {
                        StartNode(ref currentActionNode);
                    }
                }
                else
                {
                    currentActionNode.OnUpdate();
                    break;
                }
            }
        }
    }
}
