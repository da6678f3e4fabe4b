/*
 * Plain record for one placed item: its category and slot, its position and angle, and the camera
 * pose that goes with it.
 */
using UnityEngine;

public class FurniturePlacementElement {
	public byte placement_category;
	public int placement_no;
	public Vector3 position;
	public float angle;
	public Vector3 camera_position;
	public float camera_rotate_x;

	public FurniturePlacementElement() {
	}
}
