/*
 * Loads the collaboration gacha manager prefab, opens the gacha window on Start and gives that
 * window a reference back to the manager. It also provides coroutines that wait until a result
 * window or an OK dialog is destroyed and then run a callback. Close tears down both the window
 * and the manager object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EventCollaboGachaManager : MonoBehaviour
{
    private EventCollaboGachaWindow m_GachaWnd;
    private int						m_shopNo;	//!< 選択中のショップNo
    
    /// <summary>初期化処理を行ったマネージャーを返す</summary>
    /// <returns>初期化処理を行ったマネージャー</returns>
    public static EventCollaboGachaManager	Create()
    {
        var handle = Resources.Load("ui/EventCollaboGacha/EventCollaboGachaManager") as GameObject;
        // Returns null when the prefab cannot be loaded, so callers must check the result.
        if (!handle) {
            return null;
        }
        // オブジェクトを生成する
        var clone = Object.Instantiate(handle);
        // ガチャマネージャーインスタンスを取得する
        var manager = clone.GetComponent<EventCollaboGachaManager> ();

        return manager;
    }

    /// <summary>現在のショップ番号</summary>
    public	int					ShoptNo
    {
        get { return	this.m_shopNo; }
        set { this.m_shopNo = value; }
    }
    /// <summary>Unity始動イベント</summary>
    private void Start ()
    {
        this.CreateWindow ();
    }

    /// <summary>ガチャウィンドウを生成する</summary>
    private	void	CreateWindow()
    {
        this.m_GachaWnd = CommonApiBase.CreateUi ("UI Root (2D)", "ui/EventCollaboGacha/EventCollaboGachaWindow").GetComponent<EventCollaboGachaWindow> ();
        this.m_GachaWnd.SetManager = this;
    }

    public	void	Close()
    {
        if (this.m_GachaWnd) {
            // Unity's object check makes this skip a window that has already been destroyed.
            GameObject.Destroy (this.m_GachaWnd);
        }
        GameObject.Destroy(this.gameObject);
    }

    /// <summary>結果ウィンドウを生成する</summary>
    /// <param name="res">ガチャのクライアント結果送信データ</param>
    /// <returns>結果のウィンドウが終了するのを待つコルーチン</returns>
    public	IEnumerator		CreateResultWindow (GameGachaDoResponse res, System.Action call_back, string SendMsg)
    {
        var window = EventCollaboGachaResultWindow.Create(res, SendMsg);
        // A destroyed Unity object compares as false, so this loop yields one frame at a time
        // until the result window is gone, then runs call_back if one was given.
        while (window) {
            yield return null;
        }
        if (call_back != null) {
            call_back();
        }
    }

    /// <summary>汎用のOKWindow呼び出し</summary>
    /// <param name="wndAction">OKボタン、キャンセルボタンのクリックで行う処理</param>
    /// <param name="wndTitle">タイトル文字列</param>
    /// <param name="wndMsg">メイン文字列</param>
    /// <returns>ウィンドウが終了するのを待つコルーチン</returns>
    public static IEnumerator CreateOKWindow(System.Action<bool> wndAction, string wndTitle, string wndMsg, System.Action call_Back)
    {
        var Okwnd = OkWindowExec.Create(wndAction, wndTitle, wndMsg).gameObject;
        // Same wait-then-callback pattern as CreateResultWindow; wndAction goes to the dialog
        // itself and is separate from call_Back.
        while (Okwnd)
        {
            yield return null;
        }
        if (call_Back != null)
        {
            call_Back();
        }
        yield break;
    }
}
