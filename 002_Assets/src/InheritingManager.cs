/*
 * Runs the account carry-over flow as coroutines on a temporary GameObject that Execute and
 * ExecuteSms create and destroy. Execute loops: the main window asks whether to inherit, a sign-in
 * window picks register or calling, and the chosen auth service call decides success. A failed
 * call or a missing choice returns to the main window, and closing the main window ends with
 * false. ExecuteSms makes one sign-in choice and one auth call, with no main window and no retry.
 * The caller's callback gets the final result once, at the end.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UGUI;
using UnityEngine.UI;


/// <summary>
/// 引き継ぎコントローラ
/// </summary>
public class InheritingManager : MonoBehaviour {
    protected static InheritingManager Create () {
        var obj = new GameObject( "InheritinManager");
        var manager = obj.AddComponent <InheritingManager>();

        return manager;
    }
    public static IEnumerator Execute ( System.Action <bool> dest) {
        var manager = Create();
        
        // The host is destroyed only after the inner coroutine finishes, because that coroutine
        // runs on it.
        yield return manager.StartInherit ( dest);

        Destroy ( manager.gameObject);
    }

    protected virtual Coroutine StartInherit ( System.Action <bool> dest) {
        return StartCoroutine ( StartInheritInternal ( dest));
    }

    protected virtual IEnumerator StartInheritInternal ( System.Action <bool> dest) {
        var isInherit = false;
        while ( true) {

            yield return InheritingMainWindow
                .ShowWindow ( (res) => {
                    isInherit = res;
                });

            // Closing the main window ends the loop with isInherit still false.
            if ( !isInherit) {
                break;
            }


            // This is declared inside the loop, so a choice from an earlier pass does not carry
            // over.
            System.Nullable <auth .AuthManager .AuthMethodType> actionType = null;

            yield return SelectSignInWindow
                .ShowWindow(
                    ()=> {
                        actionType = auth .AuthManager .AuthMethodType .Register;
                    },
                    ()=> {
                        actionType = auth .AuthManager .AuthMethodType .Calling;
                    });

            // If the sign-in window closes without a choice, the flow goes back to the main
            // window.
            if ( !actionType .HasValue) {
                continue;
            }
            
            switch ( actionType .Value) {
            case auth .AuthManager .AuthMethodType .Register:
                yield return Avabel .Context .AsbAuthService .RegisterAccount (
                    (res)=> {
                        // Registration counts as success only when the web flow reports
                        // ClosedByWeb.
                        isInherit = res == auth .AuthManager .AuthResultCode .ClosedByWeb;
                    });
                break;
                
            case auth .AuthManager .AuthMethodType .Calling:
                yield return Avabel .Context .AsbAuthService .CallingAccount (
                    (res)=> {
                        isInherit = res == auth .AuthManager .AuthResultCode .CallingSuccess;
                    });
                break;
            }

            // A failed register or calling attempt loops back to the main window.
            if ( isInherit) {
                break;
            }
        }
        
        if ( dest != null) {
            dest ( isInherit);
        }
    }




    public static IEnumerator ExecuteSms ( System.Action <bool> dest) {
        var manager = Create();

        yield return manager.StartSmsInherit ( dest);

        Destroy ( manager.gameObject);
    }

    protected virtual Coroutine StartSmsInherit ( System.Action <bool> dest) {
        return StartCoroutine ( StartSmsInheritInternal( dest, true, false, true));
    }

    protected virtual IEnumerator StartSmsInheritInternal ( System.Action <bool> dest, bool isAccount, bool isGoogleSignIn, bool isSms) {
        var isInherit = false;

        System.Nullable <auth .AuthManager .AuthMethodType> actionType = null;

        yield return SelectSignInWindow.ShowWindow(
                ()=> {
                    actionType = auth .AuthManager .AuthMethodType .Register;
                },
                ()=> {
                    actionType = auth .AuthManager .AuthMethodType .Calling;
                });

        // With no choice, the callback receives false and the coroutine ends without any auth
        // call.
        if ( !actionType .HasValue) {
            if ( dest != null) {
                dest ( isInherit);
            }
            yield break;
        }

        switch ( actionType .Value) {
        case auth .AuthManager .AuthMethodType .Register:
            yield return Avabel .Context .AsbAuthService .RegisterAccount (
                (res)=> {
                    isInherit = res == auth .AuthManager .AuthResultCode .ClosedByWeb;
                });
            break;

        case auth .AuthManager .AuthMethodType .Calling:
            yield return Avabel .Context .AsbAuthService .CallingAccount (
                (res)=> {
                    isInherit = res == auth .AuthManager .AuthResultCode .CallingSuccess;
                });
            break;
        }
        // One extra frame passes before the result is delivered.
        yield return null;
        
        if ( dest != null) {
            dest ( isInherit);
        }
    }
}
