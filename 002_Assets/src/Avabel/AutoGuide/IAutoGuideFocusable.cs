namespace Avabel.AutoGuide
{
    /// <summary>
    /// A UI part that can show the auto guide focus on itself.
    /// </summary>
    public interface IAutoGuideFocusable
    {
        void SetAutoGuideFocus(object parameter);
    }
}
