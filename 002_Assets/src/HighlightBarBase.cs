using UnityEngine;

/// <summary>
/// A bar whose back sprite color shows whether it is selected.
/// </summary>
public abstract class HighlightBarBase : BarBase
{
	[SerializeField]
	private UISprite m_back_sprite;

	private bool m_is_selected;

	public override bool IsSelected
	{
		get
		{
			return this.m_is_selected;
		}
		set
		{
			// The sprite is recolored before the flag is stored.
			CommonApiBase.ChangeBarColor(this.m_back_sprite, value);
			this.m_is_selected = value;
		}
	}
}
