namespace Avabel.AutoGuide.ActionNode
{
    /// <summary>
    /// A node that checks its condition once when started and goes on to TrueNode or FalseNode.
    /// </summary>
    public class ConditionBaseActionNode : IActionNode
    {
        public delegate bool ConditionDelegate(IActionNode sender);

        private ConditionDelegate condition;
        private bool conditionResult = false;

        public IActionNode TrueNode { get; set; }
        public IActionNode FalseNode { get; set; }

        public bool IsFinish { get; private set; }

        public IActionNode NextNode
        {
            get
            {
                if (this.conditionResult)
                {
                    return this.TrueNode;
                }
                return this.FalseNode;
            }
            set
            {
                this.TrueNode = value;
            }
        }

        public ConditionBaseActionNode(ConditionDelegate condition)
        {
            this.condition = condition;
        }

        public virtual void OnStart()
        {
            this.conditionResult = this.condition != null && this.condition(this);
            this.IsFinish = true;
        }

        public virtual void OnUpdate() { }
        public virtual void OnFinish() { }
        public virtual void OnFinally() { }
    }
}
