namespace Avabel.AutoGuide.ActionNode
{
    /// <summary>
    /// One step of an auto guide node chain (started, updated until finished, then the next node runs).
    /// </summary>
    public interface IActionNode
    {
        bool IsFinish { get; }
        IActionNode NextNode { get; set; }

        void OnStart();
        void OnUpdate();
        void OnFinish();
        void OnFinally();
    }
}
