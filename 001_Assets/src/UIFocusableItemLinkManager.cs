/*
 * Keeps a lazily created list of focus link entries, each tying an owner object to the objects
 * reached by pressing up, down, left or right. Entries are added once through Add, then looked up
 * and rewritten by owner, and pruned once their owner becomes null. Reset drops the list, so the
 * next Add starts a new one. Every query on an empty manager returns null or false.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class UIFocusableItemLinkManager {
    List<UIFocusableItemLinkElem> list;

    public UIFocusableItemLinkManager() { }

    public bool Add(UIFocusableItemLinkElem _add) {
        // Null and already registered entries are refused with false, so an entry is never stored
        // twice.
        if (_add == null) return false;

        if (list == null) list = new List<UIFocusableItemLinkElem>();
        // 登録確認
        foreach (UIFocusableItemLinkElem elem in list) {
            if (elem == _add) return false;
        }

        list.Add(_add);

        return true;
    }

    /// <summary>
    /// Scans for the first entry whose owner matches and returns its link for the pressed
    /// direction. A direction outside the four, or no matching owner, gives null.
    /// </summary>
    public GameObject FindLinkedObject(UIFocusableComponent.PadInputDir _pad, GameObject _owner) {
        if (list == null) return null;
        // リンク先を返す
        foreach (UIFocusableItemLinkElem elem in list) {
            if (elem.owner == _owner) {
                switch (_pad) {
                    case UIFocusableComponent.PadInputDir.Up: return elem.link_up;
                    case UIFocusableComponent.PadInputDir.Down: return elem.link_down;
                    case UIFocusableComponent.PadInputDir.Right: return elem.link_right;
                    case UIFocusableComponent.PadInputDir.Left: return elem.link_left;
                }
            }
        }
        return null;
    }

    public bool UpdateItemLinkElem(GameObject _owner, UIFocusableComponent.PadInputDir _dir, GameObject _link_to) {
        if (list == null) return false;
        // 更新
        foreach (UIFocusableItemLinkElem elem in list) {
            // Only the first entry for the owner changes. True is returned even when the direction
            // matched no case.
            if (elem.owner == _owner) {
                switch (_dir) {
                    case UIFocusableComponent.PadInputDir.Right: elem.link_right = _link_to; break;
                    case UIFocusableComponent.PadInputDir.Left: elem.link_left = _link_to; break;
                    case UIFocusableComponent.PadInputDir.Down: elem.link_down = _link_to; break;
                    case UIFocusableComponent.PadInputDir.Up: elem.link_up = _link_to; break;
                }
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Overwrites all four links at once, so passing null for a direction clears that link.
    /// </summary>
    public bool UpdateItemLinkElem(GameObject _owner,
        GameObject _link_to_up, GameObject _link_to_down,
        GameObject _link_to_left, GameObject _link_to_right) {
        if (list == null) return false;
        // 更新
        foreach (UIFocusableItemLinkElem elem in list) {
            if (elem.owner == _owner) {
                elem.link_up = _link_to_up;
                elem.link_down = _link_to_down;
                elem.link_left = _link_to_left;
                elem.link_right = _link_to_right;
                return true;
            }
        }
        return false;
    }

    // ownerがNullの要素を削除する
    public void RemoveOwnerNullElement() {
        if (list == null) return;
        // Walking backward keeps RemoveAt from shifting entries that have not been checked yet.
        for (int i = list.Count - 1; 0 <= i; --i) {
            if (list[i].owner == null)
                list.RemoveAt(i);
        }
    }

    public void Reset() {
        if (list != null) {
            list.Clear();
            list = null;
        }
    }
}
