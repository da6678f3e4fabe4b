/*
 * Holds a switch id and an axis-aligned box given by two corner points, and tests whether a
 * position falls inside that box.
 */
using UnityEngine;

public class SwitchActionArea {

	private int m_switch_id;
	private Vector3 m_left_bottom;
	private Vector3 m_right_top;
	public int switch_id { get { return m_switch_id; } set { m_switch_id = value; } }
	public Vector3 left_bottom { get { return m_left_bottom; } set { m_left_bottom = value; }}
	public Vector3 right_top { get { return m_right_top; } set { m_right_top = value; } }
	/// <param name="position">判定したい場所</param>
	public bool InArea(Vector3 position){ 
		// Bounds are inclusive on all three axes; if any left_bottom coordinate exceeds the
		// matching right_top one, no position passes.
		return m_left_bottom.x <= position.x && m_left_bottom.y <= position.y && m_left_bottom.z <= position.z &&
		       m_right_top.x >= position.x && m_right_top.y >= position.y && m_right_top.z >= position.z;
	}
}
