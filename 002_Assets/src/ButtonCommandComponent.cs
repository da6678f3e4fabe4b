/*
 * Base MonoBehaviour for button commands; the default Execute does nothing until a subclass
 * overrides it.
 */
using UnityEngine;

public abstract class ButtonCommandComponent : MonoBehaviour, ICommand
{
    //--------------------------------------------------------------
    #region ICommand
    public virtual void Execute()
    {
    }
    #endregion
}
