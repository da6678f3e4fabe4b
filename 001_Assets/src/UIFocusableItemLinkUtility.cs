/*
 * Static helpers that wire focus links between page controls and find the outer active items of a
 * bar list.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

[System.Serializable]
public class UIFocusableItemLinkUtility {

    public UIFocusableItemLinkUtility() { }

    public static void FormatPageCtrl(UIFocusableComponent _focus,
        GameObject _on_up_obj, GameObject _on_down_obj, GameObject[] _page_ctrl) {
        // Needs at least three page controls. Each entry gets the same two objects plus its array
        // neighbours, with null where the array ends.
        _focus.AddItemLinkElem(new UIFocusableItemLinkElem(_page_ctrl[0], _on_up_obj, _on_down_obj, _page_ctrl[1], null));
        _focus.AddItemLinkElem(new UIFocusableItemLinkElem(_page_ctrl[1], _on_up_obj, _on_down_obj, _page_ctrl[2], _page_ctrl[0]));
        _focus.AddItemLinkElem(new UIFocusableItemLinkElem(_page_ctrl[2], _on_up_obj, _on_down_obj, null, _page_ctrl[1]));
    }

    public static bool FindBarListTopEndObject<T>(List<T> _bar_list, out GameObject _top, out GameObject _end) where T : UnityEngine.MonoBehaviour {
        _top = null;
        _end = null;
        if (_bar_list == null) return false;

        foreach (T _bar in _bar_list) {
            if (null == _bar || null == _bar.gameObject || !_bar.gameObject.activeInHierarchy) continue;
            if (null == _top) _top = _end = _bar.gameObject;
            else _end = _bar.gameObject;
        }

        // With active bars A, B and C this gives top A, end C and false. It is true only when the
        // first and last active object are the same, as with a single active bar.
        return null != _top && _top == _end;
    }
}
