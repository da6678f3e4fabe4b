/*
 * Declares an empty MonoBehaviour component with no fields or behaviour.
 */
using UnityEngine;


namespace SceneModelViewer
{
	public class EmotionSelect : MonoBehaviour
	{
	}
}
