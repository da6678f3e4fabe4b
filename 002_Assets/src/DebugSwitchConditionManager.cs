/*
 * Adds no members, so it behaves exactly as SwitchConditionManager does.
 */
using UnityEngine;

public class DebugSwitchConditionManager : SwitchConditionManager {
}
