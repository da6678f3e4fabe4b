/*
 * Shows one gacha entry as a selectable bar: assigning an element copies its name into the label,
 * and ChangeColor switches the background between a white frame with translucent green tint when
 * selected and an opaque black frame otherwise.
 */
using UnityEngine;

public class CopperCoinGashaGashaBar : MonoBehaviour
{
	public static readonly string BAR_RES_PATH = "ui/PetWindow/CopperCoinGashaWindow/CopperCoinGashaGashaBar";

	[SerializeField]
	private UISprite m_back_sprite;

	[SerializeField]
	private UILabel m_label;

	public UILabel label
	{
		get
		{
			return m_label;
		}
	}

	private GameGachasElement m_element;

	public GameGachasElement element
	{
		get
		{
			return m_element;
		}

		set
		{
			m_element = value;
			// Assigning null stores it but keeps whatever name the label showed before.
			if (m_element != null)
			{
				m_label.text = m_element.name;
			}
		}
	}

	public void ChangeColor(bool is_select)
	{
		if (is_select)
		{
			m_back_sprite.spriteName = "windowFrameWhite";
			m_back_sprite.color = new Color32(84, 255, 0, 80);
		}
		else
		{
			m_back_sprite.spriteName = "windowFrameBlack";
			m_back_sprite.color = new Color32(255, 255, 255, 255);
		}
	}
}
