namespace Avabel.AutoGuide.ActionNode
{
    /// <summary>
    /// A node that hands the run over to another node while it is threaded.
    /// </summary>
    public interface IThreadedAction
    {
        bool IsThreaded { get; set; }
        IActionNode ThreadedNode { get; set; }
    }
}
