/*
 * Hosts pop-up windows over a client screen. Each Show call starts a coroutine that may hide the
 * client window, creates the pop-up and polls until the pop-up deactivates itself. It then
 * destroys the pop-up, reactivates the client and runs any callback. Overloads that take z leave
 * the client visible; the others hide it first. Create builds the manager's own UI and stores the
 * result callback, which CloseUI invokes with CANCEL before destroying the manager. Since each
 * Show call starts its own coroutine, several pop-ups can be open at once.
 */
using System.Collections;
using UnityEngine;

public class WindowManager : MonoBehaviour
{
    // 表画面の終了後に呼ぶメソッドを取得
    protected System.Action<GameConstants.WindowResult> m_result;

    /// <summary>
    /// The object created from resource_path must carry a WindowManager component, because its
    /// m_result is set right away.
    /// </summary>
    public static WindowManager Create(System.Action<GameConstants.WindowResult> result, string resource_path)
    {
        // UIを表示
        var obj = CommonApiBase.CreateUi("UI Root (2D)", resource_path).GetComponent<WindowManager>();
        // 渡されたメソッドを保持
        obj.m_result = result;
        return obj;
    }

    // OKウィンドウを開く処理
    public void ShowOKWindow(GameObject client_window, string title_text, string message_text) {
        // Without z, the client window is hidden while the OK window is open, and z 0 is passed.
        StartCoroutine(CreateOKWindow(client_window, title_text, message_text, false, 0f, null));
    }

    public void ShowOKWindow(GameObject client_window, string title_text, string message_text, System.Action call_back)
    {
        StartCoroutine(CreateOKWindow(client_window, title_text, message_text, false, 0f, call_back));
    }

    public void ShowOKWindow(GameObject client_window, string title_text, string message_text, float z)
    {
        // Passing z keeps the client window visible behind the pop-up; z is handed to the window's
        // Create.
        StartCoroutine(CreateOKWindow(client_window, title_text, message_text, true, z, null));
    }
    public void ShowOKWindow(GameObject client_window, string title_text, string message_text, float z, System.Action call_back)
    {
        StartCoroutine(CreateOKWindow(client_window, title_text, message_text, true, z, call_back));
    }

    //Y/Nウィンドウを開く処理
    public void ShowYesNoWindow(GameObject client_window, string title_text, string message_text) {
        // Button captions default to the localized yes and no strings; only the last overload lets
        // callers supply their own.
        StartCoroutine(CreateYesNoWindow(client_window, title_text, message_text, false, 0f, null, StringTable.GetStringTable(StringTable.TableData.YES_BUTTON), StringTable.GetStringTable(StringTable.TableData.NO_BUTTON)));
    }
    public void ShowYesNoWindow(GameObject client_window, string title_text, string message_text, System.Action<bool> call_back)
    {
        StartCoroutine(CreateYesNoWindow(client_window, title_text, message_text, false, 0f, call_back, StringTable.GetStringTable(StringTable.TableData.YES_BUTTON), StringTable.GetStringTable(StringTable.TableData.NO_BUTTON)));
    }
    public void ShowYesNoWindow(GameObject client_window, string title_text, string message_text, float z) {
        StartCoroutine(CreateYesNoWindow(client_window, title_text, message_text, true, z, null, StringTable.GetStringTable(StringTable.TableData.YES_BUTTON), StringTable.GetStringTable(StringTable.TableData.NO_BUTTON)));
    }
    public void ShowYesNoWindow(GameObject client_window, string title_text, string message_text, float z, System.Action<bool> call_back)
    {
        StartCoroutine(CreateYesNoWindow(client_window, title_text, message_text, true, z, call_back, StringTable.GetStringTable(StringTable.TableData.YES_BUTTON), StringTable.GetStringTable(StringTable.TableData.NO_BUTTON)));
    }
    public void ShowYesNoWindow(GameObject client_window, string title_text, string message_text, float z, System.Action<bool> call_back, string yes_text, string no_text)
    {
        StartCoroutine(CreateYesNoWindow(client_window, title_text, message_text, true, z, call_back, yes_text, no_text));
    }

    //ステータスウィンドウを開く処理
    public void ShowStatusWindow(GameObject client_window, int item_no) {
        StartCoroutine(CreateStatusWindow(client_window, item_no));
    }

    public void ShowWindow(GameObject client_window, string resource_path, float z){
        StartCoroutine(CreateWindow(client_window, resource_path, true, z));
    }
    public void ShowWindow(GameObject client_window, string resource_path){
        StartCoroutine(CreateWindow(client_window, resource_path, false, 0f));
    }

    /// <summary>
    /// 画面を閉じる処理
    /// </summary>
    public void CloseUI()
    {
        // m_result must already be set through Create, because Invoke on null throws.
        m_result.Invoke(GameConstants.WindowResult.CANCEL);

        //GameObjectを削除
        Destroy(this.gameObject);
    }

    protected IEnumerator CreateOKWindow(GameObject client_window, string title_text, string message_text, bool is_manage_window_active, float z, System.Action call_back) {
        //クライアント画面を削除
        if (!is_manage_window_active) {
            client_window.gameObject.SetActive(false);
        }

        GameObject window = CopperCoinGashaOKWindow.Create(title_text, message_text, z).gameObject;
        //表画面が削除されるまで待つ
        while (window.activeSelf)
        {
            // The pop-up is expected to deactivate its own GameObject when it closes; until then
            // this yields every frame.
            yield return 0;
        }

        //表画面のGameObjectを削除
        GameObject.Destroy(window);

        //クライアント画面を元に戻す
        client_window.gameObject.SetActive(true);

        // The callback runs only after the client is active again, so it can open another window
        // over it.
        if(call_back != null)
            call_back();
    }

    protected IEnumerator CreateYesNoWindow(GameObject client_window, string title_text, string message_text, bool is_manage_window_active, float z, System.Action<bool> call_back, string yes_text, string no_text) {
        // Stays false unless the delegate runs before the window deactivates; in that case the
        // callback receives false.
        bool result = false;

        //クライアント画面を削除
        if (!is_manage_window_active) {
            client_window.gameObject.SetActive(false);
        }

        GameObject window = CopperCoinGashaYesNoWindow.Create(title_text, message_text, z, delegate(bool res) {
            // The anonymous method captures result, so the value set here is what the callback
            // gets after the wait.
            result = res;
        }, yes_text, no_text).gameObject;

        //表画面が削除されるまで待つ
        while (window.activeSelf)
        {
            yield return 0;
        }

        //表画面のGameObjectを削除
        GameObject.Destroy(window);

        //クライアント画面を元に戻す
        client_window.gameObject.SetActive(true);

        if(call_back != null)
            call_back(result);
    }

    /// <summary>
    /// Unlike the others, this always hides the client and takes no callback.
    /// </summary>
    protected IEnumerator CreateStatusWindow(GameObject client_window, int item_no) {
        //クライアント画面を削除
        client_window.gameObject.SetActive(false);

        GameObject window = CopperCoinGashaStatusWindow.Create(item_no).gameObject;

        while(window.activeSelf) 
        {
            yield return 0;
        }

        //windowGameObjectを削除
        GameObject.Destroy(window);

        //クライアント画面を元に戻す
        client_window.gameObject.SetActive(true);
    }

    protected IEnumerator CreateWindow(GameObject client_window, string resource_path, bool is_manage_window_active, float z) {
        //クライアント画面を削除
        if (!is_manage_window_active)
        {
            client_window.gameObject.SetActive(false);
        }

        GameObject window = CommonApiBase.CreateUi("UI Root (2D)", resource_path);

        Vector3 p = window.transform.localPosition;
        // Only z changes; x and y keep the position CreateUi gave the window.
        window.transform.localPosition = new Vector3(p.x, p.y, z);

        //表画面が削除されるまで待つ
        while(window.activeSelf) {
            yield return 0;
        }

        //表画面のGameObjectを削除
        GameObject.Destroy(window);

        //クライアント画面を元に戻す
        client_window.gameObject.SetActive(true);
    }
}
