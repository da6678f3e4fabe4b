/*
 * Displays one fort's name and owning guild name on labels, and can gray both out to mark the fort
 * as off.
 */
using UnityEngine;

public class SiegeFortsBar : MonoBehaviour {

	[SerializeField] private UILabel m_FortNameLabel = null;
	[SerializeField] private UILabel m_OwnerGuildNameLabel = null;
	[SerializeField] private UISlicedSprite m_Background = null;

	private SiegeFortsElement m_FortElement = null;

	private bool m_IsOffMode = false;

	public SiegeFortsElement FortElement {
		get { return this.m_FortElement; }
		// A null value is stored, but the label keeps the previous fort name.
		set {
			this.m_FortElement = value;
			if(this.m_FortElement != null) {
				this.m_FortNameLabel.text = this.m_FortElement.fort_name;
			}
		}
	}

	public string OwnerName {
		set {
			this.m_OwnerGuildNameLabel.text = value;
		}
	}

	public bool IsOffMode {
		get { return this.m_IsOffMode; }
		set {
			this.m_IsOffMode = value;
		}
	}

	/// <summary>
	/// Setting IsOffMode only sets the flag, while this also grays both labels, and nothing here
	/// restores their colors.
	/// </summary>
	public void SetOffMode() {
		m_FortNameLabel.color = Color.gray;
		m_OwnerGuildNameLabel.color = Color.gray;
		this.m_IsOffMode = true;
	}
}
