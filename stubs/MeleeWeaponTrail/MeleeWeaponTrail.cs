// Stand-in for Melee Weapon Trail (asset store): holds whether the trail is in use; draws nothing.
using UnityEngine;

public class MeleeWeaponTrail : MonoBehaviour
{
	public bool Use;
}
