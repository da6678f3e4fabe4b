public class DebugResourcesManualEntry : UiPanelControl
{
}
