/*
 * Map icon for one field that shows a side flag, a battle marker and a player marker. SetFieldInfo
 * and SetInPlayer store their values in one MetaData object, and clicking the icon passes that
 * object to the click action.
 */
using System;
using UnityEngine;

// フィールドごとのアイコン
namespace WvWMenu
{
	public class MapIcon : ButtonCommandComponent
	{
		// 勢力アイコン名（赤）
		private const string kRedForceIconName  = "wvw_flag_red";
		// 勢力アイコン名（青）
		private const string kBlueForceIconNane = "wvw_flag_blue";
		// 勢力アイコン名（緑）
		private const string kGreenForceIconName = "wvw_flag_green";

		// バトルアイコンを表示する参加者数のしきい値
		private const int kShowBattleIconThreshold = 50;



		public Action<MetaData> click_action
		{
			set{ m_click_action = value; }
		}

		/// <summary>
		/// Number set in the inspector, not taken from the field info.
		/// </summary>
		public int field_no
		{
			get{ return m_map_no; }
		}



		/// <summary>
		/// Every marker stays hidden until field data or player presence is set. The MetaData
		/// created here is the one instance that every click receives.
		/// </summary>
		private void Awake()
		{
			m_meta_data = new MetaData();

			m_force_icon.gameObject.SetActive( false );
			m_battle_icon.gameObject.SetActive( false );
			m_player_icon.gameObject.SetActive( false );
		}

		public void SetFieldInfo( FieldInfo field_info )
		{
			m_meta_data.field_info = field_info;

			// Sides 1, 2 and 3 pick the red, blue and green flags; any other value leaves the
			// sprite name as it was.
			switch( field_info.force_no )
			{
				case 1:
				{
					m_force_icon.spriteName = kRedForceIconName;
				}
				break;
				
				case 2:
				{
					m_force_icon.spriteName = kBlueForceIconNane;
				}
				break;

				case 3:
				{
					m_force_icon.spriteName = kGreenForceIconName;
				}
				break;
			}

			// A side of 0 or less hides the flag.
			m_force_icon.gameObject.SetActive( field_info.force_no > 0 );
			// For example, 49 participants hide the battle marker and 50 show it.
			m_battle_icon.gameObject.SetActive( field_info.player_count >= kShowBattleIconThreshold );
		}

		public void SetInPlayer( bool in_player )
		{
			m_meta_data.in_player = in_player;
			m_player_icon.gameObject.SetActive( in_player );
		}



		/// <summary>
		/// With no click action set, a click does nothing.
		/// </summary>
		public override void Execute()
		{
			if( m_click_action != null )
				m_click_action( m_meta_data );
		}



		public class MetaData
		{
			public FieldInfo field_info;
			public bool in_player;
		}



		[SerializeField]
		private int m_map_no;
		[SerializeField]
		private UISprite m_force_icon;
		[SerializeField]
		private GameObject m_battle_icon;
		[SerializeField]
		private GameObject m_player_icon;


		private Action<MetaData> m_click_action;
		private MetaData m_meta_data;
	}
}
