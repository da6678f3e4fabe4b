/*
 * Wraps an optional Action<BarBase> as an IBarCommand; Execute runs it on the given bar and does
 * nothing while it is unset.
 */
using System;
using UnityEngine;

public class ActionBarCommand : IBarCommand
{
    public Action<BarBase> action
    {
        set
        {
            m_action = value;
        }
    }

    private Action<BarBase> m_action;

    public void Execute(BarBase bar)
    {
        if (m_action != null)
        {
            m_action(bar);
        }
    }
}
