/*
 * Drives a running auto-guide for one player by holding a main action node and any sub nodes, each
 * wrapped in an AutoGuideStatus, in one list. StartNode replaces everything with a new main node,
 * and StartSubNode appends to the list. Each frame, Update refreshes the shared GlobalParameter
 * values and ticks every entry. It then drops finished sub nodes, but stops the whole list once
 * the main node finishes. The simulated-input properties merge the entries' outputs into one
 * direction, skill and target for the player to act on.
 */
using UnityEngine;
using Avabel.AutoGuide.ActionNode;
using System.Collections.Generic;
using UGUI;

namespace Avabel.AutoGuide
{
public class AutoGuideController : MonoBehaviour
{
    private List<AutoGuideStatus> actionNodeList = new List<AutoGuideStatus>();
    public PlayerController Owner { get; private set; }

    public AutoGuideStatus MainNode { get; private set; }
    public bool IsRunning => MainNode != null && MainNode.IsRunning;
    public bool HasSimulateInput
    {
        get
        {
            foreach (var item in actionNodeList)
            {
                if (item.HasSimulateInput)
                {
                    return true;
                }
            }
            return false;
        }
    }

    public Vector3 SimulateInputDirection
    {
        get
        {
            var result = Vector3.zero;
            foreach (var item in actionNodeList)
            {
                // A skill-using entry that has a skill wins immediately. Otherwise the last moving
                // entry with a non-zero direction wins. For example, with main (move, (1,0,0))
                // followed by a sub (move, zero), the result is (1,0,0).
                if (item.CurrentActionNode is ISkillUsableAction && item.SimulateInputSkill != null)
                {
                    return item.SimulateInputDirection;
                }
                if (item.CurrentActionNode is IMoveableAction)
                {
                    if (item.SimulateInputDirection == Vector3.zero)
                    {
                        continue;
                    }
                    result = item.SimulateInputDirection;
                }
            }
            return result;
        }
    }

    public global::SkillInstance SimulateInputSkill
    {
        get
        {
            foreach (var item in actionNodeList)
            {
                if (item.CurrentActionNode is ISkillUsableAction)
                {
                    if (item.SimulateInputSkill == null)
                    {
                        continue;
                    }
                    return item.SimulateInputSkill;
                }
            }
            return null;
        }
    }

    public FieldPlayerController SimulateInputSkillTarget
    {
        get
        {
            foreach (var item in actionNodeList)
            {
                // Uses the same selection as SimulateInputSkill so the target comes from the same
                // entry as the skill.
                if (item.CurrentActionNode is ISkillUsableAction)
                {
                    if (item.SimulateInputSkill == null)
                    {
                        continue;
                    }
                    return item.SimulateInputSkillTarget;
                }
            }
            return null;
        }
    }

    public virtual void StopNode()
    {
        ResetActionNode();
    }

    public virtual void StopNodeOnError(string errorMessage)
    {
        InformTextWindow.ShowText(errorMessage, false);
        StopNode();
    }

    /// <summary>
    /// Reads Owner, so it needs Owner to be assigned first, which Start does. The rates are
    /// truncated integer percentages: hp 37 of maxHp 120 gives 30.83, stored as 30. A zero maximum
    /// yields 0 instead of dividing by zero, and no current field yields -1.
    /// </summary>
    void RefreshGlobalParameters()
    {
        var status = Owner.playerStatus;
        GlobalParameter.Set(ParameterType.PlayerHPRate, status.maxHp == 0 ? 0 : (int)(status.hp / (float)status.maxHp * 100f));
        GlobalParameter.Set(ParameterType.PlayerSPRate, status.maxSp == 0 ? 0 : (int)(status.sp / (float)status.maxSp * 100f));
        GlobalParameter.Set(ParameterType.CurrentFieldNo, SceneManager.currentField == null ? -1 : SceneManager.currentField.field_no);
    }

    public virtual void StartNode(IActionNode actionNode)
    {
        if (IsRunning)
        {
            ResetActionNode();
        }
        RefreshGlobalParameters();
        MainNode = new AutoGuideStatus(this, actionNode);
        // Clearing before adding keeps the main node as the list's only, first entry.
        actionNodeList.Clear();
        actionNodeList.Add(MainNode);
        MainNode.CallOnStart();
    }

    /// <summary>
    /// Does not check IsRunning. Update ticks the list only while the main node runs.
    /// </summary>
    public AutoGuideStatus StartSubNode(IActionNode actionNode)
    {
        RefreshGlobalParameters();
        var newNode = new AutoGuideStatus(this, actionNode);
        actionNodeList.Add(newNode);
        newNode.CallOnStart();
        return newNode;
    }

    protected void ResetActionNode()
    {
        if (actionNodeList.Count > 0)
        {
            foreach (var item in actionNodeList)
            {
                item.StopNode();
            }
            MainNode = null;
            actionNodeList.Clear();
        }
    }

    protected virtual void CallOnUpdate()
    {
        RefreshGlobalParameters();
        // Re-reads Count on every pass so that sub nodes added by StartSubNode during an update
        // are ticked in the same frame. If a tick triggers a reset, Count drops to 0 and the loop
        // ends.
        for (int i = 0; i < actionNodeList.Count; i++)
        {
            var node = actionNodeList[i];
            node.CallOnUpdate();
        }
    }

    protected void Start()
    {
        if (Owner == null)
        {
            Owner = GetComponent<PlayerController>();
        }
    }

    protected void Update()
    {
        if (!IsRunning)
        {
            return;
        }

        CallOnUpdate();
        for (int i = 0; i < actionNodeList.Count; i++)
        {
            var node = actionNodeList[i];
            if (node.IsRunning == false)
            {
                if (node == MainNode)
                {
                    // StopNode stops and clears every entry, so the scan must end here.
                    StopNode();
                    break;
                }
                else
                {
                    actionNodeList.RemoveAt(i);
                    // Steps back so the element shifted into this index is not skipped.
                    i--;
                    continue;
                }
            }
        }
    }
}
}
