/*
 * Tracks one running guide chain: it holds the first and current node and exposes the current
 * node's simulated movement and skill input. Each entry point that calls into a node first sets
 * the static Current to this status and restores the previous value afterwards, so node code can
 * reach the running status through Current even when calls nest. CallOnStart and CallOnUpdate let
 * AutoGuideUtils replace the current node through a ref parameter; StopNode destroys and clears
 * it, which ends IsRunning.
 */
using UnityEngine;
using Avabel.AutoGuide.ActionNode;

namespace Avabel.AutoGuide
{
//자동진행 노드 Status
public class AutoGuideStatus
{
    public static AutoGuideStatus Current { get; private set; }
    public AutoGuideController Controller { get; private set; }
    public PlayerController Owner => Controller.Owner;
    public IActionNode FirstActionNode { get; private set; }
    public IActionNode CurrentActionNode { get; private set; }
    public bool IsRunning => CurrentActionNode != null;
    /// <summary>
    /// True only when the current node implements the movement or skill interface; otherwise the
    /// getters below return zero or null.
    /// </summary>
    public bool HasSimulateInput => CurrentActionNode is IMoveableAction || CurrentActionNode is ISkillUsableAction;

    public Vector3 SimulateInputDirection
    {
        get
        {
            if (CurrentActionNode is IMoveableAction)
            {
                var before = Current;
                Current = this;
                var result = (CurrentActionNode as IMoveableAction).SimulateInputDirection;
                Current = before;
                return result;
            }
            return Vector3.zero;
        }
    }

    public global::SkillInstance SimulateInputSkill
    {
        get
        {
            if (CurrentActionNode is ISkillUsableAction)
            {
                var before = Current;
                Current = this;
                var result = (CurrentActionNode as ISkillUsableAction).SimulateInputSkill;
                Current = before;
                return result;
            }
            return null;
        }
    }

    public FieldPlayerController SimulateInputSkillTarget
    {
        get
        {
            if (CurrentActionNode is ISkillUsableAction)
            {
                var before = Current;
                Current = this;
                var result = (CurrentActionNode as ISkillUsableAction).SimulateInputSkillTarget;
                Current = before;
                return result;
            }
            return null;
        }
    }

    public AutoGuideStatus(AutoGuideController controller, IActionNode actionNode)
    {
        Controller = controller;
        FirstActionNode = actionNode;
        CurrentActionNode = actionNode;
    }

    public void CallOnStart()
    {
    	var before = Current;
    	Current = this;
    	// A local copy is needed because a property cannot be passed by ref; the possibly replaced
    	// node is written back before Current is restored.
    	var node = CurrentActionNode;
        AutoGuideUtils.StartNode(ref node);
    	CurrentActionNode = node;
    	Current = before;
    }

    public void CallOnUpdate()
    {
    	var before = Current;
    	Current = this;
    	var node = CurrentActionNode;
        AutoGuideUtils.UpdateNode(ref node);
    	CurrentActionNode = node;
    	Current = before;
    }

    public void StopNode()
    {
        if (CurrentActionNode != null)
        {
            AutoGuideUtils.DestroyNode(CurrentActionNode, true);
            CurrentActionNode = null;
        }
    }
}
}
