using UnityEngine;

namespace Avabel.AutoGuide.ActionNode
{
    /// <summary>
    /// A node that moves the player by a simulated stick input.
    /// </summary>
    public interface IMoveableAction
    {
        Vector3 SimulateInputDirection { get; }
    }
}
