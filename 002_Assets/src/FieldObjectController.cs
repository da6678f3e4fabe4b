/*
 * Ties a spawned field object to its definition. Create instantiates the resource at the element's
 * position and rotation and attaches this component. Delete destroys the object, while Hide and
 * Appear only toggle its active state.
 */
using System;
using UnityEngine;
using UnityEngine.Events;


public class FieldObjectController : MonoBehaviour
{
    FieldObjectElement m_element;

    public static FieldObjectController Create(UnityEngine.Object resource, FieldObjectElement element)
    {
        // The "as" cast yields null when resource is not a GameObject, and the next line would
        // then throw.
        GameObject obj = GameObject.Instantiate(resource) as GameObject;
        obj.transform.position = element.position;
        obj.transform.rotation = element.rotation;

        FieldObjectController f = obj.AddComponent<FieldObjectController>();
        f.element = element;

        return f;
    }

    public FieldObjectElement element { get { return m_element; } set { m_element = value; } }

    public void Delete()
    {
        GameObject.Destroy(gameObject);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void Appear()
    {
        gameObject.SetActive(true);
    }
}
