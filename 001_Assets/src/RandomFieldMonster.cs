/*
 * Holds one spawn rule: field number range, ten monster number slots, respawn box and condition.
 */
using UnityEngine;

/// <summary>
/// データレコード
/// </summary>
public class RandomFieldMonster
{
    public int field_no_start;

    public int field_no_last;

    public int mob_noS_num;

    public Vector3 respawn_begin;

    public Vector3 respawn_end;

    public int cond_state;

    public int[] mob_noS = new int[10];
}
