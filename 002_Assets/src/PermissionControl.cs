/*
 * Adds the permission check component chosen by GetCheckType and waits until it reports IsAllowed.
 * It then destroys that component and itself.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 許可処理
/// </summary>
public class PermissionControl : MonoBehaviour
{
    IEnumerator Start()
    {
        var componet = gameObject.AddComponent(GetCheckType());
        var checkPermissionComponent = componet as ICheckPermission;
        yield return new WaitWhile(() => !checkPermissionComponent.IsAllowed);

        Destroy(componet);
        Destroy(this);
    }

    /// <summary>
    /// チェック型
    /// </summary>
    System.Type GetCheckType()
    {
        // Always picks the Android checker.
        return typeof(CheckAndroidPermission);
    }
}
