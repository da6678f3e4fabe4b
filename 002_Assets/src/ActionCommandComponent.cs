/*
 * Runs the delegate set through the write-only action property when Execute is called, and does
 * nothing while none is set.
 */
using System;
using UnityEngine;

public class ActionCommandComponent : ButtonCommandComponent
{
    Action m_action;

    public Action action
    {
        set { m_action = value; }
    }

    public override void Execute()
    {
        if (m_action != null)
        {
            m_action();
        }
    }
}
