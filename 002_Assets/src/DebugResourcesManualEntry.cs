/// <summary>
/// A panel control that adds no members to UiPanelControl.
/// </summary>
public class DebugResourcesManualEntry : UiPanelControl
{
}
