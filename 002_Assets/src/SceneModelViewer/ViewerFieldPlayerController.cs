/*
 * Subclasses FieldPlayerController, adding no members of its own.
 */
using UnityEngine;

namespace SceneModelViewer
{
	public class ViewerFieldPlayerController : FieldPlayerController {
	}
}
