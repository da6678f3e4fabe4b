/*
 * Base class for list bars: subclasses override size, selection and metadata, and report clicks
 * and removal to the owning scroll object through Unity SendMessage.
 */
using UnityEngine;

public abstract class BarBase : MonoBehaviour
{
    [HideInInspector]
    public GameObject parentScroll;

    public virtual object MetaData
    {
        set;
        get;
    }

    public virtual bool IsSelected
    {
        set
        {}
        get
        {
            return false;
        }
    }

    public virtual void SetSize(float width, float hight)
    {

    }

    virtual protected void OnClick()
    {
        if (parentScroll != null)
        {
            // Nothing is sent while parentScroll is unset; the bar passes itself as the message
            // argument.
            parentScroll.SendMessage("OnBarClick", this);
        }
    }

    virtual protected void Remove()
    {
        if (parentScroll != null)
        {
            parentScroll.SendMessage("OnBarDestroy", this);
        }
    }
}
