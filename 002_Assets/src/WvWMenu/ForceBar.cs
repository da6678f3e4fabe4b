/*
 * Shows one side's name, point count and a bar whose width is scaled from a 0 to 1 rate against a
 * maximum size set in the inspector.
 */
using UnityEngine;

namespace WvWMenu
{
	public class ForceBar : MonoBehaviour
	{
		public void SetNameText( string text )
		{
			m_name_label.text = text;
		}

		public void SetPoint( int point )
		{
			m_point_label.text = string.Format( StringTable.GetStringTable( StringTable.TableData.WVW_MENU_FORCE_POINT ), point );
		}

		public void SetBarLength( float rate )
		{ 
			float size = m_max_bar_size * rate;
			// A rate of zero or below would give no width, so a small positive scale is kept
			// instead; for example, rate 0.5 with a maximum of 200 gives 100.
			if( size <= 0 )
				size = 0.001f;
           	m_bar_sprite.transform.SetLocalScaleX( size );
		}



		[SerializeField]
		private UILabel m_name_label;
		[SerializeField]
		private UISprite m_bar_sprite;
		[SerializeField]
		private UILabel m_point_label;
		[SerializeField]
		private float m_max_bar_size;
	}
}
