/*
 * Pairs an avatar id with the display settings read for it.
 */
using UnityEngine;

public class AvatarsElement
{
    public int id; // ID
    public AvatarDisplay avatarDisplay;
}
