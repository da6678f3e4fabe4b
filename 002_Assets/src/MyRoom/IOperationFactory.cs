namespace MyRoom
{
  // ジェネレーター
  public interface IOperationFactory
  {
    IFurnitureListAcquisition CreateFurnitureListAcquisition();

    IFurnitureCategoryListAcquisition CreatePurchaseCategoryListAcquisition();

    IFurnitureProductListAcquisition CreateFurniureProductListAcquisition();

    IPossessionMoneyAcquisition CreatePossessionMoneyAcquisition();

    ILevelAcquisition CreateHousingLevelAcquisition();

    IFurnitureWarehouseStackAcquisition CreateFurnitureWarehouseStackAcquisition();

    ICreateingRecipeListAcquisition CreateCreatingRecipeListAcquisition();

    ICreateCategoryListAcquisition CreateCreateCategoryListAcquisition();

    IRecipeListAcquisition CreateRecipeListAcquisition();

    IDeliverItemListAcquisition CreateDeliverItemListAcquisition();

    IChangeRoomListAcquisition CreateChangeRoomListAcquisition();

    IPurchaseRoomListAcquisition CreatePurchaseRoomListAcquisition();

    IApprovedListAcquisition CreateApprovedListAcquisition();

    IFurnitureListAcquisition CreateGarageFurnitureAcquisition();

    IPermissionLimitAcquisition CreatePermissionLimitAcquisition();

    IStatusPreviewInfoFactory CreateFurnitureStatusPreviewInfoFactory();

    IModelRoomListAcquisition CreateModelRoomListAcquisition();

    IFurnitureBuyManager CreateFurnitureBuyManager();

    ICreateFurnitureAcceptManager CreateCreateFurnitureAcceptManager();

    IFurnitureCreateManager CreateFurnitureCreateManager();

    IDeliverManager CreateDeliverManager();

    IRoomBuyManager CreateRoomBuyManager();

    IRoomChangeManager CreateRoomChangeManager();

    GuildRoom.IFurnitureSaleManager CreateFurnitureSaleManager();

    GuildRoom.IGoLayoutMapManager CreateGoLayoutMapManager();

    IPermissionManager CreatePermissionManager();

    IPublishSettingManager CreatePublishSettingManager();

    MyRoomEnter.IRoomEnterManager CreateRoomEnterManager();

    IGoModelRoomManager CreateGoModelRoomManager();
  }
} // MyRoom
