/*
 * Base for a panel that receives its children's UI events and the back key. Awake adds a forwarder
 * to each direct child that has a Collider and subscribes BackEvent to inputEvent, which
 * LateUpdate raises every frame. Subclasses override the empty OnChild and OnBackKey hooks.
 */
using UnityEngine;

/// <summary>
/// Uiコンポーネントのイベントを橋渡しする。
/// 親コンポーネントにこのクラスを継承したスクリプトをアタッチすることで各子コンポーネントで発生したイベントを判定できる
/// </summary>
public abstract class UiPanelControl : MonoBehaviour {
    [HideInInspector]
    public float last_click_time = 0.0f;
    public delegate void InputEventHandler();
    public event InputEventHandler inputEvent;

    /// <summary>
    /// Overrides must call base.Awake, otherwise inputEvent stays null and LateUpdate throws on the
    /// invoke.
    /// </summary>
    protected virtual void Awake() {
        AddRedirectComponentToChild(gameObject);
        inputEvent += () => BackEvent();
    }

    protected virtual void LateUpdate() {
        inputEvent();
    }

    /// <summary>
    /// 戻るイベント
    /// </summary>
    protected void BackEvent() {
        // GetKeyUp is true only in the frame Escape is released, so OnBackKey fires once per
        // press. It does not fire while the panel is inactive or while ConnectingDialogBase.Inst
        // exists.
        if (gameObject.activeInHierarchy &&  ConnectingDialogBase.Inst == null && Input.GetKeyUp(KeyCode.Escape)) {
            OnBackKey();
        }
    }

    /// <summary>
    /// 子オブジェクトに対象コンポーネントにイベントを転送するコンポーネントを追加する
    /// </summary>
    /// <param name="_parent"></param>
    protected void AddRedirectComponentToChild(GameObject _parent) {
        // Only direct children are checked; grandchildren need AddRedirectComponentToAllChild.
        for (int i = 0; i < _parent.transform.childCount; ++i) {
            var child = _parent.transform.GetChild(i).gameObject;

            // コライダーがついているオブジェクトはイベント対象としているので
            // 転送コンポーネントを追加する
            if (child.GetComponent<Collider>() != null) {
                var comp = child.AddComponent<UiComponentControl>();
                comp.panelControll = this;
            }
        }
    }

    protected void AddRedirectComponentToAllChild(GameObject parent) {
        // GetComponentsInChildren also returns colliders on the parent itself and, by default,
        // skips inactive objects.
        Collider[] objs = parent.GetComponentsInChildren<Collider>();
        foreach (Collider col in objs) {
            var comp = col.gameObject.AddComponent<UiComponentControl>();
            comp.panelControll = this;
        }
    }
    // 以下、仮想関数
    public virtual void OnChildSubmit(GameObject component) { }
    public virtual void OnChildClick(GameObject component) { }
    public virtual void OnChildHover(GameObject component, bool isOver) { }
    public virtual void OnChildPress(GameObject component, bool isPressed) { }
    public virtual void OnChildSelect(GameObject component, bool selected) { }
    public virtual void OnChildScroll(GameObject component, float delta) { }
    public virtual void OnChildDrag(GameObject component, Vector2 delta) { }
    public virtual void OnChildDrop(GameObject component, GameObject go) { }
    public virtual void OnChildInput(GameObject component, string text) { }
    public virtual void OnBackKey() { }
    public virtual void OnTestFocusBegin() { }
    public virtual void OnTestFocusEnd() { }
}
