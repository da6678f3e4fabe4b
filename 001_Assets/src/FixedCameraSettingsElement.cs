/*
 * Holds per-map fixed camera limits; Pack = 1 with sequential layout keeps the eight 4-byte fields
 * in declared order with no padding, 32 bytes in all.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// 固定カメラ設定情報定義.
/// </summary>
[Serializable]
[StructLayoutAttribute(LayoutKind.Sequential, Pack = 1)]
public struct FixedCameraSettingsElement
{
    public int mapId;
    public float distance;
    public float angleMin;
    public float angleMax;
    public float playerRunSpeed;
    public float distanceMin;
    public float distanceMax;
    public float defaultAngle;
}
