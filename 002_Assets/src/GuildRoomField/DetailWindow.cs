/*
 * Shared farm data types, plus the window that shows a growing frame. FrameSituation works out its
 * state and remaining time from the clock on every read, so a frame moves from growing to
 * harvestable without being written to. DetailWindow shows the seed's name, a growth message
 * chosen by progress percent and a live countdown, and offers a shortening button that switches to
 * another window through ChangeWindowComponent.
 */
using UnityEngine;

namespace GuildRoomField {
	public class HarvestInfo {
		public int item_id;
		public int amount;
		public int harvest_index;
	}

	public class FrameSituation {
		public int id;
		public int seed_id;
		public System.DateTime finish_time;
		public System.Collections.Generic.List<HarvestInfo> harvest_items = new System.Collections.Generic.List<HarvestInfo>();
		public bool is_determine_item = false;
        public int bonus_value = 0;

		public bool is_empty {
			get{ return ( state == (int)GuildRoomFarmEffectData.State.kEmpty ); }
		}

		/// <summary>
		/// The state is harvest when the item is fixed, or when the finish time has passed and a
		/// seed is set; it is growing when a seed is set and time remains; otherwise it is empty.
		/// For example, seed 5 finishing in ten minutes is growing now and harvestable after that.
		/// </summary>
		public int state {
			get{
				int state = (int)GuildRoomFarmEffectData.State.kEmpty;
				if ( is_determine_item || ( System.DateTime.Now >= finish_time && seed_id > 0 ) ) {
					state = (int)GuildRoomFarmEffectData.State.kHarvest;
				} else if ( seed_id > 00 && System.DateTime.Now < finish_time ) {
					state = (int)GuildRoomFarmEffectData.State.kInSeed;
				}
				return state;
			}
		}

		/// <summary>
		/// Becomes negative once finish_time has passed.
		/// </summary>
		public System.TimeSpan rest_time {
	        get {
		        return finish_time - System.DateTime.Now;
	        }
        }

        /// <summary>
        /// harvest_items is taken by reference, so both situations then share one list.
        /// </summary>
        public void Copy( FrameSituation value ) {
			id = value.id;
			seed_id = value.seed_id;
			finish_time = value.finish_time;
			harvest_items = value.harvest_items;
			is_determine_item = value.is_determine_item;
			bonus_value = value.bonus_value;
        }
	}

	public class DetailWindow : UiPanelControl {
		[SerializeField]
		private UILabel m_title_label;
		
		[SerializeField]
		private UILabel m_harvest_label;
		
		[SerializeField]
		private UILabel m_time_label;
		
		[SerializeField]
		private UILabel m_message_label;
		
		[SerializeField]
		private UILabel m_shortening_button_label;

		private System.DateTime m_finish_time;

		protected UILabel shortening_button_label {
			get{ return m_shortening_button_label; }
		}
		protected string harvest_text {
			set { m_harvest_label.text = value; }
		}

		protected override void Awake ()
		{
			base.Awake ();

			// Sets up the shortening button to switch from this window's parent to the shortening
			// item window; SetWindowFactory depends on this component being present.
			m_shortening_button_label.transform.parent.gameObject.AddComponent<ChangeWindowComponent>().Set(
				base.transform.parent.gameObject,
				WindowFactory.WINDOW_SHORTENING_ITEM_WINDOW );
		}

		public virtual void SetWindowFactory( IWindowFactory factory ) {
			m_shortening_button_label.transform.parent.gameObject.GetComponent<ChangeWindowComponent>().window_factory = factory;
		}

		/// <summary>
		/// Progress percent is elapsed time over total grow time: a total of 3600 s with 900 s left
		/// gives (3600-900)/3600*100 = 75. Values below 0 are raised to 0. An unknown seed leaves
		/// the window unchanged; otherwise the button and Update are enabled again.
		/// </summary>
		public void SetFrameSituation( FrameSituation situation ) {
			GuildRoomSeedItemElement seed_element = GlobalResources.instance.guildRoomSeedItemData.Find( situation.seed_id );
			if( seed_element != null ) {
				m_title_label.text = seed_element.name;
				m_finish_time = situation.finish_time;
				double harvest_second = seed_element.GetHarvestTime().TotalSeconds;
				double rest_second = ( m_finish_time - System.DateTime.Now ).TotalSeconds;
				int per = (int)( ( harvest_second - rest_second ) / harvest_second * 100 );
				if( per < 0 ) {
					per = 0;
				}
				m_message_label.text = GlobalResources.instance.npcTextData.GetRandomText( seed_element.grow_text_id, per );
				m_shortening_button_label.color = Color.white;
				m_shortening_button_label.transform.parent.GetComponent<UIButton>().isEnabled = true;
				enabled = true;
			}
		}

		/// <summary>
		/// Links the shortening button to this panel and sets the fixed label texts.
		/// </summary>
		protected virtual void Start () {
			m_shortening_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
			m_harvest_label.text = StringTable.GetStringTable( StringTable.TableData.GUILD_ROOM_DETAIL_WINDOW_HARVEST_MESSAGE );
			m_shortening_button_label.text = StringTable.GetStringTable( StringTable.TableData.GUILD_ROOM_DETAIL_WINDOW_SHORTENING_MESSAGE );
		}

        /// <summary>
        /// Updates the countdown each frame. Once it reaches zero, the button is grayed and
        /// disabled, and Update stops until SetFrameSituation runs again. If SetFrameSituation was
        /// never called, the finish time is DateTime's default value, so this happens on the first
        /// frame.
        /// </summary>
        void Update () {
			System.TimeSpan rest_time = m_finish_time - System.DateTime.Now;
			if ( rest_time.TotalSeconds <= 0.0 ) {
				m_shortening_button_label.color = Color.gray;
				m_shortening_button_label.transform.parent.GetComponent<UIButton>().isEnabled = false;
				enabled = false;
			}
			
			m_time_label.text = CommonApi.GetRestTimeText( rest_time, false );
        }

        /// <summary>
        /// Runs the clicked child's ButtonCommandComponent, if it has one.
        /// </summary>
        public override void OnChildClick(GameObject component)
        {
         	ButtonCommandComponent button = component.GetComponent<ButtonCommandComponent>();
			if ( button != null ) {
				button.Execute();
			}
        }

        public virtual GameObject[] GetFocusObjects() {
			GameObject[] focus_objects = { m_shortening_button_label.transform.parent.gameObject };
			return focus_objects;
		}
	}
}
