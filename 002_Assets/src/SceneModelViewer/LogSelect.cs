/*
 * Declares an empty MonoBehaviour component with no fields or behaviour.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;


namespace SceneModelViewer
{
	public class LogSelect : MonoBehaviour
	{
	}
}
