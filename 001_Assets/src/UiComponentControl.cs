/*
 * Sits on a child object and passes each of its UI events to the panel in panelControll, with the
 * child object as the source.
 */
using UnityEngine;

/// <summary>
/// 親のUiPanelControlクラスのコンポーネントにイベントを転送する
/// </summary>
public class UiComponentControl : MonoBehaviour {
    /// <summary>
    /// 転送先のコンポーネント
    /// </summary>
    public UiPanelControl panelControll;

    /// <summary>
    /// ちょっと個別データ入れたいのでObject型を用意しておく
    /// </summary>
    public object optionGameData;

    private void OnSubmit() {
        // panelControll must be set first, as AddRedirectComponentToChild does, or every handler
        // throws NullReferenceException.
        panelControll.OnChildSubmit(gameObject);
    }

    private void OnClick() {
        // 他コンポーネントで先にイベントが動くので回避策として処理をオミットしておく
        if (panelControll.last_click_time != Time.time) {
            panelControll.last_click_time = Time.time;
            panelControll.OnChildClick(gameObject);
        }
    }

    private void OnHover(bool isOver) {
        panelControll.OnChildHover(gameObject, isOver);
    }

    private void OnPress(bool isPressed) {
        panelControll.OnChildPress(gameObject, isPressed);
    }

    private void OnSelect(bool selected) {
        panelControll.OnChildSelect(gameObject, selected);
    }

    private void OnScroll(float delta) {
        panelControll.OnChildScroll(gameObject, delta);
    }

    private void OnDrag(Vector2 delta) {
        panelControll.OnChildDrag(gameObject, delta);
    }

    private void OnDrop(GameObject go) {
        panelControll.OnChildDrop(gameObject, go);
    }

    private void OnInput(string text) {
        panelControll.OnChildInput(gameObject, text);
    }
}
