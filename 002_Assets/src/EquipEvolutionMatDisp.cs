/*
 * An item description panel with an extra count label that is set in the inspector and can be read
 * or replaced.
 */
using UnityEngine;

public class EquipEvolutionMatDisp : ItemDescPanel
{
	[SerializeField]
	private UILabel m_CountLabel;

	public UILabel CountLabel
	{
		get
		{
			return m_CountLabel;
		}
		set
		{
			m_CountLabel = value;
		}
	}

	protected override void Awake()
	{
		base.Awake();
	}
}
