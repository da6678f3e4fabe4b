/*
 * Keeps a BoxCollider sized to the UI root. Awake uses the serialized collider, else an existing
 * one, else adds one, and then calls Exec. Exec can be called again later to resize it.
 */
using UnityEngine;

public class ScreenFitBlocker : MonoBehaviour
{
    [SerializeField] private BoxCollider _boxCollider;

    public BoxCollider boxCollider
    {
        get { return _boxCollider; }
        protected set
        {
            _boxCollider = value;
        }
    }

    private void Awake()
    {
        if (!(bool)boxCollider)
        {
            boxCollider = GetComponent<BoxCollider>();

            if (!(bool)boxCollider)
                boxCollider = gameObject.AddComponent<BoxCollider>();
        }

        Exec();
    }

    public void Exec()
    {
        if (!(bool)boxCollider)
            return;

        // Depth is zero, so the collider is a flat rectangle.
        boxCollider.size = new Vector3(
            x: GameSystemBase.UIRootWidth,
            y: GameSystemBase.UIRootHeight,
            z: 0);
    }
}
