/*
 * Builds the managers the mining screen shares and then opens its first window. Awake creates each
 * manager and passes the shared instances into the managers that need them. Start attaches a
 * WindowFactory to the same object and asks it for the resource window. The factory then reads
 * every manager back through this object's properties.
 */
using UnityEngine;

namespace GuildRoomMining {
	/// <summary>
	/// クライアント起動時に必要なマネージャ等を生成する
	/// MonoBehaviourを継承して作成したオブジェクトにアタッチして使う
	/// </summary>
	public class UIClient : MonoBehaviour {

		/// <summary>
		/// 鉱山マネージャを取得
		/// </summary>
		public IMiningManager mining_manager {
			get {
				return m_mining_manager;
			}
		}

		/// <summary>
		/// 選択枠管理マネージャを取得
		/// </summary>
		public GuildRoomField.ISelectFrameManager select_frame_manager {
			get {
				return m_select_frame_manager;
			}
		}

		/// <summary>
		/// 状態管理マネージャを取得
		/// </summary>
		public GuildRoomField.IStatusManager status_manager {
			get {
				return m_status_manager;
			}
		}

		/// <summary>
		/// 枠管理マネージャを取得/設定
		/// </summary>
		public GuildRoomField.IFrameManager frame_manager {
			get {
				return m_frame_manager;
			}
			// Can be set from outside, and the RESOURCE window reads whatever instance is stored
			// here; setting it does not rewire any other manager.
			set {
				m_frame_manager = value;
			}
		}

		/// <summary>
		/// テキスト管理マネージャを取得
		/// </summary>
		public ITextManager text_manager {
			get {
				return m_text_manager;
			}
			// The protected setter lets a subclass replace the text manager, for example from an
			// overriding Awake.
			protected set {
				m_text_manager = value;
			}
		}

		/// <summary>
		/// 時間短縮アイテム管理マネージャを取得
		/// </summary>
		public GuildRoomField.IShorteningItemManager shortening_item_manager {
			get {
				return m_shortening_item_manager;
			}
		}

		/// <summary>
		/// 選択中時間短縮アイテム管理マネージャを取得
		/// </summary>
		public GuildRoomField.ISelectShorteningItemManager select_shortening_item_manager {
			get {
				return m_select_shotening_item_manager;
			}
		}

		/// <summary>
		/// 時間短縮マネージャを取得
		/// </summary>
		public GuildRoomField.IShortenManager shorten_manager {
			get {
				return m_shorten_manager;
			}
		}

		/// <summary>
		/// 自身ののデータ管理マネージャを取得
		/// </summary>
		public GuildRoomField.IMyDataManager my_data_manager {
			get {
				return m_my_data_manager;
			}
		}

		/// <summary>
		/// Awake
		/// </summary>
		protected virtual void Awake()
		{
			// The connection counter is reset here and again in OnDestroy, so it starts and ends
			// in a reset state for the life of this object.
			ConnectCounter.GetInstance().ResetCount();

			// The selection frame manager and the status manager are created first because the
			// mining, text and shorten managers below receive these same instances, so they all
			// share one selection and one status.
			m_select_frame_manager = new GuildRoomField.FrameSelectManager();
			m_status_manager = new GuildRoomField.StatusManager();
			m_frame_manager = new GuildRoomField.FrameManager(4);
			m_mining_manager = new MiningManager(this, m_status_manager, new GuildRoom.HousingStatusManager());
			m_mining_manager.select_frame_manager = m_select_frame_manager;
			m_text_manager = new TextManager(m_status_manager);
			m_shortening_item_manager = new GuildRoomField.ShorteningItemManager(GameConstants.GUILD_ROOM_FARM_SHORTENING_ITEM, this);
			m_select_shotening_item_manager = new GuildRoomField.SelectShorteningItemManager();
			m_shorten_manager = new GuildRoomField.ShortenManager(this);
			m_shorten_manager.select_frame_manager = m_select_frame_manager;
			m_shorten_manager.select_shortening_item_manager = m_select_shotening_item_manager;
			m_shorten_manager.status_manager = status_manager;
			m_my_data_manager = new GuildRoomField.MyDataManager();
			// WindowFactory later casts this kind back to GuildRoomFarmKind when it sets the help
			// book element.
			m_status_manager.kind = (int)GuildRoomFarmKind.kMine;
			var farm = GuildRoomFarmController.instance;
			// facility_id is assigned only when a farm controller instance exists; otherwise it
			// keeps the status manager's initial value.
			if (farm != null) {
				m_status_manager.facility_id = farm.facility_id;
			}
		}

		/// <summary>
		/// Start
		/// </summary>
		void Start()
		{
			// Start runs after Awake, so every manager already exists here. client must be set
			// before CreateWindow, because the factory reads all managers through it.
			var factory = gameObject.AddComponent<WindowFactory>();
			factory.client = this;
			factory.CreateWindow((int)WindowType.RESOURCE);
		}

		/// <summary>
		/// OnDestroy
		/// </summary>
		void OnDestroy()
		{
			ConnectCounter.GetInstance().ResetCount();
		}

		// 鉱山マネージャ
		private IMiningManager m_mining_manager;
		// 選択枠状態管理マネージャ
		private GuildRoomField.ISelectFrameManager m_select_frame_manager;
		// 状態管理マネージャ
		private GuildRoomField.IStatusManager m_status_manager;
		// 枠管理マネージャ
		private GuildRoomField.IFrameManager m_frame_manager;
		// テキスト管理マネージャ
		private ITextManager m_text_manager;
		// 使用する時間短縮アイテム管理マネージャ
		private GuildRoomField.IShorteningItemManager m_shortening_item_manager;
		// 時間短縮アイテム選択マネージャ
		private GuildRoomField.ISelectShorteningItemManager m_select_shotening_item_manager;
		// 時間短縮マネージャ
		private GuildRoomField.IShortenManager m_shorten_manager;
		// 自身のデータ管理マネージャ
		private GuildRoomField.IMyDataManager m_my_data_manager;
	}
}
