/*
 * Forwards every child UI event unchanged to the UiPanelControl on the immediate parent
 * GameObject. This lets a nested sub-panel hand clicks, drags, drops and other input to its
 * enclosing panel, which handles them by the child's name. If the parent is itself a
 * RedirectParentControl, the event keeps climbing until some panel handles it.
 */
using UnityEngine;

public class RedirectParentControl : UiPanelControl
{
    public override void OnChildClick(GameObject component)
    { this.transform.parent.gameObject.GetComponent<UiPanelControl>().OnChildClick(component); }
    public override void OnChildDrag(GameObject component, Vector2 delta)
    { this.transform.parent.gameObject.GetComponent<UiPanelControl>().OnChildDrag(component, delta); }
    public override void OnChildDrop(GameObject component, GameObject go)
    { this.transform.parent.gameObject.GetComponent<UiPanelControl>().OnChildDrop(component, go); }
    public override void OnChildHover(GameObject component, bool isOver)
    { this.transform.parent.gameObject.GetComponent<UiPanelControl>().OnChildHover(component, isOver); }
    public override void OnChildInput(GameObject component, string text)
    { this.transform.parent.gameObject.GetComponent<UiPanelControl>().OnChildInput(component, text); }
    public override void OnChildPress(GameObject component, bool isPressed)
    { this.transform.parent.gameObject.GetComponent<UiPanelControl>().OnChildPress(component, isPressed); }
    public override void OnChildScroll(GameObject component, float delta)
    { this.transform.parent.gameObject.GetComponent<UiPanelControl>().OnChildScroll(component, delta); }
    public override void OnChildSelect(GameObject component, bool selected)
    { this.transform.parent.gameObject.GetComponent<UiPanelControl>().OnChildSelect(component, selected); }
    public override void OnChildSubmit(GameObject component)
    { this.transform.parent.gameObject.GetComponent<UiPanelControl>().OnChildSubmit(component); }
}
