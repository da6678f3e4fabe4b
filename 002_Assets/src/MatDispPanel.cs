/*
 * Extends ItemDescPanel with a serialized count label exposed through a read/write property; Awake
 * only defers to the base class.
 */
using UnityEngine;

public class MatDispPanel : ItemDescPanel
{
    #region SERAILIZE

    [SerializeField]
    private UILabel m_CountLabel = default;

    #endregion SERAILIZE

    public UILabel CountLabel
    {
        get
        {
            return m_CountLabel;
        }

        set
        {
            m_CountLabel = value;
        }
    }

    protected override void Awake()
    {
        base.Awake();
    }
}
