/*
 * Replaces a window: Execute requests a builder for the stored window type. Only when the factory
 * hands that builder back is the old window destroyed at once and a common window built from the
 * builder.
 */
using System;
using UnityEngine;

public class ChangeWindowButtonCommand : ICommand
{
    GameObject m_window_object;

    IBuilderFactory m_factory;

    byte m_window_type;

    public ChangeWindowButtonCommand(GameObject window_object, IBuilderFactory factory, byte window_type)
    {
        m_window_object = window_object;
        m_factory = factory;
        m_window_type = window_type;
    }

    public void Execute()
    {
        m_factory.CreateBuilder((builder) =>{

            UnityEngine.Object.DestroyImmediate(m_window_object);

            CommonApi.CreateCommonWindow(builder);
        }, m_window_type);
    }
}
