/*
 * Named color entry pairing an id with a Unity Color value.
 */
using UnityEngine;

public struct CharactorColorInfo
{
    public int id;
    public string name;
    public Color color;
}
