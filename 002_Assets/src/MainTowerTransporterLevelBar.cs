/*
 * Displays one transport level's name and price as a selectable row. SetTransportLevelInfo stores
 * the element and fills both labels, while IsSelected swaps the background sprite and tint,
 * relying on the selection color set in Awake.
 */
using UnityEngine;

public class MainTowerTransporterLevelBar : MonoBehaviour
{
	[SerializeField]private UILabel	m_NameLabel;
	[SerializeField]private UILabel	m_PriceLabel;
	[SerializeField]private GameObject m_Back;

	private Color32			m_SelectColor;
	private bool			isSelected	= false;
	private MainTowerTransportElement	transportLevelInfo;

	public bool	IsSelected
	{
		get{return isSelected;}
		set
		{
			isSelected = value;
			// m_Back must carry a UISlicedSprite, or the next assignment throws.
			UISlicedSprite sprite = m_Back.GetComponent<UISlicedSprite>();
			if( value == true )
			{
				sprite.spriteName	= "windowFrameWhite";
				sprite.color		= m_SelectColor;
			}
			else
			{
				sprite.spriteName	= "windowFrameBlack";
				sprite.color		= Color.white;
			}
		}
	}
	
	public MainTowerTransportElement	TransportLevelInfo
	{
		get{return transportLevelInfo;}
	}
	
	public void SetTransportLevelInfo( MainTowerTransportElement element , bool isHomeField = false)
	{
		transportLevelInfo = element;
		string text = transportLevelInfo.name;
		// For the home field, the localized home-field prefix is placed before the name.
		if( isHomeField == true ){ text = StringTable.GetStringTable( StringTable.TableData.TOWN_TRANSPORTER_HOME_FIELD ) + text; }
		m_NameLabel.text = text;
		// A price of 300 shows as "300 G".
		m_PriceLabel.text = transportLevelInfo.price + " G";
	}
	
	public void SetPriceLabelEnable( bool isEnable )
	{
		m_PriceLabel.enabled = isEnable;
	}
	
	void Awake()
	{
		// Semi-transparent green tint used while the row is selected.
		m_SelectColor = new Color32( 84, 255, 0, 80 );
	}
}
