namespace Avabel.AutoGuide.ActionNode
{
    /// <summary>
    /// A node that takes a value handed over by another node.
    /// </summary>
    public interface IDeliverablesAction<T>
    {
        void SendParameter(T parameter);
        T GetParameter();
    }
}
