/*
 * Gathers one instance of each acquisition object and each manager used by the room screens, so
 * they can be passed around as a single object. Every property starts null and stays null until
 * CreateOperations fills it from an IOperationFactory, so that call must come before any property
 * is read. Because every setter is public, any single operation can be replaced afterwards without
 * rebuilding the rest.
 */
namespace MyRoom
{
  // オペレーションズ
  public class Operations
  {
    /***** 家具一覧の取得 *****/
    public IFurnitureListAcquisition furniture_list_acquisition { get; set; }


    /***** 購入カテゴリー一覧の取得 *****/
    public IFurnitureCategoryListAcquisition purchase_category_list_acquisition { get; set; }


    /***** 家具プロダクト一覧の取得 *****/
    public IFurnitureProductListAcquisition furniture_product_list_acquisition { get; set; }


    /***** 所持金の取得 *****/
    public IPossessionMoneyAcquisition possession_money_acquisition { get; set; }


    /***** 住宅レベルの取得 *****/
    public ILevelAcquisition housing_level_acquisition { get; set; }


    /***** 家具倉庫残量の取得 *****/
    public IFurnitureWarehouseStackAcquisition furniture_warehouse_stack_acquisition { get; set; }


    /***** 制作レシピ一覧の取得 *****/
    public ICreateingRecipeListAcquisition creating_recipe_list_acquisition { get; set; }


    /***** 制作カテゴリー一覧の取得 ******/
    public ICreateCategoryListAcquisition create_category_list_acquisition { get; set; }


    /***** レシピ一覧の取得 *****/
    public IRecipeListAcquisition recipe_list_acquisition { get; set; }


    /***** 納品物一覧の取得 *****/
    public IDeliverItemListAcquisition deliver_item_list_acquisition { get; set; }


    /***** 住宅変更Win一覧取得 *****/
    public IChangeRoomListAcquisition change_room_list_acquisition { get; set; }


    /***** 住宅購入Win一覧の取得 *****/
    public IPurchaseRoomListAcquisition purchase_room_list_acquisition { get; set; }


    /***** 承認リストの取得 *****/
    public IApprovedListAcquisition approved_list_acquisition { get; set; }


    /***** 車庫家具一覧の取得 *****/
    public IFurnitureListAcquisition garage_furniture_acquisition { get; set; }

    /***** 権限制限の情報 *****/
    public IPermissionLimitAcquisition permission_limit_acquisition { get; set; }

    /***** 状態プレビューの生成 *****/
    public IStatusPreviewInfoFactory furniture_status_preview_info_factory { get; set; }


    /***** モデルルーム一覧の取得 *****/
    public IModelRoomListAcquisition model_room_list_acquisition { get; set; }
    

    /***** 家具購入マネージャー *****/
    public IFurnitureBuyManager furniture_buy_manager { get; set; }


    /***** 制作物受け取りマネージャー *****/
    public ICreateFurnitureAcceptManager create_furniture_accept_manager { get; set; }


    /***** 家具制作マネージャー *****/
    public IFurnitureCreateManager furniture_create_manager { get; set; }


    /***** 納品マネージャー *****/
    public IDeliverManager deliver_manager { get; set; }


    /***** 住宅購入マネージャー *****/
    public IRoomBuyManager room_buy_manager { get; set; }


    /***** 住宅変更マネージャー *****/
    public IRoomChangeManager room_change_manager { get; set; }


    /***** 家具売却マネージャー *****/
    public GuildRoom.IFurnitureSaleManager furniture_sale_manager { get; set; }


    /***** 配置マップを見る *****/
    public GuildRoom.IGoLayoutMapManager go_layout_map_manager { get; set; }

    // 権限マネージャー
    public IPermissionManager permission_manager { get; set; }

    // 公開設定マネージャー
    public IPublishSettingManager publish_setting_manager { get; set; }

    // 入室マネージャー
    public MyRoomEnter.IRoomEnterManager room_enter_manager { get; set; }

    // モデルルーム
    public IGoModelRoomManager go_model_room_manager { get; set; }
    

    /// <summary>
    /// Assigns every property exactly once from the given factory, overwriting any earlier value;
    /// with OperationFactory a second call therefore yields a wholly fresh set of objects. A null
    /// factory throws NullReferenceException on the first call, before any property has been
    /// assigned.
    /// </summary>
    public void CreateOperations(IOperationFactory factory)
    {
      // サーバー入出力周りオペレーションズの取得
      this.furniture_list_acquisition = factory.CreateFurnitureListAcquisition();
      // The assignments in this block are independent and no created object is handed to another,
      // so their order has no effect on the result.
      this.purchase_category_list_acquisition = factory.CreatePurchaseCategoryListAcquisition();
      this.furniture_product_list_acquisition = factory.CreateFurniureProductListAcquisition();
      this.possession_money_acquisition = factory.CreatePossessionMoneyAcquisition();
      this.housing_level_acquisition = factory.CreateHousingLevelAcquisition();
      this.furniture_warehouse_stack_acquisition = factory.CreateFurnitureWarehouseStackAcquisition();
      this.creating_recipe_list_acquisition = factory.CreateCreatingRecipeListAcquisition();
      this.create_category_list_acquisition = factory.CreateCreateCategoryListAcquisition();
      this.recipe_list_acquisition = factory.CreateRecipeListAcquisition();
      this.deliver_item_list_acquisition = factory.CreateDeliverItemListAcquisition();
      this.change_room_list_acquisition = factory.CreateChangeRoomListAcquisition();
      this.purchase_room_list_acquisition = factory.CreatePurchaseRoomListAcquisition();
      this.approved_list_acquisition = factory.CreateApprovedListAcquisition();
      // This property has the same interface type as furniture_list_acquisition, so the compiler
      // will not catch a mix-up between the two; keep each one tied to its own factory method.
      this.garage_furniture_acquisition = factory.CreateGarageFurnitureAcquisition();
      this.permission_limit_acquisition = factory.CreatePermissionLimitAcquisition();
      // This property holds a factory for preview information rather than an acquisition object,
      // even though it is stored alongside them.
      this.furniture_status_preview_info_factory = factory.CreateFurnitureStatusPreviewInfoFactory();
      this.model_room_list_acquisition = factory.CreateModelRoomListAcquisition();

      // マネージャー周りオペレーションズの取得
      this.furniture_buy_manager = factory.CreateFurnitureBuyManager();
      // Managers are created after the acquisition objects, but none of them receives anything
      // from those objects here, so this order carries no dependency.
      this.create_furniture_accept_manager = factory.CreateCreateFurnitureAcceptManager();
      this.furniture_create_manager = factory.CreateFurnitureCreateManager();
      this.deliver_manager = factory.CreateDeliverManager();
      this.room_buy_manager = factory.CreateRoomBuyManager();
      this.room_change_manager = factory.CreateRoomChangeManager();
      // This property and the next are typed with GuildRoom interfaces, so they are used only
      // through that namespace's contracts.
      this.furniture_sale_manager = factory.CreateFurnitureSaleManager();
      this.go_layout_map_manager = factory.CreateGoLayoutMapManager();
      this.permission_manager = factory.CreatePermissionManager();
      this.publish_setting_manager = factory.CreatePublishSettingManager();
      // Typed with the fully qualified MyRoomEnter.IRoomEnterManager, which matches the return
      // type of the factory method.
      this.room_enter_manager = factory.CreateRoomEnterManager();
      // After this last assignment every property is non-null, provided the factory returns
      // non-null values as OperationFactory does.
      this.go_model_room_manager = factory.CreateGoModelRoomManager();
    }
  }
} // MyRoom
