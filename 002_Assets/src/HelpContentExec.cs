/*
 * Opens a help entry's URL in a web view dialog and tells the caller when that window finishes.
 */
using System;
using UnityEngine;

/// <summary>
/// abHelpContentMenuCs実行クラス
/// </summary>
public class HelpContentExec : MonoBehaviour
{
    private PaidShop.PaidShopWebViewWindow webviewWindow;

    public static HelpContentExec Create( System.Action<bool> res,  HelpBookElement ele )
    {
        return Create( res, ele.url );
    }

    public static HelpContentExec Create( System.Action<bool> res,  string url )
    {
        var webviewWindow = PaidShop.PaidShopWebViewWindow.LoginWebShop( url, UGUI.CanvasManager.Layer.Dialog );
        var exec = webviewWindow.gameObject.AddComponent<HelpContentExec>();
        exec.webviewWindow = webviewWindow;

        // The caller receives true whatever way the window ends.
        webviewWindow.resultAction = () => {
            res( true);
        };

        return exec;
    }
}
