/*
 * Connects ChangeTouchButton instances to the shared page index. Registering a button does three
 * things: it hooks the button's release to a handler that cancels every button and calls
 * ShortCutChange on the ShortCutManager instance, it labels the button with the current index, and
 * it subscribes the button to onPageChanged so later index notifications relabel it. Unregistering
 * removes the two subscriptions.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace UGUI
{
public class ChangeTouchButtonController    {
    PageChangeEvent _onPageChanged = new PageChangeEvent();
    public class PageChangeEvent : UnityEvent<int> { }

    // 現在のページの番号
    int index { get { return ShortCutManager.m_inst ? ShortCutManager.m_inst.ShortCutIndex : 0; } }

    public virtual PageChangeEvent onPageChanged { get { return _onPageChanged; } }


    /// <summary>
    /// ボタンを登録
    /// </summary>
    /// <param name="button"></param>
    public void RegistEvent(ChangeTouchButton button)
    {
        button.ButtonUpExecEvent += new TouchButton.ButtonEvent(OnClick);
        // Labels the button right away, so it is correct before any page change event arrives.
        button.ShortCutIndexLabelChange(index);
        onPageChanged.AddListener(button.ShortCutIndexLabelChange);
    }

    /// <summary>
    /// ボタンを登録解除
    /// </summary>
    /// <param name="button"></param>
    public void UnRegistEvent(ChangeTouchButton button)
    {
        // A new delegate still removes the handler, because delegate equality compares the target
        // and the method.
        button.ButtonUpExecEvent -= new TouchButton.ButtonEvent(OnClick);
        onPageChanged.RemoveListener(button.ShortCutIndexLabelChange);
    }

    void OnClick()
    {
        // All buttons are cancelled before the shortcut change is requested.
        ShortCutManager.m_inst.AllButtonCancel();
        ShortCutManager.m_inst.ShortCutChange();
    }
}
}
