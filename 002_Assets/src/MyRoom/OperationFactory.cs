/*
 * Supplies the concrete implementations behind IOperationFactory. Each Create method builds a
 * brand-new object with its parameterless constructor and returns it through an interface, so the
 * factory holds no state and never hands out the same instance twice. The first group yields
 * objects that fetch lists and values such as furniture, recipes, rooms, money and permissions;
 * the group after the manager marker yields managers for buying, creating, delivering, selling and
 * room entry. Operations.CreateOperations calls each method once to fill its matching property, so
 * changing a concrete class here changes what every Operations built from this factory holds.
 */
using UnityEngine;
using MyRoomEnter;

namespace MyRoom
{
  // ジェネレーター
  public class OperationFactory : IOperationFactory
  {
    public IFurnitureListAcquisition CreateFurnitureListAcquisition()
    {
      return new FurnitureListAcquisition();
    }

    public IFurnitureCategoryListAcquisition CreatePurchaseCategoryListAcquisition()
    {
      // Returned as IFurnitureCategoryListAcquisition, the interface type that the purchase
      // category property in Operations expects.
      return new PurchaseCategoryListAcquisition();
    }

    public IFurnitureProductListAcquisition CreateFurniureProductListAcquisition()
    {
      return new FurnitureProductListAcquisition();
    }

    public IPossessionMoneyAcquisition CreatePossessionMoneyAcquisition()
    {
      return new PossessionMoneyAcquisition();
    }

    public ILevelAcquisition CreateHousingLevelAcquisition()
    {
      return new HousingLevelAcquisition();
    }

    public IFurnitureWarehouseStackAcquisition CreateFurnitureWarehouseStackAcquisition()
    {
      return new FurnitureWarehouseStackAcquisition();
    }

    public ICreateingRecipeListAcquisition CreateCreatingRecipeListAcquisition()
    {
      return new CreatingRecipeListAcquisition();
    }

    public ICreateCategoryListAcquisition CreateCreateCategoryListAcquisition()
    {
      return new CreateCategoryListAcquisition();
    }

    public IRecipeListAcquisition CreateRecipeListAcquisition()
    {
      return new RecipeListAcquisition();
    }

    public IDeliverItemListAcquisition CreateDeliverItemListAcquisition()
    {
      return new DeliverItemListAcquisition();
    }

    public IChangeRoomListAcquisition CreateChangeRoomListAcquisition() 
    {
      return new ChangeRoomListAcquisition();
    }
    
    public IPurchaseRoomListAcquisition CreatePurchaseRoomListAcquisition() 
    {
      return new PurchaseRoomListAcquisition();
    }

    public IApprovedListAcquisition CreateApprovedListAcquisition()
    {
      return new ApprovedListAcquisition();
    }

    public IFurnitureListAcquisition CreateGarageFurnitureAcquisition()
    {
      // Shares the IFurnitureListAcquisition return type with CreateFurnitureListAcquisition but
      // builds a different concrete class, so a holder of the interface cannot tell the two lists
      // apart by type.
      return new GarageFurnitureAcquisition();
    }

    public IPermissionLimitAcquisition CreatePermissionLimitAcquisition()
    { 
      return new PermissionLimitAcquisition();
    }

    public IStatusPreviewInfoFactory CreateFurnitureStatusPreviewInfoFactory()
    {
      // Unlike its neighbours this returns a factory object rather than an acquisition object,
      // though it is still new on each call.
      return new FurnitureStatusPreviewInfoFactory();
    }

    public IModelRoomListAcquisition CreateModelRoomListAcquisition()
    {
      return new ModelRoomListAcquisition();
    }

    /* マネージャー */

    public IFurnitureBuyManager CreateFurnitureBuyManager()
    {
      return new FurnitureBuyManager();
    }

    public ICreateFurnitureAcceptManager CreateCreateFurnitureAcceptManager()
    {
      return new CreateFurnitureAcceptManager();
    }

    public IFurnitureCreateManager CreateFurnitureCreateManager()
    {
      return new FurnitureCreateManager();
    }

    public IDeliverManager CreateDeliverManager()
    {
      return new DeliverManager();
    }

    public IRoomBuyManager CreateRoomBuyManager()
    {
      return new RoomBuyManager();
    }

    public IRoomChangeManager CreateRoomChangeManager()
    {
      return new RoomChangeManager();
    }

    public GuildRoom.IFurnitureSaleManager CreateFurnitureSaleManager()
    {
      // The return type is the GuildRoom interface, so this concrete manager is reached through
      // that namespace's contract.
      return new FurnitureSaleManager();
    }

    public GuildRoom.IGoLayoutMapManager CreateGoLayoutMapManager()
    {
      return new GoLayoutMapManager();
    }

    public IPermissionManager CreatePermissionManager()
    {
      return new PermissionManager();
    }

    public IPublishSettingManager CreatePublishSettingManager()
    {
      return new PublishSettingManager();
    }

    public IRoomEnterManager CreateRoomEnterManager()
    {
      // IRoomEnterManager comes from the MyRoomEnter namespace imported at the top.
      return new RoomEnterManager();
    }

    public IGoModelRoomManager CreateGoModelRoomManager()
    {
      return new GoModelRoomManager();
    }
  }
} // MyRoom
