/*
 * Declares an empty Unity component that has no fields and no behavior.
 */
using UnityEngine;

public class AssetBundleUploadCheck : MonoBehaviour
{
}
