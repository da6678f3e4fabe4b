/*
 * Resolves Unity layer names to layer indices and exposes them through one lazily created shared
 * instance. Each readonly field calls LayerMask.NameToLayer when the object is constructed, so
 * every lookup runs on the first read of inst. A name missing from the project's layer settings
 * yields -1.
 */
using UnityEngine;

public class AvabelLayerMask
{
	private static AvabelLayerMask	static_instance;
	public static AvabelLayerMask inst
	{
		get
		{
			// The first read builds the object, which runs every NameToLayer call at once; later
			// reads reuse it.
			if(static_instance == null)
			{
				static_instance = new AvabelLayerMask();
			}
			return static_instance;
		}
	}
	
	/// <summary>
	/// These are layer indices, not bit masks: shift with 1 &lt;&lt; value to build a mask for
	/// raycasts or camera culling.
	/// </summary>
	public readonly int DEFAULT = LayerMask.NameToLayer("Default");
	public readonly int UGUI = LayerMask.NameToLayer("UI");
	public readonly int UI = LayerMask.NameToLayer("2D UI");
	public readonly int FULLSCREEN_UI = LayerMask.NameToLayer("FullScreen UI");
	public readonly int OVERLAY_UI = LayerMask.NameToLayer("Overlay UI");
	public readonly int PREVIEW = LayerMask.NameToLayer("Preview");
	public readonly int UI_EFFECT = LayerMask.NameToLayer("UIEffect");
	
	public readonly int GROUND = LayerMask.NameToLayer("Ground");
	public readonly int MOVE_FLOOR = LayerMask.NameToLayer("MoveFloor");
	public readonly int BACKGROUND = LayerMask.NameToLayer("Background");
	public readonly int WORK = LayerMask.NameToLayer("Work");
	public readonly int WATER = LayerMask.NameToLayer("Water");
	
	public readonly int PLAYER = LayerMask.NameToLayer("Player");
	public readonly int RECEIVE_LIGHT = LayerMask.NameToLayer("ReceiveLight");
	
	public readonly int ENEMY = LayerMask.NameToLayer("Enemy");
}
