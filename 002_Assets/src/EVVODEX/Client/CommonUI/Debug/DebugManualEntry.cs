public class DebugManualEntry : UiPanelControl
{
}
