/*
 * Every LateUpdate, sets this object's local scale to the target's local scale times multiply.
 */
using UnityEngine;

public class TraceScale : MonoBehaviour {
    [SerializeField]
    public Transform targetTransform = null;
    [SerializeField]
    public float multiply = 1.0f;

    private void LateUpdate()
    {
        transform.localScale = targetTransform.localScale * multiply;
    }
}
