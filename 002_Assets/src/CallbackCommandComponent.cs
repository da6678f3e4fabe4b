/*
 * Stores a callback through a write-only property and invokes it on Execute, skipping the call
 * while the callback is null.
 */
using System;
using UnityEngine;

public class CallbackCommandComponent : ButtonCommandComponent
{
    Action m_callback;

    public Action callback
    {
        set { m_callback = value; }
    }

    public override void Execute()
    {
        if (m_callback != null)
        {
            m_callback();
        }
    }
}
