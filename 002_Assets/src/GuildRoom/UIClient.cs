/*
 * Root component of the guild room UI. Awake creates every manager the screens share and links
 * those that depend on each other, the read-only properties hand them out, and Start waits for the
 * authority manager's update before building the first window through the WindowFactory on the
 * same GameObject. Several managers receive this client in their constructor while fields assigned
 * later in Awake, such as the shorten and slot lock managers, are still null. The connection
 * counter is reset on both creation and destruction, bracketing the requests made while the guild
 * room exists.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace GuildRoom
{
	public class UIClient : MonoBehaviour
	{
		//読み込むリソースのパス
		public static readonly string kResourcePath		= "ui/GuildRoom/UIClient";

		/// <summary>
		/// Every manager field is assigned only in Awake, so the properties below return null if
		/// read before Awake runs.
		/// </summary>
		private IGuildDataManager						m_guild_data_manager;

		private IFacilityFrameManager					m_facility_frame_manager;
		private ICanRentalFacilityManager				m_can_rental_facility_manager;
		private ISelectFacilityManager					m_select_facility_manager;
		private IGoFacilityManager						m_go_facility_manager;
		private IRentalManager							m_rental_manager;
		private IFrameExtensionManager					m_compartment_extension_manager;
		
		private IAuthorityManager						m_authority_manager;
		private IMaterialIteamManager					m_material_item_manager;

		private IHousingStatusManager					m_status_manager;
		private IGarageFurnitureManager					m_garage_furniture_manager;
		private IProductionSituationManager				m_production_situation_manager;
		private IFurnitureCreateCategoryManager			m_create_category_manager;
		private ISelectProductionSituationManager		m_select_situation_manager;
		private IFurnitureTakeManager					m_furniture_take_manager;
		private IFrameExtensionManager					m_create_extension_manager;
		private IFurnitureCreateManager					m_furniture_create_manager;
		private IFurnitureSaleManager					m_furniture_sale_manager;

		//短縮アイテムの管理クラス
		private GuildRoomField.IShorteningItemManager	m_shortening_item_manager;

		// マップデータ管理クラス（施設LvUPクエストのフラグのため）
		private IGoLayoutMapManager						m_go_layout_map_manager;

		// 一括売却用のマネージャー
		private IAllFurnitureManager					m_all_furniture_manager;
		// 生産タブから時短用のマネージャー
		private IShortenManager							m_shorten_manager;

		//スロット限界突破用の管理クラス
		private ISlotLockManager						m_slot_lock_manager;

		/// <summary>
		/// Getters only, so the shared manager instances can be replaced only inside this class.
		/// </summary>
		public IGuildDataManager guild_data_manager { get { return m_guild_data_manager; } }
		public IFacilityFrameManager facility_frame_manager { get { return m_facility_frame_manager; } }
		public ICanRentalFacilityManager can_rental_facility_manager { get { return m_can_rental_facility_manager; } }
		public ISelectFacilityManager	select_facility_manager { get { return m_select_facility_manager; } }
		public IGoFacilityManager go_facility_manager { get { return m_go_facility_manager; } }
		public IRentalManager rental_manager { get { return m_rental_manager; } }
		public IFrameExtensionManager compartment_extension_manager { get { return m_compartment_extension_manager; } }

		public IAuthorityManager authority_manager { get { return m_authority_manager; } }
		public IMaterialIteamManager material_item_manager { get { return m_material_item_manager; } }

		public IHousingStatusManager status_manager { get { return m_status_manager; } }
		public IGarageFurnitureManager garage_furniture_manager { get { return m_garage_furniture_manager; } }
		public IProductionSituationManager production_situation_manager { get { return m_production_situation_manager; } }
		public IFurnitureTakeManager furniture_take_manager { get { return m_furniture_take_manager; } }
		public IFurnitureCreateCategoryManager create_category_manager { get { return m_create_category_manager; } }
		public ISelectProductionSituationManager select_situation_manager { get { return m_select_situation_manager; } }
		public IFrameExtensionManager create_extension_manager { get { return m_create_extension_manager; } }
		public IFurnitureCreateManager furniture_create_manager { get { return m_furniture_create_manager; } }
		public IFurnitureSaleManager furniture_sale_manager { get { return m_furniture_sale_manager; } }
		public GuildRoomField.IShorteningItemManager shortening_item_manager { get { return m_shortening_item_manager; } }

		// マップデータ管理クラス（施設LvUPクエストのフラグのため）
		public IGoLayoutMapManager go_layout_map_manager { get { return m_go_layout_map_manager; } }
		// 一括売却用のマネージャー
		public IAllFurnitureManager all_furniture_manager { get { return m_all_furniture_manager; } }
		// 生産タブから時短用のマネージャー
		public IShortenManager shorten_manager { get { return m_shorten_manager; } }
		// スロット限界突破用の管理クラス
		public ISlotLockManager slot_lock_manager { get { return m_slot_lock_manager; } }

		// Use this for initialization
		void Awake()
		{
			//リクエスト数を0に
			ConnectCounter.GetInstance().ResetCount();

			// Construction order matters: the go-facility and compartment extension managers need
			// the select facility manager, production situation needs authority, and furniture
			// create needs the material item and production situation managers, so each is built
			// after what it takes. The authority manager also reads the current field player's
			// number, so a player must already exist.
			m_guild_data_manager			= new GuildDataManager();
			//現在表示するフレームの場所を格納する管理クラス
			m_facility_frame_manager		= new FacilityFrameManager();
			//gpが足りなくてレンタルできない施設の格納クラス
			m_can_rental_facility_manager	= new CanRentalFacilityManager();
			//表示している区画で、選択している施設を格納する管理クラス
			m_select_facility_manager		= new SelectFacilityManager();
			//施設一覧から、選択した施設の詳細画面へ遷移するジャッジをするボタン用の管理クラス
			m_go_facility_manager			= new GoFacilityManager(m_select_facility_manager);
			//レンタルするのに必要な日数を管理するクラス
			m_rental_manager				= new RentalManager();
			//権限管理クラスのインスタンス作成
			m_authority_manager				= new AuthorityManager(PlayerController.inst.fieldPlayer.playerNo);
			//アイテム管理クラスのインスタンス作成
			m_material_item_manager			= new MaterialItemManager(this);
			//家の情報格納クラス
			m_status_manager				= new HousingStatusManager();
			//倉庫に保管してある家具情報格納クラス
			m_garage_furniture_manager		= new GarageFurnitureManager();
			//家具の作成状況
			m_production_situation_manager	= new ProductionSituationManager(m_authority_manager);
			//家具管理で選択してカテゴリ
			m_create_category_manager		= new FurnitureCreateCategoryManager();
			//管理で選択する生産のカテゴリ
			m_select_situation_manager		= new SelectProductionSituationManager();
			//完成品の受け取り関連処理
			m_furniture_take_manager		= new FurnitureTakeManager();
			//区画拡張処理
			m_compartment_extension_manager	= new CompartmentExtensionManager(m_select_facility_manager);
			//家具一覧処理
			m_create_extension_manager		= new FurnitureCreateExtensionManager(m_select_situation_manager);
			//家具作成処理
			m_furniture_create_manager		= new FurnitureCreateManager(m_material_item_manager, this, m_production_situation_manager);
			//家具売却処理
			m_furniture_sale_manager		= new FurnitureSaleManager(this);
			//短縮アイテム管理
			m_shortening_item_manager		= new GuildRoomField.ShorteningItemManager("GuildRoomHouseShorteningItem", this);
			//レイアウト画面に使われるマップデータ管理
			m_go_layout_map_manager			= new GoLayoutMapManager();

			//完成品受け取り以降の処理に0番フレーム（保管場所）が必要なので、ここに設定する
			m_furniture_create_manager.select_frame_manager					= m_select_situation_manager;
			// Create, take, shorten and slot lock managers all get the same select situation
			// manager instance, so a frame chosen through it is the one each of them sees.
			m_furniture_take_manager.select_frame_manager					= m_select_situation_manager;

			//一括売却用のマネージャー
			m_all_furniture_manager			= new AllFurnitureManager(this);

			//生産タブからの時短マネージャー
			m_shorten_manager				= new ShortenManager(this);
			// The shorten manager is linked the same way as the create and take managers, after
			// its constructor has received this client.
			m_shorten_manager.select_frame_manager							= m_select_situation_manager;

			//スロット限界突破用の管理クラス
			m_slot_lock_manager				= new SlotLockManager();
			// Linked last, once every other manager field has been assigned.
			m_slot_lock_manager.select_frame_manager						= m_select_situation_manager;


			//アプリリセットを待たずに削除する対象であることを設定
			CommonApiBase.AddDeleteUIObject(gameObject);
		}

		//初回起動時にメイン画面を作る
		IEnumerator Start()
		{
			//エラー処理があるのでアップデートで通信して成否を続行の判断をする
			yield return m_authority_manager.Update();
			// Runs only after the authority update has finished, so the client is placed at its
			// parent's origin and the first window created only then.
			transform.localPosition				= Vector3.zero;
			//メイン画面を作る
			var factory							= gameObject.GetComponent<WindowFactory>();
			// The factory must hold this client before CreateWindow runs; GetComponent returns
			// null when the GameObject has no WindowFactory, in which case this line throws.
			factory.client						= this;
			factory.CreateWindow(0);

		}

		/// <summary>
		/// Resets the counter again so no request count carries over once this client is gone.
		/// </summary>
		void OnDestroy()
		{
			//リクエスト数を0に
			ConnectCounter.GetInstance().ResetCount();
		}
	}
}
