/*
 * Base for rows inside a draggable list that switches each row's collider off once the row leaves
 * the visible area. GetPanelRange has to run first, because it caches the panel and the bounds
 * that ColChange reads.
 */
using UnityEngine;

public class ScrollBarBase : MonoBehaviour
{
	[SerializeField]
	protected UILabel m_NameLabel;

	[SerializeField]
	protected BoxCollider m_collider;

	protected UIDraggablePanel m_Panel;

	protected Vector2 m_PanelLimit;

	protected readonly Color32 NON_SELECT_COLOR = new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue);

	protected readonly Color32 SELECT_COLOR = new Color32(84, byte.MaxValue, 0, 80);

	protected readonly string NON_SELECT_SPRITE = "windowFrameBlack";

	protected readonly string SELECT_SPRITE = "windowFrameWhite";

	public UILabel NameLabel
	{
		get
		{
			return m_NameLabel;
		}
		set
		{
			m_NameLabel = value;
		}
	}

	protected void GetPanelRange()
	{
		// The panel is expected two levels above the row.
		m_Panel = base.transform.parent.parent.gameObject.GetComponent<UIDraggablePanel>();
		if (m_Panel != null)
		{
			float num = m_Panel.gameObject.transform.localPosition.y + m_Panel.panel.clipRange.y;
			// With the panel at y 0, clip y 10 and clip height 200, num is 10, so the top bound is
			// 110 and the bottom is -90.
			m_PanelLimit.x = num + m_Panel.panel.clipRange.w / 2f;
			m_PanelLimit.y = num - m_Panel.panel.clipRange.w / 2f;
		}
	}

	protected void ColChange()
	{
		// Both bounds at zero mean no range was computed, so the collider stays as it is.
		if (m_PanelLimit.x != 0f || m_PanelLimit.y != 0f)
		{
			float num = base.transform.localPosition.y + base.transform.parent.gameObject.transform.localPosition.y + m_Panel.transform.localPosition.y;
			// A row exactly on a bound also counts as outside.
			if (m_PanelLimit.x <= num || num <= m_PanelLimit.y)
			{
				m_collider.enabled = false;
			}
			else
			{
				m_collider.enabled = true;
			}
		}
	}
}
