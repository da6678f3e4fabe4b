/*
 * Assembles the furniture buy window by calling each builder step in a fixed order, starting with
 * CreateWindow and returning GetWindow's result last.
 */
namespace MyRoom {
	public class FurnitureBuyWindowDirector {
		public FurnitureBuyWindow Create(IFurnitureBuyWindowBuilder builder) {
			builder.CreateWindow();
			builder.SetFurnitureBuyManager();
			builder.SetFurnitureStatusPreviewInfoFactory();
			builder.SetWarehouseStack();
			builder.SetBackButtonCommand();
			builder.SetProducts();
			builder.SetPossessionG();
			return builder.GetWindow();
		}
	}
}
