/*
 * Shows or hides an index label and, while shown, moves this object right by the set indent space.
 */
using UnityEngine;

public class BarNameIndent : MonoBehaviour {

	[SerializeField] private float    m_indent_space;
	[SerializeField] private UILabel  m_index_label;

	public void SetIndentEnabled( bool is_enabled ){
		m_index_label.gameObject.SetActive( is_enabled );
		// Disabling resets local x to zero, so the indent never stacks on repeated calls.
		transform.SetLocalPosX( is_enabled ? m_indent_space : 0.0f );
	}

	public void SetIndexText( int index ){
		m_index_label.text = index.ToString();
	}
}
