/*
 * Carries one friend entry: identity, level and job, login state with channel and time, and byte
 * flags.
 */
using System;

/// <summary>
/// フレンド名情報構造体.
/// </summary>
public struct FriendInfo
{
    public int inCharaNo;
    public string inCharaName;
    public short inLevel;
    public byte inJobNo;
    public byte inFriendly;
    public bool inLogined;
    public int login_channel;
    public DateTime login_date;   //< ログイン日時.
    public byte autohunt_flag;
}
