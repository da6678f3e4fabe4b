/*
 * Drives three force bars (red, blue, green): Start gives them their names, and SetPoint writes
 * each side's points and sizes each bar relative to the highest of the three.
 */
using UnityEngine;

namespace WvWMenu
{
	public class ForcePanel : MonoBehaviour
	{
		private void Start()
		{
			m_red_bar.SetNameText( StringTable.GetStringTable( StringTable.TableData.WVW_MENU_FORCE_STATUS_RED ) );
			m_blue_bar.SetNameText( StringTable.GetStringTable( StringTable.TableData.WVW_MENU_FORCE_STATUS_BLUE ) );
			m_green_bar.SetNameText( StringTable.GetStringTable( StringTable.TableData.WVW_MENU_FORCE_STATUS_GREEN ) );
		}



		public void SetNameText( string text )
		{
			m_name_label.text = text;
		}

		public void SetPoint( int red, int blue, int green )
		{
			m_red_bar.SetPoint( red );
			m_blue_bar.SetPoint( blue );
			m_green_bar.SetPoint( green );

			// Because max is a float, red / max is float division; with red 30, blue 60 and green
			// 0, max is 60 and the rates are 0.5, 1 and 0.
			float max = Mathf.Max( new int[]{ red, blue, green } );
			// When all three are zero, dividing by 1 gives rates of 0 instead of NaN.
			if( max == 0 )
				max = 1;

			m_red_bar.SetBarLength( red / max );
			m_blue_bar.SetBarLength( blue / max );
			m_green_bar.SetBarLength( green / max );
		}
		


		[SerializeField]
		private UILabel m_name_label;
		[SerializeField]
		private ForceBar m_red_bar;
		[SerializeField]
		private ForceBar m_blue_bar;
		[SerializeField]
		private ForceBar m_green_bar;
	}
}
