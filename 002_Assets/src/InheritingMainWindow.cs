/*
 * Shows a dialog that offers to carry over an existing account, with a close button and an inherit
 * button. ShowWindow creates the panel, subscribes the caller's callback and waits until the panel
 * is destroyed. Each button invokes the callback once, with false for close and true for inherit,
 * and then destroys the panel, which ends the wait.
 */
using System.Collections;
using System.Collections.Generic;
using UGUI;
using UnityEngine .UI;
using UnityEngine;

/// <summary>
/// 引き継ぎメインウインドウ
/// </summary>
public class InheritingMainWindow : UGUI.UIPanel {
    /// <summary>
    /// タイトルラベル
    /// </summary>
    [SerializeField] UnityEngine .UI .Text _titleLabel;
    /// <summary>
    /// The labels are read through virtual properties, so a subclass can supply its own.
    /// </summary>
    protected virtual Text titleLabel { get { return _titleLabel; } }

    /// <summary>
    /// メッセージラベル
    /// </summary>
    [SerializeField] UnityEngine .UI .Text _messageLabel;
    protected virtual Text messageLabel { get { return _messageLabel; } }

    /// <summary>
    /// 閉じるボタンラベル
    /// </summary>
    [SerializeField] UnityEngine .UI .Text _cloaseButtonLabel;
    protected virtual Text cloaseButtonLabel { get { return _cloaseButtonLabel; } }

    /// <summary>
    /// 引き継ぐボタンラベル
    /// </summary>
    [SerializeField] UnityEngine .UI .Text _inheritButtonLabel;
    protected virtual Text inheritButtonLabel { get { return _inheritButtonLabel; } }

    /// <summary>
    /// 引き継ぎウインドウを作成する
    /// </summary>
    /// <returns>引き継ぎウインドウパネル</returns>
    static InheritingMainWindow Create () {
        var window = UGUI.UIUtil
            .CreatePanelUI <InheritingMainWindow>(
                "ui/Inheriting/InheritingMainWindow",
                CanvasManager.Layer.Dialog );

        return window;
    }
    
    protected virtual event System.Action<bool> onSelectInherit;

    /// <summary>
    /// 引き継ぎウインドウを表示する
    /// </summary>
    /// <param name="dest">選択されたタイプ</param>
    public static IEnumerator ShowWindow ( System.Action <bool> dest) {
        var window = Create();
        // The callback is added before the wait starts, so a button press during the wait reaches
        // it. The wait ends because a destroyed Unity object evaluates as false.
        window.onSelectInherit += dest;

        // ウインドウが破棄されるまで待つ
        yield return new WaitWhile (()=>window);
    }

    /// <summary>
    /// 閉じるボタン選択時
    /// </summary>
    public void OnCloseButton () {
        if ( onSelectInherit != null) {
            onSelectInherit ( false);
        }

        Destroy ( this.gameObject);
    }

    /// <summary>
    /// 引き継ぐボタン選択時
    /// </summary>
    public void OnInheritButton () {
        if ( onSelectInherit != null) {
            onSelectInherit( true);
        }

        Destroy ( this.gameObject);
    }

    protected virtual void Awake () {
        // The label texts come from the string table through GetModifiedMessage.
        titleLabel.text = UGUI.UIUtil.GetModifiedMessage( StringTable.LoginUI1);
        messageLabel.text = UGUI.UIUtil.GetModifiedMessage ( StringTable.LoginUI2);
        cloaseButtonLabel.text = UGUI.UIUtil.GetModifiedMessage ( StringTable.LoginUI3);
        inheritButtonLabel.text = UGUI.UIUtil.GetModifiedMessage ( StringTable.LoginUI4);
    }

    /// <summary>
    /// The back key acts as the close button, so the callback gets false, and the method then
    /// returns true.
    /// </summary>
    public override bool OnBackKey()
    {
        OnCloseButton();
        return true;
    }

}
