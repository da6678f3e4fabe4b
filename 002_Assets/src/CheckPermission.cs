/*
 * Permission check with nothing to do: IsAllowed is true from construction.
 */
using UnityEngine;

/// <summary>
/// 権限チェック
/// </summary>
public class CheckPermission : MonoBehaviour, ICheckPermission
{
    public bool IsAllowed { get; private set; } = true;
}
