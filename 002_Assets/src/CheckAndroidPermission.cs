/*
 * Asks a Java helper whether required Android permissions still need granting and, if so, shows a
 * message box and requests them. CheckStart loops until a callback reports success, or the
 * settings screen closes with nothing left to grant. Start sets IsAllowed to true on every exit
 * path, including when no check was needed.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Android 権限チェック
/// </summary>
public class CheckAndroidPermission : MonoBehaviour, ICheckPermission
{
    enum PROCESS_STATE
    {
        WAIT    = -1,
        SUCCESS = 0,
        FAILED  = 1,
        CLOSE_SETTINGS  = 2,
    };

    /// <summary>
    /// Starts at WAIT so the first WaitWhile blocks until a callback arrives; only the three
    /// callback methods move it off WAIT.
    /// </summary>
    PROCESS_STATE state = PROCESS_STATE.WAIT;

    public bool IsAllowed {get; private set;}

    IEnumerator Start()
    {
        yield return CheckStart();
        IsAllowed = true;
        yield break;
    }

    IEnumerator CheckStart()
    {
        using (AndroidJavaClass unityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject currentActivity = unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity"))
            {
	    		using (AndroidJavaClass class_java = new AndroidJavaClass("com.garnorex.avabel.AndroidCheckPermission"))
	    		{

                    bool needCheck = class_java.CallStatic<bool>("CheckRequiredPermission" , currentActivity);

                    // 許可済みは処理しない
                    if (!needCheck) yield break;

                    var parentObj = GameObject.Find("UI Root (2D)");
                    var root = parentObj.GetComponent<UIRoot>();
                    yield return root.StartCoroutine(CommonApiBase.MessageBoxTask(() => {}, StringTable.SystemUI54, StringTable.SystemUI55, true, parentObj));
                    class_java.CallStatic("RequestPermission" , currentActivity);

                    while (true)
                    {
                        yield return new WaitWhile(() => state == PROCESS_STATE.WAIT);

                        switch (state)
                        {
                        case PROCESS_STATE.SUCCESS: yield break;

                        case PROCESS_STATE.CLOSE_SETTINGS:
                            // When the settings screen closes, the loop exits only if the Java
                            // check says nothing more is needed; otherwise it falls through and
                            // asks again.
                            if (!class_java.CallStatic<bool>("CheckRequiredPermission" , currentActivity)) yield break;
                            break;
                        }

                        // FAILED results, and CLOSE_SETTINGS with permissions still missing, reach
                        // this point. The state is reset before the next request so the wait
                        // blocks for a fresh callback.
                        state = PROCESS_STATE.WAIT;
                        yield return root.StartCoroutine(CommonApiBase.MessageBoxTask(() => {}, StringTable.SystemUI54, StringTable.SystemUI55, true, parentObj));
                        class_java.CallStatic("RequestRequiredPermission" , currentActivity);
	    		    }
                }
            }
        }
    }

    /// <summary>
    /// Each callback ignores its message and only sets the state that the loop in CheckStart
    /// watches.
    /// </summary>
    void OnGranted(string message)
    {
        state = PROCESS_STATE.SUCCESS;
    }

    void OnDenied(string message)
    {
        state = PROCESS_STATE.FAILED;
    }

    void OnCloseSettings(string message)
    {
        state = PROCESS_STATE.CLOSE_SETTINGS;
    }
}
