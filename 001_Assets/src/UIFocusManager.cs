/*
 * Keeps one persistent manager with an ordered list of focusable components, where the last active
 * and enabled entry holds focus. Each frame Update drops destroyed entries and takes control away
 * from every other entry. It gives control to the focused one only in button mode, and only when a
 * pad is attached or the app runs in the Windows editor. It then decides from pad, key, mouse and
 * touch input whether to switch between button and touch mode. The static Add, Remove,
 * RequestFocus and RemoveFocus calls reorder that list, and all of them do nothing until Awake has
 * set the instance.
 */
using UnityEngine;

using System.Collections.Generic;


public class UIFocusManager : MonoBehaviour {
    /// <summary>
    /// Set in Awake; while it is null, the static properties return their fallback values and the
    /// static methods return early.
    /// </summary>
    static UIFocusManager inst = null;

    /// <summary>
    /// Order is priority: the end of the list is checked first when choosing focus, so RequestFocus
    /// moves an entry there.
    /// </summary>
    List<UIFocusableComponent> components = null;
    public UISprite defaultCursorSprite;
    bool isInButtonMode = false;

    /// <summary>
    /// While true, each Update forces touch mode.
    /// </summary>
    public static bool IgnoreFocusMode = false;

    public static bool buttonMode {
        get {
            if (inst == null) return false;
            return inst.isInButtonMode;
        }
        set {
            if (inst != null) inst.isInButtonMode = true;
        }
    }

    public static bool touchMode {
        get {
            if (inst == null) return true;
            return !inst.isInButtonMode;
        }
        set {
            if (inst != null) inst.isInButtonMode = false;
        }
    }

    /// <summary>
    /// True only when a focused component exists and its selectedObject is active in the hierarchy;
    /// setting it passes the value to that component's Control.
    /// </summary>
    public static bool isFocus {
        get {
            UIFocusableComponent focused = NowFocusComponent;
            return focused && focused.selectedObject && focused.selectedObject.activeInHierarchy;
        }
        set {
            UIFocusableComponent focused = NowFocusComponent;
            if (focused != null) focused.Control(value);
        }
    }

    public static UIFocusableComponent NowFocusComponent {
        get {
            UIFocusableComponent focused_component = null;
            if (inst != null) {
                focused_component = inst.GetFocusComponent();
            }
            return focused_component;
        }
    }


    void Awake() {
        // A newer manager wins: the previous instance's whole GameObject is destroyed before this
        // one takes over and survives scene loads.
        if (inst != null) {
            GameObject other = inst.gameObject;
            Destroy(other);
        }
        DontDestroyOnLoad(this);
        inst = this;
        components = new List<UIFocusableComponent>();

        gameObject.AddComponent<PadController>();

        PadInput.Init();
    }

    void Start() {

    }

    void Update() {
        CleanComponentList();

        UIFocusableComponent focused_component = null;
        // Outside these conditions nothing is chosen, so the loops below switch control off for
        // every component.
        if (isInButtonMode && (PadController.inst.PadAttached() || Application.platform == RuntimePlatform.WindowsEditor)) {
            focused_component = GetFocusComponent();
        }

        // All other components get Control(false) before the focused one gets Control(true).
        List<UIFocusableComponent> remove_components = new List<UIFocusableComponent>();
        foreach (UIFocusableComponent comp in components) {
            if (comp != null && comp != focused_component) {
                remove_components.Add(comp);
            }
        }
        foreach (UIFocusableComponent comp in remove_components) {
            if (comp != null)
                comp.Control(false);
        }
        if (focused_component != null) {
            focused_component.Control(true);
        }

        // The mode is decided after control is applied, so a switch only takes effect on the next
        // frame.
        UpdateButtonOrTouchMode();
    }

    private void UpdateButtonOrTouchMode() {
        if (IgnoreFocusMode) {
            isInButtonMode = false;
            return;
        }

        // Button mode starts when any pad button is released, or, in the editor without a pad,
        // when a key is held while no mouse button is down; any touch or editor mouse button
        // returns to touch mode.
        if (!isInButtonMode) {
            if (PadController.inst.PadAttached()) {
                if (PadController.inst.isReleasedAnyButton()) {
                    isInButtonMode = true;
                }
            } else if (Application.platform == RuntimePlatform.WindowsEditor) {
                bool isMouse0 = Input.GetMouseButton(0);
                bool isMouse1 = Input.GetMouseButton(1);
                bool isMouse2 = Input.GetMouseButton(2);

                if(!isMouse0 && !isMouse1 && !isMouse2 && Input.anyKey) {
                    isInButtonMode = true;
                }
            }
        } else if(Input.touchCount > 0) {
            isInButtonMode = false;
        } else if (Application.platform == RuntimePlatform.WindowsEditor) {
            bool isMouse0 = Input.GetMouseButton(0);
            bool isMouse1 = Input.GetMouseButton(1);
            bool isMouse2 = Input.GetMouseButton(2);
            if(isMouse0 || isMouse1 || isMouse2) {
                isInButtonMode = false;
            }
        }
    }

    private void CleanComponentList() {
        for (int i = components.Count - 1; i >= 0; i--) {
            UIFocusableComponent c = components[i];
            if (c == null) components.RemoveAt(i);
        }
    }

    /// <summary>
    /// Scans from the end and stops at the first live, active, enabled entry; destroyed entries are
    /// only removed up to that point. For example, with [A, B, C] where C is inactive, B is
    /// returned and A is not checked.
    /// </summary>
    private UIFocusableComponent GetFocusComponent() {
        for (int i = components.Count - 1; i >= 0; i--) {
            UIFocusableComponent c = components[i];
            if (c == null) components.RemoveAt(i);
            else if (c.gameObject.activeInHierarchy && c.enabled) {
                return c;
            }
        }
        return null;
    }

    public static void Add(UIFocusableComponent comp) {
        if (inst == null) return;
        if (comp == null) return;

        // Duplicates are not checked, so the same component can be listed twice.
        inst.components.Add(comp);
        comp.gameObject.SendMessage("OnTestFocusBegin", SendMessageOptions.DontRequireReceiver);
    }
    public static void Remove(UIFocusableComponent comp) {
        if (inst == null) return;
        if (comp == null) return;

        // フォーカスイベント発火
        if (inst.components.Remove(comp))
            comp.gameObject.SendMessage("OnTestFocusEnd", SendMessageOptions.DontRequireReceiver);
    }

    public static void RequestFocus(UIFocusableComponent reqComp) {
        if (inst == null) return;
        if (reqComp == null) return;

        // If reqComp is already last, the order is kept; otherwise it is moved to the end, or
        // added when it is absent.
        if (inst.components.Count > 0 && inst.components[inst.components.Count - 1] != reqComp) {
            Remove(reqComp);
            Add(reqComp);
        } else if (!inst.components.Contains(reqComp)) {
            Add(reqComp);
        }

        reqComp.gameObject.SetActive(true);
    }
    public static void RemoveFocus(UIFocusableComponent remComp) {
        if (inst == null) return;
        if (remComp == null) return;

        // Deactivating first makes GetFocusComponent skip it. For example, RemoveFocus(B) on [A,
        // B] re-requests A, giving [B, A] with A active.
        remComp.gameObject.SetActive(false);
        var focused = inst.GetFocusComponent();
        if (focused != null) RequestFocus(focused);
    }

    public static UISprite GetDefaultCursorSprite() {
        if (inst == null) return null;
        return inst.defaultCursorSprite;
    }

    void OnLevelWasLoaded() {
        UIFocusableComponent.RemoveUICameraSubmitAndCancelKey();
    }
}
