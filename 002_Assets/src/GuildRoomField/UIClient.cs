/*
 * Acts as the root of the guild room field screen. Awake builds every manager and wires their
 * shared references, and Start then adds a WindowFactory that opens the first window. One status
 * manager, one select-frame manager and one select-shortening-item manager are shared by the seed,
 * harvest, plant, shorten and text managers, so a choice made in one window reaches the others.
 * The connection counter is reset both when the screen wakes and when it is destroyed. Awake and
 * CreateWindow are virtual, so subclasses can replace the setup.
 */
using UnityEngine;

namespace GuildRoomField
{
	// ギルドルームフィールド画面クラス
	public class UIClient : MonoBehaviour
	{
		public static readonly string kResourcePath = "ui/GuildRoomField/UIClient";

		#region members

		// 所持情報管理インターフェース
		private IMyDataManager m_my_data_manager;

		// 状態情報管理インターフェース
		private IStatusManager m_status_manager;

		// フレーム情報管理インターフェース
		private IFrameManager m_frame_manager;

		// 種管理管理インターフェース
		private ISeedManager m_seed_manager;

		// テキスト情報管理インターフェース
		private ITextManager m_text_manager;

		// 選択フレーム管理インターフェース
		private ISelectFrameManager m_select_frame_manager;

		// 選択短縮アイテム管理インターフェース
		private ISelectShorteningItemManager m_select_shortening_item_manager;

		// 収穫管理インターフェース
		private IHarvestManager m_harvest_manager;

		// 植える管理インターフェース();
		private IPlantManager m_plant_manager;

		// 時短管理インターフェース
		private IShortenManager m_shorten_manager;
		
		// 時短管理インターフェース
		private IShorteningItemManager m_shortening_item_manager;

		#endregion

		#region properties

		// 所持情報管理インターフェース
		public IMyDataManager my_data_manager { get { return this.m_my_data_manager; } }

		// 状態情報管理インターフェース
		public IStatusManager status_manager { get { return this.m_status_manager; } }

		// フレーム情報管理インターフェース
		public IFrameManager frame_manager { set { this.m_frame_manager = value; } get { return this.m_frame_manager; } }
		
		// 種管理管理インターフェース
		public ISeedManager seed_manager { get { return this.m_seed_manager; } }

		// テキスト管理インターフェース
		public ITextManager text_manager { protected set { this.m_text_manager = value; } get { return this.m_text_manager; } }
		
		// 選択フレーム管理インターフェース
		public ISelectFrameManager select_frame_manager { get { return this.m_select_frame_manager; } }
		
		// 選択短縮アイテム管理インターフェース
		public ISelectShorteningItemManager select_shortening_item_manager { get { return this.m_select_shortening_item_manager; } }

		// 収穫管理
		public IHarvestManager harvest_manager { protected  set { this.m_harvest_manager = value; } get { return this.m_harvest_manager; } }

		// 植える管理インターフェース();
		public IPlantManager plant_manager { get { return this.m_plant_manager; } }

		// 時短管理インターフェース
		public IShortenManager shorten_manager { get { return this.m_shorten_manager; } }
		
		// 時短管理インターフェース
		public IShorteningItemManager shortening_item_manager { get { return this.m_shortening_item_manager; } }
		
		#endregion

		#region unity methods

		// 起動時に、初期オブジェクトの生成を行う。
		protected virtual void Awake() 
		{
			// 通信（Activity & Request）数をリセットする
			ConnectCounter.GetInstance().ResetCount();

			// 所持情報管理クラス生成
			this.m_my_data_manager			 = new MyDataManager();

			// 状態情報管理クラス生成
			this.m_status_manager			 = new StatusManager();

			// フレーム情報管理クラス生成
			this.m_frame_manager 			 = new FrameManager( 1 );

			// 種管理管理クラス生成
			this.m_seed_manager				 = new SeedManager( this.m_status_manager, this );
			// HarvestManager gets this client and the shared status manager. Its select-frame
			// manager is assigned below, once that manager exists.
			this.m_harvest_manager           = new HarvestManager( this, this.m_status_manager );
			
			// 選択フレーム管理クラス生成
			this.m_select_frame_manager		 = new FrameSelectManager();

			// 選択短縮アイテム管理クラス生成
			this.m_select_shortening_item_manager = new SelectShorteningItemManager();
			// This step must come after the select-frame manager is created, or harvest would
			// receive null.
			this.m_harvest_manager.select_frame_manager = this.m_select_frame_manager;

			// 植える管理管理クラス生成
			this.m_plant_manager 			 = new PlantManager( this );
			// The plant manager gets the same status and select-frame instances, so a frame chosen
			// elsewhere reaches planting.
			this.m_plant_manager.status_manager 	   = this.m_status_manager;
			this.m_plant_manager.select_frame_manager  = this.m_select_frame_manager;

			// 時短管理管理クラス生成
			this.m_shortening_item_manager	 = new ShorteningItemManager( GameConstants.GUILD_ROOM_FARM_SHORTENING_ITEM, this );
			// ShortenManager reads both selection managers, which ties the selected frame and the
			// selected shortening item together for the shorten step.
			this.m_shorten_manager 			 = new ShortenManager( this );
			this.m_shorten_manager.select_frame_manager = this.m_select_frame_manager;
			this.m_shorten_manager.select_shortening_item_manager = this.m_select_shortening_item_manager;
			// The status_manager property returns the same object as m_status_manager.
			this.m_shorten_manager.status_manager 		= this.status_manager;

			// テキスト情報管理クラス生成
			this.m_text_manager 			 = new TextManager( this.m_status_manager );

			// 状態インスタンスに初期化値をセット
			this.m_status_manager.kind 		 = 1;

			// GuildRoomFarmController 経由で状態インスタンスに初期化値をセット
			GuildRoomFarmController instance = GuildRoomFarmController.instance;
			// Without a controller, facility_id keeps whatever value StatusManager starts with.
			if( instance != null )
			{
				this.m_status_manager.facility_id = instance.facility_id;
			}
		}
		
		/// <summary>
		/// Unity calls Start after Awake, so every manager already exists when the first window is
		/// built.
		/// </summary>
		void Start () 
		{
			// ウィンドウを生成する
			this.CreateWindow();
		}

		// 画面生成をする
		public virtual void CreateWindow()
		{
			// ウィンドウ生成管理クラスを生成し、基本ウィンドウを生成する
			WindowFactory factory = this.gameObject.AddComponent<WindowFactory>();
			// Each call adds a new WindowFactory component to this object, so calling CreateWindow
			// again adds another factory.
			factory.client = this;
			factory.CreateWindow( 0 );
		}

		// 破棄される時に、処理を行う。
		void OnDestroy() 
		{
			// 通信（Activity & Request）数をリセットする
			ConnectCounter.GetInstance().ResetCount();
		}

		#endregion
	}
}
