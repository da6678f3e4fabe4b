/*
 * Opens the room-editing UI. UIClient.Start builds an Operations set from an OperationFactory,
 * hands it and the caller's callback to a UIFactory, resets the ConnectCounter singleton, then
 * opens the housing menu window. UIFactory is shared by every window it creates. Each Create
 * method pairs a new director with a builder that is given the factory itself, so that builder can
 * reach the shared Operations, the finished callback and the other Create methods. The operations
 * property has to be set before windows are built, or the builders receive a factory whose
 * operations are null.
 */
using UnityEngine;
using System;

namespace MyRoom {
	public class
	UIClient
	{
		public
		UIClient()
		{
		}

		/// <summary>
		/// The order of steps matters. Operations are assigned before the first window is built, so
		/// the housing menu builder gets a factory that already holds them. The counter is also
		/// reset before that window is created. The returned window is not kept, and dst is only
		/// stored in the factory.
		/// </summary>
		public void
		Start(System.Action dst)
		{
			// operations
			Operations operations = new Operations();
			operations.CreateOperations(new OperationFactory());

			// ui factory
			UIFactory ui_factory = new UIFactory(dst);
			// Without this assignment the factory holds null, and every builder created later
			// would get that null instead of this shared instance.
			ui_factory.operations = operations;

			ConnectCounter.GetInstance().ResetCount();
			// 作業机メニュー
			ui_factory.CreateHousingMenuWindow();
		}
	}

	public class
	UIFactory
	{
		// operations
		private Operations m_operations;

		// 終了時に対応
		private System.Action m_finished;

		public
		UIFactory(System.Action finished)
		{
			// Stored unchanged with no null check, and exposed only through the read-only finished
			// property.
			m_finished = finished;
		}

		/// <summary>
		/// Settable after construction, with no null check. Replacing it affects only builders
		/// created afterwards through this factory.
		/// </summary>
		public Operations
		operations {
			set {
				m_operations = value;
			}
			get {
				return m_operations;
			}
		}

		public System.Action
		finished {
			get {
				return m_finished;
			}
		}

		// 作業机メニュー画面生成
		public HousingMenuWindow
		CreateHousingMenuWindow()
		{
			HousingMenuWindowDirector director = new HousingMenuWindowDirector();
			// A new director and builder are made on every call, so nothing is cached here between
			// calls.
			return director.Create(new HousingMenuWindowBuilder(this));
		}

		// 作業机ー家具一覧画面生成
		public FurnitureListWindow
		CreateFurnitureListWindow()
		{
			FurnitureListWindowDirector director = new FurnitureListWindowDirector();
			return director.Create(new FurnitureListWindowBuilder(this));
		}

		// 家具一覧売却ダイアログ生成
		public FurnitureSaleWindow
		CreateFurnitureSaleWindow()
		{
			FurnitureSaleWindowDirector director = new FurnitureSaleWindowDirector();
			return director.Create(new FurnitureSaleWindowBuilder(this));
		}

		// カテゴリ選択ウィンドウ生成
		public FurnitureCategorySelectWindow
		CreateFurnitrueCategorySelectWindow()
		{
			FurnitureCategorySelectWindowDirector director = new FurnitureCategorySelectWindowDirector();
			return director.Create(new FurnitureCategorySelectWindowBuilder(this));
		}

		// 家具購入画面生成
		public FurnitureBuyWindow
		CreateFurnitureBuyWindow()
		{
			FurnitureBuyWindowDirector director = new FurnitureBuyWindowDirector();
			return director.Create(new FurnitureBuyWindowBuilder(this));
		}

		// 家具作成メニュー画面生成
		public FurnitureCreateMenuWindow
		CreateFurnitureCreateMenuWindow()
		{
			FurnitureCreateMenuWindowDirector director = new FurnitureCreateMenuWindowDirector();
			return director.Create(new FurnitrueCreateMenuWindowBuilder(this));
		}

		// 家具作成メニュー用家具一覧ウィンドウ
		public FurnitureListWindow
		CreateCreateMenuFurnitureListWindowBuilder()
		{
			FurnitureListWindowDirector director = new FurnitureListWindowDirector();
			return director.Create(new CreateMenuFurnitureListWindowBuilder(this));
		}

		// 家具作成カテゴリ選択ウィンドウ生成
		public CreateCategorySelectWindow
		CreateCreateCategorySelectWindow(MyRoomRecipeCategoryElement.CATEGORY category)
		{
			CreateCategorySelectWindowDirector director = new CreateCategorySelectWindowDirector();
			// Unlike the other Create methods, the extra argument goes to the director rather than
			// to the builder.
			return director.Create(new CreateCategorySelectWindowBuilder(this), category);
		}

		//レシピ選択画面生成
		public RecipeSelectWindow
		CreateRecipeSelectWindow()
		{
			RecipeSelectWindowDirector director = new RecipeSelectWindowDirector();
			return director.Create(new RecipeSelectWindowBuilder(this));
		}

		//輸送画面生成
		public DeliverWindow
		CreateDeliverWindow()
		{
			DeliverWindowDirector director = new DeliverWindowDirector();
			return director.Create(new DeliverWindowBuilder(this));
		}

		//部屋変更画面生成
		public RoomChangeMenuWindow
		CreateRoomChangeMenuWindow()
		{
			RoomChangeMenuWindowDirector director = new RoomChangeMenuWindowDirector();
			return director.Create(new RoomChangeMenuWindowBuilder(this));
		}

		// 部屋購入選択画面生成
		public RoomBuyWindow
		CreateRoomBuyWindow()
		{
			RoomBuyWindowDirector director = new RoomBuyWindowDirector();
			return director.Create(new RoomBuyWindowBuilder(this));
		}

		// 部屋変更確認画面生成
		public RoomChangeWindow
		CreateRoomChangeWindow(RoomBar.BarMetaData meta_data)
		{
			RoomChangeWindowDirector director = new RoomChangeWindowDirector();
			// Here, unlike the category case, the extra data is passed to the builder's
			// constructor instead of to the director.
			return director.Create(new RoomChangeWindowBuilder(this, meta_data));
		}

		// 公開の許可メニュー画面
		public PermissionMenuWindow
		CreatePermissionMenuWindow()
		{
			PermissionMenuWindowDirector director = new PermissionMenuWindowDirector();
			return director.Create(new PermissionMenuWindowBuilder(this));
		}

		// 公開の許可編集画面
		public PermissionEditWindow
		CreatePermissionEditWindow()
		{
			PermissionEditWindowDirector director = new PermissionEditWindowDirector();
			return director.Create(new PermissionEditWindowBuilder(this));
		}

		// 公開の許可公開設定画面
		public PublishSettingWindow
		CreatePublishSettingWindow()
		{
			PublishSettingWindowDirector director = new PublishSettingWindowDirector();
			return director.Create(new PublishSettingWindowBuilder(this));
		}

		// モデルルームメニュー画面生成
		public ModelRoomMenuWindow
		CreateModelRoomMenuWindow()
		{
			ModelRoomMenuWindowDirector director = new ModelRoomMenuWindowDirector();
			return director.Create(new ModelRoomMenuWindowBuilder(this));
		}
	}
}
