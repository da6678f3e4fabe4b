/*
 * Window for an empty farm frame: it lists the seeds the player holds in a scrolling bar list and
 * offers a plant button that switches to the item buy window. SetPlantManager connects the list's
 * bar command to the plant manager and to the button's ChangeWindowComponent, which Awake adds, so
 * it must run after Awake.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GuildRoomField {
	public class PossessionSeedInfo {
		public int seed_id;
		public long item_uid;
		public int amount;
	}

	public class EmptyWindow : UiPanelControl {
		[SerializeField]
		private UILabel m_title_label;
		
		[SerializeField]
		private UILabel m_message_label;
		
		[SerializeField]
		private UILabel m_plant_button_label;

		[SerializeField]
		private BarListManager m_scroll_panel;

		public string message_text {
			set { m_message_label.text = value; }
		}

		protected override void Awake ()
		{
			base.Awake ();
			
			m_plant_button_label.transform.parent.gameObject.AddComponent<ChangeWindowComponent>().Set(
				base.transform.parent.gameObject,
				WindowFactory.WINDOW_ITEM_BUY_WINDOW );
		}

		public void SetWindowFactory( IWindowFactory factory ) {
			m_plant_button_label.transform.parent.gameObject.GetComponent<ChangeWindowComponent>().window_factory = factory;
		}

		public void SetPlantManager( IPlantManager plant_manager ) {
			m_scroll_panel.bar_command = new GuildRoomField.SeedBarCommand( plant_manager, m_plant_button_label.transform.parent.GetComponent< ChangeWindowComponent >() );
		}

		/// <summary>
		/// Links the plant button to this panel and sets the fixed title and button texts.
		/// </summary>
		void Start () {
			m_plant_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
			m_title_label.text = StringTable.GetStringTable( StringTable.TableData.GUILD_ROOM_SELECT_WINDOW_TITLE );
			m_plant_button_label.text = StringTable.GetStringTable( StringTable.TableData.GUILD_ROOM_SELECT_WINDOW_PLANT_MESSAGE );
		}

		/// <summary>
		/// Wraps each held seed in bar metadata, keeping the same order, passes them to the list
		/// and selects the first bar.
		/// </summary>
		public void SetSeeds( PossessionSeedInfo[] seeds ) {
			GuildRoomField.SeedBar.BarMetaData[] seed_datas = new GuildRoomField.SeedBar.BarMetaData[seeds.Length];
			for( int i = seed_datas.Length-1; i >= 0; --i ) {
				seed_datas[i] = new GuildRoomField.SeedBar.BarMetaData();
				seed_datas[i].seed_info = seeds[i];
			}
			m_scroll_panel.meta_datas = seed_datas;
			m_scroll_panel.FirstBarClick();
		}

        public override void OnChildClick(GameObject component)
        {
         	ButtonCommandComponent button = component.GetComponent<ButtonCommandComponent>();
			if ( button != null ) {
				button.Execute();
			}
        }
        /// <summary>
        /// Focus order is the list's own objects first, then the plant button.
        /// </summary>
        public GameObject[] GetFocusObjects() {
			List<GameObject> focus_objects = new List<GameObject>( m_scroll_panel.GetFocusObjects() );
			focus_objects.Add( m_plant_button_label.transform.parent.gameObject );
			return focus_objects.ToArray();
		}
	}
}
